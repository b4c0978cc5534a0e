/*
 * Shows the preferred structure's name from the shared StruttureResources in this label, keeping
 * the XAML-defined text when that name is blank, and reports any failure through an alert rather
 * than letting the constructor throw.
 */
using AlleLin.Models.StruttureResources;
using AlleLin.Services;
using System;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Layout
{
    /// <summary>
    /// Label that show is default structure from preferences
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LabelStruttura : Xamarin.Forms.Label
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LabelStruttura()
        {
            // Must run first, since it creates lblStruttura from the XAML.
            InitializeComponent();
            try
            {
                if (!String.IsNullOrWhiteSpace(StruttureResources.strutturaPreferita.nomeStruttura))
                {
                    lblStruttura.Text = StruttureResources.strutturaPreferita.nomeStruttura;
                }
            }
            catch (Exception ex)
            {
                DisplayAlertStatic.DisplayAllertCatch(ex.Message, "Lbl struttura error", true);
            }

        }
    }
}
