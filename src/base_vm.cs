/*
 * The base of the plug-in's view models: raises PropertyChanged for the bound windows, and hands a
 * web page or a new mail message to the system, which opens it in the user's browser or mail
 * program.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;

namespace UI_Functions
{
    public class base_vm : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public void Show_Webpage(string url)
        {
            Process.Start(url);
        }

        /// <summary>
        /// Opens a new message to the address with the subject, as a mailto: link.
        /// </summary>
        public void Send_Email(string address, string subject)
        {
            Process.Start(string.Format("mailto:{0}?subject={1}", address, Uri.EscapeDataString(subject)));
        }
    }
}
