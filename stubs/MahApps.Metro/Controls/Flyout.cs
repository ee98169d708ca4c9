// Stands in for MahApps.Metro.Controls.Flyout, FlyoutsControl and Position (MahApps.Metro 1.x):
// a panel that slides over the window at one of its edges while IsOpen is true. Its look is in
// Themes/Generic.xaml; the button PART_Sluiten in the header closes it.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace MahApps.Metro.Controls
{
    public enum Position
    {
        Left,
        Right
    }

    public class Flyout : HeaderedContentControl
    {
        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register("IsOpen", typeof(bool), typeof(Flyout),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty PositionProperty =
            DependencyProperty.Register("Position", typeof(Position), typeof(Flyout),
                new PropertyMetadata(Position.Left));

        static Flyout()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Flyout), new FrameworkPropertyMetadata(typeof(Flyout)));
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        public Position Position
        {
            get { return (Position)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (GetTemplateChild("PART_Sluiten") is ButtonBase Sluiten)
            {
                Sluiten.Click += (s, e) => IsOpen = false;
            }
        }
    }

    /// <summary>
    /// Holds the flyouts of a MetroWindow (MetroWindow.Flyouts); they share one cell, so each
    /// lies over the window content.
    /// </summary>
    public class FlyoutsControl : ItemsControl
    {
        static FlyoutsControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FlyoutsControl), new FrameworkPropertyMetadata(typeof(FlyoutsControl)));
        }
    }
}
