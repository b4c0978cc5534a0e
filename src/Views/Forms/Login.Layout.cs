/*
 * Builds the login page in code with a LoginPageViewModel as binding context, binding the form's
 * fields, commands and visibility to it, then stacks two popups and a busy overlay above the form
 * in an absolute layout.
 */
using AlleLin.ViewModels;
using AlleLin.ViewModels.Forms;
using AlleLin.Views.IsBusy;
using AlleLin.Views.LabelErrors;
using AlleLin.Views.Layout;

using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.PopupLayout;
using Syncfusion.XForms.TextInputLayout;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Forms
{
    public partial class Login : ContentPage
    {
        private ImageLogo logo;
        private EntryRegion UsernameEntry;
        private EntryRegion PasswordEntry;
        private Label ForgotUsernameAndPasswordLabel;
        private Label SmartLoginLabel;
        private StackLayout stackRegistrazione;
        private Label lblRegistrati;
        private SfPopupLayout popupLayout;
        private SfPopupLayout popupLayoutASL;

        /// <summary>
        /// Child order in rootLayout sets stacking, so the busy overlay, added last, covers the
        /// form and both popups.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary();
            Resources.Add("ColorConverter", new Converters.BooleanToColorConverter());
            Resources.MergedWith = typeof(Styles);
            SetDynamicResource(BackgroundColorProperty, "PrimaryBackgroundColor");
            NavigationPage.SetHasNavigationBar(this, false);

            BindingContext = new LoginPageViewModel();

            Style FindStyle(string key)
            {
                if (Resources.TryGetValue(key, out var value)
                    || (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value)))
                    return value as Style;
                return null;
            }

            var rootLayout = new AbsoluteLayout();
            rootLayout.SetBinding(InputTransparentProperty, nameof(BaseViewModel.IsBusy));

            var mainStack = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };
            AbsoluteLayout.SetLayoutBounds(mainStack, new Rectangle(1, 1, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainStack, AbsoluteLayoutFlags.All);

            var scrollView = new ScrollView
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                InputTransparent = false,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            var formStack = new StackLayout
            {
                Margin = new Thickness(20),
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            formStack.WidthRequest = Device.RuntimePlatform == Device.UWP ? 350 : -1;

            var formGrid = new Grid
            {
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                InputTransparent = false
            };
            for (int row = 0; row < 9; row++)
                formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            logo = new ImageLogo();
            formGrid.Children.Add(logo);

            // Username
            var usernameStack = new StackLayout();
            Grid.SetRow(usernameStack, 1);
            var usernameGrid = new Grid();
            usernameGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            usernameGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            var usernameLayout = new InputLayoutRegion { Hint = "Username", ErrorText = "Campo obbligatorio" };
            Grid.SetColumn(usernameLayout, 0);
            Grid.SetColumnSpan(usernameLayout, 2);
            usernameLayout.SetBinding(SfTextInputLayout.HasErrorProperty, "IsVisibleValiditationUsername", BindingMode.TwoWay);
            UsernameEntry = new EntryRegion { Placeholder = "Username" };
            UsernameEntry.SetBinding(Entry.TextProperty, "Username", BindingMode.TwoWay);
            usernameLayout.InputView = UsernameEntry;
            usernameGrid.Children.Add(usernameLayout);
            var usernameError = new LabelErrorCerchietto();
            Grid.SetColumn(usernameError, 1);
            usernameError.SetBinding(IsVisibleProperty, "IsVisibleErrorUsername", BindingMode.TwoWay);
            usernameGrid.Children.Add(usernameError);
            usernameStack.Children.Add(usernameGrid);
            formGrid.Children.Add(usernameStack);

            // Password
            var passwordStack = new StackLayout();
            Grid.SetRow(passwordStack, 2);
            var passwordGrid = new Grid();
            passwordGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            passwordGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            var passwordLayout = new InputLayoutRegion
            {
                Hint = "Password",
                EnablePasswordVisibilityToggle = true,
                ErrorText = "Campo obbligatorio"
            };
            Grid.SetColumn(passwordLayout, 0);
            Grid.SetColumnSpan(passwordLayout, 2);
            passwordLayout.SetBinding(SfTextInputLayout.HasErrorProperty, "IsVisibleValiditationPassword", BindingMode.TwoWay);
            PasswordEntry = new EntryRegion { IsPassword = true, Placeholder = "Password" };
            PasswordEntry.SetBinding(Entry.TextProperty, "Password");
            passwordLayout.InputView = PasswordEntry;
            passwordGrid.Children.Add(passwordLayout);
            var passwordError = new LabelErrorCerchietto();
            Grid.SetColumn(passwordError, 1);
            passwordError.SetBinding(IsVisibleProperty, "IsVisibleErrorPassword", BindingMode.TwoWay);
            passwordGrid.Children.Add(passwordError);
            passwordStack.Children.Add(passwordGrid);
            formGrid.Children.Add(passwordStack);

            // Forgotten credentials
            ForgotUsernameAndPasswordLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 20, 0, 20),
                Text = "Username o password dimenticata?"
            };
            Grid.SetRow(ForgotUsernameAndPasswordLabel, 3);
            ForgotUsernameAndPasswordLabel.SetDynamicResource(StyleProperty, "LabelStyle");
            ForgotUsernameAndPasswordLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryForegroundColor");
            var forgotTap = new TapGestureRecognizer { CommandParameter = ForgotUsernameAndPasswordLabel };
            forgotTap.SetBinding(TapGestureRecognizer.CommandProperty, "ForgotUsernameAndPasswordCommand");
            ForgotUsernameAndPasswordLabel.GestureRecognizers.Add(forgotTap);
            formGrid.Children.Add(ForgotUsernameAndPasswordLabel);

            // Login
            var loginButton = new ButtonRegion
            {
                Margin = new Thickness(0, 5),
                HeightRequest = 50,
                Text = "Accedi"
            };
            Grid.SetRow(loginButton, 4);
            loginButton.SetBinding(SfButton.CommandProperty, "LoginCommand");
            loginButton.SetBinding(IsEnabledProperty, "IsVisible");
            formGrid.Children.Add(loginButton);

            // Fingerprint / face login
            SmartLoginLabel = new Label
            {
                Margin = new Thickness(0, 20, 0, 20),
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(SmartLoginLabel, 8);
            SmartLoginLabel.SetDynamicResource(StyleProperty, "LabelStyle");
            SmartLoginLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryForegroundColor");
            SmartLoginLabel.SetBinding(IsVisibleProperty, "IsVisibleLlbSmartLogin", BindingMode.TwoWay);
            SmartLoginLabel.Text = Device.RuntimePlatform == Device.iOS
                ? "Login con Touch/Face id"
                : Device.RuntimePlatform == Device.Android ? "Login con impronta digitale" : null;
            var smartLoginTap = new TapGestureRecognizer { CommandParameter = SmartLoginLabel };
            smartLoginTap.SetBinding(TapGestureRecognizer.CommandProperty, "SmartLoginCommand");
            SmartLoginLabel.GestureRecognizers.Add(smartLoginTap);
            formGrid.Children.Add(SmartLoginLabel);

            formStack.Children.Add(formGrid);
            scrollView.Content = formStack;
            mainStack.Children.Add(scrollView);

            // Sign-up
            stackRegistrazione = new StackLayout
            {
                Margin = new Thickness(0, 30, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.End
            };
            var registrationRow = new StackLayout
            {
                VerticalOptions = LayoutOptions.End,
                Orientation = StackOrientation.Horizontal,
                Spacing = 1,
                Padding = new Thickness(0, 0, 0, 25)
            };
            lblRegistrati = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = FindStyle("LabelStyle"),
                Text = "Non sei ancora registrato?",
                VerticalTextAlignment = TextAlignment.Center
            };
            registrationRow.Children.Add(lblRegistrati);
            var signUpButton = new SfButton
            {
                CornerRadius = new Thickness(4),
                Style = FindStyle("SfFlatButtonStyle"),
                Text = "Registrati"
            };
            signUpButton.SetBinding(SfButton.CommandProperty, "SignUpCommand");
            registrationRow.Children.Add(signUpButton);
            stackRegistrazione.Children.Add(registrationRow);
            mainStack.Children.Add(stackRegistrazione);

            rootLayout.Children.Add(mainStack);

            // Popup
            var popupStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = false
            };
            popupLayout = new SfPopupLayout { RelativePosition = RelativePosition.AlignTop };
            popupLayout.SetBinding(SfPopupLayout.IsOpenProperty, "DisplayPopup");
            var popupView = new PopupView
            {
                ShowHeader = false,
                ShowFooter = false,
                AutoSizeMode = AutoSizeMode.Height,
                AnimationMode = AnimationMode.Zoom
            };
            var popupContent = new PopupContentTemplate { root = this };
            popupView.ContentTemplate = new DataTemplate(popupContent.LoadDataTemplate);
            popupContent.parentValues = new object[] { popupView.ContentTemplate, popupView, popupLayout, popupStack, rootLayout, this };
            popupLayout.PopupView = popupView;
            popupStack.Children.Add(popupLayout);
            rootLayout.Children.Add(popupStack);

            // Popup with header
            popupLayoutASL = new SfPopupLayout { RelativePosition = RelativePosition.AlignTop };
            popupLayoutASL.SetBinding(SfPopupLayout.IsOpenProperty, "DisplayPopupAsl");
            popupLayoutASL.Closed += popupLayoutASL_Closed;
            popupLayoutASL.SetBinding(InputTransparentProperty, "IsBusyASL");
            var aslPopupView = new PopupView
            {
                AutoSizeMode = AutoSizeMode.Height,
                ShowFooter = false,
                ShowCloseButton = false,
                AnimationMode = AnimationMode.Zoom
            };
            aslPopupView.SetBinding(InputTransparentProperty, "IsBusyASL");
            var aslHeader = new AslHeaderTemplate { root = this };
            aslPopupView.HeaderTemplate = new DataTemplate(aslHeader.LoadDataTemplate);
            aslHeader.parentValues = new object[] { aslPopupView.HeaderTemplate, aslPopupView, popupLayoutASL, rootLayout, this };
            var aslContent = new AslContentTemplate { root = this };
            aslPopupView.ContentTemplate = new DataTemplate(aslContent.LoadDataTemplate);
            aslContent.parentValues = new object[] { aslPopupView.ContentTemplate, aslPopupView, popupLayoutASL, rootLayout, this };
            popupLayoutASL.PopupView = aslPopupView;
            rootLayout.Children.Add(popupLayoutASL);

            // Busy overlay
            var busyBackground = new IsBusyStackBackGround();
            AbsoluteLayout.SetLayoutBounds(busyBackground, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(busyBackground, AbsoluteLayoutFlags.All);
            busyBackground.SetBinding(IsVisibleProperty, nameof(BaseViewModel.IsBusy), BindingMode.TwoWay);
            rootLayout.Children.Add(busyBackground);

            Content = rootLayout;
        }
    }
}
