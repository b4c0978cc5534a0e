// Stands in for Syncfusion SfDatePicker (Syncfusion.Xamarin.SfPicker): opening it (IsOpen = true)
// pushes a modal page with a date picker and OK/Annulla buttons. OK closes it and runs OkCommand
// with SelectionChangedEventArgs whose NewValue holds the chosen year, month and day.
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.SfPicker.XForms
{
    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(object newValue) => NewValue = newValue;
        public object NewValue { get; }
    }
}

namespace Syncfusion.XForms.Pickers
{
    public enum PickerMode { Default, Dialog }
    public enum DateFormat { dd_MMM_yyyy }

    public class SfDatePicker : ContentView
    {
        static BindableProperty P<T>(string name, T def = default, BindingMode mode = BindingMode.OneWay, BindableProperty.BindingPropertyChangedDelegate changed = null) =>
            BindableProperty.Create(name, typeof(T), typeof(SfDatePicker), def, mode, propertyChanged: changed);

        public static readonly BindableProperty IsOpenProperty = P(nameof(IsOpen), false, BindingMode.TwoWay, (b, o, n) => ((SfDatePicker)b).Sync());
        public static readonly BindableProperty MinimumDateProperty = P(nameof(MinimumDate), new DateTime(1900, 1, 1));
        public static readonly BindableProperty OkCommandProperty = P<ICommand>(nameof(OkCommand));
        /// <summary>
        /// PickerMode, Format, ShowFooter, the header colours and the day, month and year header
        /// texts are only stored in this stub. Nothing reads them, and HeaderText only becomes the
        /// modal page's title. Syncfusion's date picker uses these properties to draw its header,
        /// footer and column headers.
        /// </summary>
        public static readonly BindableProperty PickerModeProperty = P(nameof(PickerMode), PickerMode.Default);
        public static readonly BindableProperty FormatProperty = P(nameof(Format), DateFormat.dd_MMM_yyyy);
        public static readonly BindableProperty ShowFooterProperty = P(nameof(ShowFooter), false);
        public static readonly BindableProperty HeaderTextProperty = P<string>(nameof(HeaderText));
        public static readonly BindableProperty HeaderTextColorProperty = P(nameof(HeaderTextColor), Color.Default);
        public static readonly BindableProperty HeaderBackgroundColorProperty = P(nameof(HeaderBackgroundColor), Color.Default);
        public static readonly BindableProperty DayHeaderTextProperty = P<string>(nameof(DayHeaderText));
        public static readonly BindableProperty MonthHeaderTextProperty = P<string>(nameof(MonthHeaderText));
        public static readonly BindableProperty YearHeaderTextProperty = P<string>(nameof(YearHeaderText));

        ContentPage page;

        public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
        public DateTime MinimumDate { get => (DateTime)GetValue(MinimumDateProperty); set => SetValue(MinimumDateProperty, value); }
        public ICommand OkCommand { get => (ICommand)GetValue(OkCommandProperty); set => SetValue(OkCommandProperty, value); }
        public PickerMode PickerMode { get => (PickerMode)GetValue(PickerModeProperty); set => SetValue(PickerModeProperty, value); }
        public DateFormat Format { get => (DateFormat)GetValue(FormatProperty); set => SetValue(FormatProperty, value); }
        public bool ShowFooter { get => (bool)GetValue(ShowFooterProperty); set => SetValue(ShowFooterProperty, value); }
        public string HeaderText { get => (string)GetValue(HeaderTextProperty); set => SetValue(HeaderTextProperty, value); }
        public Color HeaderTextColor { get => (Color)GetValue(HeaderTextColorProperty); set => SetValue(HeaderTextColorProperty, value); }
        public Color HeaderBackgroundColor { get => (Color)GetValue(HeaderBackgroundColorProperty); set => SetValue(HeaderBackgroundColorProperty, value); }
        public string DayHeaderText { get => (string)GetValue(DayHeaderTextProperty); set => SetValue(DayHeaderTextProperty, value); }
        public string MonthHeaderText { get => (string)GetValue(MonthHeaderTextProperty); set => SetValue(MonthHeaderTextProperty, value); }
        public string YearHeaderText { get => (string)GetValue(YearHeaderTextProperty); set => SetValue(YearHeaderTextProperty, value); }

        void Sync()
        {
            if (IsOpen && page == null) Open();
            else if (!IsOpen && page != null) Close();
        }

        void Open()
        {
            var app = Application.Current;
            if (app?.MainPage == null) return;
            var picker = new DatePicker { MinimumDate = MinimumDate, Date = DateTime.Today < MinimumDate ? MinimumDate : DateTime.Today };
            var ok = new Button { Text = "OK" };
            var cancel = new Button { Text = "Annulla" };
            ok.Clicked += (s, e) => Confirm(picker.Date);
            cancel.Clicked += (s, e) => IsOpen = false;
            page = new ContentPage
            {
                Title = HeaderText,
                Content = new StackLayout
                {
                    Children =
                    {
                        picker,
                        new StackLayout { Orientation = StackOrientation.Horizontal, Children = { cancel, ok } }
                    }
                }
            };
            app.ModalPopped += OnModalPopped;
            var shown = page;
            OnMainThread(() => app.MainPage.Navigation.PushModalAsync(shown));
        }

        // NewValue is [year, month, day] as "yyyy", "MM", "dd": the app joins [2]/[1]/[0] into dd/MM/yyyy.
        void Confirm(DateTime date)
        {
            var parts = new ObservableCollection<object>();
            foreach (var f in new[] { "yyyy", "MM", "dd" }) parts.Add(date.ToString(f, CultureInfo.InvariantCulture));
            var args = new Syncfusion.SfPicker.XForms.SelectionChangedEventArgs(parts);
            IsOpen = false;
            if (OkCommand?.CanExecute(args) == true) OkCommand.Execute(args);
        }

        void Close()
        {
            var shown = page;
            Finish();
            var nav = Application.Current?.MainPage?.Navigation;
            OnMainThread(() => nav?.ModalStack.LastOrDefault() == shown ? nav.PopModalAsync() : null);
        }

        // The modal page was popped from outside (the back key): like Annulla.
        void OnModalPopped(object sender, ModalPoppedEventArgs e)
        {
            if (e.Modal != page) return;
            Finish();
            IsOpen = false;
        }

        void Finish()
        {
            Application.Current.ModalPopped -= OnModalPopped;
            page = null;
        }

        static void OnMainThread(Func<System.Threading.Tasks.Task> action)
        {
            if (Device.IsInvokeRequired) Device.BeginInvokeOnMainThread(() => action());
            else action();
        }
    }
}
