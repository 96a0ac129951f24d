/*
 * Backs the settings dialog. The constructor fills fixed tables that map labels to millimetres,
 * exposes the labels as combo box items and loads the last choices from user settings. Save writes
 * the chosen labels back, together with the millimetre values looked up in the tables.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Layer_Functions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UI_Functions;

namespace Stair_Creator
{
    internal class settings_vm : base_vm
    {
        public ObservableCollection<string> ui_height_lst { get; set; }

        public ObservableCollection<string> ui_rail_height_lst { get; set; }

        /// <summary>
        /// Each table maps a display label to its height in millimetres. The labels serve both as
        /// combo box items and as the lookup keys that Save uses.
        /// </summary>
        Dictionary<string, int> _height_list_mm = new Dictionary<string, int>();
        Dictionary<string, int> _rail_height_list_mm = new Dictionary<string, int>();


        string _fixed_layer;
        string _selected_cage_height;
        string _selected_rail_height;

        public string Fixed_Layer
        {
            get { return _fixed_layer; }
            set
            {
                _fixed_layer = value;
                OnPropertyChanged(nameof(Fixed_Layer));


            }

        }


        public string Selected_Cage_Height
        {
            get { return _selected_cage_height; }
            set
            {
                _selected_cage_height = value;
                OnPropertyChanged(nameof(Selected_Cage_Height));


            }
        }

        public string Selected_Rail_Height
        {
            get { return _selected_rail_height; }
            set
            {
                _selected_rail_height = value;
                OnPropertyChanged(nameof(Selected_Rail_Height));


            }
        }

        public settings_vm()
        {

            _height_list_mm.Add("2100 mm", 2100);
            _height_list_mm.Add("2200 mm", 2200);
            _height_list_mm.Add("2300 mm", 2300);
            _height_list_mm.Add("2400 mm", 2400);
            _height_list_mm.Add("2500 mm", 2500);

            ui_height_lst = new ObservableCollection<string>(_height_list_mm.Keys.ToList());


            Fixed_Layer = Properties.Settings.Default.layer;
            // The combo box shows the stored label as selected only if it exactly equals one of
            // the list strings.
            Selected_Cage_Height = Properties.Settings.Default.selected_cage_height;


            _rail_height_list_mm.Add("0900 mm", 900);
            _rail_height_list_mm.Add("1000 mm", 1000);
            _rail_height_list_mm.Add("1100 mm", 1100);

            ui_rail_height_lst = new ObservableCollection<string>(_rail_height_list_mm.Keys.ToList());


            Selected_Rail_Height = Properties.Settings.Default.selected_rail_height;


        }
        public void Save()
        {
            Properties.Settings.Default.layer = Fixed_Layer;
           
            Properties.Settings.Default.selected_cage_height = Selected_Cage_Height;
            // Saves both the label and its number. For example, "2300 mm" stores 2300, while a
            // label missing from the table stores 2500.
            Properties.Settings.Default.cage_height = _height_list_mm.ContainsKey(_selected_cage_height) ? _height_list_mm[_selected_cage_height] : 2500;


            Properties.Settings.Default.selected_rail_height = Selected_Rail_Height;
            // Does the same lookup in the rail table: "0900 mm" stores 900, and a label that is
            // not in the table stores 1000.
            Properties.Settings.Default.rail_height = _rail_height_list_mm.ContainsKey(_selected_rail_height) ? _rail_height_list_mm[_selected_rail_height] : 1000;



            // Without this call, the assigned values last only for the current session and are not
            // written to the user settings file.
            Properties.Settings.Default.Save();
        }


    }
}
