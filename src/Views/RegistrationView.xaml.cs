/*
 * Code-behind for the registration page, which only loads its markup.
 */
using System.Windows.Controls;

namespace NetStat.Views
{
    public partial class RegistrationView : Page
    {
        public RegistrationView()
        {
            InitializeComponent();
        }
    }
}
