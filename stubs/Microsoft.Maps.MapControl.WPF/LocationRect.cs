// Stands in for Microsoft.Maps.MapControl.WPF.LocationRect (Bing Maps WPF control): the edges,
// in degrees, of the area a Map shows (read by CoordinatenZoeken through Map.BoundingRectangle).
namespace Microsoft.Maps.MapControl.WPF
{
    public class LocationRect
    {
        public double North { get; set; }

        public double South { get; set; }

        public double West { get; set; }

        public double East { get; set; }
    }
}
