/*
 * Works like NoItemPageViewModel but with fixed text, for a screen shown when no videos are
 * selected. The constructor sets the image file, header and message, and each setter raises
 * PropertyChanged so a bound page refreshes. GoBackCommand is wired to GoBack.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AlleLin.ViewModels.ErrorAndEmpty
{
    [Preserve(AllMembers = true)]
    public class NoVideosPageViewModel : INotifyPropertyChanged
    {
        private string imagePath;
        private string header;
        private string content;

        /// <summary>
        /// The values pass through the setters, but PropertyChanged has no subscribers yet, so
        /// these first notifications reach nobody.
        /// </summary>
        public NoVideosPageViewModel()
        {
            ImagePath = "NoVideos.svg";
            Header = "NO VIDEOS";
            Content = "You haven’t selected any videos yet";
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
        /// The null-conditional invoke turns a change with no subscriber into a no-op.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        private void GoBack(object obj)
        {
        }
    }
}
