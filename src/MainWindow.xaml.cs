/*
 * Runs the main navigation window: it builds the XAML, attaches an ApplicationViewModel once
 * loading settles, and asks the user to confirm before closing. Confirming deletes the 'User
 * Device' ping tests and all rows of the VI_DEF1234 report, marks every ping test inactive, and
 * then calls CreateBackup. Cancelling keeps the window open, and a completed close shuts down the
 * whole application.
 */
using NetStat.Helpers;
using NetStat.Models;
using NetStat.ViewModels;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Navigation;
using System.Windows.Threading;

namespace NetStat
{
    public partial class MainWindow : NavigationWindow
    {
        public MainWindow()
        {
            try
            {
                InitializeComponent();
            }
            catch(Exception e)
            {
                // Only the stack trace is shown, not the message, and the constructor then returns
                // normally with the window partly initialized.
                MessageBox.Show(e.StackTrace, "Error opening program!", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void InitAfterLoad()
        {
            this.DataContext = new ApplicationViewModel(this);
        }

        private void HealthMonitorWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // ContextIdle delays building the view model until higher-priority layout and render
            // work queued after Loaded has run.
            this.Dispatcher.BeginInvoke(new Action(() => {
                this.InitAfterLoad();
            }), DispatcherPriority.ContextIdle, null);
        }

        protected override void OnClosed(EventArgs args)
        {
            base.OnClosed(args);
            // Shutting down here ends the application even if other windows, such as popups, are
            // still open.
            Application.Current.Shutdown();
        }

        private void HealthMonitorWindow_Closing(object sender, CancelEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show("If you close NeTester, any unsaved test results will be lost.", "Attention!", MessageBoxButton.OKCancel, MessageBoxImage.Warning);

            if (result == MessageBoxResult.OK)
            {
                // The importer is created before the cleanup, but its backup runs only after the
                // connection is closed.
                ImportDeviceLibrary import = new ImportDeviceLibrary();
                e.Cancel = false;
                using(DatabaseUtils dbUtils = new DatabaseUtils())
                {
                    string deleteStatement = "DELETE FROM PingTests WHERE Device='User Device'";

                    dbUtils.StartDbConnection();
                    dbUtils.SetDbCommand(deleteStatement);
                    dbUtils.ExecuteCommand();

                    //Clear Default Report
                    dbUtils.SetDbCommand("DELETE FROM Devices WHERE ReportNumber='VI_DEF1234'");
                    dbUtils.ExecuteCommand();
                    dbUtils.SetDbCommand("DELETE FROM PingTests WHERE ReportNumber='VI_DEF1234'");
                    dbUtils.ExecuteCommand();
                    dbUtils.SetDbCommand("DELETE FROM InstallInfo WHERE ReportNumber='VI_DEF1234'");
                    dbUtils.ExecuteCommand();
                    dbUtils.SetDbCommand("DELETE FROM Screenshots WHERE ReportNumber='VI_DEF1234'");
                    dbUtils.ExecuteCommand();
                    dbUtils.SetDbCommand("DELETE FROM BandwidthTests WHERE ReportNumber=@report");
                    dbUtils.CmdToExecute.Parameters.AddWithValue("@report", "VI_DEF1234");
                    dbUtils.ExecuteCommand();
                    // Clears the active flag on every remaining ping test, not only those of the
                    // deleted report.
                    dbUtils.SetDbCommand("UPDATE PingTests SET IsActive=0");
                    dbUtils.ExecuteCommand();
                    dbUtils.CloseDbConnection();
                }
                

                import.CreateBackup();
            }
            // Closing the message box without choosing a button also returns Cancel for an
            // OK/Cancel box, so the window stays open.
            if (result == MessageBoxResult.Cancel)
            {
                e.Cancel = true;
                return;
            }
        }

        private void NavigationWindow_Deactivated(object sender, EventArgs e)
        {

        }
    }
}
