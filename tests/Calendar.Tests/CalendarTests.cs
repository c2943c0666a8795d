/*
 * Each test drives the app only through the handset's text commands and then reads the main page's
 * named views. Picking a month is a tap on a button named by its one-based number, and the checks
 * look at the carousel's selected index and the button colours that go with it. Other tests open
 * and close the double-tap popup, press back to see the exit toast on standard output, check the
 * Odia date and month names, and look at ModelData's image names.
 */
using System;
using System.IO;
using System.Linq;
using PanCardView;
using Phone;
using Xamarin.Forms;
using Xunit;

// Device.PlatformServices and Application.Current are global: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Calendar.Tests
{
    // Each test starts the app on the phone stand-in and gives input as the phone gives it.
    public class CalendarTests
    {
        /// <summary>
        /// The month index the page is expected to open on: 0 in the year the code names, else this
        /// month's number less one, so March gives 2.
        /// </summary>
        private static readonly int Current = DateTime.Now.Year == 2020 ? 0 : DateTime.Now.Month - 1;

        private readonly Handset _phone = new Handset();

        private MainPage Page => (MainPage)((NavigationPage)_phone.App.MainPage).CurrentPage;

        /// <summary>
        /// Buttons are named CalendarPages1 to CalendarPages12, so index 11 looks up
        /// CalendarPages12.
        /// </summary>
        private Color ButtonColor(int month) => Page.FindByName<Button>("CalendarPages" + (month + 1)).BackgroundColor;

        private void Pick(int month) => _phone.Do("tap CalendarPages" + (month + 1));

        private void AssertShown(int month)
        {
            Assert.Equal(month, Page.FindByName<CardsView>("Carousel").SelectedIndex);
            // A shown month's button is yellow green if it is the current month and orange red
            // otherwise; unpicked months stay pale violet red.
            Assert.Equal(month == Current ? Color.YellowGreen : Color.OrangeRed, ButtonColor(month));
        }

        [Fact]
        public void OpeningShowsTodayInOdiaAndTheCurrentMonth()
        {
            var names = new[] { "ଜାନୁଆରୀ", "ଫେବୃଆରୀ", "ମାର୍ଚ୍ଚ", "ଏପ୍ରିଲ୍", "ମଇ", "ଜୁନ୍", "ଜୁଲାଇ", "ଅଗଷ୍ଟ", "ସେପ୍ଟେମ୍ବର", "ଅକ୍ଟୋବର", "ନଭେମ୍ବର", "ଡିସେମ୍ବର" };
            // Shifts each decimal digit by its distance from '0' onto the Odia zero, so 25 gives
            // the Odia two followed by the Odia five.
            string Odia(int number) => string.Concat(number.ToString().Select(digit => (char)(digit - '0' + '୦')));
            var today = DateTime.Today;

            Assert.Equal(Odia(today.Day) + "-" + names[today.Month - 1] + "-" + Odia(today.Year), Page.FindByName<Button>("Today").Text);
            Assert.Equal(names, Enumerable.Range(1, 12).Select(month => Page.FindByName<Button>("CalendarPages" + month).Text));
            AssertShown(Current);
            Assert.All(Enumerable.Range(0, 12).Where(month => month != Current), month => Assert.Equal(Color.PaleVioletRed, ButtonColor(month)));
        }

        [Fact]
        public void PickingMonthsMovesTheHighlightAndTheCurrentMonthStaysYellowGreen()
        {
            // Modulo wraps past December: with Current at 11, first is 0 and second is 1.
            int first = (Current + 1) % 12, second = (Current + 2) % 12;

            Pick(first);
            AssertShown(first);
            Assert.Equal(Color.YellowGreen, ButtonColor(Current));

            Pick(second);
            AssertShown(second);
            Assert.Equal(Color.PaleVioletRed, ButtonColor(first));
            Assert.Equal(Color.YellowGreen, ButtonColor(Current));
        }

        [Fact]
        public void SwipesAndArrowsStepThePagesWrappingRound()
        {
            Pick(11);
            // From index 11 a left swipe steps forward and wraps to 0, the left arrow wraps back
            // to 11, a right swipe gives 10 and the right arrow 11 again.
            _phone.Do("swipe left");
            AssertShown(0);
            _phone.Do("arrow left");
            AssertShown(11);
            _phone.Do("swipe right");
            AssertShown(10);
            _phone.Do("arrow right");
            AssertShown(11);
        }

        [Fact]
        public void HomeAndTodayGoBackToTheCurrentMonth()
        {
            Pick((Current + 5) % 12);
            _phone.Do("tap Home");
            AssertShown(Current);
            Pick((Current + 7) % 12);
            _phone.Do("tap Today");
            AssertShown(Current);
        }

        [Fact]
        public void DoubleTapShowsThePageInAPopupAndBackClosesIt()
        {
            Pick(2);
            _phone.Do("doubletap");
            var popup = Assert.IsType<LoginPopupPage>(_phone.Visible);
            var image = popup.FindByName<Image>("Picture");
            var carousel = Page.FindByName<View>("Carousel");
            Assert.Equal("img202103.webp", ((FileImageSource)image.Source).File);
            // The popup's image takes the carousel's laid-out size, so the two pairs must match.
            Assert.Equal((carousel.Width, carousel.Height), (image.WidthRequest, image.HeightRequest));

            _phone.Do("back");
            Assert.Same(Page, _phone.Visible);
            AssertShown(2);
        }

        [Fact]
        public void BackShowsAToastAndASecondBackWithinTwoSecondsCloses()
        {
            // The toast writes its message to standard output, so capturing it lets the test find
            // that message.
            var screen = new StringWriter();
            Console.SetOut(screen);

            Assert.True(_phone.Do("back"));
            Assert.Contains("Press BACK button again to exit...", screen.ToString());
            // Waiting past two seconds lets the first back press expire, so the next press shows
            // the toast again, and the press after it, within two seconds, closes the app and Do
            // returns false.
            _phone.Do("wait 2100");
            Assert.True(_phone.Do("back"));
            Assert.False(_phone.Do("back"));
        }

        [Fact]
        public void ModelDataNamesEachPageWithATwoDigitMonth()
        {
            var uris = new ModelData().uris;
            Assert.Equal("img202103.webp", uris[2].uri);
            Assert.Equal("img202112.webp", uris[11].uri);
        }

        [Fact]
        public void AMonthButtonWhoseMonthDoesNotParseLeavesThePageAsItWas()
        {
            var month = (Current + 3) % 12;
            // With a string in place of the button's month, the tap is expected to leave the
            // carousel on the opening month and keep this button's unpicked colour.
            Page.FindByName<Button>("CalendarPages" + (month + 1)).BindingContext = "no month";
            Pick(month);
            AssertShown(Current);
            Assert.Equal(Color.PaleVioletRed, ButtonColor(month));
        }
    }
}
