/*
 * Backs a page that shows one report's device library as an editable grid and writes the user's
 * changes back to the database. LoadViewModel must run before anything else. It takes the report
 * number from the page arguments, builds the DataTable, fills the device-type list, and copies in
 * the report's stored devices with their passwords decrypted. The user then adds rows through the
 * name and four address boxes, removes rows (their names are queued for deletion), and edits cells
 * in place. SaveLibrary validates the whole grid, matches it by device name against what is stored
 * for the report, and then deletes, updates or inserts rows to fit. The navigation commands pass
 * the report number on to the next page.
 */
using NetStat.Helpers;
using NetStat.Models;
using NetStat.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Input;

namespace NetStat.ViewModels
{
    /// <summary>
    /// View model for the device library page. ActiveReport, SetField, OnPropertyChanged,
    /// OnChangePage and BaseDispose are not declared in this class, so they come from
    /// BaseViewModel.
    /// </summary>
    internal class DeviceLibraryViewModel : BaseViewModel
    {
        private ICommand backButton;

        private ICommand manualAddPress;

        private ICommand saveButtonPress;
        private bool canSaveButton;

        private ICommand manageLibraryPress;
        private bool canManageLibrary;

        private ICommand configureDevicesPress;
        private bool canConfigureDevices;

        private DataTable deviceTable;
        private ObservableCollection<string> deviceTypes;

        private ICommand selectedDeviceChanged;
        private object selectedRow;

        private string newDeviceName;
        private string newDeviceIP0;
        private string newDeviceIP1;
        private string newDeviceIP2;
        private string newDeviceIP3;

        private bool isIPError;

        private ICommand deviceIPFocus;

        private ICommand deviceHostNameFocus;

        private ICommand removeRowButton;
        private bool canRemoveRowButton;
       
        private bool canChangeDeviceTable;
        
        /// <summary>
        /// Guards Dispose(bool) so that its body runs only once; any later call does nothing.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Names of rows removed with the remove button since the last save. SaveLibrary deletes
        /// these from Devices and PingTests and then clears the list. LoadViewModel creates a new
        /// list on each load.
        /// </summary>
        private List<string> _devicesToRemove;

        /// <summary>
        /// Adds one device; the parameters are bound by name from a LibraryDevice. The library
        /// import uses it too.
        /// </summary>
        public const string InsertDeviceSql = "INSERT INTO Devices (" +
            "DeviceName, " +
            "IPAddress, " +
            "Username, " +
            "Password, " +
            "DeviceType, " +
            "Manufacturer, " +
            "ModelName, " +
            "SerialNumber, " +
            "NumberOfPorts, " +
            "ParentIP, " +
            "ParentPort, " +
            "ReportNumber, " +
            "Voltage, " +
            "Power, " +
            "PortA" +
            ") VALUES(" +
            "@DeviceName, " +
            "@IPAddress, " +
            "@Username, " +
            "@Password, " +
            "@DeviceType, " +
            "@Manufacturer, " +
            "@ModelName, " +
            "@SerialNumber, " +
            "@NumberOfPorts, " +
            "@ParentIp, " +
            "@ParentPort, " +
            "@ReportNumber," +
            "@Voltage, " +
            "@Power, " +
            "@PortA)";

        /// <summary>
        /// Wires up the commands. Remove, save and configure are gated on their Can flags, which
        /// are all set to true here. Back, manual add, import and export can always execute.
        /// </summary>
        public DeviceLibraryViewModel()
        {
            BackButton = new RelayCommand(ChangePageBack, param => { return true; });
            ManualAddPress = new RelayCommand(AddManualDevice, param => { return true; });
            CanRemoveRowButton = true;
            RemoveRowButton = new RelayCommand(RemoveRowButtonPressed, param => { return CanRemoveRowButton; });
            CanSaveButton = true;
            SaveButtonPress = new RelayCommand(SaveLibrary, param => { return CanSaveButton; });
            CanConfigureDevices = true;
            ConfigureDevicesPress = new RelayCommand(ChangePageToConfigureDevices, param => { return CanConfigureDevices; });
            CanChangeDeviceTable = true;

            // Import and export are handed to ImportDeviceLibrary. The handlers do not rebuild
            // DeviceTable afterward.
            ImportButton = new RelayCommand(ImportLibrary, param => { return true; });
            ExportButton = new RelayCommand(ExportLibrary, param => { return true; });
        }

