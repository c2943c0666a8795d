// Stand-in for the carousel library PanCardView of the CardsView package (not served here): it shows
// one card, the ItemTemplate's content for the selected item, under its child views (the arrows).
// A pan to the left shows the next card, to the right the previous one, wrapping round at both ends.
using System;
using System.Collections;
using PanCardView.Controls;
using PanCardView.EventArgs;
using PanCardView.Processors;
using Xamarin.Forms;

namespace PanCardView
{
    public delegate void ItemAppearingEventHandler(CardsView view, ItemAppearingEventArgs args);

    public class CardsView : Grid
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(CardsView),
            propertyChanged: (view, oldValue, newValue) => ((CardsView)view).ShowCard());

        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(CardsView), 0, BindingMode.TwoWay,
            propertyChanged: (view, oldValue, newValue) => ((CardsView)view).ShowCard());

        // A pan shorter than this leaves the card where it was.
        private const double SwipeDistance = 40;

        private View _card;
        private double _panX;

        public CardsView(CarouselProcessor processor)
        {
            Processor = processor;
            var pan = new PanGestureRecognizer();
            pan.PanUpdated += OnPanUpdated;
            GestureRecognizers.Add(pan);
        }

        public event ItemAppearingEventHandler ItemAppearing;

        public CarouselProcessor Processor { get; }

        public DataTemplate ItemTemplate { get; set; }

        public IList ItemsSource
        {
            get => (IList)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public object SelectedItem => ItemsSource?[SelectedIndex];

        public void Step(int by)
        {
            var count = ItemsSource.Count;
            SelectedIndex = (SelectedIndex + by + count) % count;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            var firstSize = Width <= 0 && width > 0;
            base.OnSizeAllocated(width, height);
            if (firstSize)
                Appear();
        }

        private void ShowCard()
        {
            if (ItemsSource == null || ItemTemplate == null)
                return;
            if (_card == null)
            {
                _card = (View)ItemTemplate.CreateContent();
                Children.Insert(0, _card);
            }
            _card.BindingContext = SelectedItem;
            // A card appears only while the carousel is on screen, which it is once layout gave it a size.
            if (Width > 0)
                Appear();
        }

        private void Appear()
        {
            foreach (var arrow in Children)
                (arrow as ArrowControl)?.Show();
            ItemAppearing?.Invoke(this, new ItemAppearingEventArgs(SelectedIndex));
        }

        private void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            if (_card == null)
                return;
            if (e.StatusType == GestureStatus.Running)
            {
                // The front card follows the finger and moves toward the processor's factors with the distance.
                _panX = e.TotalX;
                var progress = Math.Min(1, Math.Abs(_panX) / Width);
                _card.TranslationX = _panX;
                _card.Scale = 1 + (Processor.ScaleFactor - 1) * progress;
                _card.Opacity = 1 + (Processor.OpacityFactor - 1) * progress;
                _card.Rotation = Processor.RotationFactor * 360 * progress * Math.Sign(_panX);
                return;
            }
            if (e.StatusType != GestureStatus.Completed && e.StatusType != GestureStatus.Canceled)
                return;
            _card.TranslationX = _card.Rotation = 0;
            _card.Scale = _card.Opacity = 1;
            var distance = _panX;
            _panX = 0;
            if (e.StatusType == GestureStatus.Completed && Math.Abs(distance) >= SwipeDistance)
                Step(distance < 0 ? 1 : -1);
        }
    }

    public class CarouselView : CardsView
    {
        public CarouselView(CarouselProcessor processor) : base(processor)
        {
        }
    }
}

namespace PanCardView.Processors
{
    public class CarouselProcessor
    {
        public double ScaleFactor { get; set; } = 1;

        public double OpacityFactor { get; set; } = 1;

        public double RotationFactor { get; set; }
    }
}

namespace PanCardView.EventArgs
{
    public class ItemAppearingEventArgs : System.EventArgs
    {
        public ItemAppearingEventArgs(int index)
        {
            Index = index;
        }

        public int Index { get; }
    }
}

namespace PanCardView.Controls
{
    // An arrow over the cards: a tap steps to the previous or next card, and ToFadeDuration ms after
    // its last use it fades out.
    public abstract class ArrowControl : Label
    {
        private int _uses;

        protected ArrowControl(string text, int step)
        {
            Text = text;
            FontSize = 40;
            TextColor = Color.White;
            VerticalOptions = LayoutOptions.Center;
            HorizontalOptions = step < 0 ? LayoutOptions.Start : LayoutOptions.End;
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => (Parent as CardsView)?.Step(step)) });
        }

        public int ToFadeDuration { get; set; }

        public void Show()
        {
            var use = ++_uses;
            Opacity = 1;
            Device.StartTimer(TimeSpan.FromMilliseconds(ToFadeDuration), () =>
            {
                if (use == _uses)
                    Opacity = 0;
                return false;
            });
        }
    }

    public class LeftArrowControl : ArrowControl
    {
        public LeftArrowControl() : base("<", -1)
        {
        }
    }

    public class RightArrowControl : ArrowControl
    {
        public RightArrowControl() : base(">", 1)
        {
        }
    }
}
