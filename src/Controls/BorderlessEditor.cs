/*
 * An Editor that has layout measure it again after every text change, so its size can be
 * recomputed for the new content.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AlleLin.Controls
{
    [Preserve(AllMembers = true)]
    public class BorderlessEditor : Editor
    {
        public BorderlessEditor()
        {
            TextChanged += ExtendableEditor_TextChanged;
        }

        void ExtendableEditor_TextChanged(object sender, TextChangedEventArgs e)
        {
            InvalidateMeasure();
        }
    }
}
