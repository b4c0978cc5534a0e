/*
 * Declares an awaitable contract for closing a page shown modally.
 */
using System.Threading.Tasks;


namespace AlleLin.Services
{
    public interface IModalPage
    {
        Task Dismiss();
    }
}
