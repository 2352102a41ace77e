/*
 * Asks for a name and saves a bandwidth scan's text as one BandwidthTests row under that name and
 * a report number. The other button closes without saving.
 */
using System.Windows;
using NetStat.Helpers;

namespace NetStat
{
    public partial class SaveBandwidthPrompt : Window
    {
        private string _bandwidthData = "";
        private string _report = "";
        
        public SaveBandwidthPrompt(string data, string reportNum)
        {
            this.InitializeComponent();
            // Removes every occurrence of the scan header and its blank line, so "Starting
            // Bandwidth Scan\n\nresult" is stored as "result". A null data string throws here.
            this._bandwidthData = data.Replace("Starting Bandwidth Scan\n\n", "");
            this._report = reportNum;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            using(DatabaseUtils dbUtils = new DatabaseUtils())
            {
                dbUtils.StartDbConnection();
                dbUtils.SetDbCommand("INSERT INTO BandwidthTests(TestName, Results, ReportNumber) VALUES (@name, @data, @report)");
                // The name is stored exactly as typed, including an empty string if the box is
                // left blank.
                dbUtils.CmdToExecute.Parameters.AddWithValue("@name", this.saveAsName.Text);
                dbUtils.CmdToExecute.Parameters.AddWithValue("@data", this._bandwidthData);
                dbUtils.CmdToExecute.Parameters.AddWithValue("@report", this._report);
                dbUtils.ExecuteCommand();
                dbUtils.CloseDbConnection();
            }
            this.Close();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
