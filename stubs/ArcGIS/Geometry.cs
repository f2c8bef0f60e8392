// Stand-in for ArcGIS Pro's geometry types (the host program is not rebuilt here): points,
// multipoints, lines and polygons as the add-in reads them.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ArcGIS.Core.Geometry
{
    public enum GeometryType { Point, Multipoint, Polyline, Polygon }

    public abstract class Geometry
    {
        internal abstract IReadOnlyList<MapPoint> Vertices { get; }

        public abstract GeometryType GeometryType { get; }

        /// <summary>
        /// For a geometry with no vertices, Min and Max throw here, whereas ArcGIS gives an empty
        /// envelope.
        /// </summary>
        public Envelope Extent => new(Vertices.Min(p => p.X), Vertices.Min(p => p.Y), Vertices.Max(p => p.X), Vertices.Max(p => p.Y));
    }

    public record Envelope(double XMin, double YMin, double XMax, double YMax);

    public class MapPoint(double x, double y, double z) : Geometry
    {
        public double X { get; } = x;
        public double Y { get; } = y;
        public double Z { get; } = z;
        public bool IsEmpty => double.IsNaN(X) || double.IsNaN(Y);
        internal override IReadOnlyList<MapPoint> Vertices => new[] { this };
        public override GeometryType GeometryType => GeometryType.Point;
    }

    public class ReadOnlyPointCollection(IList<MapPoint> points) : ReadOnlyCollection<MapPoint>(points);

    public abstract class VertexGeometry(IEnumerable<MapPoint> points) : Geometry
    {
        public ReadOnlyPointCollection Points { get; } = new(points.ToList());
        public int PointCount => Points.Count;
        internal override IReadOnlyList<MapPoint> Vertices => Points;
    }

    public class Multipoint(IEnumerable<MapPoint> points) : VertexGeometry(points)
    {
        public override GeometryType GeometryType => GeometryType.Multipoint;
    }

    public class Polyline(IEnumerable<MapPoint> points) : VertexGeometry(points)
    {
        public override GeometryType GeometryType => GeometryType.Polyline;
    }

    /// <summary>
    /// Points are kept exactly as given, unlike ArcGIS, which closes each polygon ring itself.
    /// </summary>
    public class Polygon(IEnumerable<MapPoint> points) : VertexGeometry(points)
    {
        public override GeometryType GeometryType => GeometryType.Polygon;
    }
}
