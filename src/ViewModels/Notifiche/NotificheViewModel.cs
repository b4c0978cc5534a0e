/*
 * Empty view model: it derives from BaseViewModel and adds no state, commands or behaviour of its
 * own.
 */
namespace AlleLin.ViewModels.Notifiche
{
    public class NotificheViewModel : BaseViewModel
    {
        public NotificheViewModel()
        {
        }
    }
}
