using System.Windows.Controls;

namespace NetStat.Views
{
    public partial class ManageDeviceTypesView : Page
    {
        public ManageDeviceTypesView()
        {
            InitializeComponent();
        }
    }
}
