using System.Windows;
using System.Windows.Controls;

namespace NetStat.Views
{
    public partial class ManageDeviceTypesView : Page
    {
        public ManageDeviceTypesView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Click comes before the button's command, so the row being edited reaches the table
        /// before Save reads it.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            typesGrid.CommitEdit(DataGridEditingUnit.Row, true);
        }
    }
}
