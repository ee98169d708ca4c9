// Stands in for Microsoft.Maps.MapControl.WPF.Location (Bing Maps WPF control): a point on the
// earth in degrees.
namespace Microsoft.Maps.MapControl.WPF
{
    public class Location
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}
