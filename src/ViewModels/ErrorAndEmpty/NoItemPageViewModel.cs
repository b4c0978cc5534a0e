/*
 * Supplies the title, description and image for an empty-content page chosen by the caller, plus a
 * command that leaves the page. It implements INotifyPropertyChanged itself instead of deriving
 * from BaseViewModel, and each setter raises PropertyChanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AlleLin.ViewModels.ErrorAndEmpty
{
    [Preserve(AllMembers = true)]
    public class NoItemPageViewModel : INotifyPropertyChanged
    {
        private string imagePath;
        private string header;
        private string content;

        /// <summary>
        /// The parameters are assigned in a different order from the one they are declared in:
        /// titolo goes to Header, descrizione to Content and image to ImagePath.
        /// </summary>
        public NoItemPageViewModel(string titolo,string descrizione,string image)
        {
            ImagePath = image;
            Header = titolo;
            Content = descrizione;
            GoBackCommand = new Command(GoBack);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ICommand GoBackCommand { get; set; }

        public string ImagePath
        {
            get => imagePath;
            set
            {
                imagePath = value;
                OnPropertyChanged("ImagePath");
            }
        }

        public string Header
        {
            get => header;
            set
            {
                header = value;
                OnPropertyChanged("Header");
            }
        }

        public string Content
        {
            get => content;
            set
            {
                content = value;
                OnPropertyChanged("Content");
            }
        }

        /// <summary>
        /// Every setter passes its property name explicitly, so the CallerMemberName default is not
        /// relied on.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        private void GoBack(object obj)
        {
            // Pops the top page of the main page's navigation stack without awaiting the returned
            // task.
            Application.Current.MainPage.Navigation.PopAsync();
        }
    }
}
