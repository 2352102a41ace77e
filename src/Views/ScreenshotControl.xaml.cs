using NetStat.Helpers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace NetStat.Views
{
    /// <summary>
    /// One screenshot of a report, as a card: the image, the camera and the time it was taken. The
    /// card works on its Screenshots row, found by report, camera name and time.
    /// </summary>
    public partial class ScreenshotControl : UserControl
    {
        public ScreenshotControl()
        {
            InitializeComponent();
        }

        public string DeviceName
        {
            get { return deviceNameText.Text; }
            set { deviceNameText.Text = value; }
        }

        public BitmapImage Image
        {
            get { return (BitmapImage)screenshot.Source; }
            set { screenshot.Source = value; }
        }

        public string DateTime
        {
            get { return dateTimeText.Text; }
            set { dateTimeText.Text = value; }
        }

        public string ReportNumber { get; set; }

        /// <summary>
        /// Executed with this control as the parameter once its row is deleted, so the page can
        /// take it off the list.
        /// </summary>
        public ICommand RefreshButton { get; set; }

        public bool IsChecked
        {
            get { return includedBox.IsChecked == true; }
            set { includedBox.IsChecked = value; }
        }

        /// <summary>
        /// Click comes only from the user, so setting IsChecked while loading writes nothing.
        /// </summary>
        private void IncludedBox_Click(object sender, RoutedEventArgs e)
        {
            ExecuteOnRow("UPDATE Screenshots SET IsIncluded=@included");
        }

        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteOnRow("DELETE FROM Screenshots");
            RefreshButton.Execute(this);
        }

        private void ExecuteOnRow(string sql)
        {
            using (DatabaseUtils db = new DatabaseUtils())
            {
                db.StartDbConnection();
                db.SetDbCommand(sql + " WHERE ReportNumber=@report AND CameraName=@cam AND DateTime=@time");
                db.CmdToExecute.Parameters.AddWithValue("@report", ReportNumber);
                db.CmdToExecute.Parameters.AddWithValue("@cam", DeviceName);
                db.CmdToExecute.Parameters.AddWithValue("@time", DateTime);
                db.CmdToExecute.Parameters.AddWithValue("@included", IsChecked);
                db.ExecuteCommand();
                db.CloseDbConnection();
            }
        }
    }
}
