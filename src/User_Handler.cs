/*
 * Writes messages for the user to the command line of the active document.
 */
using Autodesk.AutoCAD.ApplicationServices;

namespace User_Functions
{
    public static class User_Handler
    {
        public static void WriteLine(string message)
        {
            Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\n" + message);
        }
    }
}
