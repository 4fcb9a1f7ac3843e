// Stand-in for Tekla Structures' Open API (Tekla.Structures.Geometry3d): the host CAD system
// can't run here. The geometry that the plug-in calls is computed for real.
using System;
using System.Globalization;

namespace Tekla.Structures.Geometry3d
{
    public class Point
    {
        public double X;
        public double Y;
        public double Z;

        /// <summary>
        /// The parameterless and copying constructors are internal here, whereas Tekla's Point
        /// offers both publicly, so code outside the stub must pass coordinates.
        /// </summary>
        internal Point() { }

        public Point(double x, double y, double z = 0)
        {
            X = x; Y = y; Z = z;
        }

        internal Point(Point p) : this(p.X, p.Y, p.Z) { }

        public static Point operator +(Point a, Point b)
        {
            return new Point(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        public static Point operator -(Point a, Point b)
        {
            return new Point(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.##},{1:0.##},{2:0.##})", X, Y, Z);
        }
    }

    public class Vector : Point
    {
        public Vector(double x, double y, double z) : base(x, y, z) { }

        public Vector(Point p) : base(p) { }

        /// <summary>
        /// GetLength is private and Dot internal here, while Tekla's Vector makes length and dot
        /// product public.
        /// </summary>
        private double GetLength()
        {
            return Math.Sqrt(Dot(this));
        }

        public Vector GetNormal()
        {
            double l = GetLength();
            return new Vector(X / l, Y / l, Z / l);
        }

        internal double Dot(Point v)
        {
            return X * v.X + Y * v.Y + Z * v.Z;
        }

        public Vector Cross(Vector v)
        {
            return new Vector(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X);
        }

        public static Vector operator *(Vector v, double k)
        {
            return new Vector(v.X * k, v.Y * k, v.Z * k);
        }
    }

    public class Line
    {
        public Point Origin;
        public Vector Direction;

        public Line(Point p1, Point p2)
        {
            Origin = new Point(p1);
            Direction = new Vector(p2 - p1);
        }
    }

    public class GeometricPlane
    {
        public Point Origin;
        public Vector Normal;

        public GeometricPlane(Point origin, Vector normal)
        {
            Origin = origin; Normal = normal;
        }
    }

    public static class Projection
    {
        public static Point PointToLine(Point p, Line line)
        {
            Vector d = line.Direction.GetNormal();
            return line.Origin + d * d.Dot(p - line.Origin);
        }
    }

    public static class Intersection
    {
        /// <summary>Null when the line runs parallel to the plane.</summary>
        public static Point LineToPlane(Line line, GeometricPlane plane)
        {
            double den = plane.Normal.Dot(line.Direction);
            if (Math.Abs(den) < 1e-12)
                return null;
            double t = plane.Normal.Dot(plane.Origin - line.Origin) / den;
            return line.Origin + line.Direction * t;
        }
    }

    public class CoordinateSystem
    {
        public Point Origin;
        public Vector AxisX;
        public Vector AxisY;

        internal CoordinateSystem() : this(new Point(), new Vector(1, 0, 0), new Vector(0, 1, 0)) { }

        public CoordinateSystem(Point origin, Vector axisX, Vector axisY)
        {
            Origin = origin; AxisX = axisX; AxisY = axisY;
        }

        public override string ToString()
        {
            return "origin " + Origin + " X " + AxisX.GetNormal() + " Y " + AxisY.GetNormal();
        }
    }

    /// <summary>A point p maps to Rows × p + Translation.</summary>
    public class Matrix
    {
        internal double[,] Rows = new double[3, 3];
        internal Point Translation = new Point();

        public Point Transform(Point p)
        {
            double[] v = { p.X, p.Y, p.Z };
            double[] r = new double[3];
            for (int i = 0; i < 3; i++)
                r[i] = Rows[i, 0] * v[0] + Rows[i, 1] * v[1] + Rows[i, 2] * v[2];
            return new Point(r[0], r[1], r[2]) + Translation;
        }
    }

    public static class MatrixFactory
    {
        /// <summary>Global coordinates to the local coordinates of cs.</summary>
        public static Matrix ToCoordinateSystem(CoordinateSystem cs)
        {
            Vector[] axes = Axes(cs);
            Matrix m = new Matrix();
            for (int i = 0; i < 3; i++)
            {
                m.Rows[i, 0] = axes[i].X;
                m.Rows[i, 1] = axes[i].Y;
                m.Rows[i, 2] = axes[i].Z;
            }
            m.Translation = new Point() - m.Transform(cs.Origin);
            return m;
        }

        // Unit X, the part of Y square to it, and Z = X × Y.
        private static Vector[] Axes(CoordinateSystem cs)
        {
            Vector x = cs.AxisX.GetNormal();
            Vector y = new Vector(cs.AxisY - x * x.Dot(cs.AxisY)).GetNormal();
            return new[] { x, y, x.Cross(y) };
        }
    }
}
