/*
 * Drives a twelve-page month carousel and a row of twelve month buttons, keeping the carousel
 * position and button colours in step. Swipes, arrow handlers, button taps and the carousel's
 * ItemAppearing event set Model.CurrentIndex and then call MarkActive, which tracks the
 * highlighted month in _activeMonth. _currentMonth holds today's month index and keeps its own
 * colour. Back needs two presses within two seconds to leave.
 */
using System;
using System.Collections.Generic;
using PanCardView.EventArgs;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Calendar {

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        #region Public Members

        public MainPage() {
            InitializeComponent();
            // Day and year go through TranslateEnglishDigits, while the month name is looked up by
            // index, so Month 1 maps to index 0.
            Today.Text = TranslateEnglishDigits(DateTime.Today.Date.Day) + "-" + MonthNames[DateTime.Today.Month - 1] + "-" + TranslateEnglishDigits(DateTime.Today.Year);
            var CurrentMonth = DateTime.Now.Month;
            if (DateTime.Now.Year == 2020)
                CurrentMonth = 1;
            Model = new ModelData();
            Carousel.BindingContext = Model;
            // Buttons are found by the names CalendarPages1 to CalendarPages12 and stored in that
            // order, so an index into _allMonths equals the month index 0 to 11.
            for (int i = 1; i < 13; i++)
            {
                Button button = this.FindByName<Button>("CalendarPages" + i);
                button.Text = MonthNames[i - 1];
                button.FontAttributes = FontAttributes.None;
                button.FontSize = 20;
                _allMonths.Add(button);
            }
            Model.CurrentIndex = CurrentMonth - 1;
            _currentMonth = CurrentMonth - 1;
            // MarkActive skips a month that is already active, as January (0) is at start.
            _allMonths[_currentMonth].BackgroundColor = Color.YellowGreen;
            MarkActive(_currentMonth);
        }

        public List<string> MonthNames => _monthNames;

        public ModelData Model { get; set; }

        #endregion

        #region Private Members
        private readonly List<string> _monthNames = new List<string>
        {
            "ଜାନୁଆରୀ",
            "ଫେବୃଆରୀ",
            "ମାର୍ଚ୍ଚ",
            "ଏପ୍ରିଲ୍",
            "ମଇ",
            "ଜୁନ୍",
            "ଜୁଲାଇ",
            "ଅଗଷ୍ଟ",
            "ସେପ୍ଟେମ୍ବର",
            "ଅକ୍ଟୋବର",
            "ନଭେମ୍ବର",
            "ଡିସେମ୍ବର"
        };

        private readonly List<string> _odiaDigits = new List<string>
        {
            "୦", "୧", "୨", "୩", "୪", "୫", "୬", "୭", "୮", "୯"
        };

        private readonly List<Button> _allMonths = new List<Button>();

        /// <summary>
        /// Each decimal character of the number picks the _odiaDigits entry at that digit's value;
        /// for 47, '4' and '7' select entries 4 and 7.
        /// </summary>
        private string TranslateEnglishDigits(int aNumber)
        {
            var strOutput = "";
            var strNumber = aNumber.ToString();
            for (int i = 0; i < strNumber.Length; i++)
            {
                strOutput += _odiaDigits[strNumber[i] - '0'];
            }
            return strOutput;
        }

        /// <summary>
        /// Returns false when aMonth is already active. Otherwise it paints the new month
        /// OrangeRed, then repaints the current month YellowGreen so that month keeps its colour
        /// even when active. The previously active button becomes PaleVioletRed unless it is the
        /// current month. Example: active 3, current 5, MarkActive(4) paints 4 OrangeRed and 3
        /// PaleVioletRed.
        /// </summary>
        private bool MarkActive(int aMonth)
        {
            if (aMonth == _activeMonth)
            {
                // Nothing to do.
                return false;
            }
            else
                lock (MonthNames)
                {
                    var prevMonth = _activeMonth;
                    _activeMonth = aMonth;
                    _allMonths[_activeMonth].BackgroundColor = Color.OrangeRed;
                    _allMonths[_currentMonth].BackgroundColor = Color.YellowGreen;
                    if (prevMonth == _currentMonth)
                    {
                        // Previous month was the current month.
                        return true;
                    }
                    // Mark the prev button inactive.
                    _allMonths[prevMonth].BackgroundColor = Color.PaleVioletRed;
                }
            return true;
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// A left swipe goes back a month and a right swipe forward, through the same handlers as
        /// the arrow buttons.
        /// </summary>
        private void SwipedLeft(object sender, System.EventArgs e)
        {
            PreviousMonth(null, null);
        }

        private void SwipedRight(object sender, System.EventArgs e)
        {
            NextMonth(null, null);
        }
        void OnTapped(object sender, EventArgs e)
        {
            // The popup gets the selected item's uri and the carousel's current height and width.
            var image = Carousel.SelectedItem as ModelData.StringData;
            Navigation.PushPopupAsync(new LoginPopupPage(image.uri, Carousel.Height, Carousel.Width));
        }
        void OnTapped1(object sender, EventArgs e)
        {
        }
        private void PreviousMonth(object sender, System.EventArgs e)
        {
            var currentIndex = Model.CurrentIndex;
            currentIndex--;
            // Index 0 wraps to 11, and NextMonth wraps 11 back to 0.
            if (currentIndex < 0)
                currentIndex = 11;
            Model.CurrentIndex = currentIndex;
            MarkActive(currentIndex);
        }

        private void NextMonth(object sender, System.EventArgs e)
        {
            var currentIndex = Model.CurrentIndex;
            currentIndex++;
            if (currentIndex > 11)
                currentIndex = 0;
            Model.CurrentIndex = currentIndex;
            MarkActive(currentIndex);
        }

        private void SelectMonth(object sender, System.EventArgs e)
        {
            // The button's BindingContext holds the month number 1 to 12 as text. Text that
            // doesn't parse is ignored, and the parsed number is reduced by one to get a carousel
            // index.
            var monthNumber = (sender as Button).BindingContext as string;
            if (!int.TryParse(monthNumber, out int aMonth))
            {
                return;
            }
            aMonth--;
            Model.CurrentIndex = aMonth;
            MarkActive(aMonth);
        }

        private void ToCurrentMonth(object sender, System.EventArgs e)
        {
            Model.CurrentIndex = _currentMonth;
            MarkActive(_currentMonth);
        }

        /// <summary>
        /// Keeps the highlight in step when the carousel moves by itself. If a handler already
        /// marked the same index, MarkActive returns false and nothing is repainted.
        /// </summary>
        private void Carousel_ItemAppearing(PanCardView.CardsView view, ItemAppearingEventArgs args)
        {
            MarkActive(args.Index);
        }

        #endregion
        private int _activeMonth;
        private int _currentMonth;
        protected override void OnAppearing()
        {
            base.OnAppearing();
            backButtonPressedCount = 0;
        }

        private int backButtonPressedCount;
        /// <summary>
        /// The first press shows a toast and returns true to consume the press. It also starts a
        /// one-shot timer that clears the count after 2000 ms, so a second press before then
        /// reaches the base handler.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            backButtonPressedCount++;
            if (backButtonPressedCount == 1)
            {
                Plugin.Toast.CrossToastPopUp.Current.ShowToastMessage("Press BACK button again to exit...", Plugin.Toast.Abstractions.ToastLength.Short);
                Device.StartTimer(TimeSpan.FromMilliseconds(2000), () =>
                {
                    backButtonPressedCount = 0;
                    return false;
                });
                return true;
            }
            return base.OnBackButtonPressed();
        }
    }
}
