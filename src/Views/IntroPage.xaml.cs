/*
 * Code-behind for the intro page, which only loads its markup.
 */
using System.Windows.Controls;

namespace NetStat.Views
{
    public partial class IntroPage : Page
    {
        public IntroPage()
        {
            InitializeComponent();
        }
    }
}
