using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace Calendar
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPopupPage : PopupPage
    {
        // Shows the calendar page's image at the size the carousel had.
        public LoginPopupPage(string uri, double height, double width)
        {
            InitializeComponent();
            Picture.Source = uri;
            Picture.HeightRequest = height;
            Picture.WidthRequest = width;
        }
    }
}
