/*
 * Backs the login page. The login command takes the view's PasswordBox and checks that both fields
 * are filled and that the username has the allowed form. It then looks the user up in UserInfo and
 * verifies the entered password through CryptoUtils. A match raises a page change to IntroPage
 * carrying one string property, and any failed step shows an error box and stays on the page. Two
 * further methods raise page changes to the registration views without string properties.
 */
using NetStat.Helpers;
using NetStat.Views;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace NetStat.ViewModels
{
    class LoginViewModel:BaseViewModel
	{
		//Local
		#region Fields 

		private ICommand _loginCommand;

		private Boolean _canExecute;
		private string _username;
		private string _userType;

		#endregion

		#region CTORS

		public LoginViewModel() 
		{
			// Never set to false in this class, so the login command's CanExecute returns true.
			_canExecute = true;
			LoginCommand = new RelayCommand(AttemptLogin, param => _canExecute);
			_username = "";
		}

		#endregion

		#region Public Members

		public void AttemptLogin(object parameter)
        {
			// The view passes its PasswordBox itself as the command parameter, and the password is
			// read from it here.
			PasswordBox p = parameter as PasswordBox;
			if (ValidateLogin(Username, p.Password))
			{
				if (AuthenticateCredentials(Username, p.Password))
				{
					ChangePageEventArgs args = new ChangePageEventArgs();
					args.NextPage = typeof(IntroPage);
					// The fixed string becomes StringProperties[0] for the next page, the slot
					// that the other view models here read into ActiveReport.
					args.StringProperties = new string[] { "VI_DEF1234" };
					OnChangePage(args);
				}
				else
					MessageBox.Show("Wrong username or password, try again.", "Authentication Failure", MessageBoxButton.OK, MessageBoxImage.Error);
			} 
			else
				MessageBox.Show("Invalid username or password, try again.", "Invalid Failure", MessageBoxButton.OK, MessageBoxImage.Error);

		}

		bool ValidateLogin(string username, string pwd)
        {
			if(string.IsNullOrEmpty(username) || string.IsNullOrEmpty(pwd))
				return false;

			//Username Validation
			string r = @"^(?=.{1,20}$)(?![_.])(?!.*[_.]{2})[a-zA-Z0-9._]+(?<![_.])$";
			// Allows 1 to 20 letters, digits, dots and underscores, with no dot or underscore
			// first, last or doubled: "a.b_c" passes, while "_ab", "ab." and "a..b" fail.
			Regex rx = new Regex(r);
			if (username.Length < 1 || username.Length > 20 || !rx.IsMatch(username))
				return false;
			return true;
		}

		bool AuthenticateCredentials(string username, string pwd)
        {
			Username = username;
			var result = false;

			using (DatabaseUtils db = new DatabaseUtils())
			{
				db.StartDbConnection();
				
				string querystring = "SELECT * FROM UserInfo where Username = @username";
				db.SetDbCommand(querystring);
				db.CmdToExecute.Parameters.AddWithValue("@username", username);
				using (var dt = db.GetDataTable())
				{
					if (dt.Rows.Count > 0)
                    {
						// Only the first matching row is checked; its third column is the stored
						// value that validatePassword compares the entered text against.
						if (CryptoUtils.validatePassword(pwd, dt.Rows[0][2].ToString().Trim()))
						{
							result = true;
						}
						
                    }
				}

				db.CloseDbConnection();				
			}

			return result;
		}

		public void ChangePageToRegistration(object param)
        {
			ChangePageEventArgs args = new ChangePageEventArgs();
			args.NextPage = typeof(RegistrationView);
			OnChangePage(args);
        }

		public void ChangePageToEvalRegistration(object param) 
        {
			ChangePageEventArgs args = new ChangePageEventArgs();
			args.NextPage = typeof(EvaluationRegistrationView);
			OnChangePage(args);
		}

        #endregion

        #region Properties

        public string Username
        {
			get { return _username; }
			set { _username = value; }
        }

		public string UserType
        {
			get { return _userType; }
			set { _userType = value; }
        }

        public ICommand LoginCommand
        {
            get { return _loginCommand; }
            set { _loginCommand = value; }
        }
        #endregion
    }
}
