/*
 * Code-behind for the open report page, which only loads markup.
 */
using System.Windows.Controls;

namespace NetStat.Views
{
    public partial class OpenReportView : Page
    {
        public OpenReportView()
        {
            InitializeComponent();
        }
    }
}
