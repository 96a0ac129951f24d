// Stand-in for the CAD host's .NET API (Autodesk.AutoCAD.ApplicationServices and .Core): only the members the
// plug-in calls. The host has one active document, whose drawing is held in memory.
using System;
using System.Windows;
using System.Windows.Interop;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public class Document
    {
        internal Document() { Editor = new Editor(Database); }
        public Database Database { get; } = new Database();
        public Editor Editor { get; }
    }

    public class DocumentCollection
    {
        public Document MdiActiveDocument { get; set; } = new Document();

        /// <summary>Opens a new, empty drawing; the template is not read.</summary>
        public Document Add(string templateFileName) => new Document();
    }

    public static class Application
    {
        public static DocumentCollection DocumentManager => Core.Application.DocumentManager;
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public class MainWindow
    {
        public IntPtr Handle => IntPtr.Zero;
    }

    public static class Application
    {
        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();
        public static MainWindow MainWindow { get; } = new MainWindow();

        public static object GetSystemVariable(string name) => DocumentManager.MdiActiveDocument.Database.SystemVariables[name.ToUpperInvariant()];
        public static void SetSystemVariable(string name, object value) => DocumentManager.MdiActiveDocument.Database.SystemVariables[name.ToUpperInvariant()] = value;

        public static bool? ShowModalWindow(IntPtr owner, Window formToShow, bool persistSizeAndPosition)
        {
            new WindowInteropHelper(formToShow).Owner = owner;
            return formToShow.ShowDialog();
        }
    }
}
