// Stands in for Syncfusion SfRotator (Syncfusion.Xamarin.SfRotator): shows the slide at
// SelectedIndex, built from ItemTemplate, with a row of dots that move to a slide when tapped.
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.SfRotator.XForms
{
    public enum NavigationDirection { Horizontal, Vertical }
    public enum DotPlacement { Default, OutSide, None }

    public class SfRotator : ContentView
    {
        static BindableProperty P<T>(string name, T def = default, BindingMode mode = BindingMode.OneWay) =>
            BindableProperty.Create(name, typeof(T), typeof(SfRotator), def, mode, propertyChanged: (b, o, n) => ((SfRotator)b).Update(name));

        public static readonly BindableProperty ItemsSourceProperty = P<IEnumerable<object>>(nameof(ItemsSource));
        public static readonly BindableProperty ItemTemplateProperty = P<DataTemplate>(nameof(ItemTemplate));
        public static readonly BindableProperty SelectedIndexProperty = P(nameof(SelectedIndex), 0, BindingMode.TwoWay);
        /// <summary>
        /// EnableLooping, EnableSwiping and NavigationDirection are only stored in this stub.
        /// Slides change only through the dots or SelectedIndex, with no swipe gesture, unlike
        /// Syncfusion's rotator.
        /// </summary>
        public static readonly BindableProperty EnableLoopingProperty = P(nameof(EnableLooping), true);
        public static readonly BindableProperty EnableSwipingProperty = P(nameof(EnableSwiping), true);
        public static readonly BindableProperty NavigationDirectionProperty = P(nameof(NavigationDirection), NavigationDirection.Horizontal);
        public static readonly BindableProperty DotPlacementProperty = P(nameof(DotPlacement), DotPlacement.Default);

        readonly ContentView slide = new ContentView();
        readonly StackLayout dots = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.Center };
        List<object> items = new List<object>();
        View[] slides = new View[0];

        public SfRotator() => Content = new StackLayout { Children = { slide, dots } };

        public IEnumerable<object> ItemsSource { get => (IEnumerable<object>)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public bool EnableLooping { get => (bool)GetValue(EnableLoopingProperty); set => SetValue(EnableLoopingProperty, value); }
        public bool EnableSwiping { get => (bool)GetValue(EnableSwipingProperty); set => SetValue(EnableSwipingProperty, value); }
        public NavigationDirection NavigationDirection { get => (NavigationDirection)GetValue(NavigationDirectionProperty); set => SetValue(NavigationDirectionProperty, value); }
        public DotPlacement DotPlacement { get => (DotPlacement)GetValue(DotPlacementProperty); set => SetValue(DotPlacementProperty, value); }

        void Update(string changed)
        {
            if (changed == nameof(ItemsSource) || changed == nameof(ItemTemplate))
            {
                items = ItemsSource?.ToList() ?? new List<object>();
                slides = new View[items.Count];
            }
            int index = SelectedIndex;
            bool inRange = index >= 0 && index < items.Count;
            if (inRange && slides[index] == null) slides[index] = Make(items[index]);
            slide.Content = inRange ? slides[index] : null;
            // Every DotPlacement other than None shows the same row of dots below the slide, so
            // Default and OutSide look alike here. Syncfusion's rotator draws Default dots over
            // the slide and OutSide dots below it.
            dots.IsVisible = DotPlacement != DotPlacement.None;
            dots.Children.Clear();
            for (int i = 0; i < items.Count; i++)
            {
                int target = i;
                var dot = new Label { Text = i == index ? "●" : "○" };
                var tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) => SelectedIndex = target;
                dot.GestureRecognizers.Add(tap);
                dots.Children.Add(dot);
            }
        }

        // A slide from ItemTemplate bound to its item, or the item itself when it is a view.
        View Make(object item)
        {
            var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
            if (!(template?.CreateContent() is View view)) return item as View;
            view.BindingContext = item;
            // A template that is only a presenter shows the view it presents; the rotator shows that view.
            if (view is ContentPresenter presenter && presenter.Content is View shown)
            {
                presenter.Content = null;
                return shown;
            }
            return view;
        }
    }
}
