// Stand-in for the CAD host's .NET API (Autodesk.AutoCAD.DatabaseServices): only the members the plug-in calls.
// The drawing is held in memory; an object gets its ObjectId when it is added to a table or a block.
// Solid modelling is not rebuilt: solids and regions keep what they were made from.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum UnitsValue { Undefined = 0, Inches = 1, Millimeters = 4 }
    public enum OpenMode { ForRead, ForWrite }
    public enum Poly3dType { SimplePoly }
    public enum BooleanOperationType { BoolSubtract }

    public struct ObjectId
    {
        internal ObjectId(DBObject target) { Target = target; }
        internal DBObject Target { get; }

        public static readonly ObjectId Null = default(ObjectId);
        public static bool operator ==(ObjectId a, ObjectId b) => a.Target == b.Target;
        public static bool operator !=(ObjectId a, ObjectId b) => a.Target != b.Target;
        public override bool Equals(object obj) => obj is ObjectId other && this == other;
        public override int GetHashCode() => Target == null ? 0 : Target.GetHashCode();
    }

    public class DBObject
    {
        public ObjectId ObjectId { get; private set; }
        internal Database Database { get; private set; }

        internal ObjectId AddTo(Database database)
        {
            Database = database;
            return ObjectId = new ObjectId(this);
        }

        public void UpgradeOpen() { }
    }

    public class DBObjectCollection : Collection<DBObject> { }

    public class Database
    {
        internal readonly Dictionary<string, object> SystemVariables = new Dictionary<string, object> { ["MEASUREMENT"] = 1 };

        public Database()
        {
            var blocks = new BlockTable();
            BlockTableId = blocks.AddTo(this);
            blocks.Add(new BlockTableRecord { Name = BlockTableRecord.ModelSpace });
            var layers = new LayerTable();
            LayerTableId = layers.AddTo(this);
            layers.Add(new LayerTableRecord { Name = "0" });
        }

        public ObjectId BlockTableId { get; }
        public ObjectId LayerTableId { get; }
        public UnitsValue Insunits { get; set; } = UnitsValue.Millimeters;
        public TransactionManager TransactionManager { get; } = new TransactionManager();
    }

    public class TransactionManager
    {
        public Transaction StartTransaction() => new Transaction();
    }

    public class Transaction : IDisposable
    {
        /// <summary>
        /// GetObject hands back the live object whatever the mode, and Commit and Dispose do
        /// nothing. A change therefore stands even when the transaction is disposed without Commit,
        /// unlike the host, which aborts such changes.
        /// </summary>
        public DBObject GetObject(ObjectId id, OpenMode mode) => id.Target;
        public void AddNewlyCreatedDBObject(DBObject obj, bool add) { }
        public void Commit() { }
        public void Dispose() { }
    }

    public static class HostApplicationServices
    {
        public static Database WorkingDatabase => Application.DocumentManager.MdiActiveDocument.Database;
    }

    public class SymbolTableRecord : DBObject
    {
        public string Name { get; set; }
    }

    public class SymbolTable : DBObject
    {
        readonly Dictionary<string, ObjectId> records = new Dictionary<string, ObjectId>(StringComparer.OrdinalIgnoreCase);

        public bool Has(string name) => records.ContainsKey(name);
        public ObjectId this[string name] => records[name];

        public ObjectId Add(SymbolTableRecord record)
        {
            records.Add(record.Name, record.AddTo(Database));
            return record.ObjectId;
        }
    }

    public class BlockTable : SymbolTable { }
    public class LayerTable : SymbolTable { }
    public class LayerTableRecord : SymbolTableRecord { }

    public class BlockTableRecord : SymbolTableRecord, IEnumerable<ObjectId>
    {
        public const string ModelSpace = "*Model_Space";
        readonly List<ObjectId> entities = new List<ObjectId>();

        public UnitsValue Units { get; set; }

        public ObjectId AppendEntity(Entity entity)
        {
            entities.Add(entity.AddTo(Database));
            return entity.ObjectId;
        }

        public IEnumerator<ObjectId> GetEnumerator() => entities.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Entity : DBObject
    {
        public string Layer { get; set; } = "0";
        public Color Color { get; set; } = Color.FromColorIndex(ColorMethod.ByLayer, 256);

        public int ColorIndex
        {
            get { return Color.ColorIndex; }
            set { Color = Color.FromColorIndex(value == 0 ? ColorMethod.ByBlock : value == 256 ? ColorMethod.ByLayer : ColorMethod.ByAci, (short)value); }
        }

        /// <summary>The transform placed on the entity since it was made.</summary>
        internal Matrix3d Placement { get; private set; } = Matrix3d.Identity;

        /// <summary>The entity's type as a selection filter names it.</summary>
        internal virtual string DxfName => GetType().Name.ToUpperInvariant();

        /// <summary>
        /// Only the transform is kept. Unlike the host, the entity's points, centre and vertices
        /// stay where they were made.
        /// </summary>
        public void TransformBy(Matrix3d transform) { Placement = transform.PostMultiplyBy(Placement); }

        public Entity GetTransformedCopy(Matrix3d transform)
        {
            var copy = (Entity)MemberwiseClone();
            copy.TransformBy(transform);
            return copy;
        }
    }

    public class BlockReference : Entity
    {
        readonly Point3d position;

        readonly BlockTableRecord block;

        public BlockReference(Point3d position, ObjectId blockTableRecord)
        {
            this.position = position;
            block = (BlockTableRecord)blockTableRecord.Target;
        }

        internal override string DxfName => "INSERT";

        public string Name => block.Name;
        public ObjectId BlockTableRecord => block.ObjectId;
        public double UnitFactor => UnitsConverter.GetConversionFactor(block.Units, block.Database.Insunits);
        public Scale3d ScaleFactors { get; set; } = new Scale3d(1);

        /// <summary>
        /// Only ScaleFactors.X is used and there is no rotation, unlike the host's block transform,
        /// which takes the reference's rotation and all three scale factors.
        /// </summary>
        public Matrix3d BlockTransform =>
            Placement.PostMultiplyBy(Matrix3d.Displacement(position.GetAsVector())).PostMultiplyBy(Matrix3d.Scaling(ScaleFactors.X, new Point3d()));
    }

    public class Curve : Entity
    {
        public bool Closed { get; set; }
    }

    public class Line : Curve
    {
        public Line() { }
        public Line(Point3d start, Point3d end) { StartPoint = start; EndPoint = end; }
        public Point3d StartPoint { get; set; }
        public Point3d EndPoint { get; set; }
    }

    public class Circle : Curve
    {
        public Circle(Point3d center, Vector3d normal, double radius)
        {
            Center = center;
            Normal = normal;
            Radius = radius;
            Closed = true;
        }
        internal Point3d Center { get; }
        internal Vector3d Normal { get; }
        internal double Radius { get; }
    }

    public class Polyline3d : Curve
    {
        public Polyline3d(Poly3dType polyType, Point3dCollection vertices, bool closed)
        {
            Vertices = vertices.ToList();
            Closed = closed;
        }
        internal List<Point3d> Vertices { get; }
    }

    public class Polyline : Curve
    {
        internal readonly List<Tuple<Point2d, double>> Vertices = new List<Tuple<Point2d, double>>();

        public double Elevation { get; set; }

        /// <summary>
        /// Both widths are dropped here, while the host stores them on the vertex.
        /// </summary>
        public void AddVertexAt(int index, Point2d pt, double bulge, double startWidth, double endWidth)
        {
            Vertices.Insert(index, Tuple.Create(pt, bulge));
        }
    }

    public class Region : Entity
    {
        Region(Curve boundary) { Boundary = boundary; }
        internal Curve Boundary { get; }

        /// <summary>One region for each closed curve.</summary>
        public static DBObjectCollection CreateFromCurves(DBObjectCollection curves)
        {
            // Only curves marked Closed count here; the host also joins curves that meet end to
            // end into one loop.
            var regions = new DBObjectCollection();
            foreach (var curve in curves.OfType<Curve>().Where(c => c.Closed)) regions.Add(new Region(curve));
            return regions;
        }
    }

    public class Solid3d : Entity
    {
        internal Region Profile { get; private set; }
        internal Curve Path { get; private set; }
        internal double Height { get; private set; }
        internal readonly List<Tuple<BooleanOperationType, Solid3d>> Operations = new List<Tuple<BooleanOperationType, Solid3d>>();

        public void ExtrudeAlongPath(Region region, Curve path, double taperAngle)
        {
            Profile = region;
            Path = path;
        }

        public void Extrude(Region region, double height, double taperAngle)
        {
            Profile = region;
            Height = height;
        }

        /// <summary>
        /// The other solid is only listed. The host instead merges the result into this solid and
        /// leaves the other one empty.
        /// </summary>
        public void BooleanOperation(BooleanOperationType operation, Solid3d solid)
        {
            Operations.Add(Tuple.Create(operation, solid));
        }
    }
}
