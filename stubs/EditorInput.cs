// Stand-in for the CAD host's .NET API (Autodesk.AutoCAD.EditorInput): only the members the plug-in calls.
// Messages go to standard output; each prompt reads one typed line from standard input, and anything the
// prompt can't take, or the end of input, answers Cancel as the host does when the user cancels.
using System;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus { OK, Cancel }
    public enum DxfCode { Start = 0 }

    public class PromptPointOptions
    {
        public PromptPointOptions(string message) { Message = message; }
        public string Message { get; set; }
        public bool AllowArbitraryInput { get; set; }
        public bool AllowNone { get; set; }
    }

    public class PromptDoubleOptions
    {
        public PromptDoubleOptions(string message) { Message = message; }
        internal string Message { get; }
        public double DefaultValue { get; set; }
    }

    public class PromptSelectionOptions
    {
        public string MessageForAdding { get; set; }
    }

    public struct TypedValue
    {
        public TypedValue(int typeCode, object value) { TypeCode = typeCode; Value = value; }
        internal int TypeCode { get; }
        internal object Value { get; }
    }

    public class SelectionFilter
    {
        readonly TypedValue[] values;
        public SelectionFilter(TypedValue[] value) { values = value; }

        /// <summary>
        /// Entries with any code other than Start let every entity through, whereas the host's
        /// filter applies them too.
        /// </summary>
        internal bool Passes(Entity entity) =>
            values.All(v => v.TypeCode != (int)DxfCode.Start || string.Equals((string)v.Value, entity.DxfName, StringComparison.OrdinalIgnoreCase));
    }

    public class SelectionSet
    {
        readonly ObjectId[] ids;
        internal SelectionSet(ObjectId[] ids) { this.ids = ids; }
        public ObjectId[] GetObjectIds() => ids;
    }

    public class PromptResult<T>
    {
        internal PromptResult(PromptStatus status, T value) { Status = status; Value = value; }
        public PromptStatus Status { get; }
        public T Value { get; }
    }

    public class PromptPointResult : PromptResult<Point3d>
    {
        internal PromptPointResult(PromptStatus status, Point3d value) : base(status, value) { }
    }

    public class PromptDoubleResult : PromptResult<double>
    {
        internal PromptDoubleResult(PromptStatus status, double value) : base(status, value) { }
    }

    public class PromptSelectionResult : PromptResult<SelectionSet>
    {
        internal PromptSelectionResult(PromptStatus status, SelectionSet value) : base(status, value) { }
    }

    public class Editor
    {
        readonly Database db;
        internal Editor(Database db) { this.db = db; }

        public Matrix3d CurrentUserCoordinateSystem { get; set; } = Matrix3d.Identity;

        public void WriteMessage(string message) => Console.Write(message);

        string ask(string prompt)
        {
            WriteMessage(prompt);
            return Console.ReadLine()?.Trim();
        }

        static bool number(string text, out double value) =>
            double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

        /// <summary>Takes "x,y" or "x,y,z".</summary>
        public PromptPointResult GetPoint(PromptPointOptions options)
        {
            // AllowNone and AllowArbitraryInput are ignored. An empty line answers Cancel here,
            // where the host with AllowNone set answers None.
            var parts = (ask(options.Message) ?? "").Split(',');
            var xyz = new double[3];
            bool ok = parts.Length == 2 || parts.Length == 3;
            for (int i = 0; ok && i < parts.Length; i++) ok = number(parts[i], out xyz[i]);
            return ok ? new PromptPointResult(PromptStatus.OK, new Point3d(xyz[0], xyz[1], xyz[2]))
                      : new PromptPointResult(PromptStatus.Cancel, new Point3d());
        }

        /// <summary>An empty line takes the default value.</summary>
        public PromptDoubleResult GetDouble(PromptDoubleOptions options)
        {
            var text = ask(options.Message);
            double value = options.DefaultValue;
            // An empty line always takes DefaultValue here; the host does so only when
            // UseDefaultValue is set.
            bool ok = text != null && (text == "" || number(text, out value));
            return new PromptDoubleResult(ok ? PromptStatus.OK : PromptStatus.Cancel, value);
        }

        /// <summary>"ALL" selects every entity of model space that passes the filter.</summary>
        public PromptSelectionResult GetSelection(PromptSelectionOptions options, SelectionFilter filter)
        {
            if (!string.Equals(ask(options.MessageForAdding), "ALL", StringComparison.OrdinalIgnoreCase))
                return new PromptSelectionResult(PromptStatus.Cancel, null);
            var blocks = (BlockTable)db.BlockTableId.Target;
            var model_space = (BlockTableRecord)blocks[BlockTableRecord.ModelSpace].Target;
            var ids = model_space.Where(id => filter.Passes((Entity)id.Target)).ToArray();
            return new PromptSelectionResult(PromptStatus.OK, new SelectionSet(ids));
        }
    }
}
