using NetStat.Helpers;
using NetStat.Views;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace NetStat.ViewModels
{
    /// <summary>
    /// The start of the program: it prepares the database, shows the sign-in page and then builds
    /// each page that a view model asks for, with that page's view model.
    /// </summary>
    class ApplicationViewModel
    {
        /// <summary>
        /// The popups that are open now; each PopupContainer adds itself.
        /// </summary>
        public static List<Window> PopupManager = new List<Window>();

        /// <summary>
        /// The addresses whose web page is open in a popup, so that none is opened twice.
        /// </summary>
        public static List<string> OpenCameras = new List<string>();

        private static readonly Dictionary<Type, Type> PageViewModels = new Dictionary<Type, Type>
        {
            { typeof(LoginView), typeof(LoginViewModel) },
            { typeof(DeviceLibraryView), typeof(DeviceLibraryViewModel) },
            { typeof(ManageDeviceTypesView), typeof(ManageDeviceTypesViewModel) },
            { typeof(ManageAccountView), typeof(ManageAccountViewModel) },
            { typeof(ManagePhotosView), typeof(ManagePhotosViewModel) },
            { typeof(PingGeneratorView), typeof(PingGeneratorViewModel) }
        };

        private readonly MainWindow _window;

        public ApplicationViewModel(MainWindow window)
        {
            _window = window;

            using (DatabaseUtils dbUtils = new DatabaseUtils())
            {
                if (!dbUtils.InitDatabse(FilePathBuilder.BuildAppPath()))
                {
                    Application.Current.Shutdown();
                    return;
                }
            }

            ChangePage(this, new ChangePageEventArgs { NextPage = typeof(LoginView) });
        }

        /// <summary>
        /// Appends a timestamped line to the log file in the NeTester folder.
        /// </summary>
        public static void LogEvent(string message)
        {
            File.AppendAllText(FilePathBuilder.BuildAppPath() + "NeTesterLog.txt", DateTime.Now + ": " + message + Environment.NewLine);
        }

        /// <summary>
        /// A page with no view model of its own gets a plain BaseViewModel, which keeps the active
        /// report for the hub buttons.
        /// </summary>
        private void ChangePage(object sender, ChangePageEventArgs args)
        {
            Page page = (Page)Activator.CreateInstance(args.NextPage);

            BaseViewModel viewModel;
            if (PageViewModels.TryGetValue(args.NextPage, out Type viewModelType))
            {
                viewModel = (BaseViewModel)Activator.CreateInstance(viewModelType);
            }
            else
            {
                viewModel = new BaseViewModel();
                if (args.StringProperties != null && args.StringProperties.Length > 0)
                    viewModel.ActiveReport = args.StringProperties[0];
            }

            viewModel.ChangePage += ChangePage;
            viewModel.LoadViewModel(args);
            page.DataContext = viewModel;
            _window.Navigate(page);
        }
    }
}
