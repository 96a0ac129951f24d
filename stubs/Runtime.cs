// Stand-in for the CAD host's .NET API (Autodesk.AutoCAD.Runtime): only the members the plug-in calls.
using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.Runtime
{
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName) { GlobalName = globalName; }
        public string GlobalName { get; }
    }

    public static class UnitsConverter
    {
        /// <summary>The number that turns a length in <paramref name="from"/> into one in <paramref name="to"/>.</summary>
        public static double GetConversionFactor(UnitsValue from, UnitsValue to)
        {
            if (from == UnitsValue.Undefined || to == UnitsValue.Undefined) return 1;
            return millimetres(from) / millimetres(to);
        }

        static double millimetres(UnitsValue unit)
        {
            switch (unit)
            {
                case UnitsValue.Inches: return 25.4;
                case UnitsValue.Millimeters: return 1;
                default: throw new ArgumentOutOfRangeException(nameof(unit));
            }
        }
    }
}
