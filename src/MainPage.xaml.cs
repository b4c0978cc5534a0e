/*
 * A content page whose layout comes from its XAML, hidden from designers.
 */
using System.ComponentModel;
using Xamarin.Forms;

namespace AlleLin
{
    [DesignTimeVisible(false)]
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
        }
    }
}
