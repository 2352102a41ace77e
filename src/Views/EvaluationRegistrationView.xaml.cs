/*
 * Loads the evaluation registration page's markup; ChangePage gives it a BaseViewModel.
 */
using System.Windows.Controls;

namespace NetStat.Views
{
    public partial class EvaluationRegistrationView : Page
    {
        public EvaluationRegistrationView()
        {
            InitializeComponent();
        }
    }
}
