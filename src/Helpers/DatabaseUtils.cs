/*
 * Sets up and accesses a local SQLite database for the application's device, test and report data.
 * InitDatabse builds the database file path from a directory, stores the resulting connection
 * string in application settings and creates the schema and seed rows on first run. Every other
 * member reads that stored setting: the command-style members share one open connection and one
 * pending command held in the instance, while the Dapper-based members open a short-lived
 * connection per call. The expected order is InitDatabse, then StartDbConnection, then
 * SetDbCommand, then one of the execute or fill methods, and finally CloseDbConnection or Dispose.
 */
using Dapper;
using NetStat.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace NetStat.Helpers
{
    /// <summary>
    /// Owns at most one connection and one command at a time; disposing the instance releases both.
    /// </summary>
    class DatabaseUtils : IDisposable
    {
        /// <summary>
        /// Shared connection created by StartDbConnection and used by every command that
        /// SetDbCommand builds.
        /// </summary>
        private SQLiteConnection _dbConnection;
        /// <summary>
        /// Pending command, bound to _dbConnection, that GetDataTable and the Execute methods run.
        /// </summary>
        private SQLiteCommand _cmdToExecute;

        public DatabaseUtils()
        {
            DbConnection = null;
            CmdToExecute = null;
        }

        // Exception safe dispose pattern
        ~DatabaseUtils()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the connection and the command whether called from Dispose or the finalizer,
        /// and nulls each field so a repeated call does nothing.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (DbConnection != null)
            {
                DbConnection.Dispose();
                DbConnection = null;
            }

            if (CmdToExecute != null)
            {
                CmdToExecute.Dispose();
                CmdToExecute = null;
            }
        }

        /// <summary>
        /// connString is a directory prefix rather than a connection string, and it needs a
        /// trailing separator because the file name is appended directly: "C:\Data\" gives
        /// "C:\Data\NeTesterDB.db". Returns false after showing a message when the prefix is empty
        /// or creation fails, and true otherwise.
        /// </summary>
        public bool InitDatabse(string connString)
        {
            if (string.IsNullOrEmpty(connString))
            {
                MessageBox.Show("Configuration file missing or corrupted. If this problem persists, please reinstall program.", "Error accessing database!", MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            string dbName = connString + "NeTesterDB.db";
            // The setting is written before the existence check, so an existing database is also
            // reachable through the settings afterwards.
            Properties.Settings.Default["connectionString"] = "Data Source= " + dbName + "; Version=3;";

            // An existing file is taken as already initialised; its schema and seed rows are not
            // checked.
            if (System.IO.File.Exists(dbName))
                return true;

            if (!System.IO.Directory.Exists(connString))
            {
                System.IO.Directory.CreateDirectory(connString);
            }

            // Used only by the creation connection below; the stored setting is replaced again
            // once creation succeeds.
            string nonDefaultConnString = "Data Source= " + dbName + "; Version=3";

            try
            {
                // If any later statement throws, the catch deletes this file, so the next call
                // creates it again instead of taking the early return above.
                SQLiteConnection.CreateFile(dbName);

                // A separate connection from DbConnection, so creating the schema does not depend
                // on StartDbConnection and leaves no open handle when the block ends.
                using (SQLiteConnection dbConnection = new SQLiteConnection(nonDefaultConnString))
                {
                    dbConnection.Open();
                    using (SQLiteCommand cmd = dbConnection.CreateCommand())
                    {
                        // Create the Devices table
                        cmd.CommandText = "CREATE TABLE[Devices] ([DeviceID] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL UNIQUE, [DeviceName] TEXT NOT NULL, [IPAddress] TEXT NULL, [Username] nvarchar(255) NULL, [Password] nvarchar(255) NULL, [DeviceType] nvarchar(100) NULL , [Manufacturer] nvarchar(255) NULL, [ModelName] nvarchar(255) NULL, [SerialNumber] nvarchar(255) NULL , [NumberOfPorts] int DEFAULT(((((((1))))))) NOT NULL, [Connections] nvarchar(255) NULL, [ParentIP] nvarchar(100) NULL, [ParentPort] int DEFAULT((1)) NULL, [ReportNumber] TEXT NOT NULL , [Power] TEXT NULL, [Voltage] TEXT NULL, [PortA] INTEGER DEFAULT(80))";
                        cmd.ExecuteNonQuery();

                        // Create the UserInfo table
                        cmd.CommandText = "CREATE TABLE [UserInfo] ([ID] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL UNIQUE, [Username] TEXT NOT NULL UNIQUE, [Password] TEXT NOT NULL)";
                        cmd.ExecuteNonQuery();

                        // Add default username and password
                        cmd.CommandText = "INSERT INTO UserInfo(Username, Password) VALUES (@username, @password)";
                        cmd.Parameters.AddWithValue("@username", "admin");
                        // The password is stored as a PBKDF2 hash produced by CryptoUtils, not as
                        // plain text.
                        cmd.Parameters.AddWithValue("@password", CryptoUtils.CreatePBKDF2Hash("system"));
                        cmd.ExecuteNonQuery();

                        // Create the deviceTypes table
                        cmd.CommandText = "Create TABLE[DeviceTypes] ([Id] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL UNIQUE, [DeviceType] TEXT DEFAULT('Unknown') NOT NULL, [IsMain] INTEGER DEFAULT(0) NOT NULL)";
                        cmd.ExecuteNonQuery();

                        // Add default device types
                        cmd.CommandText = "INSERT INTO DeviceTypes (DeviceType, IsMain) VALUES (@devicetype, @ismain)";
                        // The same INSERT text is reused for nine device types; three of them
                        // (Switch, Lighting, NVR) have IsMain set to true.
                        cmd.Parameters.AddWithValue("@devicetype", "Fixed Camera");
                        cmd.Parameters.AddWithValue("@ismain", false);
                        cmd.ExecuteNonQuery();
                        // Without this clear, the next AddWithValue would add a second parameter
                        // with the same name instead of replacing the value.
                        cmd.Parameters.Clear();

                        cmd.Parameters.AddWithValue("@devicetype", "PTZ Camera");
                        cmd.Parameters.AddWithValue("@ismain", false);
                        cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();

                        cmd.Parameters.AddWithValue("@devicetype", "Switch");
                        cmd.Parameters.AddWithValue("@ismain", true);
                        cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();

                        cmd.Parameters.AddWithValue("@devicetype", "Access Control");
                        cmd.Parameters.AddWithValue("@ismain", false);
                        cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();

                        cmd.Parameters.AddWithValue("@devicetype", "Audio Control");
                        cmd.Parameters.AddWithValue("@ismain", false);
                        cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();

                        cmd.Parameters.AddWithValue("@devicetype", "Lighting");
                        cmd.Parameters.AddWithValue("@ismain", true);
                        cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();

                        cmd.Parameters.AddWithValue("@devicetype", "Microphone");
                        cmd.Parameters.AddWithValue("@ismain", false);
                        cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();

                        cmd.Parameters.AddWithValue("@devicetype", "NVR");
                        cmd.Parameters.AddWithValue("@ismain", true);
                        cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();

                        cmd.Parameters.AddWithValue("@devicetype", "Other");
                        cmd.Parameters.AddWithValue("@ismain", false);
                        cmd.ExecuteNonQuery();

                        // Create the Ping Tests table
                        cmd.CommandText = "CREATE TABLE[PingTests]( [ID] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL UNIQUE, [TestName] TEXT NOT NULL, [Device] TEXT NOT NULL, [IPAddress] TEXT NOT NULL, [PingLength] INTEGER DEFAULT(0) NOT NULL, [PingCount] int DEFAULT(((0))) NOT NULL, [Interval] int DEFAULT(((0))) NOT NULL, [IsActive] bit DEFAULT(((0))) NOT NULL, [ErrorCount] int DEFAULT(((0))) NOT NULL, [TimeOut] INTEGER NOT NULL ,[IsCamera] INTEGER NOT NULL DEFAULT(0), [IsFragment] INTEGER DEFAULT 0, [TestAmount] INTEGER DEFAULT 25, [ReportNumber] TEXT NOT NULL, [Bandwidth] TEXT NULL, [TTL] TEXT NOT NULL)";
                        cmd.ExecuteNonQuery();

                        // Reports Table
                        cmd.CommandText = "CREATE TABLE [Reports] ( [ID] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL UNIQUE, [ReportNumber] TEXT NOT NULL UNIQUE,[TechName] TEXT NOT NULL, [JobType] TEXT NOT NULL, [CompanyName] TEXT DEFAULT \"\", [CompanyPhone] TEXT DEFAULT \"\", [CompanyAddress] TEXT DEFAULT \"\",[CompanyContactEmail] TEXT DEFAULT \"\", [CompanyContactPhone] TEXT DEFAULT \"\", [CustomerName] TEXT DEFAULT \"\", [CustomerPhone] TEXT DEFAULT \"\",[CustomerAddress] TEXT DEFAULT \"\", [CustomerContactEmail] TEXT DEFAULT \"\", [CustomerContactPhone] TEXT DEFAULT \"\", [Notes] TEXT DEFAULT \"\")";
                        cmd.ExecuteNonQuery();

                        // Screenshots Table
                        cmd.CommandText = "CREATE TABLE [Screenshots] ( [ID] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL UNIQUE, [ReportNumber] TEXT NOT NULL, [CameraName] TEXT NOT NULL,[ImageData] BLOB NOT NULL, [Note] TEXT, [DateTime] TEXT NOT NULL, [IsIncluded] INTEGER DEFAULT(0))";
                        cmd.ExecuteNonQuery();

                        // InstallInfo Table
                        cmd.CommandText = "CREATE TABLE [InstallInfo] ( [ID] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL UNIQUE, [ReportNumber] TEXT NOT NULL, [CableType] TEXT,[CableDist] TEXT, [SourcePower] TEXT, [DevicePower] TEXT, [ManuList] TEXT)";
                        cmd.ExecuteNonQuery();

                        // Temp License Table
                        cmd.CommandText = "CREATE TABLE [TempLicense] ([ID] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL UNIQUE, [HasTempLicense] INTEGER DEFAULT((0)) NOT NULL, [TempLicenseCreationDate] TEXT NULL)";
                        cmd.ExecuteNonQuery();

                        // Bandwidth Tests Table
                        cmd.CommandText = "CREATE TABLE[BandwidthTests]( [ID] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL UNIQUE, [TestName] TEXT NOT NULL, [Results] TEXT NOT NULL, [ReportNumber] TEXT NOT NULL)";
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception e)
            {
                // Deleting the partial file lets a later call rebuild every table from scratch.
                if (System.IO.File.Exists(dbName))
                    System.IO.File.Delete(dbName);
                MessageBox.Show("Error creating database.\n\nIf this is your first time launching, try running as Administrator.", "Error establishing database connection", MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            // Replaces the setting only after every statement has succeeded; the early return
            // above keeps the earlier form of the string.
            Properties.Settings.Default["connectionString"] = "Data Source = " + dbName + ";";
            return true;
        }

        /// <summary>
        /// Disposes any previous connection before opening a new one from the stored setting. If
        /// opening fails, a message is shown and DbConnection is left set but not open, so later
        /// commands fail when they run.
        /// </summary>
        public void StartDbConnection()
        {
            var connString = Properties.Settings.Default["connectionString"].ToString();

            if (DbConnection != null)
            {
                DbConnection.Dispose();
            }

            DbConnection = new SQLiteConnection(connString);

            if (DbConnection.State != ConnectionState.Open)
            {
                try
                {
                    DbConnection.Open();
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message, "Error establishing database connection", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
        }

        /// <summary>
        /// Needs StartDbConnection to have run first; without a connection no new command is
        /// created. Callers add parameters to CmdToExecute after this call.
        /// </summary>
        public void SetDbCommand(string cmd)
        {
            if (CmdToExecute != null)
            {
                CmdToExecute.Dispose();
            }

            if (DbConnection != null)
            {
                CmdToExecute = new SQLiteCommand(cmd, DbConnection);
            }
        }

        /// <summary>
        /// Runs CmdToExecute through a data adapter. On error the message is shown and the table is
        /// still returned, so callers receive an empty or partly filled table rather than an
        /// exception.
        /// </summary>
        public DataTable GetDataTable()
        {
            DataTable dbTable = new DataTable();
            try
            {
                using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(CmdToExecute))
                {
                    adapter.Fill(dbTable);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Database error encountered", MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            return dbTable;
        }

        /// <summary>
        /// Errors are shown to the user and swallowed, so the caller cannot tell whether the
        /// statement succeeded.
        /// </summary>
        public void ExecuteCommand()
        {
            try
            {
                if (CmdToExecute != null)
                    CmdToExecute.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "DB Command Execution Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Same as ExecuteCommand, but exceptions reach the caller, for code that must react to a
        /// failed statement.
        /// </summary>
        public void ExecuteCommandNoCatch()
        {
            if (CmdToExecute != null)
                CmdToExecute.ExecuteNonQuery();
        }

        /// <summary>
        /// Closes without disposing; the connection object remains in DbConnection until
        /// StartDbConnection replaces it or Dispose runs.
        /// </summary>
        public void CloseDbConnection()
        {
            if (DbConnection != null && DbConnection.State != ConnectionState.Closed)
            {
                DbConnection.Close();
            }
        }

        /// <summary>
        /// Works on a separate temporary instance so that this instance's own connection and
        /// pending command are left untouched.
        /// </summary>
        public bool DoesTableExist(string tableName)
        {
            using (DatabaseUtils DBU = new DatabaseUtils())
            {
                DBU.StartDbConnection();
                string cmd = "SELECT COUNT(*) FROM sqlite_master WHERE type='table' AND name=@table";
                DBU.SetDbCommand(cmd);
                DBU.CmdToExecute.Parameters.AddWithValue("@table", tableName);

                // COUNT(*) returns a 64-bit integer, so it is converted before the comparison; a
                // count above zero means a table with that name exists.
                return Convert.ToInt32(DBU.CmdToExecute.ExecuteScalar()) > 0;
            }
        }

        /// <summary>
        /// Dapper maps the public properties of device to the @-named parameters in cmd and opens
        /// the closed connection for the call. Failures show the message and stack trace and are
        /// not rethrown.
        /// </summary>
        public void SaveLibraryDevice(string cmd, LibraryDevice device)
        {
            using (var connection = new SQLiteConnection(Properties.Settings.Default["connectionString"].ToString()))
            {
                try
                {
                    connection.Execute(cmd, device);
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message + "\n\n" + e.StackTrace);
                }
            }
        }

        /// <summary>
        /// Columns of Devices are matched to LibraryDevice properties by name; ToList builds the
        /// whole list before the using block disposes the connection.
        /// </summary>
        public List<LibraryDevice> GetLibraryDevicesAsList()
        {
            using (var connection = new SQLiteConnection(Properties.Settings.Default["connectionString"].ToString()))
            {
                return connection.Query<LibraryDevice>("SELECT * FROM Devices", new DynamicParameters()).ToList();
            }
        }

        /// <summary>
        /// Runs the caller's SQL with an empty parameter set, so cmd must be complete and contain
        /// no placeholders.
        /// </summary>
        public List<LibraryDevice> GetLibraryDevice(string cmd)
        {
            using (var connection = new SQLiteConnection(Properties.Settings.Default["connectionString"].ToString()))
            {
                return connection.Query<LibraryDevice>(cmd, new DynamicParameters()).ToList();
            }
        }

        /// <summary>
        /// Plain accessor; Dispose and StartDbConnection replace the value directly.
        /// </summary>
        public SQLiteConnection DbConnection
        {
            get => _dbConnection;
            set => _dbConnection = value;
        }

        /// <summary>
        /// Exposed so callers, such as DoesTableExist, can add parameters after SetDbCommand.
        /// </summary>
        public SQLiteCommand CmdToExecute
        {
            get => _cmdToExecute;
            set => _cmdToExecute = value;
        }
    }
}
