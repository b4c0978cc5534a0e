/*
 * Builds, in code, the cell shown for each item of the structures list: a tappable grid with the
 * item's logo and name, a current-structure label, a select prompt and a maintenance notice.
 * LoadDataTemplate takes the page from parentValues, so that array must be filled before the call.
 * Everything else comes from bindings on the item that becomes the cell's BindingContext. A tap
 * sends that item to a command on the binding context of the element named ListaStrutture.
 */
using AlleLin.ViewModels.ListaStrutture;
using FFImageLoading.Cache;
using FFImageLoading.Forms;
using Syncfusion.ListView.XForms;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.ListaStrutture {
    public partial class ListaStrutturePage : ContentPage {
        private sealed partial class StrutturaCellTemplate {
			/// <summary>
			/// Searched by type, so the position of the page in the array does not matter, and only
			/// the first ListaStrutturePage found is used.
			/// </summary>
			internal object[] parentValues;

			internal object LoadDataTemplate() {
				ListaStrutturePage pagina = parentValues.OfType<ListaStrutturePage>().FirstOrDefault();

				TapGestureRecognizer tap = new TapGestureRecognizer();
				// The command is read from the list element's binding context rather than from the
				// item, because each cell's own context is the item. If no page was found, the ?.
				// passes a null source.
				tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.StrutturaSelezionataCommand", source: pagina?.FindByName("ListaStrutture")));
				// Path "." hands the whole bound item to the command as its argument.
				tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

				Grid griglia = new Grid { Padding = new Thickness(5d) };
				griglia.GestureRecognizers.Add(tap);
				// Rows: a star row for the logo and name, two auto-sized rows for the status
				// texts, and a fixed 2-unit row for the separator.
				griglia.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
				griglia.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				griglia.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				griglia.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2d) });
				griglia.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
				// The second column is fixed at 80 units; the logo stack, prompt, notice and
				// separator all span both columns.
				griglia.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80d) });

				StackLayout stackLogo = new StackLayout { VerticalOptions = LayoutOptions.CenterAndExpand };
				Grid.SetRow(stackLogo, 0);
				Grid.SetColumn(stackLogo, 0);
				Grid.SetColumnSpan(stackLogo, 2);

				CachedImage logo = new CachedImage {
					CacheType = CacheType.All,
					Margin = new Thickness(0d, 0d, 5d, 0d),
					HeightRequest = 100d,
					ErrorPlaceholder = ImageSource.FromFile("logo")
				};
				logo.SetBinding(CachedImage.SourceProperty, new Binding("logo"));
				stackLogo.Children.Add(logo);

				Views.Layout.LabelNormalRegion nome = new Views.Layout.LabelNormalRegion();
				nome.SetValue(View.HorizontalOptionsProperty, LayoutOptions.CenterAndExpand);
				nome.SetBinding(Label.TextProperty, new Binding("nomeStruttura", BindingMode.TwoWay));
				stackLogo.Children.Add(nome);
				griglia.Children.Add(stackLogo);

				// Shares row 1 with stackSeleziona; each has its own visibility binding, which
				// decides which of them is seen.
				Views.Layout.LabelBodyRegion attuale = new Views.Layout.LabelBodyRegion();
				Grid.SetRow(attuale, 1);
				Grid.SetColumn(attuale, 0);
				attuale.SetValue(View.VerticalOptionsProperty, LayoutOptions.End);
				attuale.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisibleStrutturaSelezionata", BindingMode.TwoWay));
				attuale.SetValue(Label.TextColorProperty, Color.ForestGreen);
				attuale.SetValue(Label.TextProperty, "Struttura attuale");
				griglia.Children.Add(attuale);

				StackLayout stackSeleziona = new StackLayout {
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.End
				};
				Grid.SetRow(stackSeleziona, 1);
				Grid.SetColumn(stackSeleziona, 0);
				Grid.SetColumnSpan(stackSeleziona, 2);
				stackSeleziona.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisibleStackManutenzione"));

				Views.Layout.LabelBodyRegion seleziona = new Views.Layout.LabelBodyRegion();
				seleziona.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
				seleziona.SetValue(Label.TextProperty, "Seleziona");
				stackSeleziona.Children.Add(seleziona);

				FontImageSource freccia = new FontImageSource {
					Glyph = "\uF054",
					Size = 25d
				};
				// Dynamic resources, so the font and colour follow later changes to the resource
				// dictionaries.
				freccia.SetDynamicResource(FontImageSource.FontFamilyProperty, "MaterialFontFamily");
				freccia.SetDynamicResource(FontImageSource.ColorProperty, "PrimaryForegroundColor");

				Image immagineFreccia = new Image {
					VerticalOptions = LayoutOptions.Center,
					Source = freccia
				};
				stackSeleziona.Children.Add(immagineFreccia);
				griglia.Children.Add(stackSeleziona);

				Views.Layout.LabelNonDisponibile manutenzione = new Views.Layout.LabelNonDisponibile();
				Grid.SetRow(manutenzione, 2);
				Grid.SetColumnSpan(manutenzione, 2);
				manutenzione.SetValue(Label.TextProperty, "Struttura in manutenzione");
				// Word wrap lets the notice grow its auto-sized row instead of being cut off.
				manutenzione.SetValue(Label.LineBreakModeProperty, LineBreakMode.WordWrap);
				manutenzione.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisibleLabelManutenzione", BindingMode.TwoWay));
				griglia.Children.Add(manutenzione);

				Views.Layout.SeparatorRegion separatore = new Views.Layout.SeparatorRegion();
				Grid.SetColumnSpan(separatore, 2);
				// Placed in the fixed 2-unit bottom row.
				Grid.SetRow(separatore, 3);
				separatore.SetValue(View.VerticalOptionsProperty, LayoutOptions.End);
				griglia.Children.Add(separatore);

				return new ViewCell { View = griglia };
			}
		}
    }
}
