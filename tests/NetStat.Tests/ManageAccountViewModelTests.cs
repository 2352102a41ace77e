/*
 * Checks that each password box's typing command clears only its own error: typing in the new box
 * keeps the old-password message, while typing in the old box clears that flag and message.
 */
using NetStat.ViewModels;
using Xunit;

namespace NetStat.Tests
{
    public class ManageAccountViewModelTests
    {
        [Fact]
        public void TypingClearsOnlyTheErrorOfItsOwnBox()
        {
            ManageAccountViewModel viewModel = new ManageAccountViewModel();
            viewModel.IsOldPasswordError = true;
            viewModel.PasswordErrorMessage = "Old password is incorrect";
            viewModel.PasswordSuccess = true;

            viewModel.NewPasswordIsChanged.Execute(null);
            Assert.Equal("Old password is incorrect", viewModel.PasswordErrorMessage);
            // Typing in the new box still clears an earlier success flag.
            Assert.False(viewModel.PasswordSuccess);

            viewModel.OldPasswordIsChanged.Execute(null);
            Assert.False(viewModel.IsOldPasswordError);
            Assert.Equal("", viewModel.PasswordErrorMessage);
        }
    }
}
