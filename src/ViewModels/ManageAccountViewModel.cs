/*
 * Backs the account page, where the username and the password can be changed. LoadViewModel reads
 * the name from the first UserInfo row into both the editable Username and _storedUsername, the
 * name as currently saved. SaveChanges takes the view's password boxes. It renames alone when both
 * the old and new password boxes are empty. Otherwise it runs length, match and old-password
 * checks before writing the name and the CryptoUtils.CreatePBKDF2Hash value of the new password.
 * Errors live in two flags and one shared message, which the two changing commands clear as the
 * user types.
 */
using NetStat.Helpers;
using NetStat.Models;
using NetStat.Views;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace NetStat.ViewModels
{
    class ManageAccountViewModel:BaseViewModel
	{
		#region Fields

		//From Database
		private string _username;
		/// <summary>
		/// The name as last read from or written to the database, kept apart from the edited
		/// Username so that the old-password lookup still finds the row before a rename is saved.
		/// </summary>
		private string _storedUsername;
	
		//Navigation
		private ICommand backButton;

		//Change Password
		private ICommand changePassword;
		private bool canChangePassword;
		private bool isOldPasswordError;
		private bool isNewPasswordError;
		private string passwordErrorMessage;
		private ICommand oldPasswordIsChanged;
		private ICommand newPasswordIsChanged;
		/// <summary>
		/// Set to true only after a completed password change; both changing commands set it back
		/// to false.
		/// </summary>
		private bool passwordSuccess;

		#endregion

		#region CTORS

		public ManageAccountViewModel()
        {
			PasswordSuccess = false;
			BackButton = new RelayCommand(ChangePageBack, param => true);
			CanChangePassword = true;
			ChangePassword = new RelayCommand(SaveChanges, param => CanChangePassword);
			OldPasswordIsChanged = new RelayCommand(OldPasswordChanging, param => true);
			NewPasswordIsChanged = new RelayCommand(NewPasswordChanging, param => true);
		}

		#endregion

		#region Public Members

		public override void LoadViewModel(ChangePageEventArgs args)
        {
			// ChangePageBack later hands this same value back to IntroPage.
			ActiveReport = args.StringProperties[0];

			using (DatabaseUtils db = new DatabaseUtils())
            {
				db.StartDbConnection();

				var sqlString = "SELECT Username FROM UserInfo";
				db.SetDbCommand(sqlString);

				using (var dt = db.GetDataTable())
				{
					if (dt.Rows.Count > 0)
					{
                        // Only the first row is read; if the table is empty, both names stay null.
                        Username = _storedUsername = dt.Rows[0].Field<string>("Username");
                    }	
				}
			}
        }
		public void SaveChanges(object parameter)
		{
			// The parameter must be a dictionary holding the boxes under the keys OldPassword,
			// NewPassword and ConfirmNewPassword, and each key is indexed directly below.
			Dictionary<string, PasswordBox> pwd_boxes = (Dictionary<string, PasswordBox>)parameter;

			//If Username is anything but empty, we are only updating username
			if(!string.IsNullOrEmpty(Username) && !string.IsNullOrWhiteSpace(Username))
            {
				// A rename alone happens only when both the old and new boxes are empty; if either
				// holds text, the full password path below runs and saves the name as well.
				if(pwd_boxes["OldPassword"].Password == "" && pwd_boxes["NewPassword"].Password == "")
                {
					//Updating username only
					using (DatabaseUtils db = new DatabaseUtils())
					{
						db.StartDbConnection();

						string command = "UPDATE UserInfo SET Username = @username";
						db.SetDbCommand(command);
						db.CmdToExecute.Parameters.AddWithValue("@username", Username);

						db.ExecuteCommand();
						db.CloseDbConnection();
					}
					_storedUsername = Username;

					System.Windows.Forms.MessageBox.Show("Username Changed!");
					return;
				}
            }
			
			//Old password check
			if (pwd_boxes["OldPassword"].Password == "")
			{
				IsOldPasswordError = true;
				PasswordErrorMessage = "Please enter your old password";
				return;
			}

			string rx = @"^(?=.{6,25}$)";
			// The lookahead spans the whole string, so only lengths 6 to 25 match: "abcde" fails
			// and "abcdef" passes. The same rule serves the old and the new password.
			Regex regex = new Regex(rx);
			
			// The length rule is applied to the old password too, rejecting it here without a
			// database lookup.
			if(!regex.IsMatch(pwd_boxes["OldPassword"].Password))
            {
				IsOldPasswordError = true;
				PasswordErrorMessage = "Old Password is incorrect";
				pwd_boxes["OldPassword"].Password = "";
				return;
            }

			//New password check
			if (pwd_boxes["NewPassword"].Password == "" || pwd_boxes["ConfirmNewPassword"].Password == "")
			{
				IsNewPasswordError = true;
				PasswordErrorMessage = "New Password fields cannot be blank";
				return;
			}

			if (!regex.IsMatch(pwd_boxes["NewPassword"].Password))
			{
				IsNewPasswordError = true;
				PasswordErrorMessage = "Password length must be between 6 and 25 characters";
				pwd_boxes["NewPassword"].Password = "";
				pwd_boxes["ConfirmNewPassword"].Password = "";
				return;
			}
			if (!Equals(pwd_boxes["NewPassword"].Password, pwd_boxes["ConfirmNewPassword"].Password))
			{
				pwd_boxes["NewPassword"].Password = "";
				pwd_boxes["ConfirmNewPassword"].Password = "";
				IsNewPasswordError = true;
				PasswordErrorMessage = "New password fields do not match";
				return;
			}

			//Update username, check old password

			using (DatabaseUtils db = new DatabaseUtils())
			{
				db.StartDbConnection();

				//check old password, under the name the account has until this change is saved
				string sqlString = "SELECT * FROM UserInfo where Username = @username";
				db.SetDbCommand(sqlString);
				db.CmdToExecute.Parameters.AddWithValue("@username", _storedUsername);
				using (var dt = db.GetDataTable())
				{
					// Zero rows and more than one row both end here, since the check needs exactly
					// one record.
					if (dt.Rows.Count != 1)
					{
						IsOldPasswordError = true;
						PasswordErrorMessage = "Error authenticating old password. Try again or refer to user manual for more information";
						db.CloseDbConnection();
						return;
					}
					else
					{
						//validate password
						string savedPassword = dt.Rows[0]["Password"].ToString().Trim();
						string enteredPassword = pwd_boxes["OldPassword"].Password;
						if (!CryptoUtils.validatePassword(enteredPassword, savedPassword))
						{
							pwd_boxes["OldPassword"].Password = "";
							IsOldPasswordError = true;
							PasswordErrorMessage = "Old password is incorrect";
							db.CloseDbConnection();
							return;
						}
					}
				}

				// Plain text comparison of the two boxes: an old password equal to the new one is
				// refused, and only the new boxes are cleared.
				if (Equals(pwd_boxes["OldPassword"].Password, pwd_boxes["NewPassword"].Password))
				{
					pwd_boxes["NewPassword"].Password = "";
					pwd_boxes["ConfirmNewPassword"].Password = "";

					IsNewPasswordError = true;
					PasswordErrorMessage = "New password cannot be the same as old password";
					db.CloseDbConnection();
					return;
				}

				// Every check has passed, so the new username is written now.
				sqlString = "UPDATE UserInfo SET Username = @username";
				// The rename must run before the password update, whose WHERE clause matches the
				// new Username; _storedUsername follows so that later saves look up the renamed
				// row.
				db.SetDbCommand(sqlString);
				db.CmdToExecute.Parameters.AddWithValue("@username", Username);
				db.ExecuteCommand();
				_storedUsername = Username;

				//update password to new password
				sqlString = "UPDATE UserInfo SET Password=@newpassword WHERE Username=@username";
				db.SetDbCommand(sqlString);
				// Only the value returned by CreatePBKDF2Hash is written, not the entered text.
				db.CmdToExecute.Parameters.AddWithValue("@newpassword", CryptoUtils.CreatePBKDF2Hash(pwd_boxes["NewPassword"].Password));
				db.CmdToExecute.Parameters.AddWithValue("@username", Username);
				db.ExecuteCommand();
				db.CloseDbConnection();
			}

			//reset the password fields
			pwd_boxes["OldPassword"].Password = "";
			pwd_boxes["NewPassword"].Password = "";
			pwd_boxes["ConfirmNewPassword"].Password = "";

			// Reached only when every check passed and both updates ran.
			PasswordSuccess = true;
		
		}
		
		public void OldPasswordChanging(object parameter)
        {
			// Clears the shared message only when the old-password flag set it, so a new-password
			// error stays visible while the old box is edited.
			if (IsOldPasswordError)
			{
				IsOldPasswordError = false;
				PasswordErrorMessage = "";
			}
			PasswordSuccess = false;
		}

		public void NewPasswordChanging(object parameter)
		{
			if (IsNewPasswordError)
			{
				IsNewPasswordError = false;
				PasswordErrorMessage = "";
			}
			PasswordSuccess = false;
		}

		public void ChangePageBack(object parameter) 
		{
			// Returns to IntroPage carrying the same active report this page was loaded with.
			ChangePageEventArgs args = new ChangePageEventArgs();
			args.NextPage = typeof(IntroPage);
			args.StringProperties = new string[] { ActiveReport };
			OnChangePage(args);
		}

        #endregion

        #region Properties

        public string Username
        {
			get { return _username; }
			set 
            { 
                _username = value;
				OnPropertyChanged("Username");
            }
        }
		public ICommand BackButton
		{
			get { return backButton; }
			set { backButton = value; }
		}
		public ICommand ChangePassword
		{
			get { return changePassword; }
			set { changePassword = value; }
		}
		/// <summary>
		/// Set to true in the constructor and not changed in this class, so the change-password
		/// command stays enabled.
		/// </summary>
		public bool CanChangePassword
		{
			get { return canChangePassword; }
			set { canChangePassword = value; }
		}
		public bool IsOldPasswordError
		{
			get { return isOldPasswordError; }
			set { SetField(ref isOldPasswordError, value); }
		}
		public bool IsNewPasswordError
		{
			get { return isNewPasswordError; }
			set { SetField(ref isNewPasswordError, value); }
		}
		public string PasswordErrorMessage
		{
			get { return passwordErrorMessage; }
			set { SetField(ref passwordErrorMessage, value); }
		}
		public ICommand OldPasswordIsChanged
		{
			get { return oldPasswordIsChanged; }
			set { oldPasswordIsChanged = value; }
		}
		public ICommand NewPasswordIsChanged
		{
			get { return newPasswordIsChanged; }
			set { newPasswordIsChanged = value; }
		}
		public bool PasswordSuccess
		{
			get { return passwordSuccess; }
			set { SetField(ref passwordSuccess, value); }
		}

        #endregion
    }
}