        private void ImportLibrary(object obj)
        {
            ImportDeviceLibrary importDeviceLibrary = new ImportDeviceLibrary();
            importDeviceLibrary.LoadDevices();
        }

        private void ExportLibrary(object obj)
        {
            ImportDeviceLibrary importDeviceLibrary = new ImportDeviceLibrary();
            importDeviceLibrary.ExportLibrary();
        }

        /// <summary>
        /// Runs on each navigation to this page and rebuilds all state from the database. Grid
        /// edits left unsaved from an earlier visit are therefore replaced.
        /// </summary>
        public override void LoadViewModel(ChangePageEventArgs args)
        {
            base.LoadViewModel(args);

            // The first string property of the page arguments is the report number. Every query
            // and statement in this class is filtered by it.
            ActiveReport = args.StringProperties[0];

            DeviceTable = new DataTable();
            DeviceTable.Columns.Add("DeviceName");
            DeviceTable.Columns.Add("IPAddress");
            DeviceTable.Columns.Add("Username");
            // PortA is the only typed column (UInt64). The other columns get the default
            // DataColumn type, string, which is why SaveLibrary reads them through Field<string>.
            DeviceTable.Columns.Add("PortA", typeof(UInt64));
            DeviceTable.Columns.Add("Password");
            DeviceTable.Columns.Add("DeviceType");
            DeviceTable.Columns.Add("Manufacturer");
            DeviceTable.Columns.Add("ModelName");
            DeviceTable.Columns.Add("SerialNumber");
            DeviceTable.Columns.Add("Power");
            DeviceTable.Columns.Add("Voltage");

            // The collection is assigned before it is filled. That way the setter's
            // CollectionChanged hook is already in place and raises DeviceTypes notifications as
            // PopulateDeviceTypes adds items.
            DeviceTypes = new ObservableCollection<string>();
            PopulateDeviceTypes();

            // A fresh queue for each load, so deletions queued on an earlier visit but never saved
            // are dropped.
            _devicesToRemove = new List<string>();

            using (DatabaseUtils databaseUtils = new DatabaseUtils())
            {
                databaseUtils.StartDbConnection();

                // Loads only the active report's devices, using the same ReportNumber filter that
                // SaveLibrary applies when it compares and writes rows.
                string sqlToExecute = "SELECT * FROM Devices WHERE ReportNumber=@report";

                databaseUtils.SetDbCommand(sqlToExecute);
                databaseUtils.CmdToExecute.Parameters.AddWithValue("@report", ActiveReport);

                using (var dt = databaseUtils.GetDataTable())
                {
                    // Each result row is copied column by column into the grid's own table, so the
                    // grid holds exactly the eleven columns defined above, whatever else the
                    // Devices table stores.
                    foreach (DataRow reader in dt.Rows)
                    {
                        DataRow row = DeviceTable.NewRow();

                        row["DeviceName"] = reader["DeviceName"];
                        row["IPAddress"] = reader["IPAddress"];
                        row["PortA"] = reader["PortA"];
                        row["Username"] = reader["Username"];
                        
                        // Passwords are stored encrypted with the Windows account. If decryption
                        // throws for any reason, the stored text is shown unchanged, which lets
                        // passwords kept in plain text still load.
                        try
                        {
                            row["Password"] = CryptoUtils.DecryptWithWindowsAcc(reader.Field<string>("Password"));
                        }
                        catch
                        {
                            row["Password"] = reader.Field<string>("Password");
                        }

                        row["DeviceType"] = reader["DeviceType"];
                        row["Manufacturer"] = reader["Manufacturer"];
                        row["ModelName"] = reader["ModelName"];
                        row["SerialNumber"] = reader["SerialNumber"];
                        row["Power"] = reader["Power"];
                        row["Voltage"] = reader["Voltage"];

                        DeviceTable.Rows.Add(row);
                    }
                }

                databaseUtils.CloseDbConnection();
            }

            // Empties the add-device inputs so that every visit starts with blank boxes.
            NewDeviceName = "";
            NewDeviceIP0 = "";
            NewDeviceIP1 = "";
            NewDeviceIP2 = "";
            NewDeviceIP3 = "";
        }

