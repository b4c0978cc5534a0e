/*
 * Base for view models that raise PropertyChanged for data binding. IsBusy notifies through
 * NotifyPropertyChanged, whose CallerMemberName parameter fills in the calling property's name;
 * RaisePropertyChanged takes the name as an argument instead.
 */
using System;
using Xamarin.Forms.Internals;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
namespace AlleLin.ViewModels
{
    [Preserve(AllMembers = true)]
    [DataContract]
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Static, so both strings are shared by every view model instance and subclass rather than
        /// stored per object.
        /// </summary>
        public static string TokenConnessione { get; set; }
        public static string CodFiscaleUtente { get; set; }
        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; NotifyPropertyChanged(); }
        }
        protected virtual void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public void RaisePropertyChanged (String propName)
{
if (PropertyChanged != null)
{
var args = new PropertyChangedEventArgs (propName);
PropertyChanged (this, args);
}
}
    }
}
