/*
 * Builds a Login page header as a DataTemplate whose content is a new bold, centered label bound
 * to TextHeaderAsl; LoadDataTemplate creates the template and then one label from it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Forms
{
	[XamlFilePath("Views\\Forms\\Login.xaml")]
	public partial class Login : global::Xamarin.Forms.ContentPage
	{
		private static object CreateHeaderLabel()
		{
			var label = new Label();
			// A dynamic resource follows later changes to the PrimaryBackgroundColor entry.
			label.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");
			label.SetBinding(Label.TextProperty, "TextHeaderAsl");
			label.FontAttributes = FontAttributes.Bold;
			label.FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
			// Values set directly on the label, such as the bold font, take precedence over
			// LabelStyle.
			label.SetDynamicResource(VisualElement.StyleProperty, "LabelStyle");
			label.HorizontalTextAlignment = TextAlignment.Center;
			label.VerticalTextAlignment = TextAlignment.Center;
			return label;
		}

		private sealed class AslHeaderTemplate
		{
			internal object[] parentValues;
			internal Login root;

			/// <summary>
			/// Each call makes a new template and a new label.
			/// </summary>
			internal object LoadDataTemplate() => CreateHeaderTemplate().CreateContent();
		}

		private static DataTemplate CreateHeaderTemplate()
		{
			return new DataTemplate(CreateHeaderLabel);
		}
	}
}
