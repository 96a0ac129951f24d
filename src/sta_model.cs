/*
 * Builds steel stairs and caged ladders as AutoCAD 3D solids, stores each design as a named block
 * definition, and inserts references of it into model space. It also adds clearance volume blocks
 * that sit over existing stair or ladder references. GenerateStair takes two picked points and
 * passes the height to construct_sta_bt_record. That method reuses a block with the same name, or
 * else builds solids and marker lines through the construct_* helpers in millimetres, scaled to
 * the block unit. Block names carry height, angle, width and the rail or cage height, and
 * CreateStairVolume reads those fields back with regular expressions to size the volumes. The name
 * format and the parsing must therefore change together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;

using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;



namespace Stair_Creator
{
    /// <summary>
    /// Holds the editor, the database and the settings-derived dimensions read once in the
    /// constructor. Every later call on the instance uses those values.
    /// </summary>
    public class sta_model
    {
        /// <summary>
        /// Height in millimetres at which a ladder gains hoops and straps. It is also written into
        /// ladder block names as the C field, which CreateStairVolume reads back.
        /// </summary>
        private int cage_height;

        /// <summary>
        /// Depth in Y of the stringer channel's flanges in millimetres. It sets how far each
        /// stringer reaches outward from the tread edge at width/2.
        /// </summary>
        private int sta_flange_w;
        /// <summary>
        /// Side length of the square rail section in millimetres.
        /// </summary>
        private int sta_rail_w;
        /// <summary>
        /// Rail height above the stringer in millimetres. It is written into stair block names as
        /// the R field, so a settings change produces a new block rather than reusing an old one.
        /// </summary>
        private int sta_rail_h;



        /// <summary>
        /// Taken from the working database when the instance is constructed. The instance keeps
        /// using that database even if another drawing becomes current.
        /// </summary>
        private Database db { get; set;}
        /// <summary>
        /// Taken from the document that is active at construction time. Prompts and messages go to
        /// that document's command line.
        /// </summary>
        private Editor ed { get; set;}

        /// <summary>
        /// Must be called while a document is active, because it reads MdiActiveDocument.Editor.
        /// </summary>
        public sta_model()
        {
            ed = Application.DocumentManager.MdiActiveDocument.Editor;
            db = HostApplicationServices.WorkingDatabase;

            // **************************************
            cage_height = Properties.Settings.Default.cage_height;
            // Settings below 2100 are replaced by 2500. For example, 2000 becomes 2500, while 2100
            // is kept as it is.
            if (cage_height < 2100)
            {
                cage_height = 2500;
            }
            
            sta_flange_w = 75;
            sta_rail_w = 40;

            // Rail heights below 900 become 1000. For example, 850 becomes 1000 and 950 is kept.
            sta_rail_h = Properties.Settings.Default.rail_height < 900 ? 1000 : Properties.Settings.Default.rail_height;
            // ************************************
           

            return;
        }

       

        /// <summary>
        /// Converts width and height from the given unit to millimetres and builds every part in
        /// millimetres. The results are scaled back to the unit before returning. Returns null when
        /// the height is under 300 mm. The solids are not added to any database, so the caller must
        /// append them.
        /// </summary>
        private List<Solid3d> construct_sta_solids(double raw_width, double angle, double raw_height, UnitsValue unit)
        {
            double scale_factor = UnitsConverter.GetConversionFactor(unit, UnitsValue.Millimeters);
            double width = raw_width * scale_factor;
            double height = raw_height * scale_factor;

          

            // The 300 mm floor guarantees step_count is at least 2. This keeps the division by
            // step_count - 1 below from being zero: for 300, the ceiling of 1.5 is 2.
            if (height < 300)
            {
                ed.WriteMessage("\nThe height must be at least 300mm");
                return null;
            }

            /*******************************************************************************************/
            // Step Information
            // *********************************************
            int step_count = (int)Math.Ceiling(height / 200);
            // Because the step count is rounded up, each rise is at most 200. For example, 1000 mm
            // gives 5 steps of 200, and 1050 gives ceil(5.25) = 6 steps of 175.
            double step_rise = height / step_count;
            // Horizontal run covered while climbing from the first step to the top, using the
            // angle in degrees. At 1050 mm and 45°, this is (1050 - 175) / tan 45° = 875.
            double step_span = (height - step_rise) / Math.Tan((Math.PI / 180) * angle);
            // Horizontal spacing between treads. With 6 steps and a span of 875, each tread is 175
            // further along X.
            double step_run = step_span / (step_count - 1);
            // *********************************************
            // Points to Construct Lines
            // *******************************************************
            Point3d foot_l_1 = new Point3d(-step_span - 200, (width / 2), 0);
            // The foot outline is traced from foot_l_1 in the XY plane at z = 0. Relative to that
            // point it runs (0,75), (12,75), (12,8), (189,8), (189,75), (201,75), (201,0). This
            // forms a channel with an 8 mm web and two 12 mm flanges that open outward in +Y.
            Point3d foot_l_2 = foot_l_1.Add(new Vector3d(0, sta_flange_w, 0));
            Point3d foot_l_3 = foot_l_2.Add(new Vector3d(12, 0, 0));
            Point3d foot_l_4 = foot_l_3.Add(new Vector3d(0, -67, 0));
            Point3d foot_l_5 = foot_l_4.Add(new Vector3d(177, 0, 0));
            Point3d foot_l_6 = foot_l_5.Add(new Vector3d(0, 67, 0));
            Point3d foot_l_7 = foot_l_6.Add(new Vector3d(12, 0, 0));
            Point3d foot_l_8 = foot_l_7.Add(new Vector3d(0, -sta_flange_w, 0));
            // The Leg Profile.
            Point3dCollection leg_profile_l_pts = new Point3dCollection();
            leg_profile_l_pts.Add(foot_l_1);
            leg_profile_l_pts.Add(foot_l_2);
            leg_profile_l_pts.Add(foot_l_3);
            leg_profile_l_pts.Add(foot_l_4);
            leg_profile_l_pts.Add(foot_l_5);
            leg_profile_l_pts.Add(foot_l_6);
            leg_profile_l_pts.Add(foot_l_7);
            leg_profile_l_pts.Add(foot_l_8);
        

            // The same outline with the inner notch left out gives the channel's full bounding
            // rectangle, 201 by 75. Swept along the stringer path, it is later subtracted from the
            // rail.
            Point3dCollection balustrade_base_profile_l_pts = new Point3dCollection();
            balustrade_base_profile_l_pts.Add(foot_l_1);
            balustrade_base_profile_l_pts.Add(foot_l_2);
            balustrade_base_profile_l_pts.Add(foot_l_7);
            balustrade_base_profile_l_pts.Add(foot_l_8);

            // Step Lines.
             // Points to Construct Lines
            Point3d step_l_1 = foot_l_2;
            // The stringer path starts at the profile's vertex foot_l_2 and rises step_rise. This
            // first leg is perpendicular to the profile plane, which the sweep needs.
            Point3d step_l_2 = foot_l_2.Add(new Vector3d(0, 0, step_rise));
            // The inclined leg ends at z = height, since step_rise + (height - step_rise) =
            // height, and at x = -200.
            Point3d step_l_3 = step_l_2.Add(new Vector3d(step_span, 0, height - step_rise));
            // A final 200 mm level leg forms the top landing, ending at x = 0. This is why the
            // block origin lies at the top edge of the stair.
            Point3d step_l_4 = step_l_3.Add(new Vector3d(200, 0, 0));

            Point3dCollection step_profile_l_pts = new Point3dCollection();
            step_profile_l_pts.Add(step_l_1);
            step_profile_l_pts.Add(step_l_2);
            step_profile_l_pts.Add(step_l_3);
            step_profile_l_pts.Add(step_l_4);
            // ***************************************************************
            Polyline3d leg_profile_l = new Polyline3d(Poly3dType.SimplePoly, leg_profile_l_pts, closed: true);
            Polyline3d balustrade_base_profile_l = new Polyline3d(Poly3dType.SimplePoly, balustrade_base_profile_l_pts, closed: true);

            DBObjectCollection leg_poly_col = new DBObjectCollection();
            leg_poly_col.Add(leg_profile_l);
            // CreateFromCurves returns a collection. A single closed polyline yields one region,
            // which is taken from index 0.
            var region = (Region)Region.CreateFromCurves(leg_poly_col)[0];

            DBObjectCollection balustrade_base_poly_col = new DBObjectCollection();
            balustrade_base_poly_col.Add(balustrade_base_profile_l);
            var balustrade_base_region = (Region)Region.CreateFromCurves(balustrade_base_poly_col)[0];
           

            Polyline3d step_profile_l = new Polyline3d(Poly3dType.SimplePoly, step_profile_l_pts, closed: false);

            // Create Solids
            // *******************************************
            var leg_solid = new Solid3d();
            // Sweeps the channel region along the three-leg path with no taper. The result is the
            // left stringer at y >= width/2.
            leg_solid.ExtrudeAlongPath(region, step_profile_l, 0);

            var balustrade_base = new Solid3d();
            balustrade_base.ExtrudeAlongPath(balustrade_base_region, step_profile_l, 0);

            // Create Mirror Solids
            // *******************************************
            Matrix3d mirror_matrix = Matrix3d.Mirroring(new Plane(new Point3d(0, 0, 0), new Vector3d(0, 1, 0)));
            // The mirror plane passes through the origin with a Y normal, so each copy has y
            // replaced by -y. This gives the right-hand parts at y <= -width/2.
            var mirror_leg_solid = leg_solid.GetTransformedCopy(mirror_matrix) as Solid3d;
            var mirror_balustrade_base = balustrade_base.GetTransformedCopy(mirror_matrix) as Solid3d;

            // Points For Rail Profile
            Point3d rail_l_1 = foot_l_1;
            // A 40 by 40 square rail section starting at the stringer's outer corner foot_l_1.
            Point3d rail_l_2 = rail_l_1.Add(new Vector3d(0, sta_rail_w, 0));
            Point3d rail_l_3 = rail_l_2.Add(new Vector3d(sta_rail_w, 0, 0));
            Point3d rail_l_4 = rail_l_3.Add(new Vector3d(0, -sta_rail_w, 0));
            Point3dCollection rail_profile_l_pts = new Point3dCollection();
            rail_profile_l_pts.Add(rail_l_1);
            rail_profile_l_pts.Add(rail_l_2);
            rail_profile_l_pts.Add(rail_l_3);
            rail_profile_l_pts.Add(rail_l_4);

            Point3d rail_path_l_1 = rail_l_1;
            // The rail path runs as a vertical post of 200 + rail height, a run parallel to the
            // stair over the same step_span rising height - 200, 180 mm level, then down by rail
            // height. With a rail height of 1000 and a height of 1050, z goes 0, 1200, 2050, 2050,
            // then 1050, so the end post stops at the landing height.
            Point3d rail_path_l_2 = rail_path_l_1.Add(new Vector3d(0, 0, 200 + sta_rail_h));
            Point3d rail_path_l_3 = rail_path_l_2.Add(new Vector3d(step_span, 0, height - 200));
            Point3d rail_path_l_4 = rail_path_l_3.Add(new Vector3d(180, 0, 0));
            Point3d rail_path_l_5 = rail_path_l_4.Add(new Vector3d(0, 0, -sta_rail_h));
            

            Point3dCollection rail_path_l_pts = new Point3dCollection();
            rail_path_l_pts.Add(rail_path_l_1);
            rail_path_l_pts.Add(rail_path_l_2);
            rail_path_l_pts.Add(rail_path_l_3);
            rail_path_l_pts.Add(rail_path_l_4);
            rail_path_l_pts.Add(rail_path_l_5);
            


            var rail_profile_l = new Polyline3d(Poly3dType.SimplePoly, rail_profile_l_pts, true);
            DBObjectCollection rail_poly_col = new DBObjectCollection();
            rail_poly_col.Add(rail_profile_l);
            var rail_region_l = Region.CreateFromCurves(rail_poly_col)[0] as Region;

            var rail_path_l = new Polyline3d(Poly3dType.SimplePoly, rail_path_l_pts, false);

            var rail_solid_l = new Solid3d();
            rail_solid_l.ExtrudeAlongPath(rail_region_l, rail_path_l, 0);

            // Subtracts the swept channel box so the rail does not occupy the stringer's volume
            // where their sweeps overlap.
            rail_solid_l.BooleanOperation(BooleanOperationType.BoolSubtract, balustrade_base);
            // Mirrored only after the subtraction, so the right rail carries the same cut.
            var rail_solid_r = rail_solid_l.GetTransformedCopy(mirror_matrix) as Solid3d;
            

            /*******************************************************************************************/
            /*******************************************************************************************/

            List<Solid3d> stair_solids = new List<Solid3d>();

            // List contains all the solid objects
            stair_solids.Add(leg_solid);
            // Solid order in the list is left stringer, right stringer, left rail, right rail,
            // then treads in ascending order.
            stair_solids.Add(mirror_leg_solid);
            stair_solids.Add(rail_solid_l);
            stair_solids.Add(rail_solid_r);

            // Points For Construct The Step Tread Profile
            Point3d tread_l_1 = foot_l_1 + new Vector3d(0, 0, step_rise);
            // The tread section is 200 along X and 40 deep, with its top at step_rise. It lies in
            // the XZ plane at the inner face y = width/2 of the left stringer.
            Point3d tread_l_2 = tread_l_1.Add(new Vector3d(200, 0, 0));
            Point3d tread_l_3 = tread_l_2.Add(new Vector3d(0, 0, -40));
            Point3d tread_l_4 = tread_l_3.Add(new Vector3d(-200, 0, 0));
            Point3dCollection tread_profile_l_pts = new Point3dCollection();
            tread_profile_l_pts.Add(tread_l_1);
            tread_profile_l_pts.Add(tread_l_2);
            tread_profile_l_pts.Add(tread_l_3);
            tread_profile_l_pts.Add(tread_l_4);

            Point3d tread_path_l_1 = tread_l_1;
            // The tread path runs -width along Y, so each tread spans exactly between the two
            // stringers' inner faces.
            Point3d tread_path_l_2 = tread_l_1.Add(new Vector3d(0, -width, 0));
            Point3dCollection tread_path_l_pts = new Point3dCollection();
            tread_path_l_pts.Add(tread_path_l_1);
            tread_path_l_pts.Add(tread_path_l_2);


            

            var tread_profile_l = new Polyline3d(Poly3dType.SimplePoly, tread_profile_l_pts, true);

            DBObjectCollection tread_poly_col = new DBObjectCollection();
            tread_poly_col.Add(tread_profile_l);
            var tread_region_l = Region.CreateFromCurves(tread_poly_col)[0] as Region;

            var tread_path_l = new Polyline3d(Poly3dType.SimplePoly, tread_path_l_pts, false);

            var tread_solid_l = new Solid3d();
            tread_solid_l.ExtrudeAlongPath(tread_region_l, tread_path_l, 0);

            
            Matrix3d staircase_translation = Matrix3d.Identity;
            // Each step adds step_run in X and step_rise in Z. Starting from identity, the first
            // tread stays in place. With 6 steps of 175, the tread tops are at 175, 350, and so on
            // up to 1050, which equals the height. The last tread lies step_span further along, at
            // the landing.
            Matrix3d staircase_copy = Matrix3d.Displacement(new Vector3d(step_run, 0, step_rise));

            for (int i = 0; i < step_count; i++)
            {
                stair_solids.Add(tread_solid_l.GetTransformedCopy(staircase_translation) as Solid3d);

                // Cumulative Movement
                staircase_translation = staircase_translation.PostMultiplyBy(staircase_copy);
            }

            // Scales about the origin from millimetres back to the requested unit. For inches, the
            // factor is 1/25.4, so a 1050 mm stair becomes about 41.3 units tall.
            Matrix3d unit_scaling = Matrix3d.Scaling(UnitsConverter.GetConversionFactor(UnitsValue.Millimeters, unit), new Point3d());
            foreach(var item in stair_solids)
            {
                item.TransformBy(unit_scaling);
            }

            
            // Returns the solids as free objects. construct_sta_bt_record appends them to a block
            // and registers them with its transaction.
            return stair_solids;


        }


        /// <summary>
        /// Builds a vertical ladder in millimetres: legs with base plates, rungs, and, when the
        /// height reaches cage_height, hoops and vertical straps. Results are scaled back to the
        /// given unit. Heights under 300 mm give an empty list rather than null, and the caller
        /// checks for both.
        /// </summary>
        private List<Solid3d> construct_ladder_solids(double raw_width, double angle, double raw_height, UnitsValue unit)
        {
            
            double scale_factor = UnitsConverter.GetConversionFactor(unit, UnitsValue.Millimeters);
            double width = raw_width * scale_factor;
            double height = raw_height * scale_factor;
            // Prepared up front because both return paths below scale every solid by this matrix.
            Matrix3d unit_scaling = Matrix3d.Scaling(UnitsConverter.GetConversionFactor(UnitsValue.Millimeters, unit), new Point3d());

          

            List<Solid3d> return_solids = new List<Solid3d>();

            if (height < 300)
            {
                ed.WriteMessage("\nThe height must be at least 300mm");
                return return_solids;
            }

            // ****************************************
            // Constrcut The Base(Front)
            // ****************************************
            Point3d leg_l_1 = new Point3d(-150, -width / 2, 9);
            // A 50 by 50 leg section spanning x -200 to -150, just outside y = -width/2, starting
            // at z = 9 on top of the base plate.
            Point3d leg_l_2 = leg_l_1 + new Vector3d(-50, 0, 0);
            Point3d leg_l_3 = leg_l_2 + new Vector3d(0, -50, 0);
            Point3d leg_l_4 = leg_l_3 + new Vector3d(50, 0, 0);

            Point3dCollection leg_l_profile_pts = new Point3dCollection();
            leg_l_profile_pts.Add(leg_l_1);
            leg_l_profile_pts.Add(leg_l_2);
            leg_l_profile_pts.Add(leg_l_3);
            leg_l_profile_pts.Add(leg_l_4);

            // How far the leg tops at height + 1000 stand above the cage start. For a height of
            // 3000 and a cage of 2500, this is 1500.
            double bar_height = height + 1000 - cage_height;

            Point3d leg_l_path_1 = leg_l_2;
            // The leg rises from z = 9 to height + 1000, giving a 1000 mm extension above the top
            // rung.
            Point3d leg_l_path_2 = leg_l_path_1.Add(new Vector3d(0, 0, 1000 + height - 9));
            Point3d leg_l_path_3 = leg_l_path_2.Add(new Vector3d(200, 0, 0));
            // Min of the two negatives picks the longer drop, so the returning bar goes down at
            // least 1250. It goes further when the cage starts lower: at 3000 with a 2500 cage, it
            // drops 1500 and ends at z = 2500. At 2000, it drops 1250 and ends at 1750.
            Point3d leg_l_path_4 = leg_l_path_3.Add(new Vector3d(0, 0, Math.Min(-1250, -bar_height)));
            // The path goes out to x = 0 at the top and comes back to x = -150, forming a hooked
            // handrail shape.
            Point3d leg_l_path_5 = leg_l_path_4.Add(new Vector3d(-150, 0, 0));

            Point3dCollection leg_l_path_pts = new Point3dCollection();
            leg_l_path_pts.Add(leg_l_path_1);
            leg_l_path_pts.Add(leg_l_path_2);
            leg_l_path_pts.Add(leg_l_path_3);
            leg_l_path_pts.Add(leg_l_path_4);
            leg_l_path_pts.Add(leg_l_path_5);


            var leg_l_profile = new Polyline3d(Poly3dType.SimplePoly, leg_l_profile_pts, closed: true);
            DBObjectCollection leg_l_col = new DBObjectCollection();
            leg_l_col.Add(leg_l_profile);
            var leg_l_region = (Region)Region.CreateFromCurves(leg_l_col)[0];

            var leg_l_path = new Polyline3d(Poly3dType.SimplePoly, leg_l_path_pts, false);

            var leg_l_solid = new Solid3d();
            leg_l_solid.ExtrudeAlongPath(leg_l_region, leg_l_path, 0);


            return_solids.Add(leg_l_solid);

            Matrix3d mirror_matrix = Matrix3d.Mirroring(new Plane(new Point3d(0, 0, 0), new Vector3d(0, 1, 0)));

            Solid3d leg_r_solid = leg_l_solid.GetTransformedCopy(mirror_matrix) as Solid3d;

            return_solids.Add(leg_r_solid);

            // ****************************************
            // Construct The Front Lattice
            // *********************************************

            Point3d lat_l_1 = new Point3d(-142.5, (-width / 2) + 5, 0);
            // A 65 by 125 plate from x -142.5 to -207.5 under each leg, extruded 9 mm up. Its top
            // matches the leg's start at z = 9.
            Point3d lat_l_2 = lat_l_1 + new Vector3d(-65, 0, 0);
            Point3d lat_l_3 = lat_l_2 + new Vector3d(0, -125, 0);
            Point3d lat_l_4 = lat_l_3 + new Vector3d(65, 0, 0);
            Point3dCollection lat_l_profile_pts = new Point3dCollection();
            lat_l_profile_pts.Add(lat_l_1);
            lat_l_profile_pts.Add(lat_l_2);
            lat_l_profile_pts.Add(lat_l_3);
            lat_l_profile_pts.Add(lat_l_4);

            Point3d lat_l_path_1 = lat_l_2;
            Point3d lat_l_path_2 = lat_l_2.Add(new Vector3d(0, 0, 9));
            Point3dCollection lat_l_path_pts = new Point3dCollection();
            lat_l_path_pts.Add(lat_l_path_1);
            lat_l_path_pts.Add(lat_l_path_2);

            var lat_l_profile = new Polyline3d(Poly3dType.SimplePoly, lat_l_profile_pts, true);

            DBObjectCollection lat_l_col = new DBObjectCollection();
            lat_l_col.Add(lat_l_profile);
            var lat_l_region = Region.CreateFromCurves(lat_l_col)[0] as Region;

            var lat_l_path = new Polyline3d(Poly3dType.SimplePoly, lat_l_path_pts, false);

            var lat_l_solid = new Solid3d();
            lat_l_solid.ExtrudeAlongPath(lat_l_region, lat_l_path, 0);

            return_solids.Add(lat_l_solid);

            var lat_r_solid = lat_l_solid.GetTransformedCopy(mirror_matrix) as Solid3d;

            return_solids.Add(lat_r_solid);


            
            // *******************************************
            // Constrcut the Handle
            // ********************************************
            Point3d handle_l_center = new Point3d(-175, -width / 2, 0);
            // Rung radius, giving 25 mm round bars.
            double handle_radius = 12.5;

            // The circle is centred at x = -175, the middle of the leg's x range, with a Y normal.
            // The path runs +width in Y, so the rung spans from one leg's inner face to the
            // other's.
            Circle handle_l_profile = new Circle(handle_l_center, new Vector3d(0, 1, 0), handle_radius);

            DBObjectCollection handle_l_col = new DBObjectCollection();
            handle_l_col.Add(handle_l_profile);
            var handle_l_region = (Region)Region.CreateFromCurves(handle_l_col)[0];

            Point3d handle_l_path_1 = handle_l_center;
            Point3d handle_l_path_2 = handle_l_center.Add(new Vector3d(0, width, 0));

            Point3dCollection handle_l_path_pts = new Point3dCollection();
            handle_l_path_pts.Add(handle_l_path_1);
            handle_l_path_pts.Add(handle_l_path_2);

            

            var handle_l_path = new Polyline3d(Poly3dType.SimplePoly, handle_l_path_pts, false);

            var handle_l_solid = new Solid3d();
            handle_l_solid.ExtrudeAlongPath(handle_l_region, handle_l_path, 0);

            // The first rung is at z = 0. The loop below adds the intermediate rungs, and one more
            // copy forms the top rung.
            return_solids.Add(handle_l_solid);

            // ************************************************
            // Create The Bars
            // **************************************************

            int num_of_bar = (int)((height - handle_radius) / 250);
            // Both values are truncated to integers. At 3000 mm, 2987.5 / 250 gives 11 bars,
            // spaced floor(2987.5 / 11) = 271 apart. Heights of 300 or more give at least one bar,
            // so the division is never by zero.
            int bar_distance = (int)((height - handle_radius) / num_of_bar);

            Matrix3d bar_translate_matrix = Matrix3d.Displacement(new Vector3d(0, 0, bar_distance));
            Matrix3d bar_accum_translate_matrix = Matrix3d.Identity;

            // Runs num_of_bar - 1 times. The matrix is advanced before each copy, so copies land
            // at 271, 542, up to 2710, above the rung already at 0.
            for (int i = 0; i < num_of_bar - 1; i++)
            {
                bar_accum_translate_matrix = bar_accum_translate_matrix.PostMultiplyBy(bar_translate_matrix);
                return_solids.Add(handle_l_solid.GetTransformedCopy(bar_accum_translate_matrix) as Solid3d);
            }

            // The top rung's centre sits at height - 12.5, so its upper surface is flush with the
            // height.
            var roof_translate_matrix = Matrix3d.Displacement(new Vector3d(0, 0, height - handle_radius));
            return_solids.Add(handle_l_solid.GetTransformedCopy(roof_translate_matrix) as Solid3d);

            // **********************************************************

            if (height < cage_height)
            {
                // Ladders shorter than the cage height get no hoops. At 2400 with a 2500 cage, the
                // method returns here after scaling.
                foreach (var item in return_solids)
                {
                    item.TransformBy(unit_scaling);
                }
                return return_solids;
            }

            // Construct The Door
            // ***********************************
            Point2d door_pt_1 = new Point2d(0, -(width / 2) - 50);
            // Outline of one hoop in plan: a straight side 475 long on each side of the ladder,
            // joined by arcs. The outer arc has diameter width + 100 and the inner arc width +
            // 112, so the ring is 6 mm thick.
            Point2d door_pt_2 = door_pt_1 + new Vector2d(-475, 0);
            Point2d door_pt_3 = door_pt_2 + new Vector2d(0, width + 100);
            Point2d door_pt_4 = door_pt_3 + new Vector2d(475, 0);
            Point2d door_pt_5 = door_pt_4 + new Vector2d(0, 6);
            Point2d door_pt_6 = door_pt_5 + new Vector2d(-475, 0);
            Point2d door_pt_7 = door_pt_6 + new Vector2d(0, -width - 100 - 12);
            Point2d door_pt_8 = door_pt_7 + new Vector2d(475, 0);

            Polyline poly = new Polyline();
            poly.AddVertexAt(0, door_pt_1, 0, 0, 0);
            // A bulge of -1 on this vertex and +1 on pt_6 make those two segments semicircles
            // about (-475, 0), curving away from the ladder towards -X.
            poly.AddVertexAt(1, door_pt_2, -1, 0, 0);
            poly.AddVertexAt(2, door_pt_3, 0, 0, 0);
            poly.AddVertexAt(3, door_pt_4, 0, 0, 0);
            poly.AddVertexAt(4, door_pt_5, 0, 0, 0);
            poly.AddVertexAt(5, door_pt_6, 1, 0, 0);
            poly.AddVertexAt(6, door_pt_7, 0, 0, 0);
            poly.AddVertexAt(7, door_pt_8, 0, 0, 0);
            poly.Closed = true;
            // The hoop's plane is raised to cage_height, so the lowest band starts where the cage
            // starts. Each band is extruded 50 mm upward.
            poly.Elevation = cage_height;

            DBObjectCollection door_profile_col = new DBObjectCollection();
            door_profile_col.Add(poly);
            var door_profile = Region.CreateFromCurves(door_profile_col)[0] as Region;

            var door_solid_front = new Solid3d();
            door_solid_front.Extrude(door_profile, 50, 0);

            // Bands are spaced at most 500 apart over the cage length. At 3000 with a 2500 cage,
            // 1450 / 500 gives ceil 3 bands. Because of the integer cast, the spacing is 1450 / 3
            // = 483.
            int num_of_band = (int)Math.Ceiling((height - cage_height - 50 + 1000) / 500);
            int band_distance = (int)(height - cage_height - 50 + 1000) / num_of_band;

            var door_move_matrix = Matrix3d.Displacement(new Vector3d(0,0,band_distance));
            var door_accum_matrix = Matrix3d.Identity;

            // Copies are taken before advancing, so bands land at offsets 0, 483 and 966. The
            // extra copy below adds a top band at 1450, which ends at 4000, level with the leg
            // tops.
            for(int i = 0; i < num_of_band; i++)
            {
                return_solids.Add(door_solid_front.GetTransformedCopy(door_accum_matrix) as Solid3d);
                door_accum_matrix = door_accum_matrix.PostMultiplyBy(door_move_matrix);
            }

            var door_roof_move_matrix = Matrix3d.Displacement(new Vector3d(0,0, height - cage_height - 50 + 1000));
            return_solids.Add(door_solid_front.GetTransformedCopy(door_roof_move_matrix) as Solid3d);
             
            
            // A 25 by 6 vertical strap section at x -450 to -475, lying within the 6 mm ring at y
            // -width/2 - 50.
            Point2d door_pt_11 = new Point2d(-450, -width / 2 - 50);
            Point2d door_pt_12 = door_pt_11 + new Vector2d(-25, 0);
            Point2d door_pt_13 = door_pt_12 + new Vector2d(0, 6);
            Point2d door_pt_14 = door_pt_13 + new Vector2d(+25, 0);

            Polyline door_pl = new Polyline();
            door_pl.AddVertexAt(0, door_pt_11, 0, 0, 0);
            door_pl.AddVertexAt(1, door_pt_12, 0, 0, 0);
            door_pl.AddVertexAt(2, door_pt_13, 0, 0, 0);
            door_pl.AddVertexAt(3, door_pt_14, 0, 0, 0);
            door_pl.Closed = true;
            door_pl.Elevation = cage_height;

            DBObjectCollection door_profile_col_side = new DBObjectCollection();
            door_profile_col_side.Add(door_pl);
            var door_profile_side = Region.CreateFromCurves(door_profile_col_side)[0] as Region;

            var door_solid_side = new Solid3d();
            // The strap runs from cage_height up to height + 1000, the full cage height.
            door_solid_side.Extrude(door_profile_side, height + 1000 - cage_height, 0);


            var mirror_door_solid = door_solid_side.GetTransformedCopy(mirror_matrix) as Solid3d;
            return_solids.Add(door_solid_side);
            return_solids.Add(mirror_door_solid);

            // Shifted 12.5 so the 25-wide strap is centred on x = -475, the arc centre. Its
            // rotated copies then stay centred on the hoop ring.
            var handle_l = door_solid_side.GetTransformedCopy(Matrix3d.Displacement(new Vector3d(-12.5, 0, 0)));
            // Rotates -45° about the vertical axis through the arc centre. Applied cumulatively,
            // this gives three straps at -45°, -90° and -135° from the side strap, spread around
            // the semicircle.
            var rotation_matrix = Matrix3d.Rotation(-Math.PI / 4, new Vector3d(0, 0, 1), new Point3d(-475, 0, 0));
            var door_rotation = Matrix3d.Identity;

            for(int i = 0; i < 3; i++)
            {
                door_rotation = door_rotation.PostMultiplyBy(rotation_matrix);
                return_solids.Add(handle_l.GetTransformedCopy(door_rotation) as Solid3d);
            }

            foreach (var item in return_solids)
            {
                item.TransformBy(unit_scaling);
            }
            return return_solids;
        }

        /// <summary>
        /// One marker line across the full width at z = height, at x = 0. The inputs are used as
        /// given in the block unit, without conversion.
        /// </summary>
        private List<Line> construct_ladder_lines(double width, double angle, double height, UnitsValue unit)
        {
            Line center_line = new Line();
            center_line.StartPoint = new Point3d(0, width / 2, height);
            center_line.EndPoint = new Point3d(0, -width / 2, height);

            List<Line> trim_lines = new List<Line>();
            trim_lines.Add(center_line);

            return trim_lines;
        }

        /// <summary>
        /// Inputs are in the block unit, so the fixed 200 mm offsets are converted to that unit
        /// first.
        /// </summary>
        private List<Line> construct_sta_lines(double width, double angle, double height, UnitsValue unit)
        {
            double scale_factor = UnitsConverter.GetConversionFactor(UnitsValue.Millimeters, unit);

            // Uses a flat 200 for the first rise, matching generate_stair_volume. At 1050 mm and
            // 45°, the span is 850.
            double step_span = (height - 200 * scale_factor) / Math.Tan((Math.PI / 180) * angle);

            // Both lines meet at the centre of the top edge. In that example, they run from
            // (-1050, ±width/2, 200) to (-200, 0, 1050).
            Point3d center_point = new Point3d(-200 * scale_factor, 0, height);
            Point3d leg_point_1 = new Point3d(-step_span - 200 * scale_factor, width / 2, 200 * scale_factor);
            Point3d leg_point_2 = new Point3d(-step_span - 200 * scale_factor, -width / 2, 200 * scale_factor);

            Line leg_line_1 = new Line(leg_point_1, center_point);
            Line leg_line_2 = new Line(leg_point_2, center_point);



            List<Line> trim_lines = new List<Line>();
            trim_lines.Add(leg_line_1);
            trim_lines.Add(leg_line_2);

            return trim_lines;
        }

        /// <summary>
        /// Returns the id of a block definition for the given design, creating it if no block of
        /// that name exists. Returns ObjectId.Null when the unit is not millimetres or inches, or
        /// when construction yields nothing.
        /// </summary>
        private ObjectId construct_sta_bt_record(int width, int angle, double height, UnitsValue unit)
        {
            string block_name;
            if (angle != 90)
            {
                // Example: height 1050, angle 45, width 800 and rail height 1000 give
                // Steel-Stair_H01050_A45_W0800_R1000. The height is rounded to an integer by the
                // format. CreateStairVolume parses these fields back.
                block_name = string.Format("Steel-Stair_H{0}_A{1}_W{2}_R{3}", height.ToString("00000"), angle.ToString("00"), width.ToString("0000"), sta_rail_h.ToString("0000"));
            }
            else
            {
                // An angle of exactly 90 makes a ladder. Example:
                // Steel-Ladder_H03000_A90_W0500_C2500, with the cage height from settings.
                block_name = string.Format("Steel-Ladder_H{0}_A{1}_W{2}_C{3}", height.ToString("00000"), angle.ToString("00"), width.ToString("0000"), cage_height.ToString("0000"));
            }



            if (unit != UnitsValue.Millimeters && unit != UnitsValue.Inches)
            {
                return ObjectId.Null;
            }

            ObjectId sta_block_id = ObjectId.Null;

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                var bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                // An existing block is reused as it stands. Everything that changes the geometry
                // is encoded in the name, so equal names mean equal designs.
                if (bt.Has(block_name))
                {
                    sta_block_id = bt[block_name];
                }
                else
                {
                    // Construct The Staircase
                    List<Solid3d> staircase_solids = new List<Solid3d>();
                    List<Line> staircase_lines = new List<Line>();

                    if (angle != 90)
                    {
                        // Width and height are already in the block unit here, and each helper
                        // converts them to millimetres itself.
                        staircase_solids = construct_sta_solids(width, angle, height, unit);
                        staircase_lines = construct_sta_lines(width, angle, height, unit);
                    }
                    else
                    {
                        staircase_solids = construct_ladder_solids(width, angle, height, unit);
                        staircase_lines = construct_ladder_lines(width, angle, height, unit);
                    }

                    // The stair helper signals a short height with null and the ladder helper with
                    // an empty list. Both lead to ObjectId.Null without adding a block.
                    if (staircase_solids == null || staircase_lines == null)
                    {
                        trans.Commit();
                        return ObjectId.Null;
                    }
                    else if (staircase_solids.Count() == 0 || staircase_lines.Count() == 0)
                    {
                        trans.Commit();
                        return ObjectId.Null;
                    }

                    BlockTableRecord btr = new BlockTableRecord();
                    btr.Name = block_name;
                    // Records the unit on the definition. GenerateStair's UnitFactor and
                    // CreateStairVolume's conversion factor both depend on it.
                    btr.Units = unit;

                    // The block table was opened for read and must be upgraded before Add.
                    bt.UpgradeOpen();
                    sta_block_id = bt.Add(btr);
                    trans.AddNewlyCreatedDBObject(btr, true);

                    foreach ( var staircase_solid in staircase_solids)
                    {
                        // Layer 0 with colour index 0 (ByBlock) lets the solids take the layer and
                        // colour of each inserted reference.
                        staircase_solid.Layer = "0";
                        staircase_solid.ColorIndex = 0;
                        btr.AppendEntity(staircase_solid);
                        trans.AddNewlyCreatedDBObject(staircase_solid, true);
                    }

                    foreach(var staircase_line in staircase_lines)
                    {
                        // Marker lines go on the layer whose name GetLayer returns for
                        // Incline-Mark, with colour 256 (ByLayer).
                        var staircase_line_layer = Layer_Functions.Layer_Handler.GetLayer(db, "Incline-Mark");
                        staircase_line.Layer = staircase_line_layer;
                        staircase_line.ColorIndex = 256;
                        btr.AppendEntity(staircase_line);
                        trans.AddNewlyCreatedDBObject(staircase_line, true);
                    }
                }
                trans.Commit();
            }
            return sta_block_id;
        }


        /// <summary>
        /// For each selected block reference, reads the design from its block name, builds or
        /// reuses a volume block of the requested height, and inserts it with the same transform as
        /// the reference.
        /// </summary>
        public void CreateStairVolume()
        {
            // Selection of Stair Entities
            PromptSelectionOptions selection_opts = new PromptSelectionOptions();

            selection_opts.MessageForAdding = "\nSelect Element to add volume : ";
            // Filters the selection to block references (INSERT entities). Other blocks are still
            // read, but are skipped when their names do not parse.
            TypedValue[] filter_list = new TypedValue[1] { new TypedValue((int)DxfCode.Start, "INSERT") };
            SelectionFilter filter = new SelectionFilter(filter_list);

            PromptSelectionResult results = ed.GetSelection(selection_opts, filter);

            if (results.Status != PromptStatus.OK)
            {
                User_Functions.User_Handler.WriteLine("Invalid Selection");
                return;
            }

            ObjectId[] stair_id_list = results.Value.GetObjectIds();

            // Selection of Desired Height

            PromptDoubleOptions height_opts = new PromptDoubleOptions("Please Specify the height of the volume : ");
            // The last height used is offered as the default. A different answer is saved back to
            // settings below.
            double default_value = Properties.Settings.Default.default_volume_height;
            height_opts.DefaultValue = default_value;
            PromptDoubleResult height_result = ed.GetDouble(height_opts);
            if(height_result.Status != PromptStatus.OK)
            {
                User_Functions.User_Handler.WriteLine("Invalid Height");
                return;
            }

            double desired_height = height_result.Value;

            // Modify Application Settings
            if(desired_height != default_value)
            {
                Stair_Creator.Properties.Settings.Default.default_volume_height = desired_height;
                Stair_Creator.Properties.Settings.Default.Save();
            }

            // Regenerate the volumes.
            UnitsValue unit = db.Insunits;

            // The finally block commits even after the caught ArgumentNullException. Volumes added
            // before the failure are kept.
            using(Transaction trans = db.TransactionManager.StartTransaction())
            {
                try
                {
                    foreach(ObjectId stair_id in stair_id_list)
                    {
                        var staircase = trans.GetObject(stair_id, OpenMode.ForRead) as BlockReference;
                        if(staircase == null)
                        {
                            continue;
                        }
                        var staircase_matrix = staircase.BlockTransform;
                        var block_name = staircase.Name;
                        Regex regex;

                        // Identify The Angle of the Stair
                        regex = new Regex(@"(?<=_A)[0-9]+(?=_)");
                        // The lookbehind and lookahead pick the digits between _A and the next
                        // underscore, such as 45 from _A45_.
                        if (!regex.IsMatch(block_name))
                        {
                            User_Functions.User_Handler.WriteLine(String.Format("{0} is not a valid staircase, angle not parsed correctly.", block_name));
                            continue;
                        }

                              
                        int sta_angle = Convert.ToInt32(regex.Match(block_name).Value);

                        // Factor from the block definition's unit to millimetres: 1 for millimetre
                        // blocks and 25.4 for inch blocks. The parsed width and height are in the
                        // block unit.
                        double unit_factor = UnitsConverter.GetConversionFactor((trans.GetObject(staircase.BlockTableRecord, OpenMode.ForRead) as BlockTableRecord).Units, UnitsValue.Millimeters);

                        // Identify The Width of the Stair
                        regex = new Regex(@"(?<=W)[0-9]+(?=_)");
                        // Takes the first digit run after a W that is followed by an underscore,
                        // such as 0800 in _W0800_.
                        if (!regex.IsMatch(block_name))
                        {

                            User_Functions.User_Handler.WriteLine(String.Format("{0} is not a valid staircase, width not parsed correctly.", block_name));
                            continue;
                        }
                        // Leading zeros are dropped by the conversion. Multiplying gives the width
                        // in millimetres.
                        double sta_width = Convert.ToInt32(regex.Match(block_name).Value) * unit_factor;

                        // Identify The Height of the Stair
                        regex = new Regex(@"(?<=H)[0-9]+(?=_)");
                        // Takes the first digit run after an H that is followed by an underscore,
                        // such as 01050 in _H01050_.
                        if (!regex.IsMatch(block_name))
                        {
                            User_Functions.User_Handler.WriteLine(String.Format( "{0} is not a valid staircase, height not parsed correctly.", block_name));
                            continue;
                        }

                        // Height of the stair in millimetres, used to size the volume.
                        double sta_height = Convert.ToInt32(regex.Match(block_name).Value) * unit_factor;

                        // Get The volume BtR of the Staircase
                        string volume_block_name = block_name + "_Volume" + string.Format("_H{0}", desired_height);

                        // Opens the working database's block table. The model space reference is
                        // also added there.
                        var bt = trans.GetObject(HostApplicationServices.WorkingDatabase.BlockTableId, OpenMode.ForRead) as BlockTable;

                        BlockTableRecord volume_btr;
                        if (bt.Has(volume_block_name))
                        {
                            volume_btr = trans.GetObject(bt[volume_block_name], OpenMode.ForRead) as BlockTableRecord;                            
                        }
                        else
                        {
                            // Stairs always use the requested height. Ladders replace it as worked
                            // out below.
                            double volume_height = desired_height;
                            // If the ladder has cage
                            if(sta_angle == 90)
                            {
                                // The C field has no trailing underscore, so the match runs to the
                                // last digit after _C.
                                regex = new Regex(@"(?<=_C)[0-9]+");
                                if (!regex.IsMatch(block_name))
                                {
                                    User_Functions.User_Handler.WriteLine(String.Format( "{0} is not a valid staircase", block_name));
                                    continue;
                                }

                                // This local, taken from the block name, shadows the field. The
                                // cage height recorded when the ladder was built is used, not the
                                // current setting.
                                int cage_height = Convert.ToInt32(regex.Match(block_name).Value);
                                // A caged ladder gets a volume as tall as its cage start: at 3000
                                // with C2500, the volume is 2500. Without a cage it reaches height
                                // plus the request: 2000 + 2100 = 4100.
                                if(sta_height > cage_height)
                                {
                                    volume_height = cage_height;
                                }
                                else
                                {
                                    volume_height = sta_height + desired_height;
                                }

                                

                                
                            }
                            // For Ladders
                            if (sta_angle == 90)
                            {
                                var volume_solid = generate_ladder_volume(sta_width, sta_height, volume_height);

                                // Construct The BTR
                                volume_btr = new BlockTableRecord();
                                // Volume blocks are always defined in millimetres, whatever unit
                                // the stair block uses.
                                volume_btr.Units = UnitsValue.Millimeters;
                                volume_btr.Name = volume_block_name;

                                bt.UpgradeOpen();
                                bt.Add(volume_btr);
                                trans.AddNewlyCreatedDBObject(volume_btr, true);

                                volume_btr.AppendEntity(volume_solid);
                                trans.AddNewlyCreatedDBObject(volume_solid, true);
                                
                            }
                            else
                            {
                                // For Stairs
                                var volume_solid = generate_stair_volume(sta_width, sta_height, sta_angle, desired_height);
                                // Construct The BTR
                                volume_btr = new BlockTableRecord();
                                // As with ladders, the stair volume is defined in millimetres.
                                volume_btr.Units = UnitsValue.Millimeters;
                                volume_btr.Name = volume_block_name;

                                bt.UpgradeOpen();
                                bt.Add(volume_btr);
                                trans.AddNewlyCreatedDBObject(volume_btr, true);

                                volume_btr.AppendEntity(volume_solid);
                                trans.AddNewlyCreatedDBObject(volume_solid, true);
                            }
                            

                        }

                        // Add a block reference to the current database

                        var model_space = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                        BlockReference current_br = new BlockReference(new Point3d(), volume_btr.ObjectId);
                        // Scaling by 1/unit_factor brings the millimetre volume into the stair
                        // block's own unit, 1/25.4 for an inch block. The stair's transform is
                        // applied afterwards.
                        current_br.ScaleFactors = new Scale3d(1 / unit_factor);

                        // Applying the reference's block transform places, rotates and scales the
                        // volume exactly as the selected stair.
                        current_br.TransformBy(staircase_matrix);

                        model_space.AppendEntity(current_br);
                        trans.AddNewlyCreatedDBObject(current_br, true);
                    }
                }
                catch (System.ArgumentNullException e)
                {

                    ed.WriteMessage("\nInvalid Selection : " + e.Message);
                }
                finally
                {
                    trans.Commit();
                }
            }

            return;
        }


        
        /// <summary>
        /// A rectangular prism in millimetres: the full ladder width, 800 deep from the outer edge
        /// of the base plates at x = -207.5 towards -X, rising volume_height from z = 0.
        /// </summary>
        public Autodesk.AutoCAD.DatabaseServices.Solid3d generate_ladder_volume(double sta_width, double sta_height, double volume_height)
        {
            double clearance = 800;

            // Points For The Footprint
            var lad_pt_1 = new Point3d(-207.5, -sta_width / 2, 0);
            var lad_pt_2 = lad_pt_1.Add(new Vector3d(0, sta_width, 0));
            var lad_pt_3 = lad_pt_2.Add(new Vector3d(-clearance, 0, 0));
            var lad_pt_4 = lad_pt_3.Add(new Vector3d(0, -sta_width, 0));

            Point3dCollection lad_col_pts = new Point3dCollection();
            lad_col_pts.Add(lad_pt_1);
            lad_col_pts.Add(lad_pt_2);
            lad_col_pts.Add(lad_pt_3);
            lad_col_pts.Add(lad_pt_4);

            Polyline3d lad_poly_line = new Polyline3d(Poly3dType.SimplePoly, lad_col_pts, true);
            var lad_col = new DBObjectCollection();
            lad_col.Add(lad_poly_line);

            var foot_print = Region.CreateFromCurves(lad_col)[0] as Region;

            var volume_solid = new Solid3d();
            volume_solid.Extrude(foot_print, volume_height, 0.0);
            volume_solid.Layer = "0";
            // ByBlock colour lets the volume take its colour from the inserted reference.
            volume_solid.Color = Color.FromColorIndex(ColorMethod.ByBlock, 0);

            return volume_solid;
        }

        /// <summary>
        /// Traces the stair's side profile in the XZ plane at y = -width/2 in millimetres. The
        /// shape is a band volume_height thick above the stringer slope, extending 800 past the top
        /// landing and 800 behind the foot down to the ground. It is then extruded across the
        /// width.
        /// </summary>
        public Autodesk.AutoCAD.DatabaseServices.Solid3d generate_stair_volume(double sta_width, double sta_height, int angle, double volume_height)
        {
            
            double clearance = 800;

            // Horizontal run with a flat 200 first rise, matching construct_sta_lines. At 1050 and
            // 45°, this is 850.
            double sta_run = (sta_height - 200) / Math.Tan(Math.PI * angle / 180);

            // Points For The Footprint
            var stair_pt_1 = new Point3d(- sta_run - 200, -sta_width / 2, 0);
            var stair_pt_2 = stair_pt_1.Add(new Vector3d(0,0,200));
            var stair_pt_3 = stair_pt_2.Add(new Vector3d(sta_run,0,sta_height - 200));
            var stair_pt_4 = stair_pt_3.Add(new Vector3d(200 + clearance, 0, 0));
            var stair_pt_5 = stair_pt_4.Add(new Vector3d(0, 0, volume_height));
            var stair_pt_6 = stair_pt_5.Add(new Vector3d(-200 - clearance, 0, 0));
            var stair_pt_7 = stair_pt_6.Add(new Vector3d(-sta_run, 0, -(sta_height - 200)));
            var stair_pt_8 = stair_pt_7.Add(new Vector3d(-clearance, 0, 0));
            var stair_pt_9 = stair_pt_8.Add(new Vector3d(0, 0, -volume_height - 200));




            Point3dCollection stair_col_pts = new Point3dCollection();
            stair_col_pts.Add(stair_pt_1);
            stair_col_pts.Add(stair_pt_2);
            stair_col_pts.Add(stair_pt_3);
            stair_col_pts.Add(stair_pt_4);
            stair_col_pts.Add(stair_pt_5);
            stair_col_pts.Add(stair_pt_6);
            stair_col_pts.Add(stair_pt_7);
            stair_col_pts.Add(stair_pt_8);
            stair_col_pts.Add(stair_pt_9);

            Polyline3d stair_poly_line = new Polyline3d(Poly3dType.SimplePoly, stair_col_pts, true);
            var stair_col = new DBObjectCollection();
            stair_col.Add(stair_poly_line);

            var foot_print = Region.CreateFromCurves(stair_col)[0] as Region;

            var volume_solid = new Solid3d();
            // Extruded through the stair width from y = -width/2. The negative distance reverses
            // the direction relative to the region's normal.
            volume_solid.Extrude(foot_print, -sta_width, 0.0);
            volume_solid.Layer = "0";
            volume_solid.Color = Color.FromColorIndex(ColorMethod.ByBlock, 0);

            return volume_solid;
        }

        /************************************************************/
        // Add the Staircase Into modelSpace.
        // *************************************************************
        public void GenerateStair(int sta_width, int sta_angle, UnitsValue block_unit)
        {
            // Storing the pervious ucs for restoration
            var previous_ucs = ed.CurrentUserCoordinateSystem;
            // Set the ucs to world coordinate system
            ed.CurrentUserCoordinateSystem = Matrix3d.Identity;

            // Select the position of the staircase
            PromptPointOptions first_point_opt = new PromptPointOptions("\nPlease Select The Lower Point : ");
            // Point picks are required, and empty or typed input is refused.
            first_point_opt.AllowArbitraryInput = false;
            first_point_opt.AllowNone = false;
            PromptPointResult first_point_result = ed.GetPoint(first_point_opt);
            if (first_point_result.Status != PromptStatus.OK)
            {
                ed.WriteMessage("\nInvliad Selection, Program Exited\n");
                // Every early exit restores the user's UCS, because it was switched to world above
                // so picked points come back in world coordinates.
                ed.CurrentUserCoordinateSystem = previous_ucs;
                return;
            }

            // Reuses the same options object with only the message changed.
            first_point_opt.Message = "\nPlease Select The Upper Point : ";

            PromptPointResult second_point_result = ed.GetPoint(first_point_opt);
            if (second_point_result.Status != PromptStatus.OK)
            {
                ed.WriteMessage("\nInvliad Selection, Program Exited\n");
                ed.CurrentUserCoordinateSystem = previous_ucs;
                return;
            }

            var sta_l_pt = first_point_result.Value;
            var sta_u_pt = second_point_result.Value;

            // Only the Z values set the height, and its absolute value makes the pick order
            // irrelevant here. The lower point's X and Y are not used.
            double raw_height = Math.Abs(sta_l_pt.Z - sta_u_pt.Z);


            UnitsValue unit = db.Insunits;

           
            // Converts the drawing-unit height to the block unit. A 1.05 drawing in metres becomes
            // 1050 for a millimetre block.
            double final_scale_factor = UnitsConverter.GetConversionFactor(unit, block_unit);
            double sta_height = raw_height * final_scale_factor;
            var id = construct_sta_bt_record(sta_width, sta_angle, sta_height, block_unit);
            if (id == ObjectId.Null)
            {
                ed.WriteMessage("\nEntity Construction Falied.\n");
                ed.CurrentUserCoordinateSystem = previous_ucs;
                return;
            }

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                var bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                var ms_block = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                var btr = trans.GetObject(id, OpenMode.ForRead) as BlockTableRecord;

                var br = new BlockReference(new Point3d(), btr.ObjectId);

                // UnitFactor scales the block from its own unit to the drawing's unit, so an inch
                // block appears at its true size in a millimetre drawing.
                br.ScaleFactors = new Scale3d(br.UnitFactor);

              

                var layer = Properties.Settings.Default.layer;
                // A blank layer setting leaves the reference on the current layer.
                if (layer.Trim() != "")
                { 
                    var layer_name = Layer_Functions.Layer_Handler.GetLayer(db, layer.Trim());
                    br.Layer = layer_name; 
                }

                // Transform the block with defined position.
                var transport_vect = new Vector3d(0, 0, -1).MultiplyBy(raw_height);
                // The block origin is the top edge of the landing, so it is placed under the upper
                // point's X and Y, raw_height below that point.
                var tran_sta_u_pt = sta_u_pt.Add(transport_vect);
                var pos_transport = Matrix3d.Displacement(tran_sta_u_pt.GetAsVector());
                br.TransformBy(pos_transport);

                // Add The Block Reference to The Entities

                ms_block.AppendEntity(br);
                // The reference must be registered with the transaction before the commit.
                trans.AddNewlyCreatedDBObject(br, true);

                trans.Commit();
            }
            // Restore The Previous Ucs
            ed.CurrentUserCoordinateSystem = previous_ucs;
            return;
        }


    }
}
