/*
 * Builds the ASL login form for the Login page in code rather than XAML and hands it out through a
 * small template object. AslContentTemplate keeps a reference to the page, and each
 * LoadDataTemplate call asks the page to build a new Grid. That Grid has its own name scope and
 * six auto-height rows: title, e-mail, password, busy indicator, login button and the
 * structure-change link. Its inputs, error markers and commands are bound by property name to
 * whatever BindingContext the grid receives. Fonts, converters and styles come from
 * FindStaticResource, which looks in page resources before application resources.
 */
using AlleLin.ViewModels.Forms;
using AlleLin.Views.IsBusy;
using AlleLin.Views.LabelErrors;
using AlleLin.Views.Layout;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.TextInputLayout;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Forms
{
    public partial class Login : ContentPage
    {
        /// <summary>
        /// Template loader that defers to the owning page, so every load builds a separate control
        /// tree instead of sharing one.
        /// </summary>
        private sealed class AslContentTemplate
        {
            internal object[] parentValues;
            internal Login root;

            /// <summary>
            /// Needs root to be set before the first call. A missing root raises a
            /// NullReferenceException here.
            /// </summary>
            internal object LoadDataTemplate() => root.LoadAslLoginTemplate();
        }

        /// <summary>
        /// Builds a fresh Grid on each call and returns it as object, so it matches
        /// LoadDataTemplate's signature. All bindings are paths only, with no source, so they
        /// resolve against the view model the grid inherits or is given.
        /// </summary>
        private object LoadAslLoginTemplate()
        {
            var grid = new Grid();
            // A separate name scope lets names such as UsernameAslEntry be registered again in
            // each new grid without clashing with the page's own names.
            var nameScope = new NameScope();
            NameScope.SetNameScope(grid, nameScope);

            grid.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");
            grid.Padding = new Thickness(10);
            grid.Margin = new Thickness(20);
            // While IsBusyASL is true the whole form stops taking touches, so a login cannot be
            // submitted twice while one is running.
            grid.SetBinding(VisualElement.InputTransparentProperty, "IsBusyASL");
            // Six Auto rows fill indexes 0 to 5. Adding a control means adding a row and shifting
            // the Grid.SetRow indexes below it.
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var titleLabel = new Label();
            titleLabel.SetBinding(Label.TextProperty, "TextLabelAsl");
            titleLabel.SetDynamicResource(VisualElement.StyleProperty, "LabelStyle");
            // The cast needs a string or null. Any other resource type under this key throws
            // InvalidCastException.
            titleLabel.FontFamily = (string)FindStaticResource("Montserrat-SemiBold");
            titleLabel.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            titleLabel.HorizontalTextAlignment = TextAlignment.Center;
            Grid.SetRow(titleLabel, 0);
            grid.Children.Add(titleLabel);

            var usernameStack = new StackLayout();
            Grid.SetRow(usernameStack, 1);
            var usernameGrid = new Grid();
            usernameGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            usernameGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            var usernameLayout = new InputLayoutRegion();
            usernameLayout.SetValue(SfTextInputLayout.HintProperty, "e-Mail");
            Grid.SetColumn(usernameLayout, 0);
            // Spanning both columns lets the input use the full width. The error marker placed in
            // column 1 then sits over its right edge instead of narrowing it.
            Grid.SetColumnSpan(usernameLayout, 2);
            // Two-way, so error state changed on the input layout flows back into the view model
            // flag as well as the other way.
            usernameLayout.SetBinding(SfTextInputLayout.HasErrorProperty, "IsVisibleErrorUsernameASL", BindingMode.TwoWay);
            usernameLayout.SetValue(SfTextInputLayout.ErrorTextProperty, "Campo obbligatorio");
            var usernameEntry = new EntryRegion();
            ((INameScope)nameScope).RegisterName("UsernameAslEntry", usernameEntry);
            usernameEntry.StyleId = "UsernameAslEntry";
            usernameEntry.SetValue(Entry.PlaceholderProperty, "E-Mail Accesso ASL");
            usernameEntry.SetBinding(Entry.TextProperty, "UsernameASL", BindingMode.TwoWay);
            usernameLayout.SetValue(SfTextInputLayout.InputViewProperty, usernameEntry);
            usernameGrid.Children.Add(usernameLayout);
            var usernameError = new LabelErrorCerchietto();
            Grid.SetColumn(usernameError, 1);
            usernameError.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleErrorUsernameASL", BindingMode.TwoWay);
            usernameGrid.Children.Add(usernameError);
            usernameStack.Children.Add(usernameGrid);
            grid.Children.Add(usernameStack);

            var passwordStack = new StackLayout();
            Grid.SetRow(passwordStack, 2);
            var passwordBorder = new SfBorder();
            passwordBorder.SetDynamicResource(SfBorder.BackgroundColorProperty, "Gray-White");
            // The border colour follows the focus state of the element found as PasswordEntry,
            // passed through ColorConverter with parameter "3". That lookup runs against the
            // page's name scope, not the new grid scope, when the template is built.
            passwordBorder.SetBinding(SfBorder.BorderColorProperty, new Binding(
                "IsFocused",
                converter: (IValueConverter)FindStaticResource("ColorConverter"),
                converterParameter: "3",
                source: this.FindByName<Element>("PasswordEntry")));
            passwordBorder.Style = (Style)FindStaticResource("SfBorderStyle");
            var passwordGrid = new Grid();
            passwordGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            passwordGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            var passwordLayout = new InputLayoutRegion();
            passwordLayout.SetValue(SfTextInputLayout.HintProperty, "Password");
            Grid.SetColumn(passwordLayout, 0);
            Grid.SetColumnSpan(passwordLayout, 2);
            passwordLayout.SetValue(SfTextInputLayout.EnablePasswordVisibilityToggleProperty, true);
            passwordLayout.SetValue(SfTextInputLayout.ErrorTextProperty, "Campo obbligatorio");
            passwordLayout.SetBinding(SfTextInputLayout.HasErrorProperty, "IsVisibleErrorPasswordASL", BindingMode.TwoWay);
            var passwordEntry = new EntryRegion();
            ((INameScope)nameScope).RegisterName("PasswordAslEntry", passwordEntry);
            passwordEntry.StyleId = "PasswordAslEntry";
            passwordEntry.SetValue(Entry.IsPasswordProperty, true);
            passwordEntry.SetValue(Entry.PlaceholderProperty, "Password accesso ASL");
            // Entry.Text binds two-way by default, so the typed password reaches PasswordASL
            // without an explicit mode.
            passwordEntry.SetBinding(Entry.TextProperty, "PasswordASL");
            passwordLayout.SetValue(SfTextInputLayout.InputViewProperty, passwordEntry);
            passwordGrid.Children.Add(passwordLayout);
            var passwordError = new LabelErrorCerchietto();
            Grid.SetColumn(passwordError, 1);
            passwordError.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleErrorPassword", BindingMode.TwoWay);
            passwordGrid.Children.Add(passwordError);
            passwordBorder.Content = passwordGrid;
            passwordStack.Children.Add(passwordBorder);
            var passwordErrorLabel = new Label();
            // The negative top margin of -5 pulls the message up against the bordered field above
            // it.
            passwordErrorLabel.Margin = new Thickness(15, -5, 0, 10);
            passwordErrorLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            passwordErrorLabel.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleErrorPasswordASL", BindingMode.TwoWay);
            passwordErrorLabel.Text = "Campo obbligatorio";
            passwordErrorLabel.SetDynamicResource(Label.TextColorProperty, "Red");
            passwordErrorLabel.VerticalOptions = LayoutOptions.FillAndExpand;
            passwordStack.Children.Add(passwordErrorLabel);
            grid.Children.Add(passwordStack);

            var busyIndicator = new IsBusyTrasparent();
            Grid.SetRow(busyIndicator, 3);
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusyASL", BindingMode.TwoWay);
            // The indicator is a grid child of fixed 50 height, shown only while the busy flag is
            // set.
            busyIndicator.InputTransparent = false;
            busyIndicator.HeightRequest = 50;
            grid.Children.Add(busyIndicator);

            var loginButton = new ButtonRegion();
            Grid.SetRow(loginButton, 4);
            loginButton.Margin = new Thickness(0, 5, 0, 5);
            loginButton.SetBinding(SfButton.CommandProperty, "LoginASLCommand");
            loginButton.SetBinding(VisualElement.IsEnabledProperty, "IsVisible");
            loginButton.SetValue(SfButton.TextProperty, "Accedi");
            grid.Children.Add(loginButton);

            var changeStructureLabel = new Label();
            ((INameScope)nameScope).RegisterName("CambioStrutturaLabel", changeStructureLabel);
            changeStructureLabel.StyleId = "CambioStrutturaLabel";
            changeStructureLabel.Text = "Cambia Struttura";
            changeStructureLabel.SetDynamicResource(VisualElement.StyleProperty, "LabelStyle");
            changeStructureLabel.FontFamily = (string)FindStaticResource("Montserrat-SemiBold");
            changeStructureLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            changeStructureLabel.HorizontalTextAlignment = TextAlignment.Center;
            changeStructureLabel.Margin = new Thickness(0, 30, 0, 0);
            Grid.SetRow(changeStructureLabel, 5);
            var changeStructureTap = new TapGestureRecognizer();
            changeStructureTap.SetBinding(TapGestureRecognizer.CommandProperty, "CambioStrutturaCommand");
            // The tapped Label itself becomes the command parameter, so CambioStrutturaCommand
            // receives the view that raised it.
            changeStructureTap.CommandParameter = changeStructureLabel;
            changeStructureLabel.GestureRecognizers.Add(changeStructureTap);
            grid.Children.Add(changeStructureLabel);

            return grid;
        }

        /// <summary>
        /// Returns page-level resources as stored. Only application-level hits are unwrapped from
        /// OnPlatform&lt;string&gt;, and an unknown key yields null, which the callers' casts pass
        /// through unchanged.
        /// </summary>
        private object FindStaticResource(string key)
        {
            // Page resources win over application resources that use the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // The theme's fonts are OnPlatform<string>: the font name for this platform is returned.
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value is OnPlatform<string> font ? (string)font : value;
            // Null reaches callers as a null font family, converter or style, not as an exception.
            return null;
        }
    }
}
