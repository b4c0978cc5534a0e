/*
 * Builds the card for one impegnativa in code: a grid stacking a bound title, a multi-select list
 * of its appointments, a hairline separator and an action area. The action area holds three
 * tappable icon-and-label actions, the bound amount and a tappable "Aggiungi al calendario" row.
 * Every tap binds its command through the element named "ListaImpegnative", found by searching
 * this card's name scope and then the scopes of the objects in parentValues. The appointment rows
 * are built lazily by AppuntamentoCellTemplate, which receives a parent chain extended with this
 * card's own elements.
 */
using System;
using AlleLin.Views.Layout;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Backdrop;
using Syncfusion.XForms.Cards;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AlleLin.Views.Appuntamenti
{
    public partial class AppuntamentoInDettaglio : SfBackdropPage
    {
        private sealed partial class ImpegnativaCardTemplate
        {
            /// <summary>
            /// Returns a new CardRegion with its own NameScope on every call, so no views or names
            /// are shared between cards.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var card = new CardRegion();
                var nameScope = new NameScope();
                // Attaching the scope to the card lets FindByName here, and item templates whose
                // parent chain contains the card, resolve names registered below.
                NameScope.SetNameScope(card, nameScope);

                var content = new Grid { RowSpacing = 3d };
                content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // Rows 0, 1 and 3 size to the title, list and action grid; row 2 is a fixed
                // one-unit row for the separator.
                content.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
                content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var title = new LabelTitoloRegion();
                Grid.SetRow(title, 0);
                title.SetBinding(Label.TextProperty, new Binding("nre", BindingMode.TwoWay));
                title.HorizontalOptions = LayoutOptions.Center;
                content.Children.Add(title);

                var listaAppointments = new SfListView();
                ((INameScope)nameScope).RegisterName("ListaAppointments", listaAppointments);
                // StyleId is filled in only when unset, so an existing value is kept.
                if (listaAppointments.StyleId == null)
                {
                    listaAppointments.StyleId = "ListaAppointments";
                }
                Grid.SetRow(listaAppointments, 1);
                listaAppointments.SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Multiple;
                // Both the title and the list bind TwoWay against the card's binding context, on
                // the paths "nre" and "appuntamenti".
                listaAppointments.SetBinding(SfListView.ItemsSourceProperty, new Binding("appuntamenti", BindingMode.TwoWay));
                listaAppointments.ItemSpacing = new Thickness(0d);
                // DynamicHeight lets each row take the height of its content instead of one fixed
                // row height.
                listaAppointments.AutoFitMode = AutoFitMode.DynamicHeight;

                var itemTemplate = new DataTemplate();
                var itemLoader = new AppuntamentoCellTemplate();
                // Parent chain for the item loader, nearest first: e.g. with two entries in
                // parentValues the array has six slots, 0–3 hold template, list, content grid and
                // card, and 4–5 hold the copied entries.
                var itemParents = new object[parentValues.Length + 4];
                Array.Copy(parentValues, 0, itemParents, 4, parentValues.Length);
                itemParents[0] = itemTemplate;
                itemParents[1] = listaAppointments;
                itemParents[2] = content;
                itemParents[3] = card;
                itemLoader.parentValues = itemParents;
                // The item loader shares this template's root.
                itemLoader.root = root;
                ((IDataTemplate)itemTemplate).LoadTemplate = itemLoader.LoadDataTemplate;
                listaAppointments.ItemTemplate = itemTemplate;
                content.Children.Add(listaAppointments);

                var separator = new SeparatorRegion();
                Grid.SetRow(separator, 2);
                separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "ColorUi");
                content.Children.Add(separator);

                // Action grid layout: three equal star columns; rows 0 (actions), 2 (amount) and 4
                // (calendar) size to content, and rows 1 and 3 are one-unit separator rows.
                var actions = new Grid();
                Grid.SetColumn(actions, 0);
                actions.RowSpacing = 10d;
                Grid.SetRow(actions, 3);
                actions.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                actions.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                actions.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                actions.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                actions.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
                actions.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                actions.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
                actions.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var bottomSeparator = new SeparatorRegion();
                // Spans all three columns so the line runs the full width between the amount and
                // calendar rows.
                Grid.SetColumnSpan(bottomSeparator, 3);
                Grid.SetRow(bottomSeparator, 3);
                bottomSeparator.SetDynamicResource(VisualElement.BackgroundColorProperty, "ColorUi");
                actions.Children.Add(bottomSeparator);

                var importoLayout = new StackLayout();
                Grid.SetColumn(importoLayout, 0);
                Grid.SetColumnSpan(importoLayout, 3);
                Grid.SetRow(importoLayout, 2);
                var importoLabel = new LabelNormalRegion
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    HorizontalOptions = LayoutOptions.End
                };
                var importoText = new FormattedString();
                // The bold prefix is fixed text; the amount follows in a second span bound to
                // "importo", shown as the bound text with no formatting applied here.
                importoText.Spans.Add(new Span { Text = "Importo impegnativa: €", FontAttributes = FontAttributes.Bold });
                var importoValue = new Span();
                importoValue.SetBinding(Span.TextProperty, new Binding("importo"));
                importoText.Spans.Add(importoValue);
                importoLabel.FormattedText = importoText;
                importoLayout.Children.Add(importoLabel);
                actions.Children.Add(importoLayout);

                // Looked up once per card, before any tap is created; if no scope holds the name,
                // null is passed as the binding source for every tap.
                object listaImpegnative = FindByName(nameScope, "ListaImpegnative");

                var calendarLayout = new StackLayout();
                Grid.SetColumn(calendarLayout, 0);
                Grid.SetColumnSpan(calendarLayout, 3);
                calendarLayout.Orientation = StackOrientation.Horizontal;
                calendarLayout.VerticalOptions = LayoutOptions.Center;
                calendarLayout.Margin = new Thickness(0d, 0d, 4d, 0d);
                Grid.SetRow(calendarLayout, 4);
                calendarLayout.Spacing = 1d;
                // The horizontal stack is pushed to the right, with a 4-unit right margin, so
                // label and icon sit at the end of row 4.
                calendarLayout.HorizontalOptions = LayoutOptions.EndAndExpand;
                calendarLayout.GestureRecognizers.Add(CreateTap("BindingContext.AggiungiAlCalendarioCommand", listaImpegnative));
                calendarLayout.Children.Add(new LabelBodyRegion
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Text = "Aggiungi al calendario"
                });
                calendarLayout.Children.Add(new Image
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Source = CreateIcon("\uF0ED")
                });
                // The calendar tap uses the same command source and parameter as the three actions
                // below.
                actions.Children.Add(calendarLayout);

                var middleSeparator = new SeparatorRegion();
                Grid.SetRow(middleSeparator, 1);
                Grid.SetColumn(middleSeparator, 0);
                Grid.SetColumnSpan(middleSeparator, 3);
                middleSeparator.SetDynamicResource(VisualElement.BackgroundColorProperty, "ColorUi");
                actions.Children.Add(middleSeparator);

                // Columns 0, 1 and 2 fill the three star columns, giving each action an equal
                // third of row 0.
                actions.Children.Add(CreateAction(0, "BindingContext.VisualizzaDettagliAppuntamento", listaImpegnative, "\uF2FD", "Dettagli"));
                actions.Children.Add(CreateAction(1, "BindingContext.eliminaAppuntamento", listaImpegnative, "罹", "Annulla"));
                actions.Children.Add(CreateAction(2, "BindingContext.ScaricaCedolino", listaImpegnative, "ﭫ", "Cedolino"));

                content.Children.Add(actions);
                card.SetValue(SfCardView.ContentProperty, content);
                return card;
            }

            /// <summary>
            /// Searches the given scope first, then each entry of parentValues in order, returning
            /// the first non-null match; with the chain built above, nearer scopes win over outer
            /// ones.
            /// </summary>
            private object FindByName(INameScope templateScope, string name)
            {
                object found = templateScope.FindByName(name);
                if (found != null)
                {
                    return found;
                }
                foreach (object parent in parentValues)
                {
                    // Entries that are not BindableObjects, or carry no name scope, are skipped.
                    if (parent is BindableObject bindable && NameScope.GetNameScope(bindable) is INameScope scope)
                    {
                        found = scope.FindByName(name);
                        if (found != null)
                        {
                            return found;
                        }
                    }
                }
                // Reached when no scope knows the name.
                return null;
            }

            private static TapGestureRecognizer CreateTap(string commandPath, object source)
            {
                var tap = new TapGestureRecognizer();
                // The command path is resolved against the given source, so "BindingContext.X"
                // reads X from that element's binding context rather than from the card's item.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath, source: source));
                // The "." path passes the tapped element's own binding context, the card's item,
                // as the command parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                return tap;
            }

            private static FontImageSource CreateIcon(string glyph)
            {
                var icon = new FontImageSource();
                // Font family and colour come from dynamic resources, so a change to those
                // resources updates every icon; size is fixed at 30.
                icon.SetDynamicResource(FontImageSource.FontFamilyProperty, "MaterialFontFamily");
                icon.SetDynamicResource(FontImageSource.ColorProperty, "PrimaryForegroundColor");
                icon.Glyph = glyph;
                icon.Size = 30d;
                return icon;
            }

            /// <summary>
            /// Always places the action in row 0 of the action grid; only the column varies.
            /// </summary>
            private static StackLayout CreateAction(int column, string commandPath, object source, string glyph, string text)
            {
                var layout = new StackLayout();
                Grid.SetColumn(layout, column);
                Grid.SetRow(layout, 0);
                layout.Spacing = 1d;
                layout.GestureRecognizers.Add(CreateTap(commandPath, source));
                layout.Children.Add(new Image
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Source = CreateIcon(glyph)
                });
                layout.Children.Add(new LabelBodyRegion
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Text = text
                });
                return layout;
            }
        }
    }
}
