/*
 * Code-behind for the new report page, which only loads markup.
 */
using System.Windows.Controls;

namespace NetStat.Views
{
    public partial class StartNewReportView : Page
    {
        public StartNewReportView()
        {
            InitializeComponent();
        }
    }
}
