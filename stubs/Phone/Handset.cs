// Stand-in for the phone that runs the app: an Android device with Xamarin.Forms' Android platform,
// neither of which runs here. It does the host's part (platform services, the start, layout at a
// phone's size, Appearing, timers by the real clock on its one thread), shows the screen as text
// and does what a finger does for each command.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Calendar;
using PanCardView;
using PanCardView.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    /// <summary>
    /// Unlike Android, where Device.StartTimer posts the callback to the main thread when it falls
    /// due, a timer here fires only when RunTimers runs, at the start of each command and during
    /// wait, so a due timer waits for the next command.
    /// </summary>
    public class Handset : IPlatformServices, ISystemResourcesProvider
    {
        private readonly List<(DateTime Due, TimeSpan Interval, Func<bool> Callback)> _timers = new List<(DateTime, TimeSpan, Func<bool>)>();
        private Page _shown;

        public Handset()
        {
            Device.PlatformServices = this;
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(this);
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            App = new App();
            ShowTopPage();
        }

        public App App { get; }

        // The content page a person sees: the open popup, else the navigation's current page.
        public Page Visible => _shown is NavigationPage navigation ? navigation.CurrentPage : _shown;

        // Does one command as a finger would; false once the app has closed.
        public bool Do(string command)
        {
            RunTimers();
            var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var what = words.Length > 1 ? words[1] : "";
            switch (words.FirstOrDefault())
            {
                case "tap":
                    if (!(Visible.FindByName(what) is Button button))
                        return Say("There is no button named " + what + ".");
                    ((IButtonController)button).SendClicked();
                    break;
                case "swipe" when what == "left" || what == "right":
                    var (view, pan) = Find<PanGestureRecognizer>((v, g) => true);
                    if (view == null)
                        return Say("There is nothing to swipe.");
                    pan.SendPanStarted(view, 1);
                    for (var step = 1; step <= 3; step++)
                        pan.SendPan(view, (what == "left" ? -view.Width : view.Width) * step / 5, 0, 1);
                    pan.SendPanCompleted(view, 1);
                    break;
                case "arrow" when what == "left" || what == "right":
                    if (!Tap((v, g) => what == "left" ? v is LeftArrowControl : v is RightArrowControl))
                        return Say("There is no arrow.");
                    break;
                case "doubletap":
                    if (!Tap((v, g) => g.NumberOfTapsRequired == 2))
                        return Say("There is nothing to double-tap.");
                    break;
                case "back":
                    var popup = App.MainPage.Navigation.ModalStack.LastOrDefault();
                    if (popup != null)
                        popup.SendBackButtonPressed();
                    else if (!App.MainPage.SendBackButtonPressed())
                    {
                        Console.WriteLine("The app has closed.");
                        return false;
                    }
                    break;
                case "wait" when int.TryParse(what, out var milliseconds):
                    var end = DateTime.UtcNow.AddMilliseconds(milliseconds);
                    while (DateTime.UtcNow < end)
                    {
                        Thread.Sleep(10);
                        RunTimers();
                    }
                    break;
                case "screen":
                    break;
                default:
                    return Say("Unknown command: " + command);
            }
            ShowTopPage();
            PrintScreen();
            return true;
        }

        public void PrintScreen()
        {
            Console.WriteLine("--- " + Visible.GetType().Name + " ---");
            Print(Visible, "");
        }

        private static bool Say(string answer)
        {
            Console.WriteLine(answer);
            return true;
        }

        private void ShowTopPage()
        {
            var top = App.MainPage.Navigation.ModalStack.LastOrDefault() ?? App.MainPage;
            if (top == _shown)
                return;
            _shown?.SendDisappearing();
            _shown = top;
            // As the platform's renderers do for the views they draw.
            foreach (var view in Visible.Descendants().Append(Visible).OfType<IVisualElementController>())
                view.IsPlatformEnabled = true;
            // Every page is laid out at a fixed 360 by 640, where a phone lays out at its own
            // screen size and again when that size changes.
            Visible.Layout(new Rectangle(0, 0, 360, 640));
            top.SendAppearing();
        }

        private (View View, T Recognizer) Find<T>(Func<View, T, bool> match)
        {
            foreach (var view in Visible.Descendants().OfType<View>())
                foreach (var recognizer in view.GestureRecognizers.OfType<T>())
                    if (match(view, recognizer))
                        return (view, recognizer);
            return default;
        }

        private bool Tap(Func<View, TapGestureRecognizer, bool> match)
        {
            var (view, tap) = Find(match);
            tap?.SendTapped(view);
            return view != null;
        }

        private void RunTimers()
        {
            for (var i = _timers.FindIndex(IsDue); i >= 0; i = _timers.FindIndex(IsDue))
            {
                var timer = _timers[i];
                _timers.RemoveAt(i);
                if (timer.Callback())
                    _timers.Add((timer.Due + timer.Interval, timer.Interval, timer.Callback));
            }
        }

        private static bool IsDue((DateTime Due, TimeSpan, Func<bool>) timer) => timer.Due <= DateTime.UtcNow;

        private void Print(Element element, string indent)
        {
            var seen = Seen(element);
            if (seen != null)
            {
                var name = Visible.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance).FirstOrDefault(f => f.GetValue(Visible) == element)?.Name;
                Console.WriteLine(indent + element.GetType().Name + (name == null ? "" : " " + name) + ": " + seen);
                indent += "  ";
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
                Print(child, indent);
        }

        private static string Seen(Element element)
        {
            switch (element)
            {
                case Button button:
                    return "\"" + button.Text + "\" " + ColorName(button.BackgroundColor) + (button.ImageSource is FileImageSource icon ? " " + FileSeen(icon.File) : "");
                case Image image:
                    return FileSeen((image.Source as FileImageSource)?.File) + " " + Math.Round(image.Width) + "x" + Math.Round(image.Height);
                case Label label:
                    return "\"" + label.Text + "\"" + (label.Opacity == 0 ? " faded" : "");
                case CardsView cards:
                    return "page " + (cards.SelectedIndex + 1) + " of " + cards.ItemsSource?.Count;
                case Layout _:
                    return null;
                case View _:
                    return "blank";
                default:
                    return null;
            }
        }

        private static string ColorName(Color color)
        {
            return typeof(Color).GetFields(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(f => f.FieldType == typeof(Color) && (Color)f.GetValue(null) == color)?.Name ?? color.ToHex();
        }

        // An image lies beside the program under its file name, or, as an Android drawable, under its name and any extension.
        private static string FileSeen(string file)
        {
            var here = AppContext.BaseDirectory;
            return file != null && (File.Exists(Path.Combine(here, file)) || Directory.EnumerateFiles(here, file + ".*").Any()) ? file : file + " (missing)";
        }

        #region IPlatformServices and ISystemResourcesProvider: what Xamarin.Forms calls of the platform

        public bool IsInvokeRequired => false;

        /// <summary>
        /// Always Light here, while Android reports the device's light or dark setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Runs the action at once on the calling thread, where Android's platform posts it to the
        /// main thread's queue to run later.
        /// </summary>
        public void BeginInvokeOnMainThread(Action action) => action();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public void StartTimer(TimeSpan interval, Func<bool> callback) => _timers.Add((DateTime.UtcNow + interval, interval, callback));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            return size == NamedSize.Large ? 22 : size == NamedSize.Micro ? 10 : 14;
        }

        // Without native views, a view asks for a line of text's height and at most the width it is offered.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            return new SizeRequest(new Size(Math.Min(widthConstraint, 100), 20));
        }

        public IResourceDictionary GetSystemResources() => new ResourceDictionary();

        /// <summary>
        /// This method and the four after it throw, where Android's platform services supply a
        /// ticker for animations, hashes, named colours and streams from a URI.
        /// </summary>
        public Ticker CreateTicker() => throw new NotImplementedException();

        public string GetHash(string input) => throw new NotImplementedException();

        public string GetMD5Hash(string input) => throw new NotImplementedException();

        public Color GetNamedColor(string name) => throw new NotImplementedException();

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotImplementedException();

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotImplementedException();

        public void OpenUriAction(Uri uri) => throw new NotImplementedException();

        public void QuitApplication() => throw new NotImplementedException();

        #endregion
    }
}
