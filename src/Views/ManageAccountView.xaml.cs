using NetStat.ViewModels;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;

namespace NetStat.Views
{
    public partial class ManageAccountView : Page
    {
        /// <summary>
        /// A PasswordBox's password cannot be bound, so the boxes themselves are handed to the
        /// save command.
        /// </summary>
        public ManageAccountView()
        {
            InitializeComponent();
            saveButton.CommandParameter = new Dictionary<string, PasswordBox>
            {
                { "OldPassword", oldPasswordBox },
                { "NewPassword", newPasswordBox },
                { "ConfirmNewPassword", confirmNewPasswordBox }
            };
        }

        /// <summary>
        /// Only typing counts: the view model itself empties the boxes when it shows an error, and
        /// that must not clear the error.
        /// </summary>
        private void OldPasswordBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            ((ManageAccountViewModel)DataContext).OldPasswordIsChanged.Execute(null);
        }

        private void NewPasswordBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            ((ManageAccountViewModel)DataContext).NewPasswordIsChanged.Execute(null);
        }
    }
}
