/*
 * Builds a resource dictionary of colors, glyphs and control styles. Later entries read earlier
 * ones through this[...], so the Add order matters. Fonts are resolved once, while DynamicResource
 * values follow theme changes.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using AlleLin.Controls;
using Syncfusion.XForms.Graphics;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.ComboBox;

namespace AlleLin.Views.Settings
{
    public partial class Styles : ResourceDictionary
    {
        private void InitializeComponent()
        {
            Add("EntryPlaceholderColor", Color.FromHex("#A0FFFFFF"));
            Add("BorderBackgroundColor", Color.FromHex("#20FFFFFF"));
            Add("GradientStartColor", Color.FromHex("#012E8B"));
            Add("GradientEndColor", Color.FromHex("#3F0041"));
            Add("DropDownButtonIcon", "\uE70B");
            Add("AvatarIcon", "\uE723");

            Add("LabelStyle", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("PrimaryForegroundColor") },
                    new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) },
                    new Setter { Property = Label.LineHeightProperty, Value = 1.25 }
                }
            });

            Add("EntryStyle", new Style(typeof(BorderlessEntry))
            {
                Setters =
                {
                    new Setter { Property = Entry.PlaceholderColorProperty, Value = this["EntryPlaceholderColor"] },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent },
                    new Setter { Property = Entry.TextColorProperty, Value = new DynamicResource("Gray-White") },
                    new Setter { Property = Entry.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(Entry)) },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(15, 0) },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 40d },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand },
                    new Setter { Property = Entry.ReturnTypeProperty, Value = ReturnType.Done }
                }
            });

            var buttonStartStop = new SfGradientStop { Offset = 0 };
            ((IDynamicResourceHandler)buttonStartStop).SetDynamicResource(SfGradientStop.ColorProperty, "PrimaryColor");
            var buttonEndStop = new SfGradientStop { Offset = 1 };
            ((IDynamicResourceHandler)buttonEndStop).SetDynamicResource(SfGradientStop.ColorProperty, "PrimaryGradient");
            var buttonGradient = new SfLinearGradientBrush();
            buttonGradient.GradientStops.Add(buttonStartStop);
            buttonGradient.GradientStops.Add(buttonEndStop);

            Add("SfButtonStyle", new Style(typeof(SfButton))
            {
                Setters =
                {
                    new Setter { Property = SfButton.BackgroundGradientProperty, Value = buttonGradient },
                    new Setter { Property = SfButton.TextColorProperty, Value = new DynamicResource("Gray-White") },
                    new Setter { Property = SfButton.FontFamilyProperty, Value = FindStaticResource("Montserrat-SemiBold") },
                    new Setter { Property = SfButton.BorderWidthProperty, Value = 0d },
                    new Setter { Property = SfButton.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(SfButton)) },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 40d },
                    new Setter { Property = SfBorder.CornerRadiusProperty, Value = new Thickness(20) },
                    new Setter { Property = SfButton.VerticalTextAlignmentProperty, Value = TextAlignment.Center }
                }
            });

            Add("SfFlatButtonStyle", new Style(typeof(SfButton))
            {
                Setters =
                {
                    new Setter { Property = SfButton.BackgroundColorProperty, Value = Color.Transparent },
                    new Setter { Property = SfButton.TextColorProperty, Value = new DynamicResource("Red") },
                    new Setter { Property = SfButton.FontFamilyProperty, Value = FindStaticResource("Montserrat-SemiBold") },
                    new Setter { Property = SfButton.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(SfButton)) },
                    new Setter { Property = SfButton.VerticalTextAlignmentProperty, Value = TextAlignment.Center }
                }
            });

            Add("SfBorderStyle", new Style(typeof(SfBorder))
            {
                Setters =
                {
                    new Setter { Property = SfBorder.BackgroundColorProperty, Value = this["BorderBackgroundColor"] },
                    new Setter { Property = SfBorder.BorderColorProperty, Value = Color.Transparent },
                    new Setter { Property = SfBorder.CornerRadiusProperty, Value = new Thickness(20) },
                    new Setter { Property = SfBorder.BorderWidthProperty, Value = 1d }
                }
            });

            var backgroundGradient = new SfLinearGradientBrush
            {
                StartPoint = new Point(0, 0),
                EndPoint = new Point(1, 1)
            };
            backgroundGradient.GradientStops.Add(new SfGradientStop { Offset = 0, Color = (Color)this["GradientEndColor"] });
            backgroundGradient.GradientStops.Add(new SfGradientStop { Offset = 1, Color = (Color)this["GradientStartColor"] });

            Add("SfGradientViewStyle", new Style(typeof(SfGradientView))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.OpacityProperty, Value = 0.82 },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                    new Setter { Property = SfGradientView.BackgroundBrushProperty, Value = backgroundGradient }
                }
            });

            Add("HeaderLabelStyle", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontFamilyProperty, Value = FindStaticResource("Montserrat-Bold") },
                    new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) },
                    new Setter { Property = Label.LineHeightProperty, Value = 1.5 },
                    new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("TextHeaderLabelRegistrazione") }
                }
            });

            Add("MenuLabelStyle", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontFamilyProperty, Value = FindStaticResource("Montserrat-Bold") },
                    new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) },
                    new Setter { Property = Label.LineHeightProperty, Value = 1.5 },
                    new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("PrimaryForegroundColor") }
                }
            });

            Add("FormBorderStyle", new Style(typeof(SfBorder))
            {
                Setters =
                {
                    new Setter { Property = SfBorder.BorderColorProperty, Value = new DynamicResource("Gray-300") },
                    new Setter { Property = SfBorder.CornerRadiusProperty, Value = new Thickness(4) },
                    new Setter { Property = Xamarin.Forms.Layout.PaddingProperty, Value = new Thickness(12, 8) },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0, 8) },
                    new Setter { Property = SfBorder.BackgroundColorProperty, Value = new DynamicResource("Gray-White") }
                }
            });

            Add("EntryTextStyle", new Style(typeof(BorderlessEntry))
            {
                Setters =
                {
                    new Setter { Property = Entry.FontFamilyProperty, Value = FindStaticResource("Montserrat-Regular") },
                    new Setter { Property = Entry.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(Entry)) },
                    new Setter { Property = Entry.TextColorProperty, Value = new DynamicResource("Gray-900") },
                    new Setter { Property = Entry.PlaceholderColorProperty, Value = new DynamicResource("Gray-700") }
                }
            });

            Add("LabelTerminiServizio", new Style(typeof(BorderlessEntry))
            {
                Setters =
                {
                    new Setter { Property = Entry.FontFamilyProperty, Value = FindStaticResource("Montserrat-Regular") },
                    new Setter { Property = Entry.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(Entry)) },
                    new Setter { Property = Entry.TextColorProperty, Value = new DynamicResource("BlueTermini") }
                }
            });

            Add("LabelTestoTerminiServizio", new Style(typeof(SfCheckBox))
            {
                Setters =
                {
                    new Setter { Property = ToggleButton.FontFamilyProperty, Value = FindStaticResource("Montserrat-Regular") },
                    new Setter { Property = ToggleButton.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(ToggleButton)) },
                    new Setter { Property = ToggleButton.TextColorProperty, Value = new DynamicResource("ColoreTestoLabelTerminiServizio") },
                    new Setter { Property = ToggleButton.UncheckedColorProperty, Value = new DynamicResource("ColoreTestoLabelTerminiServizio") }
                }
            });

            Add("DatePickerStyle", new Style(typeof(DatePicker))
            {
                Setters =
                {
                    new Setter { Property = DatePicker.FontFamilyProperty, Value = FindStaticResource("Montserrat-Regular") },
                    new Setter { Property = DatePicker.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(DatePicker)) },
                    new Setter { Property = DatePicker.TextColorProperty, Value = new DynamicResource("Gray-700") }
                }
            });

            Add("ComboBoxStyle", new Style(typeof(SfComboBox))
            {
                Setters =
                {
                    new Setter { Property = SfComboBox.FontFamilyProperty, Value = FindStaticResource("Montserrat-Regular") },
                    new Setter { Property = SfComboBox.TextSizeProperty, Value = 16d },
                    new Setter { Property = SfComboBox.TextColorProperty, Value = new DynamicResource("Gray-700") },
                    new Setter { Property = SfComboBox.ShowBorderProperty, Value = false },
                    new Setter { Property = SfComboBox.WatermarkColorProperty, Value = new DynamicResource("Gray-700") }
                }
            });
        }

        private object FindStaticResource(string key)
        {
            if (TryGetValue(key, out var value))
            {
                return value;
            }

            object applicationValue = null;
            // With no current application, no resources or no matching key, this returns null, and
            // that null becomes the setter's value.
            Application.Current?.Resources?.TryGetValue(key, out applicationValue);
            return applicationValue;
        }
    }
}
