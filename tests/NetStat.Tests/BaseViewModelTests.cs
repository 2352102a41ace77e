/*
 * Checks that each hub page command reads only its own Can flag, so switching one flag off leaves
 * the other commands as they were.
 */
using NetStat.ViewModels;
using Xunit;

namespace NetStat.Tests
{
    public class BaseViewModelTests
    {
        [Fact]
        public void EachPageCommandFollowsItsOwnFlag()
        {
            BaseViewModel viewModel = new BaseViewModel();
            viewModel.CanDiscovery = false;
            viewModel.CanReporting = false;

            Assert.False(viewModel.Discovery.CanExecute(null));
            Assert.False(viewModel.Reporting.CanExecute(null));
            // TestGenerator's flag was never touched, so it keeps its enabled default.
            Assert.True(viewModel.TestGenerator.CanExecute(null));

            viewModel.CanReporting = true;
            // Turning TestGenerator off shows that Reporting does not follow it.
            viewModel.CanTestGenerator = false;
            Assert.True(viewModel.Reporting.CanExecute(null));
        }
    }
}
