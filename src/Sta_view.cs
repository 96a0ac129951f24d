/*
 * Shows a WPF window for stair generation whose bound view model keeps the unit, width and angle
 * choices and writes each one to user settings and saves as soon as it is set. The generate
 * buttons hide the window and then call the view model, which turns the chosen labels into
 * integers and hands them to a new sta_model. The constructor's order matters: it resolves the
 * unit, fills the width list, restores width and angle with a fallback to the first entry, and
 * only then sets Selected_Unit. The menu items delegate to the base view model, and Preferences
 * opens settings_view as a modal window.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Stair_Creator
{
    /// <summary>
    /// Interaction logic for sta_view.xaml
    /// </summary>
    public partial class sta_view : Window, IDisposable
    {
        /// <summary>
        /// Created with the window; the same instance is the binding DataContext and is what
        /// GetData returns.
        /// </summary>
        sta_view_model vm = new sta_view_model();
        public sta_view()
        {
            InitializeComponent();
            DataContext = vm;
        }
        public sta_view_model GetData() { return vm; }
        public string ButtonName { get; private set; }

        private void Gen_Button_Click(object sender, RoutedEventArgs e)
        {
            // Hiding rather than closing keeps the window and view model alive, so the same
            // selections are there when the window is shown again.
            Hide();
            vm.GenerateStair();
        }
        private void Gen_Volume_Click(object sender, RoutedEventArgs e)
        {
            Hide();
            vm.GenerateVolume();
        }
        private void Tutorial_Click(object sender, RoutedEventArgs e)
        {
            vm.Show_Webpage("https://videos.example/stair-tutorial");
        }

        private void Email_Click(object sender, RoutedEventArgs e)
        {
            vm.Send_Email("feedback@mail.example", "stair creator feedback");
        }
        private void Units_Click(object sender, RoutedEventArgs e)
        {


        }

        /// <summary>
        /// Closing the window here means a using block around sta_view closes it when the block
        /// ends.
        /// </summary>
        public void Dispose()
        {
            this.Close();
        }

        private void Preference_Click(object sender, RoutedEventArgs e)
        {
            using (var view = new settings_view())
            {
                // Places the preferences window just to the right of this one, aligned with its
                // top edge.
                view.Left = this.Left + this.Width;
                view.Top = this.Top;

                // AutoCAD's ShowModalWindow is given this WPF window's native handle as owner and
                // blocks until preferences closes.
                var obj = new System.Windows.Interop.WindowInteropHelper(this);
                var hWnd = obj.Handle;
                Application.ShowModalWindow(hWnd, view, false);
            }
        }
    }


    public class sta_view_model : UI_Functions.base_vm
    {
        Dictionary<string, int> _width_list_mm = new Dictionary<string, int>();
        Dictionary<string, int> _width_list_inch = new Dictionary<string, int>();
        Dictionary<string, int> _angle_list = new Dictionary<string, int>();
        public ObservableCollection<string> cbo_width_lst { get; set; }
        public List<string> cbo_angle_lst { get; set; }
        public List<string> cbo_units_lst { get; set; }

        private string _selected_stair_angle;
        private string _selected_stair_width;
        private string _selected_unit;

        public string Selected_Unit
        {
            get { return _selected_unit; }
            set {
                _selected_unit = value;
                Properties.Settings.Default.units = _selected_unit;
                Properties.Settings.Default.Save();
                refresh_width_list(_selected_unit);
                OnPropertyChanged("Selected_Unit"); 
            }
        }

        /// <summary>
        /// Rebuilds the ObservableCollection in place so the bound combo box sees the Clear and Add
        /// calls. Any unit other than "inch" gets the mm list.
        /// </summary>
        private void refresh_width_list(string unit)
        {
            
            if (unit == "inch")
            {
                cbo_width_lst.Clear();
                foreach (string elem in _width_list_inch.Keys) { cbo_width_lst.Add(elem); }
            }
            else
            {
                cbo_width_lst.Clear();
                foreach (string elem in _width_list_mm.Keys) { cbo_width_lst.Add(elem); }

            }
            var width = Properties.Settings.Default.selected_width;
            // A stored width that fits the new unit is kept; for example, switching from "800 mm"
            // to inch selects and saves "20 inches".
            if (!cbo_width_lst.Contains(width))
            {
                // Index 0 always exists because both width dictionaries hold five entries.
                Selected_Stair_Width = cbo_width_lst[0];
            }
            
            OnPropertyChanged("cbo_width_lst");
            
        }

        public string Selected_Stair_Angle
        {
            get { return _selected_stair_angle; }
            set { 
                _selected_stair_angle = value;
                Properties.Settings.Default.selectedf_angle = _selected_stair_angle;
                Properties.Settings.Default.Save();
                OnPropertyChanged("Selected_Stair_Angle"); }
        }

        public string Selected_Stair_Width
        {
            get { return _selected_stair_width; }
            set { 
                _selected_stair_width = value;
                Properties.Settings.Default.selected_width = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("Selected_Stair_Width"); }
        }

        public sta_view_model()
        {
            _width_list_mm.Add("600 mm", 600);
            _width_list_mm.Add("700 mm", 700);
            _width_list_mm.Add("800 mm", 800);
            _width_list_mm.Add("900 mm", 900);
            _width_list_mm.Add("1000 mm", 1000);

            _width_list_inch.Add("20 inches", 20);
            _width_list_inch.Add("24 inches", 24);
            _width_list_inch.Add("28 inches", 28);
            _width_list_inch.Add("32 inches", 32);
            _width_list_inch.Add("36 inches", 36);

            _angle_list.Add("38", 38);
            _angle_list.Add("45", 45);
            _angle_list.Add("60", 60);
            _angle_list.Add("65", 65);
            _angle_list.Add("70", 70);
            _angle_list.Add("90", 90);

            cbo_units_lst = new List<string>();
            cbo_units_lst.Add("inch");
            cbo_units_lst.Add("mm");
            

            cbo_angle_lst = _angle_list.Keys.ToList();
            cbo_width_lst = new ObservableCollection<string>();


            // The default value "not set" is not a listed unit, so on first use the unit comes
            // from the drawing's MEASUREMENT variable, where 0 gives inch and any other value
            // gives mm.
            var unit = Properties.Settings.Default.units;
            
            if (!cbo_units_lst.Contains(unit))
            {
                var m = Convert.ToInt32(Application.GetSystemVariable("MEASUREMENT"));
                if (m == 0)
                {
                    unit = "inch";
                    refresh_width_list(unit);                    
                }
                else
                {
                    unit = "mm";
                    refresh_width_list(unit);                   
                }
            }
            else
            {
                refresh_width_list(unit);
            }

            // Reads the saved width again because refresh_width_list may already have replaced it;
            // the setter then saves it back.
            Selected_Stair_Width = Properties.Settings.Default.selected_width;

            if (!cbo_width_lst.Contains(Selected_Stair_Width)) Selected_Stair_Width = cbo_width_lst[0];

            Selected_Stair_Angle = Properties.Settings.Default.selectedf_angle;
            if (!cbo_angle_lst.Contains(Selected_Stair_Angle)) Selected_Stair_Angle = cbo_angle_lst[0];

            // Set last because its setter saves the unit and runs refresh_width_list a second
            // time, which must happen after the width is already valid.
            Selected_Unit = unit;
            
        }

        /// <summary>
        /// Uses a new sta_model and passes none of the current selections.
        /// </summary>
        public void GenerateVolume()
        {
            sta_model sta = new sta_model();
            sta.CreateStairVolume();

        }
        /// <summary>
        /// Looks the width label up in the inch table first and then in the mm table, since the
        /// labels never overlap; a label found in neither makes the mm lookup throw
        /// KeyNotFoundException. For example, "24 inches" with angle "45" and unit "inch" calls
        /// GenerateStair(24, 45, UnitsValue.Inches).
        /// </summary>
        public void GenerateStair()
        {
            int stair_width;
            if (_width_list_inch.ContainsKey(Selected_Stair_Width)) 
            {
                stair_width = _width_list_inch[Selected_Stair_Width]; 
            }
            else
            {
                stair_width = _width_list_mm[Selected_Stair_Width];
            }

            int angle = _angle_list[Selected_Stair_Angle];

            sta_model sta = new sta_model();
            if (Selected_Unit == "inch") { sta.GenerateStair(stair_width, angle, UnitsValue.Inches); }
            else{ sta.GenerateStair(stair_width, angle, UnitsValue.Millimeters); }
            
            
        }
    }
}
