// Stand-in for Xamarin.Forms.GoogleMaps, which no registry serves and which needs a phone's map
// renderer: a view that keeps the region it was moved to and its pins; the host shows both and
// reports long presses.
using System;
using System.Collections.Generic;

namespace Xamarin.Forms.GoogleMaps
{
    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }

    public class MapSpan
    {
        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = latitudeDegrees;
            LongitudeDegrees = longitudeDegrees;
        }

        public Position Center { get; }

        public double LatitudeDegrees { get; }

        public double LongitudeDegrees { get; }
    }

    public class Pin
    {
        public Position Position { get; set; }

        public string Label { get; set; }
    }

    public class MapLongClickedEventArgs : EventArgs
    {
        public MapLongClickedEventArgs(Position point)
        {
            Point = point;
        }

        public Position Point { get; }
    }

    public class Map : View
    {
        public event EventHandler<MapLongClickedEventArgs> MapLongClicked;

        public IList<Pin> Pins { get; } = new List<Pin>();

        public bool MyLocationEnabled { get; set; }

        public MapSpan Region { get; private set; }

        public void MoveToRegion(MapSpan region, bool animate)
        {
            Region = region;
        }

        /// <summary>
        /// A long press at point, as the device reports it.
        /// </summary>
        public void SendMapLongClicked(Position point)
        {
            MapLongClicked?.Invoke(this, new MapLongClickedEventArgs(point));
        }
    }
}
