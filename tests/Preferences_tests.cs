/*
 * Checks that the settings view model saves its layer, cage-height and rail-height choices and
 * that a new view model reads them back. It also checks that these choices set the next stair's
 * name and layer. Heights are picked as labels such as "0900 mm" and stored as numbers.
 */
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Xunit;

namespace Stair_Creator.Tests
{
    public class Preferences_tests : Drawing
    {
        [Fact]
        public void Saved_preferences_come_back_and_shape_the_next_stair()
        {
            var vm = new settings_vm();
            vm.Fixed_Layer = "STAIRS";
            vm.Selected_Cage_Height = "2300 mm";
            vm.Selected_Rail_Height = "0900 mm";
            vm.Save();
            Properties.Settings.Default.Reload();

            Assert.Equal(2300, Properties.Settings.Default.cage_height);
            Assert.Equal(900, Properties.Settings.Default.rail_height);
            vm = new settings_vm();
            Assert.Equal(new[] { "STAIRS", "2300 mm", "0900 mm" }, new[] { vm.Fixed_Layer, vm.Selected_Cage_Height, vm.Selected_Rail_Height });

            GenerateStair("800 mm", "45", "0,0,0", "0,0,3000");

            var reference = (BlockReference)Entities().Single();
            // R0900 carries the saved 900 rail height, where the default stair name elsewhere
            // shows R1000.
            Assert.Equal("Steel-Stair_H03000_A45_W0800_R0900", reference.Name);
            Assert.Equal("STAIRS", reference.Layer);
            // The layer exists in the drawing's layer table, not only as the reference's layer
            // name.
            using (var trans = db.TransactionManager.StartTransaction())
                Assert.True(((LayerTable)trans.GetObject(db.LayerTableId, OpenMode.ForRead)).Has("STAIRS"));
        }

        [Fact]
        public void Labels_missing_from_the_tables_store_2500_and_1000()
        {
            var vm = new settings_vm();
            vm.Selected_Cage_Height = "2600 mm";
            vm.Selected_Rail_Height = "0800 mm";

            // Neither label is in its table, so Save stores the fallback numbers.
            vm.Save();

            Assert.Equal(2500, Properties.Settings.Default.cage_height);
            Assert.Equal(1000, Properties.Settings.Default.rail_height);
        }
    }
}
