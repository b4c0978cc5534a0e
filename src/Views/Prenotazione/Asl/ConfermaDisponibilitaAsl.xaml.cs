/*
 * Builds the confirmation page for available bookings and sets how each entry of the
 * ListaDisponibilita list is drawn. The constructor loads the XAML layout, then assigns an item
 * template built in code. For every row, the template creates a card that shows the service, the
 * facility, the clinic and the appointment date, read from properties of that row's data item. It
 * also adds a "Visualizza Note" link with an icon, shown only when the item's booleanNota is true.
 */
using System;
using AlleLin.Views.Layout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Prenotazione.Asl
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfermaDisponibilitaAsl : ContentPage
    {
        public ConfermaDisponibilitaAsl()
        {
            // InitializeComponent loads the XAML and fills the ListaDisponibilita field, so it has
            // to run before the ItemTemplate assignment; otherwise that field would still be null.
            InitializeComponent();
            ListaDisponibilita.ItemTemplate = CreateDisponibilitaTemplate();
        }

        private static DataTemplate CreateDisponibilitaTemplate()
        {
            // Because the template takes a factory, the lambda runs once for each cell the list
            // creates, so no two rows share controls. Each binding then resolves against that
            // row's item, which becomes the BindingContext.
            return new DataTemplate(() =>
            {
                var contenuto = new StackLayout
                {
                    Padding = new Thickness(10, 10, 10, 0)
                };

                var prestazione = new LabelTitoloRegion
                {
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    FontAttributes = FontAttributes.Bold
                };
                // The item property is looked up by name at runtime; if the item has no
                // desPrestazione property, the title stays empty and no exception is thrown.
                prestazione.SetBinding(Label.TextProperty, new Binding("desPrestazione", BindingMode.TwoWay));
                contenuto.Children.Add(prestazione);

                var etichettaStruttura = new LabelBodyRegion { Text = "Struttura" };
                Grid.SetRow(etichettaStruttura, 2);
                contenuto.Children.Add(etichettaStruttura);

                // The facility text goes through a bound Span inside a FormattedString rather than
                // the label's Text property; the clinic and date rows below follow the same
                // pattern.
                var spanStruttura = new Span();
                spanStruttura.SetBinding(Span.TextProperty, new Binding("desStruttura", BindingMode.TwoWay));
                var testoStruttura = new FormattedString();
                testoStruttura.Spans.Add(spanStruttura);
                contenuto.Children.Add(new LabelTitoloRegion { FormattedText = testoStruttura });

                var etichettaAmbulatorio = new LabelBodyRegion { Text = "Ambulatorio" };
                Grid.SetRow(etichettaAmbulatorio, 3);
                contenuto.Children.Add(etichettaAmbulatorio);

                var spanAmbulatorio = new Span();
                spanAmbulatorio.SetBinding(Span.TextProperty, new Binding("desAmbulatorio", BindingMode.TwoWay));
                var testoAmbulatorio = new FormattedString();
                testoAmbulatorio.Spans.Add(spanAmbulatorio);
                contenuto.Children.Add(new LabelTitoloRegion { FormattedText = testoAmbulatorio });

                var spanData = new Span();
                spanData.SetBinding(Span.TextProperty, new Binding("dataAppuntamento", BindingMode.TwoWay));
                var testoData = new FormattedString();
                testoData.Spans.Add(spanData);
                contenuto.Children.Add(new LabelTitoloRegion
                {
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.End,
                    FormattedText = testoData
                });

                var note = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.End
                };
                // Binding booleanNota on the container hides the whole notes row, including its
                // label and icon, for items without notes.
                note.SetBinding(VisualElement.IsVisibleProperty, new Binding("booleanNota"));

                var visualizzaNote = new LabelBodyRegion
                {
                    VerticalOptions = LayoutOptions.Center,
                    Text = "Visualizza Note"
                };
                visualizzaNote.SetBinding(VisualElement.IsVisibleProperty, new Binding("booleanNota"));
                note.Children.Add(visualizzaNote);

                var freccia = new FontImageSource
                {
                    Glyph = "\uF054",
                    Size = 25
                };
                // Font family and colour come from dynamic resources by key, so the icon picks up
                // later changes to those resources without rebuilding the cell.
                freccia.SetDynamicResource(FontImageSource.FontFamilyProperty, "MaterialFontFamily");
                freccia.SetDynamicResource(FontImageSource.ColorProperty, "PrimaryForegroundColor");

                var immagine = new Image
                {
                    VerticalOptions = LayoutOptions.Center,
                    Source = freccia
                };
                immagine.SetBinding(VisualElement.IsVisibleProperty, new Binding("booleanNota"));
                note.Children.Add(immagine);

                contenuto.Children.Add(note);

                // The entry content sits above a separator aligned to the end, and the card fills
                // the space the row gives it.
                var corpo = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                corpo.Children.Add(contenuto);
                corpo.Children.Add(new SeparatorRegion { VerticalOptions = LayoutOptions.End });

                var card = new CardRegion
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Content = corpo
                };

                // The card is wrapped in a ViewCell because a ListView template must return a Cell
                // rather than a plain view.
                return new ViewCell { View = card };
            });
        }
    }
}
