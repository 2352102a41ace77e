using System.Windows;
using System.Windows.Controls;

namespace NetStat.Views
{
    public partial class DeviceLibraryView : Page
    {
        public DeviceLibraryView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Click comes before the button's command, so the row being edited reaches the table
        /// before Save reads it.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            deviceGrid.CommitEdit(DataGridEditingUnit.Row, true);
        }
    }
}
