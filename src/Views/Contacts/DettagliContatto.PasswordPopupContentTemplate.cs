/*
 * Builds, in code, the visual tree for a password confirmation popup. The tree is a grid stacking
 * a question label, a bordered password entry with an error marker and a hidden required-field
 * note, a hidden busy indicator and a confirm button. LoadDataTemplate creates the named controls
 * first, registers them in a NameScope on the grid, then configures and places them. Styles come
 * through FindResource, which checks root's resources before the application's. The confirm
 * button's click goes to root.SfButton_Clicked, and the entry's text binds two-way to a password
 * property of the BindingContext the popup inherits.
 */
using AlleLin.Controls;
using AlleLin.Models;
using AlleLin.ViewModels;
using AlleLin.Views.IsBusy;
using AlleLin.Views.LabelErrors;
using AlleLin.Views.Layout;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Contacts
{
    public partial class DettagliContatto : ContentPage
    {
        private sealed partial class PasswordPopupContentTemplate
        {
            /// <summary>
            /// Builds a new grid and new controls on each call, so no two calls share controls or a
            /// name scope.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var grid = new Grid
                {
                    Padding = new Thickness(10),
                    Margin = new Thickness(20)
                };
                grid.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var passwordEntry = new BorderlessEntry();
                var labelErrorCerchietto = new LabelErrorCerchietto();
                var buttonInviaConferma = new ButtonRegion();

                // The name scope is attached to this grid, so lookups of PasswordEntry,
                // LabelErrorCerchietto or ButtonInviaConferma within this tree find these exact
                // instances. StyleId is set only when it is still null, so a value the control
                // already holds is kept.
                var nameScope = new NameScope();
                NameScope.SetNameScope(grid, nameScope);
                ((INameScope)nameScope).RegisterName("PasswordEntry", passwordEntry);
                if (passwordEntry.StyleId == null)
                    passwordEntry.StyleId = "PasswordEntry";
                ((INameScope)nameScope).RegisterName("LabelErrorCerchietto", labelErrorCerchietto);
                if (labelErrorCerchietto.StyleId == null)
                    labelErrorCerchietto.StyleId = "LabelErrorCerchietto";
                ((INameScope)nameScope).RegisterName("ButtonInviaConferma", buttonInviaConferma);
                if (buttonInviaConferma.StyleId == null)
                    buttonInviaConferma.StyleId = "ButtonInviaConferma";

                var questionLabel = new LabelBodyRegion();
                questionLabel.SetValue(Label.TextProperty, "Sei sicuro di voler eliminare la tua utenza?");
                // GetNamedSize returns the platform's Medium size for a label of this type, so the
                // size is chosen per platform rather than fixed.
                questionLabel.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Medium, questionLabel));
                questionLabel.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
                Grid.SetRow(questionLabel, 0);
                grid.Children.Add(questionLabel);

                var passwordStack = new StackLayout();
                Grid.SetRow(passwordStack, 1);

                var passwordLabel = new LabelBodyRegion();
                passwordLabel.SetValue(Label.TextProperty, "Inserisci la tua password per confermare l'operazione");
                passwordLabel.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Medium, passwordLabel));
                passwordLabel.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
                Grid.SetRow(passwordLabel, 0);
                passwordStack.Children.Add(passwordLabel);

                var border = new SfBorder();
                border.SetDynamicResource(SfBorder.BackgroundColorProperty, "Gray-White");
                // The border colour is bound to the entry's IsFocused value, so it is re-evaluated
                // whenever focus enters or leaves the password field.
                border.SetBinding(SfBorder.BorderColorProperty, new Binding("IsFocused", converterParameter: "3", source: passwordEntry));
                // If neither resource dictionary has the key, the cast yields null and the border
                // keeps its default style.
                border.Style = FindResource("SfBorderStyle") as Style;

                var entryGrid = new Grid();
                entryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                entryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                // The path "password" resolves against the inherited BindingContext, and TwoWay
                // pushes typed text back into that property.
                passwordEntry.SetBinding(Entry.TextProperty, "password", BindingMode.TwoWay);
                passwordEntry.SetValue(Entry.IsPasswordProperty, true);
                passwordEntry.SetValue(Entry.PlaceholderProperty, "Password");
                passwordEntry.SetDynamicResource(Entry.PlaceholderColorProperty, "Gray-700");
                passwordEntry.Style = FindResource("EntryStyle") as Style;
                passwordEntry.SetDynamicResource(Entry.TextColorProperty, "Gray-900");
                entryGrid.Children.Add(passwordEntry);

                // Column 1 is Auto-sized, so the marker takes only its own width while the entry
                // fills the star column. The marker starts hidden.
                Grid.SetColumn(labelErrorCerchietto, 1);
                labelErrorCerchietto.IsVisible = false;
                entryGrid.Children.Add(labelErrorCerchietto);

                border.SetValue(ContentView.ContentProperty, entryGrid);
                passwordStack.Children.Add(border);

                // The top margin of -5 pulls the required-field note up against the border above
                // it. The note starts hidden.
                var requiredLabel = new Label
                {
                    Margin = new Thickness(15, -5, 0, 10)
                };
                requiredLabel.FontSize = Device.GetNamedSize(NamedSize.Small, requiredLabel);
                requiredLabel.IsVisible = false;
                requiredLabel.Text = "Campo obbligatorio";
                requiredLabel.SetDynamicResource(Label.TextColorProperty, "Red");
                requiredLabel.VerticalOptions = LayoutOptions.FillAndExpand;
                passwordStack.Children.Add(requiredLabel);

                grid.Children.Add(passwordStack);

                // The indicator starts hidden in row 3 at a fixed height of 50. With
                // InputTransparent false, once shown it takes touches in its row instead of
                // letting them pass through.
                var busyIndicator = new IsBusyTrasparent();
                Grid.SetRow(busyIndicator, 3);
                busyIndicator.IsVisible = false;
                busyIndicator.InputTransparent = false;
                busyIndicator.HeightRequest = 50;
                grid.Children.Add(busyIndicator);

                Grid.SetRow(buttonInviaConferma, 4);
                buttonInviaConferma.Margin = new Thickness(0, 5, 0, 5);
                // Clicks are handled by root's SfButton_Clicked method rather than by this class.
                buttonInviaConferma.Clicked += root.SfButton_Clicked;
                buttonInviaConferma.SetValue(SfButton.TextProperty, "CONFERMA");
                grid.Children.Add(buttonInviaConferma);

                return grid;
            }

            private object FindResource(string key)
            {
                // A key found in root's resources wins over an application-wide key with the same
                // name. The null checks mean a missing owner or dictionary falls through to the
                // next source. When neither source has the key, the method returns null.
                if (root != null && root.Resources != null && root.Resources.TryGetValue(key, out var value))
                    return value;
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                    return value;
                return null;
            }
        }
    }
}
