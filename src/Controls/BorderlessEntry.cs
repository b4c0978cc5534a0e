/*
 * An Entry subclass with an empty constructor; Preserve keeps its members from being removed by
 * the linker.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AlleLin.Controls
{
    [Preserve(AllMembers = true)]
    public class BorderlessEntry : Entry
    {
        public BorderlessEntry()
        {
        }
    }
}
