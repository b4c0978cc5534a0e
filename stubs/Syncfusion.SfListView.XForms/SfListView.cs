// Stands in for Syncfusion SfListView (Syncfusion.Xamarin.SfListView): a plain StackLayout of one
// view per item, built from ItemTemplate, with group headers, filtering and tap handling.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public enum AutoFitMode { None, Height, DynamicHeight }
    public enum SelectionMode { None, Single, SingleDeselect, Multiple }
    public enum TouchGesture { Tap }
    public enum ScrollState { Idle }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object itemData) => ItemData = itemData;
        public object ItemData { get; }
    }

    // The rows never scroll, so nothing raises these; the type is kept for a handler's signature.
    public class ScrollStateChangedEventArgs : EventArgs
    {
        public ScrollState ScrollState { get; }
    }

    public class SfListView : ContentView
    {
        static BindableProperty P<T>(string name, T def = default, BindingMode mode = BindingMode.OneWay, bool rebuild = false) =>
            BindableProperty.Create(name, typeof(T), typeof(SfListView), def, mode,
                propertyChanged: rebuild ? (b, o, n) => ((SfListView)b).OnChanged(o, n) : (BindableProperty.BindingPropertyChangedDelegate)null);

        public static readonly BindableProperty ItemsSourceProperty = P<IEnumerable>(nameof(ItemsSource), rebuild: true);
        public static readonly BindableProperty ItemTemplateProperty = P<DataTemplate>(nameof(ItemTemplate), rebuild: true);
        public static readonly BindableProperty GroupHeaderTemplateProperty = P<DataTemplate>(nameof(GroupHeaderTemplate), rebuild: true);
        public static readonly BindableProperty SelectedItemProperty = P<object>(nameof(SelectedItem), mode: BindingMode.TwoWay);
        public static readonly BindableProperty SelectionModeProperty = P(nameof(SelectionMode), SelectionMode.Single, rebuild: true);
        public static readonly BindableProperty SelectionGestureProperty = P(nameof(SelectionGesture), TouchGesture.Tap);
        /// <summary>
        /// SelectionBackgroundColor is never read here, so a selected row is not highlighted as it
        /// is in SfListView.
        /// </summary>
        public static readonly BindableProperty SelectionBackgroundColorProperty = P(nameof(SelectionBackgroundColor), Color.Default);
        public static readonly BindableProperty TapCommandProperty = P<ICommand>(nameof(TapCommand), rebuild: true);
        /// <summary>
        /// ItemSize, AutoFitMode, ItemSpacing, IsScrollBarVisible and IsStickyGroupHeader are
        /// stored but never read in this stub, whereas SfListView uses them to size, space and
        /// scroll its rows.
        /// </summary>
        public static readonly BindableProperty AutoFitModeProperty = P(nameof(AutoFitMode), AutoFitMode.None);
        public static readonly BindableProperty ItemSizeProperty = P(nameof(ItemSize), 48d);
        public static readonly BindableProperty ItemSpacingProperty = P(nameof(ItemSpacing), default(Thickness));
        public static readonly BindableProperty IsScrollBarVisibleProperty = P(nameof(IsScrollBarVisible), true);
        public static readonly BindableProperty IsStickyGroupHeaderProperty = P(nameof(IsStickyGroupHeader), false);
        public static readonly BindableProperty ForceGobackProperty = P(nameof(ForceGoback), false);

        /// <summary>
        /// Every item gets a view in this plain StackLayout, rebuilt whole on each change and never
        /// scrolled, unlike SfListView, which reuses a virtualized set of rows inside its own
        /// scroll view.
        /// </summary>
        readonly StackLayout rows = new StackLayout { Spacing = 0 };
        Syncfusion.DataSource.DataSource dataSource;

        public SfListView()
        {
            Content = rows;
            DataSource = new Syncfusion.DataSource.DataSource();
        }

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public DataTemplate GroupHeaderTemplate { get => (DataTemplate)GetValue(GroupHeaderTemplateProperty); set => SetValue(GroupHeaderTemplateProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public SelectionMode SelectionMode { get => (SelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public TouchGesture SelectionGesture { get => (TouchGesture)GetValue(SelectionGestureProperty); set => SetValue(SelectionGestureProperty, value); }
        public Color SelectionBackgroundColor { get => (Color)GetValue(SelectionBackgroundColorProperty); set => SetValue(SelectionBackgroundColorProperty, value); }
        public ICommand TapCommand { get => (ICommand)GetValue(TapCommandProperty); set => SetValue(TapCommandProperty, value); }
        public AutoFitMode AutoFitMode { get => (AutoFitMode)GetValue(AutoFitModeProperty); set => SetValue(AutoFitModeProperty, value); }
        public double ItemSize { get => (double)GetValue(ItemSizeProperty); set => SetValue(ItemSizeProperty, value); }
        public Thickness ItemSpacing { get => (Thickness)GetValue(ItemSpacingProperty); set => SetValue(ItemSpacingProperty, value); }
        public bool IsScrollBarVisible { get => (bool)GetValue(IsScrollBarVisibleProperty); set => SetValue(IsScrollBarVisibleProperty, value); }
        public bool IsStickyGroupHeader { get => (bool)GetValue(IsStickyGroupHeaderProperty); set => SetValue(IsStickyGroupHeaderProperty, value); }
        public bool ForceGoback { get => (bool)GetValue(ForceGobackProperty); set => SetValue(ForceGobackProperty, value); }

        // Filter and group rules; never null, so code can set DataSource.Filter directly.
        public Syncfusion.DataSource.DataSource DataSource
        {
            get => dataSource;
            set
            {
                if (dataSource != null) dataSource.Changed -= OnDataSourceChanged;
                dataSource = value;
                if (dataSource != null) dataSource.Changed += OnDataSourceChanged;
                Refresh();
            }
        }

        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        void OnDataSourceChanged(object sender, EventArgs e) => Refresh();

        void OnChanged(object oldValue, object newValue)
        {
            if (oldValue is INotifyCollectionChanged o) o.CollectionChanged -= OnCollectionChanged;
            if (newValue is INotifyCollectionChanged n) n.CollectionChanged += OnCollectionChanged;
            Refresh();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Refresh();

        void Refresh()
        {
            if (Device.IsInvokeRequired) Device.BeginInvokeOnMainThread(Rebuild);
            else Rebuild();
        }

        void Rebuild()
        {
            rows.Children.Clear();
            if (ItemsSource == null) return;
            var filter = DataSource?.Filter;
            var items = ItemsSource.Cast<object>().Where(i => filter == null || filter(i)).ToList();
            var groupBy = DataSource?.GroupDescriptors.FirstOrDefault()?.PropertyName;
            if (string.IsNullOrEmpty(groupBy))
            {
                foreach (var item in items) AddRow(item);
                return;
            }
            foreach (var group in items.GroupBy(i => i?.GetType().GetProperty(groupBy)?.GetValue(i)).OrderBy(g => g.Key?.ToString()))
            {
                rows.Children.Add(Make(GroupHeaderTemplate, new Group { Key = group.Key }) ?? new Label { Text = group.Key?.ToString() });
                foreach (var item in group) AddRow(item);
            }
        }

        void AddRow(object item)
        {
            var view = Make(ItemTemplate, item) ?? new Label { Text = item?.ToString(), BindingContext = item };
            // Rows answer a tap only when something would notice it.
            if (TapCommand != null || ItemTapped != null || SelectionMode != SelectionMode.None)
            {
                var tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) => OnItemTapped(item);
                view.GestureRecognizers.Add(tap);
            }
            rows.Children.Add(view);
        }

        View Make(DataTemplate template, object item)
        {
            if (template is DataTemplateSelector selector) template = selector.SelectTemplate(item, this);
            var content = template?.CreateContent();
            if (content is ViewCell cell) content = cell.View;
            if (!(content is View view)) return null;
            view.BindingContext = item;
            return view;
        }

        void OnItemTapped(object item)
        {
            if (!IsEnabled) return;
            if (SelectionMode == SelectionMode.SingleDeselect && Equals(SelectedItem, item)) SelectedItem = null;
            else if (SelectionMode != SelectionMode.None) SelectedItem = item;
            var args = new ItemTappedEventArgs(item);
            ItemTapped?.Invoke(this, args);
            if (TapCommand?.CanExecute(args) == true) TapCommand.Execute(args);
        }

        // What a group header binds to: Key is the grouped property's value.
        sealed class Group
        {
            public object Key { get; set; }
        }
    }
}
