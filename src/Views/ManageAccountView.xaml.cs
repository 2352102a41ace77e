using System.Windows.Controls;

namespace NetStat.Views
{
    public partial class ManageAccountView : Page
    {
        public ManageAccountView()
        {
            InitializeComponent();
        }
    }
}
