/*
 * Runs the window's Generate stair path against the in-memory drawing and checks what lands in the
 * stair's block and in model space. Each test sets the unit, width and angle on a fresh view
 * model, types the two points at the prompts, and runs GenerateStair once or twice. It then reads
 * back the block's entities and units, the reference's transform, or the text written to the
 * command line. The block's name follows from the inputs, so a second run with the same inputs is
 * expected to reuse the block instead of filling it again.
 */
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Xunit;

namespace Stair_Creator.Tests
{
    public class Generate_stair_tests : Drawing
    {
        const string stair = "Steel-Stair_H03000_A45_W0800_R1000";

        [Fact]
        public void A_stair_in_millimetres_is_built_placed_below_the_upper_point_and_reused()
        {
            // The upper point's z of 3000 with the 45 degree angle and 800 mm width gives the
            // block name H03000_A45_W0800 checked below.
            GenerateStair("800 mm", "45", "0,0,0", "1000,500,3000");

            var parts = Entities(stair);
            Assert.Equal(4 + 15, parts.OfType<Solid3d>().Count());
            var lines = parts.OfType<Line>().ToList();
            Assert.Equal(2, lines.Count);
            Assert.All(lines, line => Assert.Equal("Incline-Mark", line.Layer));
            var reference = Assert.IsType<BlockReference>(Assert.Single(Entities()));
            Assert.Equal(stair, reference.Name);
            // The reference sits at the upper point's x and y with z 0, with no scaling.
            Assert.Equal(Matrix3d.Displacement(new Vector3d(1000, 500, 0)), reference.BlockTransform);

            GenerateStair("800 mm", "45", "0,0,0", "1000,500,3000");

            // Still 19 solids plus 2 lines: the second run adds a second reference but nothing to
            // the existing block.
            Assert.Equal(21, Entities(stair).Count);
            Assert.Equal(new[] { stair, stair }, Entities().Cast<BlockReference>().Select(r => r.Name));
        }

        [Fact]
        public void A_ladder_taller_than_the_cage_height_gets_its_cage()
        {
            GenerateStair("600 mm", "90", "0,0,0", "0,0,3000");

            // 16 for the legs, lattice, handle and bars; 9 for the cage's bands, sides and door handles.
            var parts = Entities("Steel-Ladder_H03000_A90_W0600_C2500");
            Assert.Equal(16 + 9, parts.OfType<Solid3d>().Count());
            Assert.Single(parts.OfType<Line>());
        }

        [Fact]
        public void A_stair_chosen_in_inches_is_an_inch_block_scaled_into_a_millimetre_drawing()
        {
            // The 3000 mm height is 3000 / 25.4 = 118.1 inches, so the block is named H00118. The
            // 25.4 scale on the reference brings the inch block back into the millimetre drawing.
            GenerateStair("20 inches", "45", "0,0,0", "0,0,3000", "inch");

            Assert.Equal(UnitsValue.Inches, Block("Steel-Stair_H00118_A45_W0020_R1000").Units);
            var reference = (BlockReference)Assert.Single(Entities());
            Assert.Equal(Matrix3d.Scaling(25.4, new Point3d()), reference.BlockTransform);
        }

        [Fact]
        public void A_ladder_chosen_in_inches_is_drawn_in_inches()
        {
            // One ladder under the cage height and one above it: each is drawn in millimetres, then scaled into inches.
            GenerateStair("20 inches", "90", "0,0,0", "0,0,2000", "inch");
            // 2000 / 25.4 = 78.7 gives H00079 and 3000 / 25.4 = 118.1 gives H00118, the two names
            // checked below. The two heights fall on either side of the cage height.
            GenerateStair("20 inches", "90", "0,0,0", "0,0,3000", "inch");

            foreach (var ladder in new[] { "Steel-Ladder_H00079_A90_W0020_C2500", "Steel-Ladder_H00118_A90_W0020_C2500" })
                Assert.Equal(Matrix3d.Scaling(1 / 25.4, new Point3d()), Entities(ladder).OfType<Solid3d>().First().Placement);
        }

        [Fact]
        public void A_height_under_300_mm_adds_nothing()
        {
            GenerateStair("800 mm", "45", "0,0,0", "0,0,299");
            GenerateStair("600 mm", "90", "0,0,0", "0,0,299");

            Assert.Contains("The height must be at least 300mm", output.ToString());
            Assert.Empty(Entities());
        }

        [Fact]
        public void A_cancelled_point_prompt_adds_nothing_and_restores_the_user_coordinate_system()
        {
            var ed = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
            var ucs = Matrix3d.Displacement(new Vector3d(5, 5, 0));
            ed.CurrentUserCoordinateSystem = ucs;

            // "cancel" is not a point, so the second prompt answers Cancel after the UCS has been
            // set.
            GenerateStair("800 mm", "45", "0,0,0", "cancel");

            Assert.Contains("Program Exited", output.ToString());
            Assert.Empty(Entities());
            Assert.Equal(ucs, ed.CurrentUserCoordinateSystem);
        }
    }
}
