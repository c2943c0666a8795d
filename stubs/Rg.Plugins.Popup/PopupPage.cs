// Stand-in for the Rg.Plugins.Popup library (not served here): a popup is a page shown above the app
// as a modal page; the back key closes it, as a modal page's does.
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtension
    {
        public static Task PushPopupAsync(this INavigation navigation, PopupPage page)
        {
            return navigation.PushModalAsync(page);
        }
    }
}
