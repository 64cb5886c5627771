/*
 * Code-behind for the main Xamarin.Forms page: it switches between the map, device, controller,
 * settings and help views and drives a map editor toolbar around the TrackMap control. Key presses
 * from the Android host are turned into named map commands, with Ctrl and Shift tracked as flags
 * that change which command is sent and by how much. Only one view model lives at a time in
 * _currentVM; the DeviceTypesVM and MapsVM getters replace it whenever the other type is asked
 * for, and both share one lazily created service and repository. Map loading runs in background
 * tasks, with UI changes sent back through BeginInvokeOnMainThread. MapsVM property notifications
 * then refresh the pickers, lists and map.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Contract.Miscellaneous;
using Contract.Model;
using Contract.Interface;
using Xamarin.Forms;
using System.ComponentModel;
using ControlLib.Controls;
using TowerOperator.Properties;
using Contract.Enum;
using Contract.Model.Settings;
using Contract.ViewModel;
using Repository;

namespace TowerOperator
{
    public partial class Main : ContentPage
    {
        #region Color Constants

        /// <summary>
        /// Message and map colours are read from hex strings in the resource file when the page is
        /// created, so a badly formed resource fails at construction.
        /// </summary>
        private static Color InfoMessageColor = Color.FromHex(Properties.Resources.COL_INFOMSGTEXT);
        private Color ErrorMessageColor = Color.FromHex(Properties.Resources.COL_ERRORMSGTEXT);
        private Color ConfirmMessageColor = Color.LightGreen;

        private Color MapConnectedColor = Color.FromHex(Properties.Resources.COL_MAPS_REGIONMAPCONNECTED);
        private Color MapDisconnectedColor = Color.FromHex(Properties.Resources.COL_DETAIL_PANEL_LVL1);
        
        #endregion Color Constants

        public bool PermissionsOK { get; set; }

        int _failCount = 0;
        int _failDisplayThreshold = 3;
        int _failWarningThreshold = 2;

        /// <summary>
        /// Default step sizes for keyboard nudges and rotation; holding Shift swaps in the fine
        /// values through ShiftAmount and RotationAmount.
        /// </summary>
        const double DefaultShiftAmount = 5;
        const double DefaultRotationAmount = 15;
        const double DefaultFineRotationAmount = 1;

        PageModel _pageModel;
        ITowerRepository _repository;
        IWifiControllerService _wifiControllerService;
        /// <summary>
        /// Holds whichever view model was last requested; asking for a different type through its
        /// property discards this one and builds a new one.
        /// </summary>
        BaseVM _currentVM;

        /// <summary>
        /// Set from the map's edit counts in OnEditChanges and cleared when the page appears; it
        /// shows whether the map has unsaved edits.
        /// </summary>
        bool _editChanges;
        bool _isConnected;
        bool _editMode;
        bool _controlDown;
        /// <summary>
        /// Set and cleared by KeyDown/KeyUp, and also cleared whenever a toolbox item is picked or
        /// the selection becomes empty.
        /// </summary>
        bool _shiftDown;
        /// <summary>
        /// Records whether Ctrl was held when a map feature was picked from the toolbox; logical
        /// devices always clear it.
        /// </summary>
        bool _stickyFeature;
        bool _keyBoardOpen;
        int _selectionCount;
        int _editChangeCount;
        int _redoCount;
        int? _currentSelectedLogicalDeviceTypeControlId;

        public Main()
        {
            // InitializeComponent must run first so the named controls exist before anything below
            // or later handlers touches them.
            InitializeComponent();
            _pageModel = new PageModel();
            // The static page model is shared with every view model for building messages, so it
            // must be set before any view model is created.
            BaseVM.PageModelStatic = _pageModel; //static, for building messages

            BaseVM.Resources = Properties.Resources.ResourceManager; //for string lookups

            //Setting Service.SubnetString here preempts the update in Service.HttpTimeout(set)
            if(SettingsVM.SelectedOperatingNet != null && SettingsVM.SelectedOperatingNet.SubnetString != null) Service.SubnetString = SettingsVM.SelectedOperatingNet.SubnetString;
            // Reading Service here creates the Wi-Fi controller service on first use. Timeouts
            // below 500 are ignored and keep the service default; for example, a setting of 300
            // leaves it unchanged, while 2000 is applied.
            if(SettingsVM.WiFiTimeout >= 500) Service.HttpTimeout = SettingsVM.WiFiTimeout;

            BindingContext = this;

            // Going through the DeviceTypesVM property creates a DeviceTypesVM (and the shared
            // service and repository) and stores it in _currentVM before loading its data.
            DeviceTypesVM.UpdateData();
        }

        #region Device Orientation
        protected override void OnSizeAllocated(double width, double height)
        {
            // Font sizes are worked out again on every layout pass, so rotating the device
            // switches between the wide and narrow sets.
            SetFontSize((int)width);
            base.OnSizeAllocated(width, height);
        }

        private void SetFontSize(int width)
        {
            // Above 500 units the page fits two 250-wide columns and uses the wide set; for
            // example, a width of 480 gets the narrow sizes. int.Parse throws if a font resource
            // is not a whole number.
            if (width > 500) //250 per column
            {
                _pageModel.TinyFontSize = int.Parse(Properties.Resources.PT_FONTSIZE_WIDE_TINY);
                _pageModel.SmallFontSize = int.Parse(Properties.Resources.PT_FONTSIZE_WIDE_SMALL);
                _pageModel.MediumFontSize = int.Parse(Properties.Resources.PT_FONTSIZE_WIDE_MEDIUM);
                _pageModel.LargeFontSize = int.Parse(Properties.Resources.PT_FONTSIZE_WIDE_LARGE);
                _pageModel.HugeFontSize = int.Parse(Properties.Resources.PT_FONTSIZE_WIDE_HUGE);
                _pageModel.JumboFontSize = int.Parse(Properties.Resources.PT_FONTSIZE_WIDE_JUMBO);

            }
            else
            {
                _pageModel.TinyFontSize = int.Parse(Properties.Resources.PT_FONTSIZE_NARROW_TINY);
                _pageModel.SmallFontSize = int.Parse(Properties.Resources.PT_FONTSIZE_NARROW_SMALL);
                _pageModel.MediumFontSize = int.Parse(Properties.Resources.PT_FONTSIZE_NARROW_MEDIUM);
                _pageModel.LargeFontSize = int.Parse(Properties.Resources.PT_FONTSIZE_NARROW_LARGE);
                _pageModel.HugeFontSize = int.Parse(Properties.Resources.PT_FONTSIZE_NARROW_HUGE);
                _pageModel.JumboFontSize = int.Parse(Properties.Resources.PT_FONTSIZE_NARROW_JUMBO);
            }
        }
        #endregion Device Orientation

        public PageModel PageModel => _pageModel;

        /// <summary>
        /// The repository is created on first access and then reused by every view model built
        /// afterwards.
        /// </summary>
        private ITowerRepository Repository => _repository ?? (_repository = new TowerRepository());
        /// <summary>
        /// The controller service is also created on first access with fixed constructor arguments,
        /// then shared; the constructor later overrides its subnet and timeout from settings.
        /// </summary>
        private IWifiControllerService Service => _wifiControllerService ?? (_wifiControllerService = new WifiControllerServices.WifiControllerService("192.168.0.0", 1000));

        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            #region Settings View
            // Settings are refreshed each time the page appears, and the edit flag is cleared so
            // no unsaved-change check fires on entry.
            SettingsVM.UpdateView();
            _editChanges = false;
            //populate pickers
            AllowUnimpMapConnectPicker.ItemsSource = new string[] { Properties.Resources.PT_GENERAL_NO, Properties.Resources.PT_GENERAL_YES };
            PowerOffDisconnectPicker.ItemsSource = new string[] { Properties.Resources.PT_GENERAL_NO, Properties.Resources.PT_GENERAL_YES };
            DisconnectedPowerChangePicker.ItemsSource = new string[] { Properties.Resources.PT_GENERAL_NO, Properties.Resources.PT_GENERAL_YES };
            WifiTimeoutPicker.ItemsSource = new string[] { Properties.Resources.VALUE_WIFI_TIMEOUT1, Properties.Resources.VALUE_WIFI_TIMEOUT2, Properties.Resources.VALUE_WIFI_TIMEOUT3, Properties.Resources.VALUE_WIFI_TIMEOUT4 };

            ///If there are no control nets defined, then go to the Settings tab
            if (!SettingsVM.ControllerNets.Any()) ShowSettingsTab();
            else ShowMap(false);
            // Cleared again after the tab is shown, so the page always starts with no
            // unsaved-change flag.
            _editChanges = false;

            #endregion Settings View

        }


       
        #region KeyBoard Stuff
        /// <summary>
        /// Shift selects fine movement: a nudge of 1 instead of 5 and a rotation of 1 instead of
        /// 15.
        /// </summary>
        double ShiftAmount => _shiftDown ? 1 : DefaultShiftAmount;
        double RotationAmount => _shiftDown ? DefaultFineRotationAmount : DefaultRotationAmount;

        //Handles the Java keystroke input from Android
        /// <summary>
        /// Handles the Java keystroke input from Android
        /// </summary>
        /// <param name="key">The key down</param>
        public bool KeyDown(KeyboardKey key)
        {

            // Ctrl and Shift set their flags, tell the map, then fall through to the KeyPress
            // forward and return false. Arrow keys and Delete are handled here and return true,
            // skipping the forward. Letter shortcuts act only while Ctrl is held; without Ctrl
            // they are forwarded as plain key presses.
            switch (key)
            {
                case KeyboardKey.Control:
                _controlDown = true;
                TrackMap.FireCommandEvent("CtrlDown");
                break;

                case KeyboardKey.Shift:
                _shiftDown = true;
                TrackMap.FireCommandEvent("ShiftDown");
                break;

                //Keypad keys move selection relative, 1 unit
                case KeyboardKey.Left:
                // With Shift held, Left sends MoveLeft with 1; without it, MoveLeft with 5.
                TrackMap.FireCommandEvent("MoveLeft", ShiftAmount);
                return true;
                case KeyboardKey.Right:
                TrackMap.FireCommandEvent("MoveRight", ShiftAmount);
                return true;
                case KeyboardKey.Up:
                TrackMap.FireCommandEvent("MoveUp", ShiftAmount);
                return true;
                case KeyboardKey.Down:
                TrackMap.FireCommandEvent("MoveDown", ShiftAmount);
                return true;

                case KeyboardKey.Delete:
                TrackMap.FireCommandEvent("Delete");
                return true;

                //Other keys use CTRL with em
                case KeyboardKey.R:
                if (_controlDown) { TrackMap.FireCommandEvent("Rotate", RotationAmount); return true; }
                break;
                case KeyboardKey.A:
                if (_controlDown) { TrackMap.FireCommandEvent("SelAll"); return true; }
                break;
                case KeyboardKey.B:
                if (_controlDown) { TrackMap.FireCommandEvent("SendBackward"); return true; }
                break;
                case KeyboardKey.F:
                if (_controlDown) { TrackMap.FireCommandEvent("SendForward"); return true; }
                break;
                case KeyboardKey.Z:
                if (_controlDown) { TrackMap.FireCommandEvent("Undo"); return true; }
                break;
                case KeyboardKey.Y:
                if (_controlDown) { TrackMap.FireCommandEvent("Redo"); return true; }
                break;

                //escape from the edit
                case KeyboardKey.Escape:
                // Escape leaves any add-feature mode and, because it breaks rather than returns,
                // is still forwarded to the map as a KeyPress.
                ExitAddFeature(true);
                break;

                //fwd key to the track plan
            }
            // Reached by every key not handled above, including modifiers and letters typed
            // without Ctrl.
            TrackMap.FireCommandEvent("KeyPress", key);
            return false;
        }

        //Handles the Java keystroke input from Android
        /// <summary>
        /// Handles the Java keystroke input from Android
        /// </summary>
        /// <param name="key">The key up</param>
        public bool KeyUp(KeyboardKey key)
        {
            // Only the modifiers are tracked on release; KeyUp never forwards a key to the map and
            // always returns false.
            switch (key)
            {
                case KeyboardKey.Control:
                _controlDown = false;
                TrackMap.FireCommandEvent("CtrlUp");
                break;

                case KeyboardKey.Shift:
                _shiftDown = false;
                TrackMap.FireCommandEvent("ShiftUp");
                break;
            }

            return false;
            
        }

        public bool OnKeyForward(KeyboardKey key)
        {
            // Forwarded keys take exactly the same path as a direct key down, including the
            // modifier flags.
            return KeyDown(key);
        }


        
        #endregion KeyBoard Stuff

        #region General Page Visibility
        /// <summary>
        /// Used to enable/disable the menu options that are not relevant to the selected tab.
        /// </summary>
        /// <param name="enabled"></param>
        void EnableTabs(bool enabled)
        {
            // Turns all five tab buttons on or off together.
            Map.IsEnabled = enabled;
            DeviceTab.IsEnabled = enabled;
            Controller.IsEnabled = enabled;
            Setting.IsEnabled = enabled;
            Help.IsEnabled = enabled;
        }

        void HidePages()
        {
            // Hides all five views before the caller shows one, so only one is ever visible.
            MapView.IsVisible = false;
            DeviceView.IsVisible = false;
            ControllerView.IsVisible = false;
            SettingsView.IsVisible = false;
            HelpView.IsVisible = false;

            // Reading MapsVM here creates a new MapsVM if the current view model is of another
            // type, replacing it in _currentVM.
            MapsVM.StopHeartbeat();
        }
        #endregion Page Visibility
        
        #region DevicesView

        DeviceTypesVM DeviceTypesVM
        {
            get
            {
                // A DeviceTypesVM is built only when the current view model is missing or of
                // another type, so switching away and back loses its state.
                if (_currentVM == null || !(_currentVM is DeviceTypesVM))
                {
                    _currentVM = new DeviceTypesVM(Service, Repository);
                }

                return _currentVM as DeviceTypesVM;
            }
        }

        #endregion Devices

        #region MapsView

        public MapsVM MapsVM
        {
            get
            {
                // Each newly built MapsVM is subscribed to before it is stored, so its property
                // changes reach MapsVM_PropertyChanged.
                if (_currentVM == null || !(_currentVM is MapsVM))
                {
                    var vm = new MapsVM(Service, Repository);
                    vm.PropertyChanged += MapsVM_PropertyChanged;
                    _currentVM = vm;
                }

                return _currentVM as MapsVM;
            }
   
        }
        
        public void OnMapClicked(object sender, EventArgs e)
        {
            // Switching to the map goes through the unsaved-data check; the map is shown only if
            // the user goes ahead, and nothing happens on cancel.
            CheckUnsavedData(
                () =>
                {
                    ShowMap(false);
                }, null);
        }

        void MapsVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each MapsVM property name is routed to the control that shows it; other names are
            // ignored.
            switch (e.PropertyName)
            {
                case "MapFeatures":
                MapFeatures.ItemsSource = MapsVM.MapFeatures;
                break;

                case "LogicalDevices":
                // The list is re-sorted on every notification, by name and then by type.
                LogicalDevices.ItemsSource = MapsVM.LogicalDevices.OrderBy(a => a.LogicalDeviceName).ThenBy(a => a.LogicalDeviceTypeName);
                break;

                case "Maps":
                // The map list is copied with ToList, then the picker selection is set again,
                // since replacing ItemsSource loses it.
                MapPicker.ItemsSource = MapsVM.Maps?.ToList();
                SelectCurrentMapOnPicker();
                break;

                case "SelectedMap":
                // With no selected map the map gets id -1 and empty feature and device arrays, so
                // it never receives null collections.
                TrackMap.RegionMapId = MapsVM.SelectedMap?.RegionMapId ?? -1;
                TrackMap.LastFeatureId = MapsVM.LastFeatureId;
                TrackMap.StaticFeatures = (MapsVM.SelectedMap?.Tracks ?? new StaticFeatureM[0]);
                TrackMap.LogicalDevices = MapsVM.SelectedMap?.MappedCapabilities ?? new MappedLogicalDeviceVM[0];
                MapConnectedName.Text = MapsVM.SelectedMap?.RegionName;
                // Enabling or disabling the map controls follows whether a map is now selected.
                DisableOnMapSelected(MapsVM.IsMapSelected);
                break;
            }

        }

        /// <summary>
        /// Sets the enabled/disabled state of the edit buttons depending upon position and number of ojects selected of the current selection.
        /// </summary>
        /// <param name="selectionDetail"></param>
        public void OnMapSelectionChanged(SelectionDetail selectionDetail)
        {
            //reset buttons
            switch (selectionDetail.SelectionType)
            {
                // Exactly one of Lock and Unlock is shown, based on whether any selected item is
                // locked. For example, two unlocked features allow nudge, delete and match, while
                // ordering and rotation stay off because they need a single item.
                case SelectionType.StaticFeature:
                //can both lock/unlock - can't both lock/unlock; icon change
                UnlockButton.IsVisible = selectionDetail.AnyLocked;
                LockButton.IsVisible = !selectionDetail.AnyLocked;
                UnlockButton.IsEnabled = LockButton.IsEnabled = true;
                //can't move, order or delete locked
                NudgeLeftButton.IsEnabled = NudgeUpButton.IsEnabled = NudgeRightButton.IsEnabled = NudgeDownButton.IsEnabled = !selectionDetail.AnyLocked;
                SendBackButton.IsEnabled = BringFwdButton.IsEnabled = RotateCButton.IsEnabled = RotateCCButton.IsEnabled = !selectionDetail.Multiple && !selectionDetail.AnyLocked;
                DeleteButton.IsEnabled = !selectionDetail.AnyLocked;
                //can't match single
                MatchLeftButton.IsEnabled = MatchRightButton.IsEnabled = selectionDetail.Multiple;
                break;

                // Mixed selections follow the same rules as static features; match again needs
                // more than one item.
                case SelectionType.Both:
                //can't order multiple
                MatchLeftButton.IsEnabled = MatchRightButton.IsEnabled = selectionDetail.Multiple;
                //can both lock/unlock - can't both lock/unlock; icon change
                UnlockButton.IsVisible = selectionDetail.AnyLocked;
                LockButton.IsVisible = !selectionDetail.AnyLocked;
                UnlockButton.IsEnabled = LockButton.IsEnabled = true;
                //can't move, order or delete locked
                NudgeLeftButton.IsEnabled = NudgeUpButton.IsEnabled = NudgeRightButton.IsEnabled = NudgeDownButton.IsEnabled = !selectionDetail.AnyLocked;
                SendBackButton.IsEnabled = RotateCCButton.IsEnabled = RotateCButton.IsEnabled = BringFwdButton.IsEnabled = !selectionDetail.Multiple && !selectionDetail.AnyLocked;
                DeleteButton.IsEnabled = !selectionDetail.AnyLocked;
                break;

                // Devices can be locked, nudged, rotated and deleted when unlocked, but never
                // reordered or matched.
                case SelectionType.LogicalDevice:
                //cannot move, order or delete locked; can only lock/unlock; icons don't change
                UnlockButton.IsVisible = selectionDetail.AnyLocked;
                LockButton.IsVisible = !selectionDetail.AnyLocked;
                UnlockButton.IsEnabled = LockButton.IsEnabled = true;
                NudgeLeftButton.IsEnabled = NudgeUpButton.IsEnabled = NudgeRightButton.IsEnabled = NudgeDownButton.IsEnabled = !selectionDetail.AnyLocked;
                // Devices are never reordered; they rotate, nudge and delete unless locked.
                SendBackButton.IsEnabled = BringFwdButton.IsEnabled = false;
                RotateCCButton.IsEnabled = RotateCButton.IsEnabled = !selectionDetail.AnyLocked;
                DeleteButton.IsEnabled = !selectionDetail.AnyLocked;
                MatchLeftButton.IsEnabled = MatchRightButton.IsEnabled = false;
                break;

                // With nothing selected every edit button is disabled, Lock is shown, and the
                // modifier flags are cleared so stale Ctrl or Shift state does not carry into the
                // next selection.
                case SelectionType.None:
                //reset buttons
                UnlockButton.IsVisible = false;
                LockButton.IsVisible = true;
                UnlockButton.IsEnabled = LockButton.IsEnabled = NudgeLeftButton.IsEnabled = NudgeUpButton.IsEnabled = NudgeRightButton.IsEnabled = NudgeDownButton.IsEnabled =
                    SendBackButton.IsEnabled = DeleteButton.IsEnabled = BringFwdButton.IsEnabled = MatchLeftButton.IsEnabled = MatchRightButton.IsEnabled = RotateCCButton.IsEnabled = RotateCButton.IsEnabled = false;
                _controlDown = false;
                _shiftDown = false;
                ShowControlShiftButtons();
                break;
            }

            // The count is stored whatever the selection type.
            _selectionCount = selectionDetail.SelectionCount;

            // Clearing the device list lets the same device be picked again; the null selection
            // this raises is ignored by the ItemSelected handlers.
            LogicalDevices.SelectedItem = null;
        }


        private void MapFeatures_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // A null item comes from the code clearing the list selection, so it is skipped.
            if (e.SelectedItem != null)
            {
                //ctrl key sets sticky feature state
                _stickyFeature = _controlDown;

                _controlDown = false;
                _shiftDown = false;
                ShowControlShiftButtons();

                // Only one toolbox list keeps a selection at a time, so the device list is
                // cleared.
                LogicalDevices.SelectedItem = null;

                MapFeatureVM item = e.SelectedItem as MapFeatureVM;
                // Handing the item to the map puts it into add mode for this static feature type.
                TrackMap.SelectedToolboxItem = new ToolboxItem()
                {
                    ToolboxItemType = ToolboxItemType.StaticFeature,
                    StaticFeatureType = item.StaticFeatureType
                };
            }
        }

        #region Logical Devices
        private void LogicalDevices_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem != null)
            {
                //logical devices are not sticky
                _stickyFeature = false;
                _controlDown = false;
                _shiftDown = false;
                ShowControlShiftButtons();
                // The feature list is cleared so only the device stays selected as the toolbox
                // item.
                MapFeatures.SelectedItem = null;

                LogicalDeviceVM item = e.SelectedItem as LogicalDeviceVM;
                TrackMap.SelectedToolboxItem = new ToolboxItem()
                {
                    ToolboxItemType = ToolboxItemType.LogicalDevice,
                    LogicalDevice = item
                };
            }
        }
        
        #endregion Logical Devices

        /// <summary>
        /// The map control fires this when the user taps the last button in a sticky add feature.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void OnTrackMapExitFunction(object sender, EventArgs args)
        {
            // Unlike Escape in KeyDown, which passes true, the map's own exit request passes
            // false.
            ExitAddFeature(false); //change icon, highlight, deselect any selections in either listview
        }

        /// <summary>
        /// Save button is enabled when there are unsaved changes
        /// </summary>
        /// <param name="editChangeCount"></param>
        /// <param name="redoCount"></param>
        public void OnEditChanges(int editChangeCount, int redoCount)
        {
            // The counts come from the map after each edit. For example, 0 edits and 2 redos
            // disable Save and Undo, enable Redo, and clear the unsaved flag.
            _editChangeCount = editChangeCount;
            _redoCount = redoCount;

            _editChanges = editChangeCount > 0;
            SaveMapButton.IsEnabled = _editChanges;
            UndoButton.IsEnabled = _editChangeCount > 0;
            RedoButton.IsEnabled = _redoCount > 0;
        }

        /// <summary>
        /// Sets the selected map on the dropdown
        /// </summary>
        void SelectCurrentMapOnPicker()
        {
            // Setting the picker item can raise OnMapPickerSelectedIndexChanged; that handler
            // ignores the map that is already selected. With no map selected, the first map is
            // picked, which can start loading it.
            if (MapsVM.SelectedMap != null)
            {
                SelectMapOnPicker(MapsVM.SelectedMap.RegionMapId);
            }
            else
            {
                MapPicker.SelectedItem = MapsVM.Maps.FirstOrDefault();
            }

        }
        /// <summary>
        /// Sets the selected map by map id
        /// </summary>
        /// <param name="regionMapId"></param>
        void SelectMapOnPicker(int regionMapId)
        {
            // If no map has this id, FirstOrDefault yields null and the picker is left with no
            // selection.
            MapPicker.SelectedItem = MapsVM.Maps.FirstOrDefault(item => item.RegionMapId == regionMapId);       
        }

        /// <summary>
        /// When the map is clicked, enable the Connect and Disconnect buttons and add and edit features and fetch the selected map
        /// </summary>
        void ShowMap(bool isEditMode = false)
        {
            // The map view is shown straight away with its grid hidden and special functions
            // disabled until the background load finishes.
            EnableTabs(true);

            HidePages();
            MapView.IsVisible = true;
            MapGrid.IsVisible = false;

            SetEditMode(isEditMode);
            DisableForMapsSpecialFunction(true);

            // View model updates and map reloads run off the UI thread; every control change
            // inside is sent back through BeginInvokeOnMainThread. _editMode is read after
            // SetEditMode has set it.
            Task.Run(() =>
            {
                MapsVM.UpdateView(); //update the common elements of the MapsVM VM

                if (!_editMode)
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                    {
                        MapLoadingMessage.IsVisible = true;
                    });

                    // The reload uses the current connection state, and the loading message stays
                    // up until it returns.
                    MapsVM.ReloadRegionMap(_isConnected);

                    //update the UI depending upon the various result of loading the map and getting a LED 
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                    {
                        MapLoadingMessage.IsVisible = false;

                        Connect.IsVisible = !_isConnected;
                        Disconnect.IsVisible = _isConnected;
                        DisableForMapsSpecialFunction(false);
                    });

              
                }
                else Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    MapGrid.IsVisible = true;
                    MapLoadingMessage.IsVisible = false;

                    Connect.IsVisible = !_isConnected;
                    Disconnect.IsVisible = _isConnected;
                    // In edit mode no reload happens; the grid is shown at once and isEditMode is
                    // passed on so edit-only controls can be set.
                    DisableForMapsSpecialFunction(false, isEditMode);
                });
            });
        }

        void UpdateMap()
        {
        }
        #endregion Map

        /// <summary>
        /// A new map was picked
        /// </summary>
        void OnMapPickerSelectedIndexChanged(object sender, EventArgs e)
        {
            var newRegionMap = MapPicker.SelectedItem as RegionMapM;

            // Only a real change of map goes on: a null item or the map that is already selected
            // does nothing.
            if (newRegionMap != null && (MapsVM.SelectedMap == null || newRegionMap.RegionMapId != MapsVM.SelectedMap.RegionMapId))
            {
                // The change goes ahead only after the unsaved-data check; if the user cancels,
                // the picker is set back to the current map.
                CheckUnsavedData(() =>
                {
                    // A negative id marks the entry that means no map, handled by the else branch.
                    if (newRegionMap.RegionMapId >= 0)
                    {
                        //update the UI when done
                       

                        Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                        {
                            MapGrid.IsVisible = false;
                            MapLoadingMessage.IsVisible = true;
                            NoMapSelectedMessage.IsVisible = false;

                            DisableForMapsSpecialFunction(true);
                        });

                        //run in background
                        Task.Run(() =>
                        {
                            //stop the heartbeat first
                            MapsVM.StopHeartbeat();

                            //reload the map, with the connect setting applied
                            MapsVM.GetRegionMap(newRegionMap.RegionMapId, _isConnected);

                            if (_isConnected) MapsVM.StartHeartbeat();

                            //update the UI
                            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                            {
                                ConnectMap(false);
                                Connect.IsEnabled = Disconnect.IsEnabled = true;
                                MapGrid.IsVisible = true;
                                MapLoadingMessage.IsVisible = false;
                                DisableForMapsSpecialFunction(false);

                            });

                        });
                    }
                    else
                    {
                        //stop the heartbeat
                        MapsVM.StopHeartbeat();

                        // Choosing no map clears the selection and disables both Connect and
                        // Disconnect.
                        MapsVM.SelectedMap = null;
                        Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                        {
                            ConnectMap(false);
                           Connect.IsEnabled = Disconnect.IsEnabled = false;

                            MapGrid.IsVisible = true;
                            MapLoadingMessage.IsVisible = false;
                        });
                    }
                }, () =>
                {
                    SelectCurrentMapOnPicker();
                });
            }
        }


        public void OnConnectMapClicked(object sender, EventArgs e)
        {
            // Connecting needs an implemented map, or the setting that allows unimplemented maps
            // set to Yes (index 1). A missing map counts as unimplemented, because the
            // null-conditional comparison to true is false. Disconnecting needs no check.
            if(!_isConnected )
            {
                //connect only if the map is implemented, or connecting to unimplemented maps is allowed
                if (MapsVM.SelectedMap?.IsImplemented == true || SettingsVM.AllowUnimplementedMapConnect == 1) ConnectMap(!_isConnected);
                else DisplayAlert(Properties.Resources.MSG_MAPS_UNIMPLEMENTEDMAP_TITLE, Properties.Resources.MSG_MAPS_UNIMPLEMENTEDMAP_MSG, Properties.Resources.MSG_HELP_GENERAL_OK);
            }
            else ConnectMap(!_isConnected); //toggle the map
        }
    }
}
