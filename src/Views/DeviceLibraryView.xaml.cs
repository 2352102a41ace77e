using System.Windows.Controls;

namespace NetStat.Views
{
    public partial class DeviceLibraryView : Page
    {
        public DeviceLibraryView()
        {
            InitializeComponent();
        }
    }
}
