// Stands in for MahApps.Metro.Controls.MetroWindow (MahApps.Metro 1.x): a Window whose template
// (Themes/Generic.xaml) lays its Flyouts and its in-window dialogs over the content.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls.Dialogs;

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
        public static readonly DependencyProperty FlyoutsProperty =
            DependencyProperty.Register("Flyouts", typeof(FlyoutsControl), typeof(MetroWindow),
                new PropertyMetadata(null, FlyoutsGewijzigd));

        // Dialogs asked for before the template is applied (e.g. from the constructor).
        private readonly List<UIElement> WachtendeDialogen = new List<UIElement>();
        private Grid DialogLaag;

        static MetroWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MetroWindow), new FrameworkPropertyMetadata(typeof(MetroWindow)));
        }

        public MetroWindow()
        {
            MetroDialogOptions = new MetroDialogSettings();
        }

        public MetroDialogSettings MetroDialogOptions { get; set; }

        public FlyoutsControl Flyouts
        {
            get { return (FlyoutsControl)GetValue(FlyoutsProperty); }
            set { SetValue(FlyoutsProperty, value); }
        }

        // The flyouts belong to the window, so they inherit its DataContext and find its names.
        private static void FlyoutsGewijzigd(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MetroWindow Venster = (MetroWindow)d;
            if (e.OldValue != null)
            {
                Venster.RemoveLogicalChild(e.OldValue);
            }
            if (e.NewValue != null)
            {
                Venster.AddLogicalChild(e.NewValue);
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            DialogLaag = GetTemplateChild("PART_Dialogen") as Grid;
            foreach (UIElement Dialoog in WachtendeDialogen)
            {
                DialoogTonen(Dialoog);
            }
            WachtendeDialogen.Clear();
        }

        internal void DialoogTonen(UIElement dialoog)
        {
            if (DialogLaag == null)
            {
                WachtendeDialogen.Add(dialoog);
                return;
            }
            // The newest dialog lies on top of the ones still open.
            DialogLaag.Children.Add(dialoog);
        }

        internal void DialoogSluiten(UIElement dialoog)
        {
            WachtendeDialogen.Remove(dialoog);
            if (DialogLaag != null)
            {
                DialogLaag.Children.Remove(dialoog);
            }
        }
    }
}
