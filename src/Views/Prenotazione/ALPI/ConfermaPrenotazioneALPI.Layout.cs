/*
 * Shows the appointment details for confirming an ALPI booking in a list whose rows are built in
 * code rather than in XAML. The constructor binds the page to `DataWrapper.PrenotaAlpi` and gives
 * the list a template factory. That factory builds each row as a card holding a three-column grid:
 * date and time, a thin separator, then doctor, department, amount and free places. Taps on the
 * whole grid and on the details column fire commands found through bindings on the list view, with
 * the tapped item as the parameter.
 */
using AlleLin.Views.CustomMessage;
using AlleLin.Views.IsBusy;
using AlleLin.Views.Layout;
using Syncfusion.XForms.Cards;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Prenotazione.ALPI
{
    public partial class ConfermaPrenotazioneALPI : ContentPage
    {
        public ConfermaPrenotazioneALPI()
        {
            // Must run before the next lines, because `ListaInformazioniAppuntamento` is created
            // by the XAML loader and is null until then.
            InitializeComponent();
            Title = "Conferma pren. ALPI";
            // The list calls this factory whenever it needs a new cell, so each row gets its own
            // freshly built view tree.
            ListaInformazioniAppuntamento.ItemTemplate = new DataTemplate(CreaCellaAppuntamento);
            // Each row's controls take their binding context from the list item, not from this
            // object.
            BindingContext = DataWrapper.PrenotaAlpi;
        }

        /// <summary>
        /// Builds one row's view; every binding path below is resolved against the appointment item
        /// the cell shows, unless a binding names the list as its source.
        /// </summary>
        private ViewCell CreaCellaAppuntamento()
        {
            var cella = new ViewCell();

            var card = new CardRegionAlPI
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var griglia = new Grid
            {
                ColumnSpacing = 2d,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // One star row, so all three columns share the card's full height.
            griglia.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            // Columns split as 0.5 star, 1 unit, 1 star: with 300 units of width, minus 4 of
            // column spacing and 1 for the separator, the 295 left split 1:2, giving about 98 for
            // the date and 197 for the details.
            griglia.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
            griglia.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
            griglia.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var tapGriglia = new TapGestureRecognizer();
            // The source is the list view itself, so this path is looked up on the list object
            // rather than on the item or the page model.
            tapGriglia.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("SelezionaAppuntamentoMetod", source: ListaInformazioniAppuntamento));
            // The path "." passes the cell's whole binding context, the appointment item, as the
            // command parameter.
            tapGriglia.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            griglia.GestureRecognizers.Add(tapGriglia);

            // Colonna data e orario
            var grigliaData = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5d)
            };
            Grid.SetRow(grigliaData, 0);
            Grid.SetColumn(grigliaData, 0);
            // Three auto-height rows stack the day number, the day name and the time, each as tall
            // as its text.
            grigliaData.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grigliaData.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grigliaData.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var labelGiornoNumero = new LabelBodyRegion
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 24d
            };
            Grid.SetColumn(labelGiornoNumero, 0);
            Grid.SetRow(labelGiornoNumero, 0);
            labelGiornoNumero.SetBinding(Label.TextProperty, new Binding("giornoNumero"));
            grigliaData.Children.Add(labelGiornoNumero);

            var labelGiorno = new LabelBodyRegion
            {
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(labelGiorno, 0);
            Grid.SetRow(labelGiorno, 1);
            labelGiorno.SetBinding(Label.TextProperty, new Binding("giorno"));
            // The named size is resolved per platform for this label, so it overrides any size the
            // label type sets.
            labelGiorno.FontSize = Device.GetNamedSize(NamedSize.Small, labelGiorno);
            grigliaData.Children.Add(labelGiorno);

            var labelOrario = new LabelBodyRegion
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(labelOrario, 0);
            Grid.SetRow(labelOrario, 2);
            labelOrario.SetBinding(Label.TextProperty, new Binding("orarioDaVisualizzare"));
            labelOrario.FontSize = Device.GetNamedSize(NamedSize.Small, labelOrario);
            grigliaData.Children.Add(labelOrario);

            griglia.Children.Add(grigliaData);

            // Separatore
            var separatore = new StackLayout();
            Grid.SetColumn(separatore, 1);
            // A dynamic resource keeps the line's colour in step if the theme resource is replaced
            // at run time; the 1-unit column turns it into a vertical rule.
            separatore.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryForegroundColor");
            griglia.Children.Add(separatore);

            // Colonna dettagli
            var stackDettagli = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(stackDettagli, 2);

            var tapDettagli = new TapGestureRecognizer();
            // Unlike the grid's tap, this path goes through the list's `BindingContext`, so the
            // command comes from the model the page is bound to.
            tapDettagli.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelezionaAppuntamento", source: ListaInformazioniAppuntamento));
            tapDettagli.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            stackDettagli.GestureRecognizers.Add(tapDettagli);

            // Padding of 10 on the left, top and right and none at the bottom.
            var stackTesti = new StackLayout
            {
                Padding = new Thickness(10d, 10d, 10d, 0d)
            };

            var labelMedico = new LabelBodyRegion
            {
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(labelMedico, 0);
            Grid.SetRow(labelMedico, 1);
            labelMedico.SetBinding(Label.TextProperty, new Binding("medico", BindingMode.TwoWay));
            labelMedico.FontSize = Device.GetNamedSize(NamedSize.Small, labelMedico);
            stackTesti.Children.Add(labelMedico);

            var labelReparto = new LabelBodyRegion
            {
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(labelReparto, 0);
            Grid.SetRow(labelReparto, 1);
            // Nested path: when `reparto` is null, the binding finds no value and the label stays
            // empty.
            labelReparto.SetBinding(Label.TextProperty, new Binding("reparto.desUnitaOp", BindingMode.TwoWay));
            labelReparto.FontSize = Device.GetNamedSize(NamedSize.Small, labelReparto);
            stackTesti.Children.Add(labelReparto);

            var labelImporto = new LabelBodyRegion
            {
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0d, 0d, 10d, 0d),
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            // The format string puts the euro sign before the value, so 50 shows as "€ 50".
            labelImporto.SetBinding(Label.TextProperty, new Binding("importo", stringFormat: "€ {0}"));
            labelImporto.FontSize = Device.GetNamedSize(NamedSize.Medium, labelImporto);
            stackTesti.Children.Add(labelImporto);

            var labelPostiLiberi = new LabelBodyRegion
            {
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0d, 0d, 10d, 0d),
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            // Visibility has its own flag, so the free-places line can be hidden while its text
            // binding stays in place.
            labelPostiLiberi.SetBinding(VisualElement.IsVisibleProperty, new Binding("postiLiberiBool"));
            labelPostiLiberi.SetBinding(Label.TextProperty, new Binding("postiLiberi", stringFormat: "Posti liberi {0}"));
            labelPostiLiberi.FontSize = Device.GetNamedSize(NamedSize.Medium, labelPostiLiberi);
            stackTesti.Children.Add(labelPostiLiberi);

            stackDettagli.Children.Add(stackTesti);
            griglia.Children.Add(stackDettagli);

            // The grid becomes the card's content through the Syncfusion card's `ContentProperty`,
            // and the card becomes the whole cell.
            card.SetValue(SfCardView.ContentProperty, griglia);
            cella.View = card;
            return cella;
        }
    }
}
