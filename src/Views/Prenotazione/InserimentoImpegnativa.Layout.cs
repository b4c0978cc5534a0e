/*
 * Builds the page in code: a backdrop whose back layer lists contacts and whose front layer holds
 * the two referral codes, a country sheet and a busy overlay, all bound by property name.
 */
using AlleLin.Behaviors;
using AlleLin.Views.IsBusy;
using AlleLin.Views.Layout;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Backdrop;
using Syncfusion.XForms.TextInputLayout;
using System;
using System.Collections.Generic;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AlleLin.Views.Prenotazione
{
    public partial class InserimentoImpegnativa : SfBackdropPage
    {
        private SfListView ListaContatti;
        private EntryRegion PrimoCodiceImpegnativa;
        private EntryRegion SecondoCodiceImpegnativa;
        /// <summary>
        /// Placed at 93% of the parent's height, so only its top edge shows until
        /// PanGestureRecognizer_OnPanUpdated drags it.
        /// </summary>
        private Grid bottomSheet;
        private Grid bottomsheetStack;
        private ListView bottomsheetListView;

        private void InitializeComponent()
        {
            var stili = new ResourceDictionary();
            stili.SetAndLoadSource(new Uri("Styles.xaml", UriKind.RelativeOrAbsolute), "Views/Prenotazione/Styles.xaml", typeof(InserimentoImpegnativa).GetTypeInfo().Assembly, null);
            Resources = new ResourceDictionary();
            Resources.MergedDictionaries.Add(stili);

            Title = "Impegnativa";
            BackLayerRevealOption = RevealOption.Fill;
            SetBinding(IsBackLayerRevealedProperty, new Binding("IsVisibleBackSelezionatoContatto", BindingMode.TwoWay));
            CloseIcon = "upArrow";
            OpenIcon = "downArrow";

            var icona = new FontImageSource();
            icona.SetDynamicResource(FontImageSource.FontFamilyProperty, "MaterialFontFamily");
            icona.SetDynamicResource(FontImageSource.ColorProperty, "PrimaryForegroundColor");
            icona.Glyph = "ﺢ";
            icona.Size = 30;
            IconImageSource = icona;

            var logo = new ImageLogo
            {
                Aspect = Aspect.AspectFit,
                HeightRequest = 40
            };
            var tutorial = new ImageTutorialFloat
            {
                HeightRequest = 30,
                WidthRequest = 30,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 0, 10, 0)
            };
            tutorial.Clicked += prenotazioneTutorialClicked;
            var barraTitolo = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Children = { logo, tutorial }
            };
            NavigationPage.SetTitleView(this, barraTitolo);

            // Livello posteriore: elenco dei contatti
            ListaContatti = new SfListView
            {
                Margin = new Thickness(5, 4, 5, 0),
                AutoFitMode = AutoFitMode.DynamicHeight,
                ItemSpacing = new Thickness(3),
                SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Multiple,
                ItemSize = 36
            };
            Grid.SetRow(ListaContatti, 0);
            ListaContatti.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0));
            ListaContatti.SetBinding(SfListView.TapCommandProperty, new Binding("SelezionaContattoPrenotazione", BindingMode.TwoWay));
            ListaContatti.SetBinding(SfListView.ItemsSourceProperty, new Binding("ListaContatti", BindingMode.TwoWay));
            ListaContatti.ItemTemplate = new DataTemplate(CreaTemplateContatto);

            var grigliaContatti = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = 500 },
                    new RowDefinition { Height = GridLength.Star }
                },
                Children = { ListaContatti }
            };

            var livelloPosteriore = new BackdropBackLayer();
            ((IDynamicResourceHandler)livelloPosteriore).SetDynamicResource(BackdropBackLayer.BackgroundColorProperty, "PrimaryBackgroundColor");
            livelloPosteriore.SetBinding(VisualElement.InputTransparentProperty, new Binding("IsBusy", BindingMode.TwoWay));
            livelloPosteriore.Content = grigliaContatti;
            BackLayer = livelloPosteriore;

            // Livello anteriore: dati dell'impegnativa
            var livelloAnteriore = new BackdropFrontLayer();
            ((IDynamicResourceHandler)livelloAnteriore).SetDynamicResource(BackdropFrontLayer.BackgroundColorProperty, "PrimaryBackgroundColor");
            livelloAnteriore.LeftCornerRadius = 15;
            livelloAnteriore.RightCornerRadius = 15;
            livelloAnteriore.EdgeShape = EdgeShape.Flat;

            var contenitore = new AbsoluteLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            contenitore.SetBinding(VisualElement.InputTransparentProperty, new Binding("IsBusy", BindingMode.TwoWay));

            var layoutRelativo = new RelativeLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            AbsoluteLayout.SetLayoutBounds(layoutRelativo, new Rectangle(1, 1, 1, 1));
            AbsoluteLayout.SetLayoutFlags(layoutRelativo, AbsoluteLayoutFlags.All);

            var scorrimento = new ScrollView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            AbsoluteLayout.SetLayoutBounds(scorrimento, new Rectangle(1, 1, 1, 1));
            AbsoluteLayout.SetLayoutFlags(scorrimento, AbsoluteLayoutFlags.All);

            var griglia = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = 1 },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            var titoloContatto = new LabelTitoloRegion
            {
                Margin = new Thickness(10, 5, 0, 0),
                Text = "Stai iniziando una prenotazione per:"
            };
            Grid.SetRow(titoloContatto, 0);
            griglia.Children.Add(titoloContatto);

            var contatto = new LabelBodyRegion();
            Grid.SetRow(contatto, 1);
            contatto.FontSize = Device.GetNamedSize(NamedSize.Medium, contatto);
            contatto.Margin = new Thickness(10, 0, 0, 0);
            var cognome = new Span();
            cognome.SetBinding(Span.TextProperty, new Binding("ContattoSelezionato.cognome", BindingMode.TwoWay));
            var separatore = new Span { Text = " " };
            var nome = new Span();
            nome.SetBinding(Span.TextProperty, new Binding("ContattoSelezionato.nome", BindingMode.TwoWay));
            var testoContatto = new FormattedString();
            testoContatto.Spans.Add(cognome);
            testoContatto.Spans.Add(separatore);
            testoContatto.Spans.Add(nome);
            contatto.FormattedText = testoContatto;
            griglia.Children.Add(contatto);

            var titoloAzienda = new LabelTitoloRegion
            {
                Margin = new Thickness(10, 0, 0, 0),
                Text = "Con azienda:"
            };
            Grid.SetRow(titoloAzienda, 2);
            griglia.Children.Add(titoloAzienda);

            var azienda = new LabelBodyRegion
            {
                Margin = new Thickness(10, 0, 0, 0)
            };
            azienda.FontSize = Device.GetNamedSize(NamedSize.Medium, azienda);
            azienda.SetBinding(Label.TextProperty, new Binding("StrutturaPreferita", BindingMode.TwoWay));
            Grid.SetRow(azienda, 3);
            griglia.Children.Add(azienda);

            FontImageSource CreaIconaFotocamera()
            {
                var iconaFotocamera = new FontImageSource();
                iconaFotocamera.SetDynamicResource(FontImageSource.FontFamilyProperty, "MaterialFontFamily");
                iconaFotocamera.SetDynamicResource(FontImageSource.ColorProperty, "PrimaryForegroundColor");
                iconaFotocamera.Glyph = "\uF072";
                iconaFotocamera.Size = 30;
                return iconaFotocamera;
            }

            // Primo codice impegnativa
            var stackPrimoCodice = new StackLayout();
            Grid.SetRow(stackPrimoCodice, 4);
            var grigliaPrimoCodice = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            var inputPrimoCodice = new InputLayoutRegion
            {
                ContainerType = ContainerType.Filled,
                Margin = new Thickness(5),
                Hint = "Primo codice impegnativa"
            };
            Grid.SetColumnSpan(inputPrimoCodice, 2);
            inputPrimoCodice.SetBinding(InputLayoutRegion.HasErrorProperty, new Binding("IsVisibleErrorPriCodImpegnativa", BindingMode.TwoWay));
            inputPrimoCodice.SetBinding(InputLayoutRegion.ErrorTextProperty, new Binding("ErrorPriCodiceImpegnativaMessage", BindingMode.TwoWay));
            PrimoCodiceImpegnativa = new EntryRegion
            {
                MaxLength = 5,
                Placeholder = "Primo codice impegnativa"
            };
            PrimoCodiceImpegnativa.SetBinding(Entry.TextProperty, new Binding("PrimoCodiceImpegnativa", BindingMode.TwoWay));
            inputPrimoCodice.InputView = PrimoCodiceImpegnativa;
            grigliaPrimoCodice.Children.Add(inputPrimoCodice);

            var fotocameraPrimoCodice = new Image
            {
                Margin = new Thickness(0, 0, 15, 0),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                Source = CreaIconaFotocamera()
            };
            Grid.SetColumn(fotocameraPrimoCodice, 1);
            var tapPrimoCodice = new TapGestureRecognizer();
            tapPrimoCodice.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ApriFotocameraPrimoCodice", BindingMode.TwoWay));
            fotocameraPrimoCodice.GestureRecognizers.Add(tapPrimoCodice);
            grigliaPrimoCodice.Children.Add(fotocameraPrimoCodice);
            stackPrimoCodice.Children.Add(grigliaPrimoCodice);
            griglia.Children.Add(stackPrimoCodice);

            // Secondo codice impegnativa
            var stackSecondoCodice = new StackLayout();
            Grid.SetRow(stackSecondoCodice, 7);
            var grigliaSecondoCodice = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            var inputSecondoCodice = new InputLayoutRegion
            {
                ContainerType = ContainerType.Filled,
                Margin = new Thickness(5),
                Hint = "Secondo codice impegnativa"
            };
            Grid.SetColumnSpan(inputSecondoCodice, 2);
            inputSecondoCodice.SetBinding(InputLayoutRegion.HasErrorProperty, new Binding("IsVisibleErrorSecCodImpegnativa", BindingMode.TwoWay));
            inputSecondoCodice.SetBinding(InputLayoutRegion.ErrorTextProperty, new Binding("ErrorSecCodiceImpegnativaMessage", BindingMode.TwoWay));
            SecondoCodiceImpegnativa = new EntryRegion
            {
                MaxLength = 10,
                Keyboard = Keyboard.Numeric,
                Placeholder = "Secondo codice impegnativa"
            };
            SecondoCodiceImpegnativa.SetBinding(Entry.TextProperty, new Binding("SecondoCodiceImpegnativa", BindingMode.TwoWay));
            inputSecondoCodice.InputView = SecondoCodiceImpegnativa;
            grigliaSecondoCodice.Children.Add(inputSecondoCodice);

            var fotocameraSecondoCodice = new Image
            {
                Margin = new Thickness(0, 0, 15, 0),
                VerticalOptions = LayoutOptions.Center,
                Source = CreaIconaFotocamera()
            };
            Grid.SetColumn(fotocameraSecondoCodice, 1);
            var tapSecondoCodice = new TapGestureRecognizer();
            tapSecondoCodice.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ApriFotocameraSecondoCodice", BindingMode.TwoWay));
            fotocameraSecondoCodice.GestureRecognizers.Add(tapSecondoCodice);
            grigliaSecondoCodice.Children.Add(fotocameraSecondoCodice);
            stackSecondoCodice.Children.Add(grigliaSecondoCodice);
            griglia.Children.Add(stackSecondoCodice);

            var invia = new ButtonRegion
            {
                Margin = new Thickness(10, 5, 10, 5),
                Text = "INVIA"
            };
            Grid.SetRow(invia, 9);
            invia.SetBinding(ButtonRegion.CommandProperty, new Binding("InviaImpegnativa", BindingMode.TwoWay));
            invia.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsVisibleButtonInvia", BindingMode.TwoWay));
            invia.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisibleButtonInvia", BindingMode.TwoWay));
            griglia.Children.Add(invia);

            scorrimento.Content = griglia;
            layoutRelativo.Children.Add(scorrimento, (Constraint)null);

            // Pannello a scomparsa per la scelta della nazione
            bottomSheet = new Grid();
            bottomSheet.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisiblePanelNazioni", BindingMode.TwoWay));
            bottomSheet.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");
            RelativeLayout.SetYConstraint(bottomSheet, Constraint.RelativeToParent(parent => parent.Height * 0.93));
            RelativeLayout.SetWidthConstraint(bottomSheet, Constraint.RelativeToParent(parent => parent.Width));
            RelativeLayout.SetHeightConstraint(bottomSheet, Constraint.RelativeToParent(parent => parent.Height));
            var trascinamento = new PanGestureRecognizer();
            trascinamento.PanUpdated += PanGestureRecognizer_OnPanUpdated;
            bottomSheet.GestureRecognizers.Add(trascinamento);

            var sfondoIos = new CustomBoxView
            {
                CornerRadius = new CornerRadius(20),
                Margin = new Thickness(0, 0, 0, 0)
            };
            sfondoIos.SetDynamicResource(VisualElement.BackgroundColorProperty, "ColorePanelIos");
            sfondoIos.SetValue(CustomBoxView.ShadowColorProperty, Color.Black);
            sfondoIos.SetValue(CustomBoxView.ShadowOpacityProperty, 1f);
            sfondoIos.SetValue(CustomBoxView.ShadowRadiusProperty, 8f);
            sfondoIos.SetValue(CustomBoxView.OffsetXProperty, 0);
            sfondoIos.SetValue(CustomBoxView.OffsetYProperty, 2);

            var sfondoAndroid = new CustomFrame
            {
                CornerRadius = 20,
                Margin = new Thickness(1, 0, 1, 0),
                HasShadow = true
            };
            sfondoAndroid.SetDynamicResource(VisualElement.BackgroundColorProperty, "ColorePanelIos");
            sfondoAndroid.SetDynamicResource(Frame.BorderColorProperty, "PrimaryForegroundColor");

            var sfondoPannello = new OnPlatform<View>();
            sfondoPannello.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = sfondoIos });
            sfondoPannello.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = sfondoAndroid });
            bottomSheet.Children.Add(sfondoPannello);

            bottomsheetStack = new Grid
            {
                Margin = new Thickness(0, 20, 0, 0),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            bottomsheetStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");

            var maniglia = new BoxView
            {
                HeightRequest = 5,
                CornerRadius = new CornerRadius(2),
                WidthRequest = 50,
                BackgroundColor = Color.Gray,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(maniglia, 0);
            bottomsheetStack.Children.Add(maniglia);

            var titoloNazioni = new LabelBodyRegion
            {
                Text = "Indica stato cittadinanza",
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetRow(titoloNazioni, 1);
            bottomsheetStack.Children.Add(titoloNazioni);

            var stackNazioni = new StackLayout();
            Grid.SetRow(stackNazioni, 2);

            bottomsheetListView = new ListView
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HasUnevenRows = true,
                Margin = new Thickness(0, 20, 0, 0),
                VerticalScrollBarVisibility = ScrollBarVisibility.Never
            };
            bottomsheetListView.SetBinding(ListView.ItemsSourceProperty, new Binding("ListaNazioni"));
            bottomsheetListView.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");
            Grid.SetRow(bottomsheetListView, 2);
            bottomsheetListView.ItemTemplate = new DataTemplate(CreaTemplateNazione);
            stackNazioni.Children.Add(bottomsheetListView);

            var spazio = new LabelTitoloRegion
            {
                Text = " ",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.End
            };
            stackNazioni.Children.Add(spazio);

            bottomsheetStack.Children.Add(stackNazioni);
            bottomSheet.Children.Add(bottomsheetStack);
            layoutRelativo.Children.Add(bottomSheet, (Constraint)null);
            contenitore.Children.Add(layoutRelativo);

            var occupato = new IsBusyStackBackGround();
            AbsoluteLayout.SetLayoutBounds(occupato, new Rectangle(1, 1, 1, 1));
            AbsoluteLayout.SetLayoutFlags(occupato, AbsoluteLayoutFlags.All);
            occupato.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy", BindingMode.TwoWay));
            contenitore.Children.Add(occupato);

            livelloAnteriore.Content = contenitore;
            FrontLayer = livelloAnteriore;
        }
    }
}
