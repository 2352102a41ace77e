/*
 * Loads the sign-in page's markup; ApplicationViewModel pairs it with LoginViewModel.
 */
using System.Windows.Controls;

namespace NetStat.Views
{
    public partial class LoginView : Page
    {
        public LoginView()
        {
            InitializeComponent();
        }
    }
}
