// Stand-in for the CAD host's .NET API (Autodesk.AutoCAD.Geometry): only the members the plug-in calls,
// with real math. Matrix3d is a 4x4 transform, row by row, applied to column vectors.
using System;
using System.Collections.ObjectModel;

namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>
    /// Gives the plug-in points, vectors and 4x4 transforms with working math: Scaling, Rotation
    /// and Mirroring each build a 3x3 linear part and let about() add the translation that keeps
    /// their center fixed, PostMultiplyBy chains two such transforms, and a Matrix3d with no cells
    /// counts as the identity.
    /// </summary>
    public struct Vector3d
    {
        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        /// <summary>
        /// X, Y and Z are internal in this stub, unlike AutoCAD, where Vector3d exposes them as
        /// public properties.
        /// </summary>
        internal double X { get; }
        internal double Y { get; }
        internal double Z { get; }

        public Vector3d MultiplyBy(double factor) => new Vector3d(X * factor, Y * factor, Z * factor);
    }

    public struct Point3d
    {
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public Point3d Add(Vector3d vector) => new Point3d(X + vector.X, Y + vector.Y, Z + vector.Z);
        public Vector3d GetAsVector() => new Vector3d(X, Y, Z);
        public static Point3d operator +(Point3d point, Vector3d vector) => point.Add(vector);
    }

    public struct Vector2d
    {
        public Vector2d(double x, double y) { X = x; Y = y; }
        internal double X { get; }
        internal double Y { get; }
    }

    public struct Point2d
    {
        public Point2d(double x, double y) { X = x; Y = y; }
        internal double X { get; }
        internal double Y { get; }

        public static Point2d operator +(Point2d point, Vector2d vector) => new Point2d(point.X + vector.X, point.Y + vector.Y);
    }

    public class Point3dCollection : Collection<Point3d> { }

    public struct Scale3d
    {
        /// <summary>The same factor on all three axes, the only scale the plug-in makes.</summary>
        public Scale3d(double factor) { X = factor; }
        internal double X { get; }
    }

    public struct Plane
    {
        public Plane(Point3d origin, Vector3d normal) { Origin = origin; Normal = normal; }
        internal Point3d Origin { get; }
        internal Vector3d Normal { get; }
    }

    public struct Matrix3d : IEquatable<Matrix3d>
    {
        readonly double[] cells;

        internal Matrix3d(double[] cells) { this.cells = cells; }

        double this[int row, int column] => cells == null ? (row == column ? 1 : 0) : cells[row * 4 + column];

        public static Matrix3d Identity => Displacement(new Vector3d());

        public static Matrix3d Displacement(Vector3d vector) => new Matrix3d(new double[]
        {
            1, 0, 0, vector.X,
            0, 1, 0, vector.Y,
            0, 0, 1, vector.Z,
            0, 0, 0, 1,
        });

        /// <summary>Scales by <paramref name="scaleAll"/> about <paramref name="center"/>.</summary>
        public static Matrix3d Scaling(double scaleAll, Point3d center) =>
            about(center, new double[] { scaleAll, 0, 0, 0, scaleAll, 0, 0, 0, scaleAll });

        /// <summary>Turns by <paramref name="angle"/> radians about the axis through <paramref name="center"/>.</summary>
        public static Matrix3d Rotation(double angle, Vector3d axis, Point3d center)
        {
            double length = Math.Sqrt(axis.X * axis.X + axis.Y * axis.Y + axis.Z * axis.Z);
            double x = axis.X / length, y = axis.Y / length, z = axis.Z / length;
            double c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c;
            return about(center, new double[]
            {
                t * x * x + c,     t * x * y - s * z, t * x * z + s * y,
                t * x * y + s * z, t * y * y + c,     t * y * z - s * x,
                t * x * z - s * y, t * y * z + s * x, t * z * z + c,
            });
        }

        /// <summary>Reflects through the plane.</summary>
        public static Matrix3d Mirroring(Plane plane)
        {
            Vector3d n = plane.Normal;
            double length = Math.Sqrt(n.X * n.X + n.Y * n.Y + n.Z * n.Z);
            double x = n.X / length, y = n.Y / length, z = n.Z / length;
            return about(plane.Origin, new double[]
            {
                1 - 2 * x * x, -2 * x * y,    -2 * x * z,
                -2 * x * y,    1 - 2 * y * y, -2 * y * z,
                -2 * x * z,    -2 * y * z,    1 - 2 * z * z,
            });
        }

        /// <summary>The 3x3 linear part applied about a fixed point: p' = L (p - c) + c.</summary>
        static Matrix3d about(Point3d c, double[] l)
        {
            var cells = new double[16];
            double[] fixed_point = { c.X, c.Y, c.Z };
            for (int row = 0; row < 3; row++)
            {
                double moved = 0;
                for (int column = 0; column < 3; column++)
                {
                    cells[row * 4 + column] = l[row * 3 + column];
                    moved += l[row * 3 + column] * fixed_point[column];
                }
                cells[row * 4 + 3] = fixed_point[row] - moved;
            }
            cells[15] = 1;
            return new Matrix3d(cells);
        }

        /// <summary>this x <paramref name="rightSide"/>: <paramref name="rightSide"/> is applied first.</summary>
        public Matrix3d PostMultiplyBy(Matrix3d rightSide)
        {
            var cells = new double[16];
            for (int row = 0; row < 4; row++)
                for (int column = 0; column < 4; column++)
                    for (int k = 0; k < 4; k++)
                        cells[row * 4 + column] += this[row, k] * rightSide[k, column];
            return new Matrix3d(cells);
        }

        public bool Equals(Matrix3d other)
        {
            for (int i = 0; i < 16; i++)
                if (this[i / 4, i % 4] != other[i / 4, i % 4]) return false;
            return true;
        }

        public override bool Equals(object obj) => obj is Matrix3d other && Equals(other);
        public override int GetHashCode() => this[0, 3].GetHashCode() ^ this[1, 3].GetHashCode() ^ this[2, 3].GetHashCode();
    }
}
