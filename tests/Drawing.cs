using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Stair_Creator.Tests
{
    /// <summary>
    /// Gives each test fresh user settings and a fresh active drawing, what is typed at the prompts,
    /// and what the plug-in writes.
    /// </summary>
    public abstract class Drawing
    {
        protected readonly Database db;
        protected readonly StringWriter output = new StringWriter();

        protected Drawing()
        {
            // Each setting is set to its default and saved; Reset is not used, as under Mono it let values
            // saved by an earlier test come back.
            var settings = Properties.Settings.Default;
            foreach (SettingsProperty property in settings.Properties)
                settings[property.Name] = TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString((string)property.DefaultValue);
            settings.Save();
            var docs = Application.DocumentManager;
            docs.MdiActiveDocument = docs.Add("");
            db = docs.MdiActiveDocument.Database;
            Console.SetOut(output);
        }

        protected static void Type(params string[] lines) => Console.SetIn(new StringReader(string.Concat(lines.Select(line => line + "\n"))));

        /// <summary>The entities of a block; model space when no name is given.</summary>
        protected List<Entity> Entities(string block_name = BlockTableRecord.ModelSpace)
        {
            using (var trans = db.TransactionManager.StartTransaction())
                return Block(block_name).Select(id => (Entity)trans.GetObject(id, OpenMode.ForRead)).ToList();
        }

        protected BlockTableRecord Block(string name)
        {
            using (var trans = db.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForRead);
                return (BlockTableRecord)trans.GetObject(bt[name], OpenMode.ForRead);
            }
        }

        /// <summary>Runs Generate stair as the window's button does, with the two points typed.</summary>
        protected static void GenerateStair(string width, string angle, string lower, string upper, string unit = "mm")
        {
            var vm = new sta_view_model();
            vm.Selected_Unit = unit;
            vm.Selected_Stair_Width = width;
            vm.Selected_Stair_Angle = angle;
            Type(lower, upper);
            vm.GenerateStair();
        }
    }
}
