using Microsoft.Win32;
using NetStat.Models;
using NetStat.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Xml.Serialization;

namespace NetStat.Helpers
{
    /// <summary>
    /// Moves the device library in and out of XML files: a list of LibraryDevice, as XmlSerializer
    /// writes it.
    /// </summary>
    class ImportDeviceLibrary
    {
        private const string FileFilter = "Device library (*.xml)|*.xml";

        private readonly XmlSerializer _serializer = new XmlSerializer(typeof(List<LibraryDevice>));

        public void ExportLibrary()
        {
            SaveFileDialog dialog = new SaveFileDialog { Filter = FileFilter, FileName = "DeviceLibrary.xml" };
            if (dialog.ShowDialog() == true)
                WriteLibrary(dialog.FileName);
        }

        /// <summary>
        /// Overwrites the one backup file in the NeTester folder, without asking.
        /// </summary>
        public void CreateBackup()
        {
            WriteLibrary(FilePathBuilder.BuildAppPath() + "DeviceLibraryBackup.xml");
        }

        /// <summary>
        /// Adds every device of the chosen file to the Devices table, each under the report it was
        /// exported with.
        /// </summary>
        public void LoadDevices()
        {
            OpenFileDialog dialog = new OpenFileDialog { Filter = FileFilter };
            if (dialog.ShowDialog() != true)
                return;

            List<LibraryDevice> devices;
            try
            {
                using (FileStream stream = File.OpenRead(dialog.FileName))
                {
                    devices = (List<LibraryDevice>)_serializer.Deserialize(stream);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Error reading device library!", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            using (DatabaseUtils dbUtils = new DatabaseUtils())
            {
                foreach (LibraryDevice device in devices)
                    dbUtils.SaveLibraryDevice(DeviceLibraryViewModel.InsertDeviceSql, device);
            }

            MessageBox.Show(devices.Count + " devices have been imported.", "Library Import Successful", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void WriteLibrary(string fileName)
        {
            using (DatabaseUtils dbUtils = new DatabaseUtils())
            using (FileStream stream = File.Create(fileName))
            {
                _serializer.Serialize(stream, dbUtils.GetLibraryDevicesAsList());
            }
        }
    }
}
