/*
 * Builds a DataTemplate whose factory creates a fresh bold, centered "ATTENZIONE" label each time
 * the template is instantiated, taking its color and style from app resources.
 */
using AlleLin.Views.Layout;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Contacts
{
    public partial class DettagliContatto : ContentPage
    {
        private DataTemplate CreaHeaderTemplateAttenzione()
        {
            return new DataTemplate(() =>
            {
                var label = new Label();
                // SetDynamicResource binds to the resource key rather than copying its current
                // value, so the label follows later changes to that resource.
                label.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");
                label.Text = "ATTENZIONE";
                label.FontAttributes = FontAttributes.Bold;
                label.FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
                label.SetDynamicResource(VisualElement.StyleProperty, "LabelStyle");
                label.HorizontalTextAlignment = TextAlignment.Center;
                label.VerticalTextAlignment = TextAlignment.Center;
                return label;
            });
        }
    }
}
