using System.ComponentModel;
using System.Linq;
using AlleLin.Models.TutorialOnboarding;
using Syncfusion.SfRotator.XForms;
using Xamarin.Forms;

namespace AlleLin.Behaviors.TutorialOnboarding
{
    /// <summary>
    /// Brings in the texts of the slide shown by the rotator: they start faded out and lowered,
    /// and move up into view when their slide is selected.
    /// </summary>
    public class SfRotatorBehavior : Behavior<SfRotator>
    {
        protected override void OnAttachedTo(SfRotator rotator)
        {
            base.OnAttachedTo(rotator);
            rotator.PropertyChanged += Rotator_PropertyChanged;
        }

        protected override void OnDetachingFrom(SfRotator rotator)
        {
            rotator.PropertyChanged -= Rotator_PropertyChanged;
            base.OnDetachingFrom(rotator);
        }

        private void Rotator_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SfRotator rotator = (SfRotator)sender;
            if (e.PropertyName != SfRotator.SelectedIndexProperty.PropertyName && e.PropertyName != SfRotator.ItemsSourceProperty.PropertyName)
                return;

            if (rotator.ItemsSource?.ElementAtOrDefault(rotator.SelectedIndex) is Boarding boarding && boarding.RotatorItem is ContentView slide && slide.Content is Layout<View> testi)
            {
                foreach (Label testo in testi.Children.OfType<Label>())
                {
                    testo.FadeTo(1, 250);
                    testo.TranslateTo(0, 0, 250);
                }
            }
        }
    }
}
