using NetStat.Helpers;
using NetStat.Models;
using System.Collections.Generic;
using System.Data;
using System.Windows.Input;

namespace NetStat.ViewModels
{
    /// <summary>
    /// View model for the test generator page: it lists the active report's ping tests and opens
    /// the selected test's web page and bandwidth save prompt.
    /// </summary>
    class PingGeneratorViewModel : BaseViewModel
    {
        #region Fields
        private List<PingTest> tests;
        private PingTest selectedTest;
        #endregion

        #region CTORS
        public PingGeneratorViewModel()
        {
            OpenWebPage = new RelayCommand(OpenPopup, param => SelectedTest != null);
            SaveBandwidth = new RelayCommand(OpenSaveBandwidthPrompt, param => SelectedTest != null);
            BackButton = new RelayCommand(ChangePageToIntro, param => true);
        }
        #endregion

        #region Public Members
        public override void LoadViewModel(ChangePageEventArgs args)
        {
            ActiveReport = args.StringProperties[0];

            var loaded = new List<PingTest>();
            using (DatabaseUtils db = new DatabaseUtils())
            {
                db.StartDbConnection();
                db.SetDbCommand("SELECT * FROM PingTests WHERE ReportNumber=@report");
                db.CmdToExecute.Parameters.AddWithValue("@report", ActiveReport);
                using (var dt = db.GetDataTable())
                {
                    foreach (DataRow row in dt.Rows)
                        loaded.Add(RowToModel.ToModel<PingTest>(row));
                }
                db.CloseDbConnection();
            }
            Tests = loaded;
        }

        /// <summary>
        /// A device whose page is already open in a popup gets no second one. Closing the popup
        /// frees its address and takes it off PopupManager.
        /// </summary>
        public void OpenPopup(object param)
        {
            if (ApplicationViewModel.OpenCameras.Contains(SelectedTest.IPAddress))
                return;

            ApplicationViewModel.OpenCameras.Add(SelectedTest.IPAddress);
            PopupContainer popup = new PopupContainer(SelectedTest);
            popup.HiddenClosing.Command = new RelayCommand(p => ApplicationViewModel.PopupManager.Remove(popup), p => true);
            popup.Show();
        }

        /// <summary>
        /// A test with no bandwidth results saves empty results.
        /// </summary>
        public void OpenSaveBandwidthPrompt(object param)
        {
            new SaveBandwidthPrompt(SelectedTest.Bandwidth ?? "", ActiveReport).ShowDialog();
        }
        #endregion

        #region Properties
        public List<PingTest> Tests
        {
            get { return tests; }
            set { SetField(ref tests, value); }
        }

        public PingTest SelectedTest
        {
            get { return selectedTest; }
            set { SetField(ref selectedTest, value); }
        }

        public ICommand OpenWebPage { get; set; }
        public ICommand SaveBandwidth { get; set; }
        public ICommand BackButton { get; set; }
        #endregion
    }
}
