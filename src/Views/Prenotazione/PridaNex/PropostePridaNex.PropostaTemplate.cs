/*
 * Builds in code the cell for one appointment proposal. The cell is a card with the service in
 * bold, the facility and clinic each under a fixed caption, the appointment date aligned right,
 * and a separator below. Every text is bound by property name to the cell's binding context, so
 * one template serves any item that exposes those names.
 */
using Xamarin.Forms;
using AlleLin.Views.Layout;

namespace AlleLin.Views.Prenotazione.PridaNex
{
    public partial class PropostePridaNex : ContentPage
    {
        /// <summary>
        /// Each call creates new controls and a new ViewCell, so no view is shared between rows.
        /// </summary>
        private object LoadDataTemplate()
        {
            var labelPrestazione = new LabelTitoloRegion()
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                FontAttributes = FontAttributes.Bold
            };
            // The path desPrestazione is resolved against the cell's BindingContext. If the item
            // has no such property, the label stays empty.
            labelPrestazione.SetBinding(Label.TextProperty, new Binding("desPrestazione", BindingMode.TwoWay));

            var labelStruttura = new LabelBodyRegion()
            {
                Text = "Struttura"
            };
            labelStruttura.SetValue(Grid.RowProperty, 2);

            // The facility name is shown through a Span in a FormattedString, so the binding is
            // set on the span rather than on the label.
            var spanStruttura = new Span();
            spanStruttura.SetBinding(Span.TextProperty, new Binding("desStruttura", BindingMode.TwoWay));
            var labelDesStruttura = new LabelTitoloRegion()
            {
                FormattedText = new FormattedString { Spans = { spanStruttura } }
            };

            var labelAmbulatorio = new LabelBodyRegion()
            {
                Text = "Ambulatorio"
            };
            labelAmbulatorio.SetValue(Grid.RowProperty, 3);

            var spanAmbulatorio = new Span();
            spanAmbulatorio.SetBinding(Span.TextProperty, new Binding("desAmbulatorio", BindingMode.TwoWay));
            var labelDesAmbulatorio = new LabelTitoloRegion()
            {
                FormattedText = new FormattedString { Spans = { spanAmbulatorio } }
            };

            var spanData = new Span();
            spanData.SetBinding(Span.TextProperty, new Binding("dataAppuntamento", BindingMode.TwoWay));
            // The date sits at the right edge of the stack and shows the bound value exactly as
            // supplied, with no format string.
            var labelData = new LabelTitoloRegion()
            {
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.End,
                FormattedText = new FormattedString { Spans = { spanData } }
            };

            var cardAppuntamento = new CardRegion()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children =
                    {
                        new StackLayout
                        {
                            // Zero bottom padding keeps the separator directly under the last
                            // label.
                            Padding = new Thickness(10, 10, 10, 0),
                            Children =
                            {
                                labelPrestazione,
                                labelStruttura,
                                labelDesStruttura,
                                labelAmbulatorio,
                                labelDesAmbulatorio,
                                labelData
                            }
                        },
                        new SeparatorRegion { VerticalOptions = LayoutOptions.End }
                    }
                }
            };

            var viewCell = new ViewCell();
            viewCell.View = cardAppuntamento;
            return viewCell;
        }
    }
}
