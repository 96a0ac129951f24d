/*
 * Checks how the stair window's view model picks and keeps its unit, width and angle. On first
 * use, the unit follows the drawing's MEASUREMENT variable. The width list then follows the unit,
 * and its first entry is selected. Each choice is written to the stored settings at once, and
 * later view models load the saved choices instead of reading the drawing.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Xunit;

namespace Stair_Creator.Tests
{
    public class Window_choice_tests : Drawing
    {
        /// <summary>
        /// There are five widths per unit. The first entry is the one chosen on first use and after
        /// a unit switch.
        /// </summary>
        static readonly string[] inch_widths = { "20 inches", "24 inches", "28 inches", "32 inches", "36 inches" };
        static readonly string[] mm_widths = { "600 mm", "700 mm", "800 mm", "900 mm", "1000 mm" };

        [Theory]
        [InlineData(0, "inch", "20 inches")]
        [InlineData(1, "mm", "600 mm")]
        public void On_first_use_the_unit_comes_from_the_drawing_and_every_choice_is_saved(int measurement, string unit, string width)
        {
            // MEASUREMENT 0 is imperial and 1 is metric, which gives inch and mm.
            Application.SetSystemVariable("MEASUREMENT", measurement);

            var vm = new sta_view_model();

            Assert.Equal(unit, vm.Selected_Unit);
            Assert.Equal(unit == "inch" ? inch_widths : mm_widths, vm.cbo_width_lst);
            Assert.Equal(width, vm.Selected_Stair_Width);
            // The default angle is 38 whichever unit is chosen.
            Assert.Equal("38", vm.Selected_Stair_Angle);
            Properties.Settings.Default.Reload();
            Assert.Equal(unit, Properties.Settings.Default.units);
            Assert.Equal(width, Properties.Settings.Default.selected_width);
            Assert.Equal("38", Properties.Settings.Default.selectedf_angle);
        }

        [Fact]
        public void A_new_view_model_restores_the_saved_choices()
        {
            var vm = new sta_view_model();
            vm.Selected_Stair_Width = "900 mm";
            vm.Selected_Stair_Angle = "60";
            Properties.Settings.Default.Reload();
            // The drawing is switched to imperial after the save, yet the new view model keeps mm,
            // so the saved unit wins.
            Application.SetSystemVariable("MEASUREMENT", 0);

            vm = new sta_view_model();

            Assert.Equal("mm", vm.Selected_Unit);
            Assert.Equal("900 mm", vm.Selected_Stair_Width);
            Assert.Equal("60", vm.Selected_Stair_Angle);
        }

        [Fact]
        public void Switching_the_unit_refills_the_widths_and_replaces_a_width_the_unit_does_not_list()
        {
            var vm = new sta_view_model();
            vm.Selected_Stair_Width = "800 mm";

            vm.Selected_Unit = "inch";

            Assert.Equal(inch_widths, vm.cbo_width_lst);
            Assert.Equal("20 inches", vm.Selected_Stair_Width);
            // The replacement width is saved as well as shown.
            Assert.Equal("20 inches", Properties.Settings.Default.selected_width);
        }
    }
}
