/*
 * Loads the test generator page; ApplicationViewModel pairs it with PingGeneratorViewModel.
 */
using System.Windows.Controls;

namespace NetStat.Views
{
    public partial class PingGeneratorView : Page
    {
        public PingGeneratorView()
        {
            InitializeComponent();
        }
    }
}
