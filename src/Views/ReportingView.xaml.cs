/*
 * Code-behind for the reporting page, which only loads its markup.
 */
using System.Windows.Controls;

namespace NetStat.Views
{
    public partial class ReportingView : Page
    {
        public ReportingView()
        {
            InitializeComponent();
        }
    }
}
