/*
 * Builds the per-item template for this page's list of services, rendering each as a bulleted line
 * with its bound description and appointment date inside a slightly padded grid.
 */
using System;
using AlleLin.Views.Layout;
using Syncfusion.XForms.Backdrop;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Appuntamenti
{
    public partial class AppuntamentoInDettaglio : SfBackdropPage
    {
        private DataTemplate CreatePrestazioneTemplate()
        {
            // The factory runs once per created item, so each item gets its own spans and bindings
            // instead of sharing one FormattedString.
            return new DataTemplate(() =>
            {
                var testo = new FormattedString();
                testo.Spans.Add(new Span { Text = "• " });

                var descrizione = new Span { FontSize = 13 };
                // Resolved by name against each item's BindingContext, so renaming the model
                // property leaves this span empty without error.
                descrizione.SetBinding(Span.TextProperty, new Binding("desPrestazione", BindingMode.TwoWay));
                testo.Spans.Add(descrizione);

                // Spans are joined with no gap, so this literal space keeps description and date
                // apart.
                testo.Spans.Add(new Span { Text = " " });

                var data = new Span { FontSize = 13 };
                data.SetBinding(Span.TextProperty, new Binding("dataAppuntamento", BindingMode.TwoWay));
                testo.Spans.Add(data);

                var etichetta = new LabelBodyRegion
                {
                    HorizontalTextAlignment = TextAlignment.Start,
                    FormattedText = testo
                };

                var griglia = new Grid { Padding = new Thickness(1) };
                griglia.Children.Add(etichetta);
                return griglia;
            });
        }
    }
}
