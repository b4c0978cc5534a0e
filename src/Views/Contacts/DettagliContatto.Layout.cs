/*
 * Builds the contact details page in code: a title view with a logo, a header grid with the bound
 * surname and name and two tappable actions, a grid of eleven labeled fields bound by property
 * path, and a hidden popup and busy overlay. The root AbsoluteLayout stacks the scroll view, popup
 * and overlay in that order. Helper methods place each action and each detail into their grids.
 */
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using AlleLin.Controls;
using AlleLin.Models;
using AlleLin.Services;
using AlleLin.Views.IsBusy;
using AlleLin.Views.Layout;
using Syncfusion.XForms.PopupLayout;
using System;
using System.Diagnostics;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Contacts
{
	public partial class DettagliContatto : ContentPage
	{
		private LabelTitoloRegion lblNomeCognome;
		private SfPopupLayout popupLayoutASL;
		/// <summary>
		/// Hides the inherited IsBusy with an overlay control that starts invisible and, added
		/// last, covers the page when shown.
		/// </summary>
		private new IsBusyStackBackGround IsBusy;

		private void InitializeComponent()
		{
			var stili = new ResourceDictionary();
			stili.SetAndLoadSource(new Uri("Styles.xaml", UriKind.RelativeOrAbsolute), "Views/Contacts/Styles.xaml", typeof(DettagliContatto).GetTypeInfo().Assembly, null);
			Resources = new ResourceDictionary();
			Resources.MergedDictionaries.Add(stili);
			SetDynamicResource(BackgroundColorProperty, "PrimaryBackgroundColor");

			var titolo = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.StartAndExpand
			};
			titolo.Children.Add(new ImageLogo { Aspect = Aspect.AspectFit, HeightRequest = 40 });
			titolo.Children.Add(new LabelStruttura());
			NavigationPage.SetTitleView(this, titolo);

			var grigliaIntestazione = new Grid { RowSpacing = 1 };
			grigliaIntestazione.SetDynamicResource(BackgroundColorProperty, "ColorUi");
			for (int i = 0; i < 4; i++)
				grigliaIntestazione.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			for (int i = 0; i < 3; i++)
				grigliaIntestazione.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

			lblNomeCognome = new LabelTitoloRegion
			{
				Margin = new Thickness(0, 0.3, 0, 0),
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			lblNomeCognome.FontSize = Device.GetNamedSize(NamedSize.Large, lblNomeCognome);
			lblNomeCognome.SetDynamicResource(Label.TextColorProperty, "Gray-White");
			var nomeCognome = new FormattedString();
			var spanCognome = new Span();
			spanCognome.SetBinding(Span.TextProperty, "cognome", BindingMode.TwoWay);
			nomeCognome.Spans.Add(spanCognome);
			nomeCognome.Spans.Add(new Span { Text = " " });
			var spanNome = new Span();
			spanNome.SetBinding(Span.TextProperty, "nome", BindingMode.TwoWay);
			nomeCognome.Spans.Add(spanNome);
			lblNomeCognome.FormattedText = nomeCognome;
			Grid.SetRow(lblNomeCognome, 0);
			Grid.SetColumnSpan(lblNomeCognome, 4);
			grigliaIntestazione.Children.Add(lblNomeCognome);

			AggiungiAzione(grigliaIntestazione, 1, "\uF8D4", "Modifica", VaiPaginaModificaContatto);
			AggiungiAzione(grigliaIntestazione, 2, "罹", "Elimina", EliminaContatto);

			var grigliaDettagli = new Grid
			{
				Margin = new Thickness(15, 0, 0, 0),
				RowSpacing = 0.5
			};
			grigliaDettagli.SetDynamicResource(BackgroundColorProperty, "SecondaryBackgroundColor");
			for (int i = 0; i < 11; i++)
				grigliaDettagli.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

			AggiungiDettaglio(grigliaDettagli, 0, "Codice fiscale", "codiceFiscale");
			AggiungiDettaglio(grigliaDettagli, 1, "Data di nascita", "dataNascita");
			AggiungiDettaglio(grigliaDettagli, 2, "Luogo di nascita", "luogoDiNascita");
			AggiungiDettaglio(grigliaDettagli, 3, "Sesso", "sesso");
			AggiungiDettaglio(grigliaDettagli, 4, "Provincia di residenza", "provinciaResidenza");
			AggiungiDettaglio(grigliaDettagli, 5, "Comune di residenza", "comuneResidenza");
			AggiungiDettaglio(grigliaDettagli, 6, "Indirizzo di residenza", "indirizzoResidenza");
			AggiungiDettaglio(grigliaDettagli, 7, "Email", "email");
			AggiungiDettaglio(grigliaDettagli, 8, "Numero cellulare", "numeroCellulare");
			AggiungiDettaglio(grigliaDettagli, 9, "Numero telefono fisso", "numeroFisso");
			AggiungiDettaglio(grigliaDettagli, 10, "Cittadinanza", "cittadinanza");

			var contenuto = new StackLayout();
			contenuto.Children.Add(grigliaIntestazione);
			contenuto.Children.Add(grigliaDettagli);

			var scroll = new ScrollView
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = new OnIdiom<LayoutOptions>
				{
					Default = LayoutOptions.FillAndExpand,
					Phone = LayoutOptions.FillAndExpand
				},
				Content = contenuto
			};
			AbsoluteLayout.SetLayoutBounds(scroll, new Rectangle(1, 1, 1, 1));
			AbsoluteLayout.SetLayoutFlags(scroll, AbsoluteLayoutFlags.All);

			popupLayoutASL = new SfPopupLayout();
			popupLayoutASL.SetValue(SfPopupLayout.RelativePositionProperty, RelativePosition.AlignTop);
			popupLayoutASL.IsOpen = false;
			var vistaPopup = new PopupView
			{
				AutoSizeMode = AutoSizeMode.Height,
				ShowFooter = false,
				ShowCloseButton = false,
				AnimationMode = AnimationMode.Zoom,
				HeaderTemplate = new DataTemplate(CaricaIntestazionePopup),
				ContentTemplate = new DataTemplate(CaricaContenutoPopup)
			};
			popupLayoutASL.PopupView = vistaPopup;

			IsBusy = new IsBusyStackBackGround { IsVisible = false };
			AbsoluteLayout.SetLayoutBounds(IsBusy, new Rectangle(1, 1, 1, 1));
			AbsoluteLayout.SetLayoutFlags(IsBusy, AbsoluteLayoutFlags.All);

			var radice = new AbsoluteLayout();
			radice.Children.Add(scroll);
			radice.Children.Add(popupLayoutASL);
			radice.Children.Add(IsBusy);
			Content = radice;
		}

		void AggiungiAzione(Grid griglia, int colonna, string glifo, string testo, EventHandler azione)
		{
			var icona = new FontImageSource
			{
				Glyph = glifo,
				Size = 30
			};
			icona.SetDynamicResource(FontImageSource.FontFamilyProperty, "MaterialFontFamily");
			icona.SetDynamicResource(FontImageSource.ColorProperty, "Gray-White");

			var immagine = new Image
			{
				HeightRequest = 40,
				HorizontalOptions = LayoutOptions.Center,
				Source = icona
			};
			// Icon and label each get their own recognizer wired to the same handler, so tapping
			// either runs the action.
			var tapImmagine = new TapGestureRecognizer();
			tapImmagine.Tapped += azione;
			immagine.GestureRecognizers.Add(tapImmagine);
			Grid.SetColumn(immagine, colonna);
			// Row 0 holds the name label spanning all four columns, so actions use rows 1 and 2.
			Grid.SetRow(immagine, 1);
			griglia.Children.Add(immagine);

			var etichetta = new LabelBodyRegion
			{
				Text = testo,
				HorizontalOptions = LayoutOptions.Center
			};
			etichetta.FontSize = Device.GetNamedSize(NamedSize.Medium, etichetta);
			etichetta.SetDynamicResource(Label.TextColorProperty, "Gray-White");
			var tapEtichetta = new TapGestureRecognizer();
			tapEtichetta.Tapped += azione;
			etichetta.GestureRecognizers.Add(tapEtichetta);
			Grid.SetColumn(etichetta, colonna);
			Grid.SetRow(etichetta, 2);
			griglia.Children.Add(etichetta);
		}

		void AggiungiDettaglio(Grid griglia, int riga, string titolo, string percorso)
		{
			var riquadro = new StackLayout { Padding = new Thickness(4) };
			riquadro.SetDynamicResource(BackgroundColorProperty, "PrimaryBackgroundColor");

			var etichettaTitolo = new LabelTitoloRegion { Text = titolo };
			etichettaTitolo.FontSize = Device.GetNamedSize(NamedSize.Medium, etichettaTitolo);
			riquadro.Children.Add(etichettaTitolo);

			var etichettaValore = new LabelBodyRegion();
			etichettaValore.SetBinding(Label.TextProperty, percorso, BindingMode.TwoWay);
			riquadro.Children.Add(etichettaValore);

			// The grid defines no columns, so each detail box fills the single default column of
			// its row.
			Grid.SetRow(riquadro, riga);
			griglia.Children.Add(riquadro);
		}

		private object CaricaIntestazionePopup() => CreaHeaderTemplateAttenzione().CreateContent();

		/// <summary>
		/// The content template receives this page through root.
		/// </summary>
		private object CaricaContenutoPopup() => new PasswordPopupContentTemplate { root = this }.LoadDataTemplate();

		private sealed partial class PasswordPopupContentTemplate
		{
			internal DettagliContatto root;
		}
    }
}
