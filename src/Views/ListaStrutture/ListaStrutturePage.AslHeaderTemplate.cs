/*
 * Builds a data template that makes a new bold, centered, large label each time it is used,
 * showing the bound header text; background color and style are dynamic resources, so later
 * resource changes restyle it.
 */
using AlleLin.ViewModels.ListaStrutture;
using FFImageLoading.Forms;
using Syncfusion.XForms.PopupLayout;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.ListaStrutture {
    public partial class ListaStrutturePage : ContentPage {

        private DataTemplate CreateAslHeaderTemplate() {
            return new DataTemplate(() => {
                var label = new Label();
                label.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");
                // The path resolves against the label's binding context, so that object must
                // expose TextHeaderAsl.
                label.SetBinding(Label.TextProperty, "TextHeaderAsl");
                label.FontAttributes = FontAttributes.Bold;
                label.FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
                // Values set directly on the label take precedence over matching setters in this
                // style.
                label.SetDynamicResource(VisualElement.StyleProperty, "LabelStyle");
                label.HorizontalTextAlignment = TextAlignment.Center;
                label.VerticalTextAlignment = TextAlignment.Center;
                return label;
            });
        }
    }
}
