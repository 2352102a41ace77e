/*
 * Loads the photos page markup; ApplicationViewModel pairs it with ManagePhotosViewModel.
 */
using System.Windows.Controls;

namespace NetStat.Views
{
    public partial class ManagePhotosView : Page
    {
        public ManagePhotosView()
        {
            InitializeComponent();
        }
    }
}
