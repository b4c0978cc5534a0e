/*
 * Builds the look of one appointment cell in code: a padded two-row grid whose labels bind to the
 * appointment's date and service description through the binding context the grid inherits. Each
 * LoadDataTemplate call creates new controls, so cells share no views.
 */
using AlleLin.ViewModels.Appuntamenti;
using System;
using Syncfusion.XForms.Backdrop;
using Xamarin.Forms;
using static Syncfusion.XForms.Backdrop.SfBackdropPage;

namespace AlleLin.Views.Appuntamenti
{
    public partial class AppuntamentoInDettaglio : SfBackdropPage
    {
        private sealed class AppuntamentoCellTemplate
        {
            internal object[] parentValues;

            internal AppuntamentoInDettaglio root;

            public AppuntamentoCellTemplate()
            {
            }

            internal object LoadDataTemplate()
            {
                Grid grid = new Grid { Padding = new Thickness(2.0) };
                // Both rows size to their content, so the cell's height is the two label heights
                // plus the 2-unit padding on each side.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                FormattedString formattedString = new FormattedString();
                formattedString.Spans.Add(new Span { FontAttributes = FontAttributes.Bold, Text = "Data: " });
                // Only this span is bound, so the fixed bold prefix comes first, then the
                // dataAppuntamento value shown as text.
                Span dataSpan = new Span();
                dataSpan.SetBinding(Span.TextProperty, new Binding("dataAppuntamento"));
                formattedString.Spans.Add(dataSpan);

                Layout.LabelBodyRegion labelData = new Layout.LabelBodyRegion { FormattedText = formattedString };
                Grid.SetRow(labelData, 0);
                grid.Children.Add(labelData);

                Layout.LabelBodyRegion labelPrestazione = new Layout.LabelBodyRegion
                {
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Layout.LabelBodyRegion))
                };
                Grid.SetRow(labelPrestazione, 1);
                // The label only reads from the source and writes nothing back to it.
                labelPrestazione.SetBinding(Label.TextProperty, new Binding("desPrestazione", BindingMode.OneWay));
                grid.Children.Add(labelPrestazione);

                return grid;
            }
        }

        private sealed partial class ImpegnativaCardTemplate
        {
            internal object[] parentValues;

            internal AppuntamentoInDettaglio root;

            public ImpegnativaCardTemplate()
            {
            }
        }
    }
}
