// Stands in for Microsoft.Maps.MapControl.WPF.Map (Bing Maps WPF control). No map service is
// reachable, so the control draws its centre and zoom level as plain text with a cross in the
// middle. BoundingRectangle is worked out from the centre, the zoom level and the size on
// screen (256 pixels for the whole world at zoom level 0, as with web map tiles).
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Microsoft.Maps.MapControl.WPF
{
    public class Map : Control
    {
        public static readonly DependencyProperty CenterProperty =
            DependencyProperty.Register("Center", typeof(Location), typeof(Map),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ZoomLevelProperty =
            DependencyProperty.Register("ZoomLevel", typeof(double), typeof(Map),
                new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public Map()
        {
            Background = Brushes.WhiteSmoke;
            ClipToBounds = true;
        }

        public Location Center
        {
            get { return (Location)GetValue(CenterProperty); }
            set { SetValue(CenterProperty, value); }
        }

        public double ZoomLevel
        {
            get { return (double)GetValue(ZoomLevelProperty); }
            set { SetValue(ZoomLevelProperty, value); }
        }

        /// <summary>
        /// The area on screen, centred on Center.
        /// </summary>
        public LocationRect BoundingRectangle
        {
            get
            {
                double Breedtegraad = Center == null ? 0 : Center.Latitude;
                double Lengtegraad = Center == null ? 0 : Center.Longitude;
                // Degrees of longitude per pixel; a degree of latitude is longer by 1/cos(latitude).
                double GradenPerPixel = 360.0 / (256.0 * Math.Pow(2, ZoomLevel));
                double HalveBreedte = ActualWidth / 2 * GradenPerPixel;
                double HalveHoogte = ActualHeight / 2 * GradenPerPixel * Math.Cos(Breedtegraad * Math.PI / 180);
                return new LocationRect()
                {
                    North = Breedtegraad + HalveHoogte,
                    South = Breedtegraad - HalveHoogte,
                    West = Lengtegraad - HalveBreedte,
                    East = Lengtegraad + HalveBreedte
                };
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Rect Vlak = new Rect(0, 0, ActualWidth, ActualHeight);
            drawingContext.DrawRectangle(Background ?? Brushes.WhiteSmoke, new Pen(Brushes.Gray, 1), Vlak);

            // Cross at the centre of the map
            Pen Kruis = new Pen(Brushes.Red, 1);
            Point Midden = new Point(ActualWidth / 2, ActualHeight / 2);
            drawingContext.DrawLine(Kruis, new Point(Midden.X - 8, Midden.Y), new Point(Midden.X + 8, Midden.Y));
            drawingContext.DrawLine(Kruis, new Point(Midden.X, Midden.Y - 8), new Point(Midden.X, Midden.Y + 8));

            string Tekst = Center == null
                ? "Geen kaart beschikbaar"
                : string.Format(CultureInfo.InvariantCulture, "{0:0.#####}, {1:0.#####}  (zoom {2:0.#})",
                                Center.Latitude, Center.Longitude, ZoomLevel);
            FormattedText Opmaak = new FormattedText(Tekst, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface("Segoe UI"), 12, Brushes.Black, VisualTreeHelper.GetDpi(this).PixelsPerDip);
            drawingContext.DrawText(Opmaak, new Point(Math.Max(0, (ActualWidth - Opmaak.Width) / 2), Midden.Y + 12));
        }
    }
}
