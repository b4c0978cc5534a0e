/*
 * A bindable holder of an employee name, a designation and an image string. Each setter stores the
 * value and then raises PropertyChanged with that property's name, even when the value is
 * unchanged.
 */
using System.ComponentModel;
using Xamarin.Forms.Internals;

namespace AlleLin.Models.AboutUs
{
    [Preserve(AllMembers = true)]
    public class AboutUsModel : System.ComponentModel.INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string employeeName;
        public string EmployeeName
        {
            get { return employeeName; }
            set
            {
                employeeName = value;
                OnPropertyChanged("EmployeeName");
            }
        }

        private string designation;
        public string Designation
        {
            get { return designation; }
            set
            {
                designation = value;
                OnPropertyChanged("Designation");
            }
        }

        private string image;
        public string Image
        {
            get { return image; }
            set
            {
                image = value;
                OnPropertyChanged("Image");
            }
        }

        /// <summary>
        /// The null-conditional call reads the event once, so a set with no subscribers does
        /// nothing, and an unsubscribe in between cannot cause a null reference.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
