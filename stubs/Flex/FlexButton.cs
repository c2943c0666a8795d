// Stand-in for the Flex library's FlexButton (not served here): a Xamarin.Forms Button whose
// ForegroundColor is its text colour and whose Icon is its image.
using Xamarin.Forms;

namespace Flex.Controls
{
    public class FlexButton : Button
    {
        public Color ForegroundColor
        {
            get => TextColor;
            set => TextColor = value;
        }

        public string Icon
        {
            get => (ImageSource as FileImageSource)?.File;
            set => ImageSource = value;
        }
    }
}
