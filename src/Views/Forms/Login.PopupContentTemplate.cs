/*
 * Builds the popup content for rejected login credentials: a DataTemplate whose factory makes a
 * centered, styled Label, and a nested helper that instantiates that template through its Login
 * instance.
 */
using AlleLin.Controls;
using AlleLin.Services;
using AlleLin.ViewModels.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Forms
{
    public partial class Login : ContentPage
    {
        private DataTemplate CreateWrongCredentialsTemplate()
        {
            // The factory runs on each CreateContent call, so every popup gets a new Label.
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    Text = "La username e/o la password sono sbagliati. Per favore riprova."
                };
                // A dynamic resource keeps the color following later changes to the Gray-800
                // resource.
                label.SetDynamicResource(Label.TextColorProperty, "Gray-800");
                label.FontFamily = (string)FindStaticResource("Montserrat-SemiBold");
                label.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                label.HorizontalTextAlignment = TextAlignment.Center;
                return label;
            });
        }

        private sealed class PopupContentTemplate
        {
            internal object[] parentValues;
            internal Login root;

            /// <summary>
            /// root must be assigned first, or this throws NullReferenceException.
            /// </summary>
            internal object LoadDataTemplate() => root.CreateWrongCredentialsTemplate().CreateContent();
        }
    }
}
