/*
 * Hosts the settings dialog. Each window owns one settings_vm as its data context, and the Save
 * button stores the view model's values before closing the window.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using Autodesk.AutoCAD.Runtime;
using System.Windows;
using Autodesk.AutoCAD.Colors;


namespace Stair_Creator
{
    /// <summary>
    /// Interaction logic for settings_view.xaml
    /// </summary>
    public partial class settings_view : Window, IDisposable
    {

        settings_vm vm = new settings_vm();


        public settings_view()
        {
            InitializeComponent();
            // The XAML bindings resolve against this view model once it is assigned here.
            this.DataContext = vm;

        }


        public void Dispose()
        {
            this.Close();
        }

        private void Save(object sender, RoutedEventArgs e)
        {
            vm.Save();
            this.Close();
        }





    }




}
