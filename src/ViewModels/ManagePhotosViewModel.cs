/*
 * Backs a photo page that groups a report's screenshots by camera, one tab per camera name.
 * LoadViewModel finds the distinct camera names for ActiveReport. For each camera it refills Data
 * with that camera's shots and passes Data as the new tab's ScreenshotControls. Selecting a tab
 * clears Data and refills it from ScreenShots for that tab's heading and the report, and loading
 * ends by selecting the first tab. Each screenshot carries UpdateList, which removes matching
 * entries from Data.
 */
using System.Collections.ObjectModel;
using NetStat.Helpers;
using NetStat.Models;
using NetStat.Views;
using System.Data;
using System.Windows.Input;
using System.Linq;

namespace NetStat.ViewModels
{
    class ManagePhotosViewModel : BaseViewModel
    {
        #region Fields
        private ObservableCollection<ScreenshotControl> toDisplay;
		private ObservableCollection<TabControl> tabs;
		private TabControl selectedTab;
        #endregion

        #region Properties
		public ObservableCollection<ScreenshotControl> Data
        {
            get { return toDisplay; }
            set
            {
                SetField(ref toDisplay, value);

                if (value == null)
                    return;

                // The handler is attached to the new collection after SetField, so adding or
                // removing items raises Data as changed; a null assignment skips it.
                toDisplay.CollectionChanged += (sender, args) => OnPropertyChanged("Data");

            }
        }

		/// <summary>
		/// Every change to the collection raises Tabs as changed so that bindings refresh.
		/// </summary>
		public ObservableCollection<TabControl> Tabs
		{
			get { return tabs; }
			set
			{
				SetField(ref tabs, value);

				if (value == null)
					return;

				tabs.CollectionChanged += (sender, args) => OnPropertyChanged("Tabs");

			}
		}

		public TabControl SelectedTab
        {
			get { return selectedTab; }
			set 
            {
				// Assigning a tab clears Data and reloads it with the screenshots whose CameraName
				// equals the tab's Heading within ActiveReport.
				selectedTab = value;
				Data.Clear();

				//get ss for camera for heading
				using (DatabaseUtils db = new DatabaseUtils())
				{
					db.StartDbConnection();
					db.SetDbCommand("SELECT * From ScreenShots WHERE CameraName=@cam AND ReportNumber=@report");
					db.CmdToExecute.Parameters.AddWithValue("@cam", selectedTab.Heading);
					db.CmdToExecute.Parameters.AddWithValue("@report", ActiveReport);
					using (var dt = db.GetDataTable())
					{
						if (dt.Rows.Count > 0)
						{
							foreach (DataRow row in dt.Rows)
							{
								
								bool isIncluded = false;

								// IsIncluded is read as a 64-bit integer: 0 leaves the screenshot
								// unchecked, and any other value checks it.
								if(row.Field<long>("IsIncluded") == 0)
                                {
									isIncluded = false;
                                }else
                                {
									isIncluded = true;
                                }

								Data.Add(new ScreenshotControl
								{
									DeviceName = row.Field<string>("CameraName"),
									Image = Converters.ByteArrayToBitmapImageConverter(row.Field<byte[]>("ImageData")),
									DateTime = row.Field<string>("DateTime"),
									ReportNumber = ActiveReport,
									RefreshButton = UpdateList,
									IsChecked = isIncluded
								});
							}
						}
					}
				}
			}
        }



		#endregion

		#region CTORS
		public ManagePhotosViewModel()
        {
			UpdateList = new RelayCommand(ApplyUpdates, param => true);
			BackButton = new RelayCommand(ChangePageBack, param => true);
		}

		#endregion

		#region Public Members

		/// <summary>
		/// Expects the active report as the first string property.
		/// </summary>
		public override void LoadViewModel(ChangePageEventArgs args)
        {
			ActiveReport = args.StringProperties[0];

			Data = new ObservableCollection<ScreenshotControl>();
			Tabs = new ObservableCollection<TabControl>();

			//Get all camera names
			var cameras = new System.Collections.Generic.List<string>();
			using (DatabaseUtils db = new DatabaseUtils())
			{
				db.StartDbConnection();
				db.SetDbCommand("SELECT CameraName From Screenshots WHERE ReportNumber=@report");
				db.CmdToExecute.Parameters.AddWithValue("@report", ActiveReport);
				using (var dt = db.GetDataTable())
				{
					if (dt.Rows.Count > 0)
					{
						foreach (DataRow row in dt.Rows)
						{
							// Keeps each camera once, in the order it first appears in the query
							// result, which sets the tab order.
							if (!cameras.Contains(row.Field<string>("CameraName")))
								cameras.Add(row.Field<string>("CameraName"));
						}

						foreach (var camera in cameras)
						{
							//get ss for camera for heading
							Data.Clear();
							db.SetDbCommand("SELECT * From ScreenShots WHERE CameraName=@cam AND ReportNumber=@report");
							db.CmdToExecute.Parameters.AddWithValue("@report", ActiveReport);
							db.CmdToExecute.Parameters.AddWithValue("@cam", camera);
							using (var innerDt = db.GetDataTable())
							{
								if (innerDt.Rows.Count > 0)
								{
									foreach (DataRow row in innerDt.Rows)
									{
										bool isIncluded = false;

										if (row.Field<long>("IsIncluded") == 0)
										{
											isIncluded = false;
										}
										else
										{
											isIncluded = true;
										}

										Data.Add(new ScreenshotControl
										{
											DeviceName = row.Field<string>("CameraName"),
											Image = Converters.ByteArrayToBitmapImageConverter(row.Field<byte[]>("ImageData")),
											DateTime = row.Field<string>("DateTime"),
											ReportNumber = ActiveReport,
											RefreshButton = UpdateList,
											IsChecked = isIncluded
										});

									}
								}

							}
							
							Tabs.Add(new TabControl {Heading = camera, ScreenshotControls = Data });
						}


					}
				}

				// Selecting the first tab runs the SelectedTab setter, a second query that leaves
				// Data holding that camera's shots; with no screenshots, no tab is selected and
				// Data stays empty.
				if (Tabs.Count > 0)
					SelectedTab = this.Tabs[0];
			}

        }

		public void ApplyUpdates(object param)
        {
			ScreenshotControl item = param as ScreenshotControl;
			
			// Matches on DateTime and DeviceName rather than by reference, and copies the matches
			// with ToList first, because removing from Data while enumerating it would throw.
			foreach(var toRemove in Data.Where(ss => ss.DateTime == item.DateTime && ss.DeviceName == item.DeviceName).ToList())
				Data.Remove(toRemove);
		}

		public void ChangePageBack(object param)
		{
			ChangePageEventArgs args = new ChangePageEventArgs();
			// Returns to ReportingView with the same active report.
			args.NextPage = typeof(ReportingView);
			args.StringProperties = new string[] { ActiveReport };
			OnChangePage(args);
		}

        #endregion

        #region Commands
        /// <summary>
        /// Given to every ScreenshotControl as its RefreshButton, with ApplyUpdates as its action.
        /// </summary>
        public ICommand UpdateList { get; set; }
		public ICommand Save { get; set; }
        public ICommand BackButton { get; set; }
        #endregion
    }
}
