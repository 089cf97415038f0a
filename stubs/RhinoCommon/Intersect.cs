// A plain stand-in for Rhino's API (RhinoCommon), written for ObvaDex so that it builds and runs
// without Rhino. It is not Rhino: only what ObvaDex calls.
//
// Intersections. Curves here are chains of straight pieces, so curve-curve intersection is exact
// segment-segment intersection (within tolerance), collinear overlaps included.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry.Intersect
{
    /// <summary>One place where two curves meet: a point, or an overlap from PointA to its end.</summary>
    public class IntersectionEvent
    {
        internal IntersectionEvent(Point3d pointA, Point3d pointA2, double parameterA, bool isOverlap)
        {
            PointA = pointA;
            PointA2 = pointA2;
            ParameterA = parameterA;
            IsOverlap = isOverlap;
        }

        /// <summary>The point on the first curve (the start of an overlap).</summary>
        public Point3d PointA { get; private set; }
        internal Point3d PointA2 { get; set; }
        internal double ParameterA { get; private set; }
        internal bool IsOverlap { get; private set; }
    }

    public class CurveIntersections : IEnumerable<IntersectionEvent>
    {
        private readonly List<IntersectionEvent> events;

        internal CurveIntersections(List<IntersectionEvent> events) { this.events = events; }

        public int Count { get { return events.Count; } }
        public IntersectionEvent this[int index] { get { return events[index]; } }

        public IEnumerator<IntersectionEvent> GetEnumerator() { return events.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public static class Intersection
    {
        /// <summary>
        /// Where the curves meet within tolerance, ordered along curveA. Points closer than the
        /// tolerance are reported once; collinear overlapping pieces give one overlap event.
        /// </summary>
        public static CurveIntersections CurveCurve(Curve curveA, Curve curveB, double tolerance, double overlapTolerance)
        {
            var events = new List<IntersectionEvent>();
            if (curveA == null || curveB == null) return new CurveIntersections(events);
            tolerance = Math.Max(tolerance, 1e-12);
            var found = new List<IntersectionEvent>();
            foreach (var a in curveA.Pieces().Where(p => p.Length > 0))
                foreach (var b in curveB.Pieces().Where(p => p.Length > 0))
                    SegmentSegment(a, b, tolerance, found);

            // Overlaps first (joining ones that continue each other), then the points not on them.
            foreach (var e in found.Where(e => e.IsOverlap).OrderBy(e => e.ParameterA))
            {
                var before = events.FirstOrDefault(o => o.PointA2.DistanceTo(e.PointA) <= tolerance);
                if (before != null) before.PointA2 = e.PointA2; else events.Add(e);
            }
            var overlaps = events.ToList();
            foreach (var e in found.Where(e => !e.IsOverlap).OrderBy(e => e.ParameterA))
            {
                if (overlaps.Any(o => DistanceToSegment(e.PointA, o.PointA, o.PointA2) <= tolerance)) continue;
                if (events.Any(o => !o.IsOverlap && o.PointA.DistanceTo(e.PointA) <= tolerance)) continue;
                events.Add(e);
            }
            return new CurveIntersections(events.OrderBy(e => e.ParameterA).ToList());
        }

        /// <summary>
        /// Curve and solid. A Brep of this stand-in has no surfaces, so nothing is found: both
        /// arrays come back empty.
        /// </summary>
        public static bool CurveBrep(Curve curve, Brep brep, double tolerance, out Curve[] overlapCurves, out Point3d[] intersectionPoints)
        {
            overlapCurves = new Curve[0];
            intersectionPoints = new Point3d[0];
            return curve != null && brep != null;
        }

        /// <summary>
        /// Closest points of the two infinite lines, as parameters (0 at From, 1 at To); false when
        /// the lines are parallel.
        /// </summary>
        public static bool LineLine(Line lineA, Line lineB, out double a, out double b)
        {
            a = b = 0;
            Vector3d u = lineA.Direction, v = lineB.Direction, r = lineA.From - lineB.From;
            double uu = Vector3d.Dot(u, u), uv = Vector3d.Dot(u, v), vv = Vector3d.Dot(v, v);
            double ur = Vector3d.Dot(u, r), vr = Vector3d.Dot(v, r);
            double denom = uu * vv - uv * uv;
            if (uu == 0 || vv == 0 || denom <= 1e-14 * uu * vv) return false;
            a = (uv * vr - ur * vv) / denom;
            b = (uu * vr - uv * ur) / denom;
            return true;
        }

        private static void SegmentSegment(Curve.Piece pa, Curve.Piece pb, double tol, List<IntersectionEvent> found)
        {
            Vector3d u = pa.B - pa.A, v = pb.B - pb.A, r = pa.A - pb.A;
            double uu = Vector3d.Dot(u, u), uv = Vector3d.Dot(u, v), vv = Vector3d.Dot(v, v);
            double ur = Vector3d.Dot(u, r), vr = Vector3d.Dot(v, r);

            if (DistanceToLine(pb.A, pa.A, u) <= tol && DistanceToLine(pb.B, pa.A, u) <= tol)
            {
                // Collinear: the part of b's shadow on a that lies on a.
                double s0 = Vector3d.Dot(pb.A - pa.A, u) / uu, s1 = Vector3d.Dot(pb.B - pa.A, u) / uu;
                double lo = Math.Max(0, Math.Min(s0, s1)), hi = Math.Min(1, Math.Max(s0, s1));
                double len = Math.Sqrt(uu);
                if ((lo - hi) * len > tol) return;
                if ((hi - lo) * len > tol)
                    found.Add(new IntersectionEvent(pa.At(Param(pa, lo)), pa.At(Param(pa, hi)), Param(pa, lo), true));
                else
                {
                    double mid = Math.Max(0, Math.Min(1, (lo + hi) / 2));
                    found.Add(new IntersectionEvent(pa.At(Param(pa, mid)), pa.At(Param(pa, mid)), Param(pa, mid), false));
                }
                return;
            }

            // Closest points of the two segments.
            double s, t;
            double denom = uu * vv - uv * uv;
            s = denom > 1e-14 * uu * vv ? Clamp01((uv * vr - ur * vv) / denom) : 0;
            t = (uv * s + vr) / vv;
            if (t < 0) { t = 0; s = Clamp01(-ur / uu); }
            else if (t > 1) { t = 1; s = Clamp01((uv - ur) / uu); }
            var onA = pa.A + u * s;
            var onB = pb.A + v * t;
            if (onA.DistanceTo(onB) <= tol)
                found.Add(new IntersectionEvent(onA, onA, Param(pa, s), false));
        }

        private static double Param(Curve.Piece p, double s) { return p.T0 + s * (p.T1 - p.T0); }
        private static double Clamp01(double x) { return Math.Max(0, Math.Min(1, x)); }

        private static double DistanceToLine(Point3d p, Point3d origin, Vector3d direction)
        {
            var w = p - origin;
            return Vector3d.Cross(w, direction).Length / direction.Length;
        }

        private static double DistanceToSegment(Point3d p, Point3d a, Point3d b)
        {
            var d = b - a;
            double dd = Vector3d.Dot(d, d);
            double s = dd > 0 ? Clamp01(Vector3d.Dot(p - a, d) / dd) : 0;
            return p.DistanceTo(a + d * s);
        }
    }
}