        /// <summary>
        /// The disposing flag is not read, so the same steps run whether the call comes from
        /// Dispose() or from the finalizer. The disposed flag makes every later call do nothing.
        /// </summary>
        public void Dispose(bool disposing)
        {
            if (!disposed)
            {
                BaseDispose();
                
                BackButton = null;
                ManualAddPress = null;
                RemoveRowButton = null;
                SaveButtonPress = null;
                DeviceTypes = null;
                DeviceTable.Dispose();

                disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // After an explicit dispose, the finalizer no longer needs to run.
            GC.SuppressFinalize(this);
        }

        ~DeviceLibraryViewModel()
        {
            Dispose(false);
        }

        /// <summary>
        /// Returns to IntroPage and hands back the report number so that page stays on the same
        /// report.
        /// </summary>
        public void ChangePageBack(object parameter)
        {
            ChangePageEventArgs args = new ChangePageEventArgs();
            args.NextPage = typeof(IntroPage);
            args.StringProperties = new string[] { ActiveReport };

            OnChangePage(args);
        }

        /// <summary>
        /// Opens the device-type management page for the same report. When this page is loaded
        /// again, LoadViewModel calls PopulateDeviceTypes, which reads the DeviceTypes table
        /// afresh.
        /// </summary>
        public void ChangePageToConfigureDevices(object param)
        {
            ChangePageEventArgs args = new ChangePageEventArgs();
            args.NextPage = typeof(ManageDeviceTypesView);
            args.StringProperties = new string[] { ActiveReport };

            OnChangePage(args);
        }

        /// <summary>
        /// Appends the DeviceType value of every row in the DeviceTypes table to DeviceTypes, which
        /// must already exist. On any failure the user sees an error, and the list keeps whatever
        /// was added before the failure.
        /// </summary>
        public void PopulateDeviceTypes()
        {
            try
            {
                using (DatabaseUtils databaseUtils = new DatabaseUtils())
                {
                    databaseUtils.StartDbConnection();

                    string sqlToExecute = "SELECT * FROM DeviceTypes";

                    databaseUtils.SetDbCommand(sqlToExecute);

                    using (var dt = databaseUtils.GetDataTable())
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            DeviceTypes.Add(dt.Rows[i]["DeviceType"].ToString());
                        }
                    }

                    databaseUtils.CloseDbConnection();
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Could not load device types.", "Database Error!", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Adds one grid row from the input boxes after three checks: no octet box is empty, the
        /// dotted text parses as an address, and no grid row already holds that exact address
        /// string.
        /// </summary>
        public void AddManualDevice(object param)
        {
            //First check that none of the four address parts are empty
            if (string.IsNullOrEmpty(NewDeviceIP0) || string.IsNullOrEmpty(NewDeviceIP1) || string.IsNullOrEmpty(NewDeviceIP2) || string.IsNullOrEmpty(NewDeviceIP3))
            {
                MessageBox.Show("Device must have a valid IP address.", "IP Address Error!", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            //Create a new data row to feed into the datagrid
            var row = DeviceTable.NewRow();
            //Parse the IP address
            string newIP = NewDeviceIP0 + "." + NewDeviceIP1 + "." + NewDeviceIP2 + "." + NewDeviceIP3;
            //Make sure it is valid
            IPAddress ip;
            if (!IPAddress.TryParse(newIP, out ip))
            {
                MessageBox.Show("New IP address does not appear to be valid. Please ensure you entered a correct address.", "IP Address Error!", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            //Make sure there are no other repeated IP addresses in the library
            if (DeviceTable.AsEnumerable().Any(dr => dr.Field<string>("IPAddress") == newIP))
            {
                MessageBox.Show("The IP address entered already exists in the library. Please ensure each device has a unique IP address within your network.", "Repeated IP Address!", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            //Add properties to the new datarow
            row["IPAddress"] = newIP;
            // The new row starts with an empty device type and port 80. SaveLibrary refuses to
            // save while any DeviceType is empty, so the user must pick a type in the grid before
            // saving.
            row["DeviceName"] = NewDeviceName;
            row["DeviceType"] = "";
            row["PortA"] = 80;
            //Add new data row to the device list
            DeviceTable.Rows.Add(row);

            // Only the name box is cleared. The four address boxes keep their values for the next
            // entry.
            NewDeviceName = "";
        }

        /// <summary>
        /// Queues the selected row's name for deletion and removes the row from the grid. Nothing
        /// is written to the database until SaveLibrary runs.
        /// </summary>
        public void RemoveRowButtonPressed(object param)
        {
            try
            {
                // If nothing is selected, or the selection is not a DataRowView, the as cast
                // yields null and reading Row throws. The catch then shows that exception's stack
                // trace in a message box.
                DataRow row = (SelectedRow as DataRowView).Row;

                if (row != null)
                {
                    _devicesToRemove.Add(row.Field<string>("DeviceName"));
                    DeviceTable.Rows.Remove(row);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.StackTrace, "Error removing device!", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Checks the whole grid in a fixed order: address empty or unparseable, device type empty,
        /// name empty, duplicate names, duplicate addresses. It stops at the first rule that fails,
        /// shows a message and saves nothing. Only then does it bring the stored devices for the
        /// report into line with the grid.
        /// </summary>
        public void SaveLibrary(object param)
        {
            // A snapshot list of the rows, used only by the two address checks that follow.
            var rows = DeviceTable.AsEnumerable().ToList();
            //Make sure all devices have an IP address
            if (rows.Any(dr => string.IsNullOrEmpty(dr.Field<string>("IPAddress")))
                || rows.Any(dr => {
                    IPAddress ip;
                    return !IPAddress.TryParse(dr.Field<string>("IPAddress"), out ip);
                }))
            {
                MessageBox.Show("There seems to be devices with invalid IP addresses. Please make sure every device has a valid IP address so NetStat can identify them within the network.", "IP Address Error!", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            //Make sure all devices have a device type
            if (DeviceTable.AsEnumerable().Any(dr => string.IsNullOrEmpty(dr.Field<string>("DeviceType"))))
            {
                MessageBox.Show("There seem to be devices with no associated device type. Please ensure every device has a device type selected. " +
                    "\nIf you wish to assign a generic type to a device, please use the Library Configuration page to create the desired device classification", "Device Type Error!", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            //Make sure all devices have a name
            if (DeviceTable.AsEnumerable().Any(dr => string.IsNullOrEmpty(dr.Field<string>("DeviceName"))))
            {
                MessageBox.Show("There seem to be devices with no device name. Please ensure every device has a unique device name.", "Empty Device Name!", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            //Make sure there are no repeated device names
            if (DeviceTable.AsEnumerable().GroupBy(dr => dr.Field<string>("DeviceName")).Where(g => g.Count() > 1).Select(y => y.Key).ToList().Count > 0)
            {
                MessageBox.Show("There seem to be repeated device names. Please ensure each device has a unique name, so NetStat can correctly identify devices.", "Device Name Error!", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            //Make sure there are no repeated device IP addresses
            if (DeviceTable.AsEnumerable().Where(dr => !string.IsNullOrEmpty(dr.Field<string>("IPAddress"))).ToList().GroupBy(dr => dr.Field<string>("IPAddress")).Where(g => g.Count() > 1).Select(y => y.Key).ToList().Count > 0)
            {
                MessageBox.Show("There seem to be repeated IP addresses. Please ensure each device has a unique address within the network.", "Repeated IP Address!", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            //Determine if rows are new
            using (DatabaseUtils databaseUtils = new DatabaseUtils())
            {
                // The single connection opened here serves the name lookup, the deletes and the
                // updates.
                databaseUtils.StartDbConnection();

                // This local list holds stored names that are missing from the grid. The field
                // _devicesToRemove holds names removed with the button. Both lead to deletes, but
                // they are handled separately below.
                var devicesToRemove = new List<string>();
                var rowsToUpdate = new List<DataRow>();
                var rowsToAdd = new List<DataRow>();

                string sqlToExecute = "SELECT DeviceName FROM Devices WHERE ReportNumber=@report";

                databaseUtils.SetDbCommand(sqlToExecute);
                databaseUtils.CmdToExecute.Parameters.AddWithValue("@report", ActiveReport);

                using (var dt = databaseUtils.GetDataTable())
                {
                    // Rows are grouped by device name. Example: stored A, B, C and grid A, C, D
                    // give devicesToRemove B, rowsToUpdate A and C, and rowsToAdd D.
                    devicesToRemove = dt.AsEnumerable().Where(dr =>
                        !DeviceTable.AsEnumerable()
                            .Any(drp => drp.Field<string>("DeviceName") == dr.Field<string>("DeviceName")))
                        .Select(dr => dr.Field<string>("DeviceName")).ToList();
                    // Because the name is the matching key, renaming a device in the grid turns
                    // its old name into a delete and its new name into an insert rather than an
                    // update.
                    rowsToUpdate = DeviceTable.AsEnumerable().Where(dr => dt.AsEnumerable()
                        .Any(drp => drp.Field<string>("DeviceName") == dr.Field<string>("DeviceName"))).ToList();
                    rowsToAdd = DeviceTable.AsEnumerable().Where(dr => !dt.AsEnumerable()
                        .Any(drp => drp.Field<string>("DeviceName") == dr.Field<string>("DeviceName"))).ToList();

                    // Queued names are deleted from both Devices and PingTests for this report. A
                    // name with no stored row deletes nothing.
                    foreach (string devName in _devicesToRemove)
                    {
                        sqlToExecute = "DELETE FROM Devices WHERE DeviceName = @dev AND ReportNumber=@report";

                        databaseUtils.SetDbCommand(sqlToExecute);

                        databaseUtils.CmdToExecute.Parameters.AddWithValue("@dev", devName);
                        databaseUtils.CmdToExecute.Parameters.AddWithValue("@report", ActiveReport);

                        databaseUtils.ExecuteCommand();

                        sqlToExecute = "DELETE FROM PingTests WHERE Device=@dev and ReportNumber=@report";

                        databaseUtils.SetDbCommand(sqlToExecute);

                        databaseUtils.CmdToExecute.Parameters.AddWithValue("@dev", devName);
                        databaseUtils.CmdToExecute.Parameters.AddWithValue("@report", ActiveReport);

                        databaseUtils.ExecuteCommand();
                    }
                    // A queued name that is in the grid again was just deleted, so it is inserted
                    // anew; the queue is emptied so a later save deletes nothing more.
                    rowsToAdd.AddRange(rowsToUpdate.Where(dr => _devicesToRemove.Contains(dr.Field<string>("DeviceName"))));
                    // Takes the moved rows out of the update list so no row is both updated and
                    // inserted. Example: A is removed with the button, then a new row named A is
                    // added by hand. A is stored, so it first lands in rowsToUpdate, but its
                    // stored row was just deleted, so it is inserted instead.
                    rowsToUpdate.RemoveAll(rowsToAdd.Contains);
                    _devicesToRemove.Clear();

                    // Stored names no longer in the grid are deleted from Devices only; PingTests
                    // is not touched in this loop. A name already deleted through the queue
                    // matches no row here.
                    foreach (string devName in devicesToRemove)
                    {
                        sqlToExecute = "DELETE FROM Devices WHERE DeviceName = @dev AND ReportNumber=@report";

                        databaseUtils.SetDbCommand(sqlToExecute);

                        databaseUtils.CmdToExecute.Parameters.AddWithValue("@dev", devName);
                        databaseUtils.CmdToExecute.Parameters.AddWithValue("@report", ActiveReport);

                        databaseUtils.ExecuteCommand();
                    }

                    // Each existing device is rewritten in full from the grid, keyed by name and
                    // report. Its password is encrypted again with the Windows account before it
                    // is stored.
                    foreach (DataRow device in rowsToUpdate)
                    {
                        // GenericValidation.ValidateIP runs on every row, even after the parse
                        // check above. A row it rejects is reported and skipped, and the rest of
                        // the save continues.
                        if (!GenericValidation.ValidateIP(device["IPAddress"].ToString()))
                        {
                            MessageBox.Show("Only valid IPV4 addresses may be added to the library.\nThe update of " + device["DeviceName"].ToString() + " has been skipped.", "Error!", MessageBoxButton.OK, MessageBoxImage.Error);
                            continue;
                        }

                        sqlToExecute = "UPDATE Devices SET " +
                            "IPAddress = @ipadd, " +
                            "Username = @username, " +
                            "Password = @password, " +
                            "DeviceType = @devicetype, " +
                            "Manufacturer = @manufacturer, " +
                            "ModelName = @model, " +
                            "SerialNumber = @serial, " +
                            "Power = @power, " +
                            "Voltage = @voltage, " +
                            "PortA=@pa " +
                            "WHERE DeviceName=@devname " +
                            "AND ReportNumber=@report";

                        databaseUtils.SetDbCommand(sqlToExecute);

                        databaseUtils.CmdToExecute.Parameters.AddWithValue("@devname", device["DeviceName"].ToString());
                        databaseUtils.CmdToExecute.Parameters.AddWithValue("@ipadd", device["IPAddress"].ToString());
                        databaseUtils.CmdToExecute.Parameters.AddWithValue("@username", device["Username"].ToString());
                        databaseUtils.CmdToExecute.Parameters.AddWithValue("@password", CryptoUtils.EncryptWithWindowsAcc(device["Password"].ToString()));
                        databaseUtils.CmdToExecute.Parameters.AddWithValue("@devicetype", device["DeviceType"].ToString());
                        databaseUtils.CmdToExecute.Parameters.AddWithValue("@manufacturer", device["Manufacturer"].ToString());
                        databaseUtils.CmdToExecute.Parameters.AddWithValue("@model", device["ModelName"].ToString());
                        databaseUtils.CmdToExecute.Parameters.AddWithValue("@serial", device["SerialNumber"].ToString());
                        databaseUtils.CmdToExecute.Parameters.AddWithValue("@numports", 1);
                        databaseUtils.CmdToExecute.Parameters.AddWithValue("@parentip", "");
                        databaseUtils.CmdToExecute.Parameters.AddWithValue("@parentport", 1);
                        databaseUtils.CmdToExecute.Parameters.AddWithValue("@power", device["Power"].ToString());
                        databaseUtils.CmdToExecute.Parameters.AddWithValue("@voltage", device["Voltage"].ToString());
                        // PortA is sent as its string form, taken from the UInt64 grid column.
                        databaseUtils.CmdToExecute.Parameters.AddWithValue("@pa", device["PortA"].ToString());
                        databaseUtils.CmdToExecute.Parameters.AddWithValue("@report", ActiveReport);

                        databaseUtils.ExecuteCommand();
                    }

                    databaseUtils.CloseDbConnection();
                    foreach (DataRow device in rowsToAdd)
                    {
                        // RowToModel maps each new row onto a LibraryDevice. The model then gets
                        // an encrypted password and the active report number, so the insert's
                        // ReportNumber column is set.
                        LibraryDevice model = RowToModel.ToModel<LibraryDevice>(device);
                        model.Password = CryptoUtils.EncryptWithWindowsAcc(model.Password);
                        model.ReportNumber = this.ActiveReport;

                        if (!GenericValidation.ValidateIP(model.IPAddress))
                        {
                            MessageBox.Show("Only valid IPV4 addresses may be added to the library.\nThe device " + model.DeviceName + " has not be added.", "Error!", MessageBoxButton.OK, MessageBoxImage.Error);
                            continue;
                        }

                        // Inserts through SaveLibraryDevice using the shared InsertDeviceSql text,
                        // whose parameter names match the LibraryDevice properties.
                        databaseUtils.SaveLibraryDevice(InsertDeviceSql, model);
                    }
                }
            }
            // Shown once all the loops finish, including when rows were skipped by the address
            // checks inside them.
            MessageBox.Show("Library has been saved.", "Library Save Successful", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// Assigned once in the constructor; these auto-properties raise no change notification.
        /// </summary>
        public ICommand ImportButton { get; set; }
        public ICommand ExportButton { get; set; }

        public ICommand BackButton
        {
            get { return backButton; }
            set { backButton = value; }
        }

        public ICommand ManualAddPress
        {
            get { return manualAddPress; }
            set { manualAddPress = value; }
        }

        public ICommand SaveButtonPress
        {
            get { return saveButtonPress; }
            set { saveButtonPress = value; }
        }

        public ICommand ManageLibraryPress
        {
            get { return manageLibraryPress; }
            set { manageLibraryPress = value; }
        }

        public ICommand ConfigureDevicesPress
        {
            get { return configureDevicesPress; }
            set { configureDevicesPress = value; }
        }
        
        /// <summary>
        /// Every table assigned here gets handlers that raise a DeviceTable change notification
        /// when a row changes, is deleted or is created. This makes bindings on the table re-read
        /// after grid edits. Assigning null skips the hooks.
        /// </summary>
        public DataTable DeviceTable
        {
            get => deviceTable;

            set
            {
                SetField(ref deviceTable, value);
                if (value == null)
                    return;
                
                deviceTable.RowChanged += (sender, e) => OnPropertyChanged("DeviceTable");
                deviceTable.RowDeleted += (sender, e) => OnPropertyChanged("DeviceTable");
                deviceTable.TableNewRow += (sender, e) => OnPropertyChanged("DeviceTable");
            }
        }

        /// <summary>
        /// Each collection assigned here raises a DeviceTypes notification on every add or remove,
        /// for example the adds made by PopulateDeviceTypes. Assigning null skips the hook.
        /// </summary>
        public ObservableCollection<string> DeviceTypes
        {
            get => deviceTypes;

            set
            {
                SetField(ref deviceTypes, value);
                if (value == null)
                    return;
                deviceTypes.CollectionChanged += (sender, e) => OnPropertyChanged("DeviceTypes");
            }
        }

        public ICommand SelectedDeviceChanged
        {
            get { return selectedDeviceChanged; }
            set { selectedDeviceChanged = value; }
        }

        /// <summary>
        /// Typed as object because it is bound to the grid's selected item. RemoveRowButtonPressed
        /// casts it to DataRowView.
        /// </summary>
        public object SelectedRow
        {
            get { return selectedRow; }
            set { SetField(ref selectedRow, value); }
        }

        public string NewDeviceName
        {
            get { return newDeviceName; }
            set { SetField(ref newDeviceName, value); }
        }

        /// <summary>
        /// Each octet box is bound on its own. The values stay as text and are checked only when
        /// AddManualDevice joins them with dots.
        /// </summary>
        public string NewDeviceIP0
        {
            get { return newDeviceIP0; }
            set { SetField(ref newDeviceIP0, value); }
        }

        public string NewDeviceIP1
        {
            get { return newDeviceIP1; }
            set { SetField(ref newDeviceIP1, value); }
        }

        public string NewDeviceIP2
        {
            get { return newDeviceIP2; }
            set { SetField(ref newDeviceIP2, value); }
        }

        public string NewDeviceIP3
        {
            get { return newDeviceIP3; }
            set { SetField(ref newDeviceIP3, value); }
        }

        public bool IsIPError
        {
            get { return isIPError; }
            set { SetField(ref isIPError, value); }
        }

        public ICommand DeviceIPFocus
        {
            get { return deviceIPFocus; }
            set { deviceIPFocus = value; }
        }

        public ICommand DeviceHostNameFocus
        {
            get { return deviceHostNameFocus; }
            set { deviceHostNameFocus = value; }
        }

        public ICommand RemoveRowButton
        {
            get { return removeRowButton; }
            set { removeRowButton = value; }
        }

        public bool CanChangeDeviceTable
        {
            get { return canChangeDeviceTable; }
            set { SetField(ref canChangeDeviceTable, value); }
        }

        public bool CanManageLibrary
        {
            get { return canManageLibrary; }
            set { SetField(ref canManageLibrary, value); }
        }

        public bool CanConfigureDevices
        {
            get { return canConfigureDevices; }
            set { SetField(ref canConfigureDevices, value); }
        }

        /// <summary>
        /// The setter raises no change notification. The value is read by the save command's
        /// CanExecute lambda set up in the constructor.
        /// </summary>
        public bool CanSaveButton
        {
            get { return canSaveButton; }
            set { canSaveButton = value; }
        }

        /// <summary>
        /// Follows the same pattern as CanSaveButton; the value is read by the remove command's
        /// CanExecute lambda.
        /// </summary>
        public bool CanRemoveRowButton
        {
            get { return canRemoveRowButton; }
            set { canRemoveRowButton = value; }
        }
    }
}
