/*
 * Builds two list-row templates in code for this page. The nation row shows a bold description;
 * tapping it runs the list view's SelezionaNazioneCittadinanza command with that row's item. The
 * contact row shows surname, name and birth date above a thin separator.
 */
using System;
using Syncfusion.ListView.XForms;
using AlleLin.Services;
using AlleLin.ViewModels.Prenotazione;
using AlleLin.Views.Layout;
using Syncfusion.XForms.Backdrop;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Prenotazione {
    public partial class InserimentoImpegnativa : SfBackdropPage {
        private object CreaTemplateNazione() => new NazioneItemTemplate { Page = this }.LoadDataTemplate();

        /// <summary>
        /// Contact row of the back layer: "cognome nome (dataNascita)" over a separator.
        /// </summary>
        private object CreaTemplateContatto() {
            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // The second row is half a unit high and holds only the separator.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.5) });
            var formatted = new FormattedString();
            foreach (string parte in new[] { "cognome", " ", "nome", " (", "dataNascita", ")" }) {
                var span = new Span();
                // A trimmed part longer than one character is bound as a property path. For
                // example, "cognome" gives 7, so it is bound, while " (" trims to "(" and stays
                // literal text.
                if (parte.Trim().Length > 1) span.SetBinding(Span.TextProperty, new Binding(parte));
                else span.Text = parte;
                formatted.Spans.Add(span);
            }
            // The label has no row set, so it sits in row 0.
            grid.Children.Add(new LabelTitoloRegion { FormattedText = formatted, BackgroundColor = Color.White });
            var separatore = new SeparatorRegion();
            Grid.SetRow(separatore, 1);
            grid.Children.Add(separatore);
            return grid;
        }

        private sealed class NazioneItemTemplate {
            /// <summary>
            /// This must be set before LoadDataTemplate runs, because the command binding reads
            /// bottomsheetListView from it.
            /// </summary>
            internal InserimentoImpegnativa Page;

            internal object LoadDataTemplate() {
                var cell = new ViewCell();
                var grid = new Grid { Padding = new Thickness(10d) };

                var tap = new TapGestureRecognizer();
                tap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.SelezionaNazioneCittadinanza", source: Page.bottomsheetListView));
                // "." passes the whole bound item as the command parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                grid.GestureRecognizers.Add(tap);

                var span = new Span { FontAttributes = FontAttributes.Bold };
                span.SetBinding(Span.TextProperty, new Binding("descrizione"));
                var formatted = new FormattedString();
                formatted.Spans.Add(span);

                var label = new LabelBodyRegion { FormattedText = formatted };
                grid.Children.Add(label);

                cell.View = grid;
                return cell;
            }
        }
    }
}
