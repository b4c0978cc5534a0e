/*
 * Switches the page header between a title with a search button and a search box, and filters a
 * list as the user types. The search button shows the box and grows its width from zero to the
 * header width over 250 ms, fading it in as it grows. The back action shrinks it again and
 * restores the title only when the shrink animation completes. Each text change reapplies a
 * case-insensitive substring filter to the list's items.
 */
using AlleLin.Views.IsBusy;
using Syncfusion.XForms.Buttons;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.PrestazioniPrenotabili
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrestazioniPrenotabiliPage : ContentPage
    {


        /// <summary>
        /// Last search bar that raised a text change; FiltroPrestazioni reads its text.
        /// </summary>
        SearchBar searchBar;


        public PrestazioniPrenotabiliPage ()
        {
            InitializeComponent();
        }


        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // In landscape, an open search box is stretched to the full page width.
            if (width > height && Search.IsVisible)
                Search.WidthRequest = width;
        }


        void SearchButton_Clicked(object sender, EventArgs e)
        {
            Search.IsVisible = true;
            Title.IsVisible = false;
            SearchButton.IsVisible = false;

            if (TitleView != null)
            {
                new Animation((property) =>
                {
                    Search.WidthRequest = property;
                    // Opacity follows the width ratio, e.g. 150 of a 300-wide header gives 0.5.
                    double opacity = property / TitleView.Width;
                    Search.Opacity = opacity;
                }, 0, TitleView.Width, Easing.Linear, null).Commit(Search, "Expand", 16, 250, Easing.Linear);
            }


            SearchEntry.Focus();

        }

        void BackToTitle_Clicked(object sender, EventArgs e)
        {
            SearchButton.IsVisible = true;

            if (TitleView != null)
            {
                new Animation((property) =>
                {
                    Search.WidthRequest = property;
                    double opacity = property / TitleView.Width;
                    Search.Opacity = opacity;
                }, TitleView.Width, 0, Easing.Linear, null).Commit(Search, "Shrink", 16, 250, Easing.Linear, (p, q) => SearchBoxAnimationCompleted());
            }

            SearchEntry.Text = string.Empty;
        }

        void SearchBoxAnimationCompleted()
        {
            Search.IsVisible = false;
            Title.IsVisible = true;
        }


        void OnFilterTextChanged(object sender, TextChangedEventArgs e)
        {
            // If the sender is not a SearchBar, this is null and every item passes the filter.
            searchBar = sender as SearchBar;


            if (PrestazioniPrenotabiliListView.DataSource != null)
            {

                PrestazioniPrenotabiliListView.DataSource.Filter = FiltroPrestazioni;
                // The filter is re-evaluated against every item each time the text changes.
                PrestazioniPrenotabiliListView.DataSource.RefreshFilter();
            }
        }


        bool FiltroPrestazioni(object obj)
        {
            if (searchBar == null || searchBar.Text == null)
                return true;

            string nomePrestazione = obj as string;

            // Items that are not strings are always hidden while a search is active.
            if (nomePrestazione == null)
                return false;

            // Empty search text matches every name, because Contains("") is true.
            if (nomePrestazione.ToLower().Contains(searchBar.Text.ToLower()))
                return true;

            else
                return false;
        }
    }
}
