using NetStat.Helpers;
using NetStat.Models;
using NetStat.ViewModels;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Media;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace NetStat
{
    public partial class PopupContainer : Window
    {
        private PingTest _test;
        private string _url;
        private string _ip;
        private string[] freeRunSamples = new string[] {
            "http://www.vendor.example/",
            "https://www.slashgear.com/wp-content/uploads/2017/03/timeline_wm.jpg"
        };

        public PopupContainer(PingTest test)
        {
            InitializeComponent();
            ApplicationViewModel.PopupManager.Add(this);

            this._test = test;
            this._url = "http://" + test.IPAddress;
            this._ip = test.IPAddress;

            browser.Source = new Uri(_url);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // A blank port, or one that is not a number from 0 to 65535, leaves the current page
            // and URL unchanged.
            if (!String.IsNullOrEmpty(portBox.Text) && !String.IsNullOrWhiteSpace(portBox.Text) && ushort.TryParse(portBox.Text, out ushort port))
            {
                _url = "http://" + _test.IPAddress + ":" + port;
                browser.Navigate(_url);
            }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Opens the port-qualified URL if a valid port was applied, otherwise the initial
            // address.
            Process.Start(_url);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            ApplicationViewModel.OpenCameras.Remove(_ip);
            browser.Dispose();
            HiddenClosing.Command.Execute(e);
        }
    }
}
