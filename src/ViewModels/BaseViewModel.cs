/*
 * Navigation base for the app's view models: each button command builds a ChangePageEventArgs
 * naming the next view type and raises ChangePage, leaving the page swap to whichever subscriber
 * is attached. Most of these requests carry the current ActiveReport as their one string property.
 * ActiveReport and the icon and trigger properties notify through SetField. The command and Can*
 * properties are plain fields that raise nothing. The constructor wires every command, and
 * BaseDispose (also run by the finalizer) clears the navigation commands and icons and detaches
 * both events. Subclasses hook in through the virtual LoadViewModel and OnChangePage.
 */
using NetStat.Helpers;
using NetStat.Views;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace NetStat.ViewModels
{
    class BaseViewModel : INotifyPropertyChanged
    {
        //Interface declarations
        public delegate void EventHandler(object sender, ChangePageEventArgs p);

        /// <summary>
        /// Raised only by OnChangePage. Subscribers must attach after construction, because the
        /// constructor sets it to null.
        /// </summary>
        public event EventHandler ChangePage;
        public event PropertyChangedEventHandler PropertyChanged;

        //Fields
        private ICommand intro;
        /// <summary>
        /// The Can* flags are read by each command's predicate lambda each time it runs, so
        /// changing one later changes what that predicate returns; setting them raises no
        /// PropertyChanged.
        /// </summary>
        private bool canIntro;

        private ICommand deviceLibrary;
        private bool canDeviceLibrary;

        private ICommand discovery;
        private bool canDiscovery;

        private ICommand reporting;
        private bool canReporting;

        /// <summary>
        /// Backs TestGenerator and CanTestGenerator; the field and property names differ, so check
        /// both when renaming.
        /// </summary>
        private ICommand pingGenerator;
        private bool canPingGenerator;

        /// <summary>
        /// Back ImportLib and ExportLib, whose predicates always return true.
        /// </summary>
        private ICommand import;
        private ICommand export;

        private ICommand editDevices;

        private ICommand manageAccount;

        private ICommand openReport;

        private ICommand newReport;

        private ICommand managePhotos;

        private string discoveryIcon;
        private string reportingIcon;
        private string deviceLibraryIcon;

        /// <summary>
        /// Set only to false in this class; notifies through SetField like the icons.
        /// </summary>
        private bool deviceLibraryNotificationTrigger;

        private string pingGeneratorIcon;

        /// <summary>
        /// Copied into StringProperties by almost every ChangePageTo method, so the next page
        /// receives whichever report is active at the moment of navigation.
        /// </summary>
        private string _activeReport;

        public string ActiveReport
        {
            get
            {
                return _activeReport;
            }

            set
            {
                // No event is raised when the new value equals the current one.
                SetField(ref _activeReport, value, nameof(ActiveReport));
            }
        }

        #region Constructor
        public BaseViewModel()
        {
            //--- Initialize Commands ---//
            //Intro Button
            CanIntro = true;
            // The lambda reads CanIntro when called rather than capturing its current value.
            Intro = new RelayCommand(ChangePageToIntro, param => this.CanIntro);

            //Device Library
            CanDeviceLibrary = true;
            DeviceLibrary = new RelayCommand(ChangePageToDeviceLibrary, param => this.CanDeviceLibrary);
            // Icons start as empty strings. PropertyChanged is still null during construction, so
            // these changes notify no one.
            DeviceLibraryIcon = "";
            // Equal to the bool default, so SetField returns false here and raises nothing.
            DeviceLibraryNotificationTrigger = false;

            //Test Generator
            CanTestGenerator = true;
            TestGenerator = new RelayCommand(ChangePageToPingGenerator, param => this.CanTestGenerator);
            TestGeneratorIcon = "";

            //Discovery
            CanDiscovery = true;
            Discovery = new RelayCommand(ChangePageToDiscovery, param => this.CanDiscovery);
            DiscoveryIcon = "";

            //Reporting
            CanReporting = true;
            Reporting = new RelayCommand(ChangePageToReporting, param => this.CanReporting);
            ReportingIcon = "";

            // Device Library Definition
            ImportLib = new RelayCommand(ImportLibrary, param => true);
            ExportLib = new RelayCommand(ExportLibrary, param => true);

            //Open Report
            OpenReport = new RelayCommand(ChangePageToOpenReport, param => true);

            //Manage Devices
            EditDevices = new RelayCommand(ChangePageToManageDevices, param => true);

            //Manage Account
            ManageAccount = new RelayCommand(ChangePageToManageAccount, param => true);

            //Start New Report
            StartNewReport = new RelayCommand(ChangePageToNewReport, param => true);

            //Manage Photos
            ManagePhotos = new RelayCommand(ChangePageToManagePhotos, param => true);

            // Leaves the new object with no ChangePage subscriber; the page host has to attach its
            // own handler afterwards.
            ChangePage = null;
        }

        /// <summary>
        /// Clears the five navigation commands, their icons and both events. ImportLib, ExportLib,
        /// OpenReport, EditDevices, ManageAccount, StartNewReport, ManagePhotos and ActiveReport
        /// keep their values. After this call, OnChangePage and OnPropertyChanged find no handler
        /// and do nothing. A second call changes nothing further, since the icons are already null.
        /// </summary>
        public void BaseDispose()
        {
            Intro = null;

            DeviceLibrary = null;
            // Icon setters go through SetField, so while PropertyChanged is still attached these
            // null assignments notify listeners; the event is detached only at the end.
            DeviceLibraryIcon = null;

            TestGenerator = null;
            TestGeneratorIcon = null;

            Reporting = null;
            ReportingIcon = null;

            Discovery = null;
            DiscoveryIcon = null;

            ChangePage = null;

            PropertyChanged = null;
        }

        /// <summary>
        /// Calls the same cleanup when the garbage collector finalizes the object.
        /// </summary>
        ~BaseViewModel()
        {
            BaseDispose();
        }
        #endregion

        #region Public Functions

        /// <summary>
        /// Copying the event to a local before invoking means a handler removed between the null
        /// check and the call cannot cause a null reference. Being virtual, it lets a subclass
        /// intercept every navigation request.
        /// </summary>
        protected virtual void OnChangePage(ChangePageEventArgs e)
        {
            EventHandler handler = ChangePage;
            handler?.Invoke(this, e);
        }

        /// <summary>
        /// Empty hook for subclasses, given the ChangePageEventArgs that led to their page.
        /// </summary>
        public virtual void LoadViewModel(ChangePageEventArgs args)
        {

        }

        #endregion

        #region Property interfaces

        /// <summary>
        /// Same local-copy pattern as OnChangePage; nothing happens when no handler is attached.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }


        /// <summary>
        /// Uses the type's default equality comparer. Example: with DeviceLibraryIcon at "",
        /// setting "" returns false with no event, while setting "x" stores it, raises
        /// PropertyChanged("DeviceLibraryIcon") and returns true. CallerMemberName fills the name
        /// when it is omitted, though the callers here pass nameof explicitly.
        /// </summary>
        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }
        #endregion

        #region Command Definitions
        //Commands
        private void ImportLibrary(object param)
        {
            // This local named import hides the import command field inside the method. A new
            // helper instance is made on each call.
            var import = new Helpers.ImportDeviceLibrary();
            import.LoadDevices();
        }

        private void ExportLibrary(object param)
        {
            // Export uses the same helper type as import, calling its ExportLibrary method.
            var export = new Helpers.ImportDeviceLibrary();
            export.ExportLibrary();
        }

        /// <summary>
        /// Every ChangePageTo method follows this shape: set NextPage to a view type, attach
        /// ActiveReport, then raise ChangePage.
        /// </summary>
        public void ChangePageToIntro(object parameter)
        {
            ChangePageEventArgs args = new ChangePageEventArgs();
            args.NextPage = typeof(IntroPage);
            // The array always has exactly one element, even when ActiveReport is null.
            args.StringProperties = new string[] { ActiveReport };
            OnChangePage(args);
        }

        public void ChangePageToDeviceLibrary(object parameter)
        {
            ChangePageEventArgs args = new ChangePageEventArgs();
            args.NextPage = typeof(DeviceLibraryView);
            args.StringProperties = new string[] { ActiveReport };
            OnChangePage(args);
        }

        public void ChangePageToPingGenerator(object parameter)
        {
            ChangePageEventArgs args = new ChangePageEventArgs();
            // The TestGenerator command leads to this PingGeneratorView.
            args.NextPage = typeof(PingGeneratorView);
            args.StringProperties = new string[] { ActiveReport};
            OnChangePage(args);
        }

        public void ChangePageToDiscovery(object parameter)
        {
            ChangePageEventArgs args = new ChangePageEventArgs();
            args.NextPage = typeof(DiscoveryView);
            args.StringProperties = new string[] { ActiveReport};
            OnChangePage(args);
        }

        public void ChangePageToReporting(object parameter)
        {
            ChangePageEventArgs args = new ChangePageEventArgs();
            args.NextPage = typeof(ReportingView);
            args.StringProperties = new string[] { ActiveReport};
            OnChangePage(args);
        }

        public void ChangePageToManageAccount(object parameter)
        {
            ChangePageEventArgs args = new ChangePageEventArgs();
            args.NextPage = typeof(ManageAccountView);
            args.StringProperties = new string[] { ActiveReport};
            OnChangePage(args);
        }

        public void ChangePageToOpenReport(object parameter)
        {
            ChangePageEventArgs args = new ChangePageEventArgs();
            args.NextPage = typeof(OpenReportView);
            args.StringProperties = new string[] { ActiveReport };
            OnChangePage(args);
        }

        public void ChangePageToManageDevices(object parameter)
        {
            ChangePageEventArgs args = new ChangePageEventArgs();
            // The EditDevices command lands on ManageDeviceTypesView.
            args.NextPage = typeof(ManageDeviceTypesView);
            args.StringProperties = new string[] { ActiveReport};
            OnChangePage(args);
        }
        public void ChangePageToNewReport(object parameter)
        {
            ChangePageEventArgs args = new ChangePageEventArgs();
            args.NextPage = typeof(StartNewReportView);
            args.StringProperties = new string[] { ActiveReport};
            OnChangePage(args);
        }

        public void ChangePageToManagePhotos(object parameter)
        {
            ChangePageEventArgs args = new ChangePageEventArgs();
            args.NextPage = typeof(ManagePhotosView);
            args.StringProperties = new string[] { ActiveReport};
            OnChangePage(args);
        }

        /// <summary>
        /// Unlike the other navigation methods, the two registration methods set no
        /// StringProperties, so ActiveReport is not passed on. No command in this class invokes
        /// them.
        /// </summary>
        public void ChangePageToRegistration(object parameter)
        {
            ChangePageEventArgs args = new ChangePageEventArgs();
            args.NextPage = typeof(RegistrationView);
            OnChangePage(args);
        }

        public void ChangePageToEvaluationRegistration(object parameter)
        {
            ChangePageEventArgs args = new ChangePageEventArgs();
            args.NextPage = typeof(EvaluationRegistrationView);
            OnChangePage(args);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The command properties are plain get/set with no notification, so replacing a command
        /// after the view has bound to it tells no listener.
        /// </summary>
        public ICommand Intro
        {
            get
            {
                return intro;
            }

            set
            {
                intro = value;
            }
        }

        /// <summary>
        /// Plain flag with no notification, read by the Intro predicate.
        /// </summary>
        public bool CanIntro
        {
            get
            {
                return canIntro;
            }

            set
            {
                canIntro = value;
            }
        }

        public ICommand DeviceLibrary
        {
            get
            {
                return deviceLibrary;
            }

            set
            {
                deviceLibrary = value;
            }
        }

        public bool CanDeviceLibrary
        {
            get
            {
                return canDeviceLibrary;
            }

            set
            {
                canDeviceLibrary = value;
            }
        }

        /// <summary>
        /// Notifies through SetField; BaseDispose sets it to null.
        /// </summary>
        public string DeviceLibraryIcon
        {
            get
            {
                return deviceLibraryIcon;
            }

            set
            {
                SetField(ref deviceLibraryIcon, value, nameof(DeviceLibraryIcon));
            }
        }

        /// <summary>
        /// Raises PropertyChanged only when the value actually flips.
        /// </summary>
        public bool DeviceLibraryNotificationTrigger
        {
            get
            {
                return deviceLibraryNotificationTrigger;
            }

            set
            {
                SetField(ref deviceLibraryNotificationTrigger, value, nameof(DeviceLibraryNotificationTrigger));
            }
        }

        /// <summary>
        /// Exposes the pingGenerator field, which drives PingGeneratorView.
        /// </summary>
        public ICommand TestGenerator
        {
            get
            {
                return pingGenerator;
            }

            set
            {
                pingGenerator = value;
            }
        }

        /// <summary>
        /// Reads and writes canPingGenerator, the flag used by the TestGenerator predicate.
        /// </summary>
        public bool CanTestGenerator
        {
            get
            {
                return canPingGenerator;
            }

            set
            {
                canPingGenerator = value;
            }
        }

        /// <summary>
        /// Backed by pingGeneratorIcon but reports the name TestGeneratorIcon in PropertyChanged.
        /// </summary>
        public string TestGeneratorIcon
        {
            get
            {
                return pingGeneratorIcon;
            }

            set
            {
                SetField(ref pingGeneratorIcon, value, nameof(TestGeneratorIcon));
            }
        }

        public ICommand Discovery
        {
            get
            {
                return discovery;
            }

            set
            {
                discovery = value;
            }
        }

        public bool CanDiscovery
        {
            get
            {
                return canDiscovery;
            }

            set
            {
                canDiscovery = value;
            }
        }

        public string DiscoveryIcon
        {
            get
            {
                return discoveryIcon;
            }

            set
            {
                SetField(ref discoveryIcon, value, nameof(DiscoveryIcon));
            }
        }

        public ICommand Reporting
        {
            get
            {
                return reporting;
            }

            set
            {
                reporting = value;
            }
        }

        public bool CanReporting
        {
            get
            {
                return canReporting;
            }

            set
            {
                canReporting = value;
            }
        }

        public string ReportingIcon
        {
            get
            {
                return reportingIcon;
            }
            set
            {
                SetField(ref reportingIcon, value, nameof(ReportingIcon));
            }
        }

        /// <summary>
        /// Not cleared by BaseDispose.
        /// </summary>
        public ICommand ImportLib
        {
            get
            {
                return import;
            }

            set
            {
                import = value;
            }
        }

        /// <summary>
        /// Not cleared by BaseDispose; always executable.
        /// </summary>
        public ICommand ExportLib
        {
            get
            {
                return export;
            }

            set
            {
                export = value;
            }
        }

        public ICommand EditDevices
        {
            get
            {
                return editDevices;
            }

            set
            {
                editDevices = value;
            }
        }

        public ICommand ManageAccount
        {
            get
            {
                return manageAccount;
            }

            set
            {
                manageAccount = value;
            }
        }

        public ICommand OpenReport
        {
            get
            {
                return openReport;
            }

            set
            {
                openReport = value;
            }
        }

        /// <summary>
        /// Backed by the newReport field and leads to StartNewReportView.
        /// </summary>
        public ICommand StartNewReport
        {
            get
            {
                return newReport;
            }

            set
            {
                newReport = value;
            }
        }

        /// <summary>
        /// Leads to ManagePhotosView and survives BaseDispose like the other always-enabled
        /// commands.
        /// </summary>
        public ICommand ManagePhotos
        {
            get
            {
                return managePhotos;
            }

            set
            {
                managePhotos = value;
            }
        }

        #endregion
    }
}
