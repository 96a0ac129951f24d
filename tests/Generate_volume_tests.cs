/*
 * Runs the volume command end to end. Each test draws stairs or ladders through the shared Drawing
 * base, answers the command's prompts with typed strings (the selection first, then the height),
 * and then checks the block references and solids it made. A volume is found by the stair's block
 * name plus a _Volume_H suffix that holds the height, and its transform is compared with the
 * stair's.
 */
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Xunit;

namespace Stair_Creator.Tests
{
    public class Generate_volume_tests : Drawing
    {
        const string stair = "Steel-Stair_H03000_A45_W0800_R1000";

        /// <summary>
        /// Types the answers before the command runs, so they are waiting when it prompts. Each run
        /// uses a new view model.
        /// </summary>
        static void GenerateVolume(params string[] typed)
        {
            Type(typed);
            new sta_view_model().GenerateVolume();
        }

        /// <summary>
        /// Single fails the test unless exactly one block reference has this name, so calling it
        /// also checks that the reference exists.
        /// </summary>
        BlockReference Reference(string name) => Entities().OfType<BlockReference>().Single(r => r.Name == name);

        Solid3d Volume(string name) => Entities(name).OfType<Solid3d>().Single();

        [Fact]
        public void A_placed_stair_gets_its_volume_with_its_transform_and_the_height_becomes_the_default()
        {
            GenerateStair("800 mm", "45", "0,0,0", "1000,500,3000");

            GenerateVolume("ALL", "2000");

            Assert.Single(Entities(stair + "_Volume_H2000").OfType<Solid3d>());
            // The volume takes the stair reference's transform, so it sits exactly where the stair
            // does.
            Assert.Equal(Reference(stair).BlockTransform, Reference(stair + "_Volume_H2000").BlockTransform);
            // Rereading the stored settings shows that the height was saved, not just kept in
            // memory.
            Properties.Settings.Default.Reload();
            Assert.Equal(2000, Properties.Settings.Default.default_volume_height);

            // An empty height answer falls back to the saved 2000. The name matches the first run,
            // so a second reference with that name is added.
            GenerateVolume("ALL", "");

            Assert.Equal(2, Entities().OfType<BlockReference>().Count(r => r.Name == stair + "_Volume_H2000"));
        }

        [Fact]
        public void Ladders_selected_together_each_get_a_volume_of_their_own_height()
        {
            GenerateStair("600 mm", "90", "0,0,0", "0,0,2000");
            GenerateStair("600 mm", "90", "0,0,0", "0,0,3000");
            GenerateStair("600 mm", "90", "0,0,0", "0,0,1500");

            GenerateVolume("ALL", "2000");

            // Above the cage height the volume stops at the cage; below it, it rises the typed height over the ladder.
            Reference("Steel-Ladder_H03000_A90_W0600_C2500_Volume_H2000");
            // Worked: 2000 + 2000 = 4000 and 1500 + 2000 = 3500. The 3000 ladder already passes
            // the 2500 cage, so its volume is 2500.
            Assert.Equal(4000, Volume("Steel-Ladder_H02000_A90_W0600_C2500_Volume_H2000").Height);
            Assert.Equal(2500, Volume("Steel-Ladder_H03000_A90_W0600_C2500_Volume_H2000").Height);
            Assert.Equal(3500, Volume("Steel-Ladder_H01500_A90_W0600_C2500_Volume_H2000").Height);
        }

        [Fact]
        public void A_stair_in_inches_gets_a_volume_in_millimetres_scaled_into_the_stair()
        {
            GenerateStair("20 inches", "45", "0,0,0", "0,0,3000", "inch");

            GenerateVolume("ALL", "2000");

            // H00118 is the 3000 height divided by 25.4 (about 118.1), and W0020 is the 20-inch
            // width.
            const string inch_stair = "Steel-Stair_H00118_A45_W0020_R1000";
            Assert.Equal(-20 * 25.4, Volume(inch_stair + "_Volume_H2000").Height);
            // The volume is built in millimetres, so its transform is the stair's followed by a
            // scaling of 1/25.4 about the origin.
            Assert.Equal(Reference(inch_stair).BlockTransform.PostMultiplyBy(Matrix3d.Scaling(1 / 25.4, new Point3d())),
                Reference(inch_stair + "_Volume_H2000").BlockTransform);
        }

        [Fact]
        public void A_cancelled_selection_adds_nothing()
        {
            GenerateStair("800 mm", "45", "0,0,0", "0,0,3000");

            GenerateVolume("");

            Assert.Contains("Invalid Selection", output.ToString());
            // Only the stair is left, so the empty selection drew nothing.
            Assert.Single(Entities());
        }

        [Fact]
        public void A_reference_to_another_block_is_skipped_and_a_stair_beside_it_still_gets_its_volume()
        {
            using (var trans = db.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForWrite);
                var chair = new BlockTableRecord { Name = "Chair" };
                bt.Add(chair);
                var ms = (BlockTableRecord)trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                ms.AppendEntity(new BlockReference(new Point3d(), chair.ObjectId));
                trans.Commit();
            }
            GenerateStair("800 mm", "45", "0,0,0", "0,0,3000");

            GenerateVolume("ALL", "2000");

            Assert.Contains("Chair is not a valid staircase", output.ToString());
            Reference(stair + "_Volume_H2000");
            // The three entities are the chair reference, the stair and the one new volume.
            Assert.Equal(3, Entities().Count);
        }
    }
}
