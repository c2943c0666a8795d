using Xamarin.Forms;

namespace Calendar
{
    // The app's ad banner. On a phone a platform renderer fills it from an ad service, which is not
    // rebuilt here: this is a plain view, and it shows blank.
    public class AdBanner : View
    {
        // The banner size the XAML names, such as SmartBannerPortrait.
        public string Size { get; set; }
    }
}
