/*
 * Registers the STATEST command, which shows a sta_view window modally over the AutoCAD main
 * window and disposes of it after the window closes.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Stair_Creator
{
    public class Commands
    {
        [CommandMethod("STATEST")]
        public void cmd_sta()
        {
            // The using block calls Dispose once ShowModalWindow returns.
            using (Stair_Creator.sta_view stair_View = new Stair_Creator.sta_view())
                Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.MainWindow.Handle, stair_View, false);
        }
    }

}
