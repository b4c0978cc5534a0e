/*
 * Drives a tutorial carousel. The constructor attaches each Boarding item as the BindingContext of
 * its own RotatorItem page, and SelectedIndex tracks the slide shown. Next moves SelectedIndex
 * forward until the last slide and then pops the page; Skip pops at once. Property setters raise
 * PropertyChanged only when the value actually changes.
 */
using System;
using System.Linq;
using AlleLin.Models.TutorialOnboarding;
using AlleLin.StringResources;
using AlleLin.Views;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Syncfusion.SfRotator.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AlleLin.ViewModels.TutorialOnboarding
{
    [Preserve(AllMembers = true)]
    public class OnBoardingAnimationViewModel : BaseViewModel
    {
        #region Fields
        ObservableCollection<Boarding> boardings;
        int selectedIndex = 0;
        /// <summary>
        /// Initial text of the next button; nothing in this class changes it or
        /// IsSkipButtonVisible.
        /// </summary>
        string nextButtonText = "AVANTI";

        bool isSkipButtonVisible = true;

        #endregion

        #region constructor

        /// <summary>
        /// A collection passed in must have RotatorItem set on all its items, because the loop
        /// below enumerates Boardings and dereferences each RotatorItem.
        /// </summary>
        public OnBoardingAnimationViewModel(ObservableCollection<Boarding> response = null)
        {
            SkipCommand = new Command(Skip);
            NextCommand = new Command(Next);
            Boardings = response;

            // A null collection gives an empty loop and leaves Boardings null.
            foreach (Boarding item in Boardings ?? Enumerable.Empty<Boarding>())
            {
                item.RotatorItem.BindingContext = item;
            }
        }

        #endregion

        #region Properties
        public ObservableCollection<Boarding> Boardings
        {
            get { return boardings; }
            set
            {
                // Reference comparison: assigning the same collection again raises no
                // notification.
                if (boardings == value)
                    return;
                boardings = value;
                NotifyPropertyChanged(nameof(Boardings));
            }
        }

        /// <summary>
        /// gets or sets the next button text
        /// </summary>
        public string NextButtonText
        {
            get { return nextButtonText; }
            set
            {
                if (nextButtonText == value)
                    return;

                nextButtonText = value;
                NotifyPropertyChanged(nameof(NextButtonText));
            }
        }


        /// <summary>
        /// gets or sets a value indicating whether skip is visible or not
        /// </summary>
        public bool IsSkipButtonVisible
        {
            get { return isSkipButtonVisible; }
            set
            {
                if (isSkipButtonVisible == value)
                    return;

                isSkipButtonVisible = value;
                NotifyPropertyChanged(nameof(IsSkipButtonVisible));
            }
        }

        /// <summary>
        /// gets or sets a value seledtedIndex
        /// </summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (selectedIndex == value)
                   return;

                selectedIndex = value;
                NotifyPropertyChanged(nameof(SelectedIndex));
            }
        }
        #endregion

        #region Command
        public ICommand SkipCommand { get; set; }

        public ICommand NextCommand { get; set; }
        #endregion

        #region private method 
        /// <summary>
        /// Returns true when already on the last slide; otherwise it advances one slide and returns
        /// false. With 3 items, index 0 becomes 1, then 1 becomes 2, and at 2 it returns true. With
        /// 0 items, 0 &gt;= -1 returns true at once.
        /// </summary>
        private bool ValidateAndUpdateSelectedIndex(int itemCount)
        {
            if (SelectedIndex >= itemCount - 1)
                return true;
            else
                SelectedIndex++;

            return false;
        }

        private void Skip(object obj)
        {
            MoveToNextPage();
        }

        /// <summary>
        /// Performs the Next actions
        /// </summary>
        /// <param name="obj">The object</param>
        private void Next(object obj)
        {
            // Needs the SfRotator as the command parameter; any other value makes the as-cast
            // null, and the member access throws. Count() enumerates ItemsSource to get the slide
            // total.
            int itemCount = (obj as SfRotator).ItemsSource.Count();
            if (this.ValidateAndUpdateSelectedIndex(itemCount))
                MoveToNextPage();
        }

        /// <summary>
        /// moves to next page
        /// </summary>
        private void MoveToNextPage()
        {
            // Not awaited; it removes the top page, such as the OnBoardingAnimationPage pushed by
            // HelpClicked in SettingViewModel.
            Application.Current.MainPage.Navigation.PopAsync();
        }


        #endregion
    }
}
