/*
 * Code-behind for the discovery page, which only loads its markup.
 */
using System.Windows.Controls;

namespace NetStat.Views
{
    public partial class DiscoveryView : Page
    {
        public DiscoveryView()
        {
            InitializeComponent();
        }
    }
}
