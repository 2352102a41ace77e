/*
 * Backs a page that edits the list of device types as an in-memory DataTable bound to a grid.
 * LoadViewModel copies each DeviceTypes row into ConfigurationTable, with IsMain turned into a
 * boolean. The add and remove commands edit only that table. Nothing reaches the database until
 * SaveChanges, which asks for confirmation and then replaces the whole DeviceTypes table with the
 * edited rows in one transaction. The back command returns to DeviceLibraryView with the active
 * report.
 */
using NetStat.Helpers;
using NetStat.Views;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace NetStat.ViewModels
{
    class ManageDeviceTypesViewModel:BaseViewModel
    {
		#region Fields

		//Navigation
		private ICommand backButton;
		private DataTable configurationTable;
		private object selectedRow;
		private ICommand removeRowButton;
		private ICommand saveButtonPress;
		private ICommand addDeviceTypePress;
		#endregion

		#region CTOR
		public ManageDeviceTypesViewModel()
		{
			BackButton = new RelayCommand(ChangePageBack, param => true);
			RemoveRowButton = new RelayCommand(RemoveRow, param => true);
			AddDeviceTypePress = new RelayCommand(AddDeviceType, param => true);
			SaveButtonPress = new RelayCommand(SaveChanges, param => true);
			
		}
		#endregion

		#region Properties
		public ICommand BackButton
		{
			get { return backButton; }
			set { backButton = value; }
		}

		public DataTable ConfigurationTable
		{
			get { return configurationTable; }
			set
			{
				SetField(ref configurationTable, value);

				// Each assigned table gets its own handlers, so any row change, deletion or new
				// row raises ConfigurationTable as changed and the bound grid refreshes.
				configurationTable.RowChanged += (sender, e) => OnPropertyChanged("ConfigurationTable");
				configurationTable.RowDeleted += (sender, e) => OnPropertyChanged("ConfigurationTable");
				configurationTable.TableNewRow += (sender, e) => OnPropertyChanged("ConfigurationTable");
			}
		}

		public object SelectedRow
		{
			get { return selectedRow; }
			set { SetField(ref selectedRow, value); }
		}

		public ICommand RemoveRowButton
		{
			get { return removeRowButton; }
			set { removeRowButton = value; }
		}
		public ICommand SaveButtonPress
        {
			get { return saveButtonPress; }
			set { saveButtonPress = value; }
        }
		public ICommand AddDeviceTypePress
        {
			get { return addDeviceTypePress; }
			set { addDeviceTypePress = value; }
        }
        #endregion

        #region Public Members
        public override void LoadViewModel(ChangePageEventArgs args)
		{
			base.LoadViewModel(args);

			ActiveReport = args.StringProperties[0];
			ConfigurationTable = new DataTable();
			// Both columns are added without a type and so hold strings: true is stored as "True",
			// which SaveChanges turns back into a boolean with Convert.ToBoolean.
			ConfigurationTable.Columns.Add("DeviceType");
			ConfigurationTable.Columns.Add("IsMain");

			using (DatabaseUtils db = new DatabaseUtils())
			{
				db.StartDbConnection();

				string sqlString = "SELECT * FROM DeviceTypes";
				db.SetDbCommand(sqlString);
				using (var dt = db.GetDataTable())
				{
					foreach (DataRow row in dt.Rows)
					{
						DataRow newRow = ConfigurationTable.NewRow();

						newRow["DeviceType"] = row["DeviceType"].ToString();
						// IsMain is read as text and parsed, so "1" gives true while "0" or any
						// other integer gives false; non-numeric text makes int.Parse throw.
						if (int.Parse(row["IsMain"].ToString()) == 1)
						{
							newRow["IsMain"] = true;
						}
						else
						{
							newRow["IsMain"] = false;
						}

						ConfigurationTable.Rows.Add(newRow);
					}
				}
				db.CloseDbConnection();
			}
        }
		public void ChangePageBack(object param)
		{
			ChangePageEventArgs args = new ChangePageEventArgs();
			args.NextPage = typeof(DeviceLibraryView);
			args.StringProperties = new string[] { ActiveReport };
			OnChangePage(args);
		}

		public void RemoveRow(object param)
        {
            try
            {
				// SelectedRow must be the grid's DataRowView; with nothing selected the cast
				// yields null, and that exception, like any other here, is only logged.
				DataRow row = (SelectedRow as DataRowView).Row;
				ConfigurationTable.Rows.Remove(row);
            }
            catch (Exception e)
            {
				ApplicationViewModel.LogEvent(e.Message);
            }
		}

		public void SaveChanges(object param)
        {
			// Declining the dialog leaves both the database and the edited table untouched.
			if (System.Windows.Forms.MessageBox.Show("If you remove a device type, any device currently configured as said type will need to be assigned a new type. \r\n\nAre you sure you want to Save these changes?", "Warning!", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Exclamation) == System.Windows.Forms.DialogResult.Yes)
			{
				try
				{
					using (DatabaseUtils db = new DatabaseUtils())
					{
						db.StartDbConnection();
						// One transaction: a failed insert rolls the delete back when it is disposed.
						using (var transaction = db.DbConnection.BeginTransaction())
						{
							// Every stored type is deleted, and the edited rows are then inserted
							// in their current table order, so the committed table matches
							// ConfigurationTable.
							string sqlstring = "DELETE FROM DeviceTypes";
							db.SetDbCommand(sqlstring);
							db.ExecuteCommandNoCatch();
							foreach (DataRow row in ConfigurationTable.Rows)
							{
								sqlstring = "INSERT INTO DeviceTypes(DeviceType, IsMain) VALUES (@type, @ismain)";
								db.SetDbCommand(sqlstring);
								db.CmdToExecute.Parameters.AddWithValue("@type", row.Field<string>("DeviceType"));
								db.CmdToExecute.Parameters.AddWithValue("@ismain", Convert.ToBoolean(row["IsMain"]));
								db.ExecuteCommandNoCatch();
							}
							transaction.Commit();
						}
						db.CloseDbConnection();
					}
				}
				catch (Exception e)
				{
					// A failure partway through is shown and logged, the table keeps its old rows and
					// the success message is skipped.
					System.Windows.Forms.MessageBox.Show(e.Message, "DB Command Execution Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
					ApplicationViewModel.LogEvent(e.Message);
					return;
				}

				// Shown only after the commit, since the catch returns before this line.
				System.Windows.Forms.MessageBox.Show("Successfully saved configuration!", "Success", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
			}
        }

		public void AddDeviceType(object param)
        {
			DataRow row = ConfigurationTable.NewRow();
			// New rows start with the name NewDeviceType and IsMain false, and they exist only in
			// the table until saved.
			row["DeviceType"] = "NewDeviceType";
			row["IsMain"] = false;

			ConfigurationTable.Rows.Add(row);
			// Selected as the grid's DataRowView, the form that RemoveRow reads.
			SelectedRow = ConfigurationTable.DefaultView.Cast<DataRowView>().First(view => view.Row == row);
        }

		#endregion

	}
}
