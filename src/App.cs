using Xamarin.Forms;

namespace Calendar
{
    // The start class: on a phone the platform creates it and shows its MainPage.
    public class App : Application
    {
        public App()
        {
            MainPage = new NavigationPage(new MainPage());
        }
    }
}
