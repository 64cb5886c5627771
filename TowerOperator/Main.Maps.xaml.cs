/*
 * Runs the map page of the main window: connecting to and disconnecting from the selected region
 * map, the power buttons, the edit-mode toolbar, and the popups that create, delete, rename,
 * export and import maps. Most handlers either send a named command string to TrackMap through
 * FireCommandEvent or call into MapsVM, then set which page controls are visible and enabled. The
 * fields _isConnected, _editMode, _controlDown, _shiftDown, _stickyFeature and _failCount are
 * shared between handlers and the heartbeat callbacks. Each map popup works the same way. Opening
 * it calls DisableForMapsSpecialFunction(true). Continue runs the MapsVM work on a worker thread
 * with Task.Run and posts the results back through Device.BeginInvokeOnMainThread. On success the
 * popup closes after a one-second pause; on failure it shows the message and re-enables its
 * buttons.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TowerOperator.Properties;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ControlLib.Controls;
using Contract.Enum;
using Contract.Miscellaneous;
using Contract.Model;
using Contract.ViewModel;
using Contract.ViewModel.Maps;
using Contract.ViewModel.Devices;

namespace TowerOperator
{
    public partial class Main : ContentPage
    {
        /// <summary>
        /// Switches the page between connected and disconnected layouts and starts or stops the
        /// MapsVM heartbeat. While connected, the picker, the map management buttons and the tabs
        /// are disabled so the map cannot be changed under a live connection.
        /// </summary>
        private void ConnectMap(bool isConnected)
        {
            // The field is set first because every later expression and both heartbeat callbacks
            // read _isConnected rather than the parameter.
            _isConnected = isConnected;

            Connect.IsVisible = !_isConnected;
            Disconnect.IsVisible = _isConnected;

            RegionMapPickerBackground.Color = _isConnected ? MapConnectedColor : MapDisconnectedColor;

            // The run bar and picker show only when the page is both disconnected and out of edit
            // mode.
            RunButtonBar.IsVisible = MapPicker.IsVisible = MapDisplayedLabel.IsVisible = !_isConnected && !_editMode;
            MapConnectedName.IsVisible = MapConnectedLabel.IsVisible = _isConnected;

            RenameMapButton.IsEnabled = DeleteMapButton.IsEnabled = ExportMapButton.IsEnabled = EditModeButton.IsEnabled = !_isConnected && MapsVM.IsMapSelected;
            MapPicker.IsEnabled = ImportMapButton.IsEnabled = NewMapButton.IsEnabled = !_isConnected;
            // Power can be changed when connected, or when disconnected only if the
            // AllowDisconnectedPowerChange setting equals 1.
            PowerOnButton.IsEnabled = PowerOffButton.IsEnabled = _isConnected || SettingsVM.AllowDisconnectedPowerChange == 1;
            EnableTabs(!_isConnected);

            // Connected puts the grid at row 1 with span 4, and disconnected at row 2 with span 3.
            // Both end at row 5, so the bottom edge stays fixed and the grid only grows upward by
            // one row when connected.
            MapGrid.SetValue(Grid.RowProperty, _isConnected ? 1 : 2);
            MapGrid.SetValue(Grid.RowSpanProperty, _isConnected ? 4 : 3);

            if (_isConnected) // When connected, we want to try to communicate with the map
            {
                MapConnectingMessage.IsVisible = true;
                // The count starts at the warning threshold, so until responses arrive, further
                // failures quickly reach the warning range. Starting at threshold W, it takes W
                // responses in a row to reach 0 and turn the button green.
                _failCount = _failWarningThreshold;

                // The first callback handles a heartbeat response and the second a failure. Both
                // can run off the UI thread, which is why every control change inside them is
                // posted through Device.BeginInvokeOnMainThread.
                MapsVM.StartHeartbeat(responseTest =>
                {
                    // The power state is read here on the heartbeat thread; only the resulting
                    // bool is carried into the posted UI action.
                    bool powerOn = MapsVM.DeterminePowerOnButtonState();

                    // Each response lowers the count by one, stopping at 0.
                    if (_failCount > 0) _failCount--;

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Green appears only once the count has reached 0. Before that, a response
                        // does not change the colour, so yellow or red from earlier failures stays
                        // until enough responses arrive.
                        if (_failCount == 0)
                            Disconnect.TextColor = Color.LightGreen;

                        MapConnectingMessage.IsVisible = false;

                        MapConnectFailMessage.IsVisible = false;
                        PowerOnButton.IsVisible = !powerOn;
                        PowerOffButton.IsVisible = powerOn;

                        // A redraw is requested only when the callback's responseTest argument is
                        // true.
                        if (responseTest) TrackMap.FireCommandEvent("Redraw");
                    });
                }, () =>
                {
                    // Each failure raises the count by one, capped at 10.
                    if (_failCount < 10) _failCount++;

                    // UI is touched only while connected and while the count is between the
                    // warning and display thresholds, both inclusive. Once the count goes past the
                    // display threshold, further failures leave the red state and fail message as
                    // they are.
                    if (!_isConnected || _failCount < _failWarningThreshold || _failCount > _failDisplayThreshold) return;

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        MapConnectingMessage.IsVisible = false;
                        // At or above the display threshold the button turns red and the fail
                        // message shows. Between the two thresholds it is only marked yellow.
                        if (_failCount >= _failDisplayThreshold)
                        {
                            Disconnect.TextColor = Color.Red;
                            MapConnectFailMessage.IsVisible = true;
                        }
                        else
                        {
                            Disconnect.TextColor = Color.Yellow;
                        }
                    });
                });
            }
            else // When disconnected to a map, we don't care about any of that
            {
                Disconnect.TextColor = Color.Yellow;

                MapConnectingMessage.IsVisible = false;

                MapConnectFailMessage.IsVisible = false;

                // Stopping the heartbeat here ends both callbacks, so no later response or failure
                // changes the page after disconnecting.
                MapsVM.StopHeartbeat();
            }

            // This block runs after both connecting and disconnecting. Unless
            // PowerOnWhenDisconnect is set, MapsVM.PowerOff is called and its bool result decides
            // which power button shows.
            if (!SettingsVM.PowerOnWhenDisconnect)
            {
                var powerOff = MapsVM.PowerOff();
                PowerOnButton.IsVisible = !powerOff;
                PowerOffButton.IsVisible = powerOff;
            }
        }

        /// <summary>
        /// Refreshes the power buttons from MapsVM after something may have changed power, such as
        /// a device tap. The update is posted to the main thread, so it runs after the current
        /// handler returns.
        /// </summary>
        private void SetPowerButtonState()
        {
            var powerOn = MapsVM.DeterminePowerOnButtonState();
            Device.BeginInvokeOnMainThread(() =>
            {
                PowerOnButton.IsVisible = !powerOn;
                PowerOffButton.IsVisible = powerOn;
                PowerOnButton.IsEnabled = _isConnected || SettingsVM.AllowDisconnectedPowerChange == 1;
                PowerOffButton.IsEnabled = _isConnected || SettingsVM.AllowDisconnectedPowerChange == 1;
            });
        }

        /// <summary>
        /// The guard repeats the button enable rule, so a click that arrives while disallowed does
        /// nothing. TogglePower returns the new state: true shows the Off button and hides On, and
        /// the map is redrawn to match.
        /// </summary>
        public void OnPowerClicked(object sender, EventArgs e)
        {
            if (_isConnected || SettingsVM.AllowDisconnectedPowerChange == 1)
            {
                var power = MapsVM.TogglePower(_isConnected);
                PowerOnButton.IsVisible = !power;
                PowerOffButton.IsVisible = power;
                TrackMap.FireCommandEvent("Redraw");
            }
        }

        /// <summary>
        /// The tapped device view model handles the tap itself, given the connection state and the
        /// tap function from the event. The power buttons are then refreshed because a tap may
        /// change power.
        /// </summary>
        public void OnMLDTapped(object sender, TrackMapControl.MappedLogicalDeviceTappedEventArgs e)
        {
            var mld = e.MappedLogicalDeviceVM;
            mld.Tapped(_isConnected, e.TapFunction);
            SetPowerButtonState();
        }

        /// <summary>
        /// Sets enabled state for the whole page. isdisabled is true while a map popup is open;
        /// isEditMode further locks the picker, the connect buttons, the power buttons and the
        /// tabs.
        /// </summary>
        private void DisableForMapsSpecialFunction(bool isdisabled, bool isEditMode = false)
        {
            // Power needs all of these: no popup, no edit mode, connected or disconnected change
            // allowed, and a selected map whose IncludesPower is true. A null SelectedMap gives
            // null, and null == true is false, so there is no exception.
            var isInclPower = !isdisabled && !isEditMode && (_isConnected || SettingsVM.AllowDisconnectedPowerChange == 1) && MapsVM.SelectedMap?.IncludesPower == true;
            PowerOnButton.IsEnabled = isInclPower;
            PowerOffButton.IsEnabled = isInclPower;

            MapPicker.IsEnabled = !isdisabled && !isEditMode;

            // Connect and Disconnect share one value here. Which of them is shown is decided
            // separately in ConnectMap.
            Connect.IsEnabled = Disconnect.IsEnabled = !isdisabled && MapsVM.IsMapSelected && !isEditMode;

            // Redundency for safe keeping
            RunButtonBar.IsEnabled = EditModeButton.IsEnabled = ExportMapButton.IsEnabled = DeleteMapButton.IsEnabled = RenameMapButton.IsEnabled = !isdisabled && MapsVM.IsMapSelected;
            ImportMapButton.IsEnabled = NewMapButton.IsEnabled = !isdisabled;

            EnableTabs(!isdisabled && !isEditMode);
        }

        /// <summary>
        /// Updates the page when the map selection changes. With no map, the map grid is hidden and
        /// a message is shown, while import and new map stay enabled so a map can still be made or
        /// loaded.
        /// </summary>
        private void DisableOnMapSelected(bool isMapSelected)
        {

            // Same power rule as DisableForMapsSpecialFunction without the popup and edit-mode
            // terms; a null SelectedMap disables power.
            var isInclPower = isMapSelected && (_isConnected || SettingsVM.AllowDisconnectedPowerChange == 1) && MapsVM.SelectedMap?.IncludesPower == true;
            PowerOnButton.IsEnabled = isInclPower;
            PowerOffButton.IsEnabled = isInclPower;

            // Redundency for safe keeping
            RenameMapButton.IsEnabled = DeleteMapButton.IsEnabled = ExportMapButton.IsEnabled = EditModeButton.IsEnabled = MapGrid.IsVisible = isMapSelected;

            NoMapSelectedMessage.IsVisible = !isMapSelected;
            ImportMapButton.IsEnabled = NewMapButton.IsEnabled = true;
        }

        public void OnMLDGroupTapped(object sender, TrackMapControl.MappedLogicalDeviceGroupTappedEventArgs e)
        {
            MapsVM.GroupTapped(e.FeatureIds, _isConnected);
        }

        /// <summary>
        /// Ctrl and Shift are toggles, not held keys. Each click flips the flag, and
        /// ShowControlShiftButtons sends the matching state to the map.
        /// </summary>
        public void OnShftClicked(object sender, EventArgs e)
        {
            _shiftDown = !_shiftDown;
            ShowControlShiftButtons();
        }

        public void OnEscClicked(object sender, EventArgs e)
        {
            KeyDown(KeyboardKey.Escape);
        }

        public void OnKbrdClicked(object sender, EventArgs e)
        {
            // The flag and the open state sent with the command stay in step only if the keyboard
            // is opened and closed through this button.
            _keyBoardOpen = !_keyBoardOpen;
            TrackMap.FireCommandEvent("ShowKbrd", _keyBoardOpen);
        }

        public void OnCtrlClicked(object sender, EventArgs e)
        {
            _controlDown = !_controlDown;
            ShowControlShiftButtons();
        }

        /// <summary>
        /// Both states are sent on every call, so the map receives the current Ctrl and Shift state
        /// even when only one of them changed. Red marks a toggled-on key and yellow one that is
        /// off.
        /// </summary>
        private void ShowControlShiftButtons()
        {
            if (_controlDown)
            {
                CtrlButton.TextColor = Color.Red;
                TrackMap.FireCommandEvent("CtrlDown");
            }
            else
            {
                CtrlButton.TextColor = Color.Yellow;
                TrackMap.FireCommandEvent("CtrlUp");
            }
            if (_shiftDown)
            {
                ShiftButton.TextColor = Color.Red;
                TrackMap.FireCommandEvent("ShiftDown");
            }
            else
            {
                ShiftButton.TextColor = Color.Yellow;
                TrackMap.FireCommandEvent("ShiftUp");
            }
        }

        public void OnMapEditModeClicked(object sender, EventArgs e)
        {
            // The heartbeat is stopped before entering edit mode, so no heartbeat redraws or power
            // updates happen while the map is being edited.
            MapsVM.StopHeartbeat();
            ShowMap(true);
        }

        public void OnMapRunModeClicked(object sender, EventArgs e)
        {
            // The switch back is passed to CheckUnsavedData as a callback, and the heartbeat
            // restarts only if a connection is still open.
            CheckUnsavedData(() =>
            {
                ShowMap(false);
                if (_isConnected) MapsVM.StartHeartbeat();
            });
        }

        public void OnNudgeUpClicked(object sender, EventArgs e)
        {
            // Each nudge sends a direction command with ShiftAmount as the distance.
            TrackMap.FireCommandEvent("MoveUp", ShiftAmount);
        }

        public void OnNudgeRightClicked(object sender, EventArgs e)
        {
            TrackMap.FireCommandEvent("MoveRight", ShiftAmount);
        }

        public void OnNudgeDownClicked(object sender, EventArgs e)
        {
            TrackMap.FireCommandEvent("MoveDown", ShiftAmount);
        }

        public void OnNudgeLeftClicked(object sender, EventArgs e)
        {
            TrackMap.FireCommandEvent("MoveLeft", ShiftAmount);
        }

        public void OnMatchLeftClicked(object sender, EventArgs e)
        {
            TrackMap.FireCommandEvent("MatchLeft");
        }

        public void OnMatchRightClicked(object sender, EventArgs e)
        {
            TrackMap.FireCommandEvent("MatchRight");
        }

        public void OnSendBackClicked(object sender, EventArgs e)
        {
            TrackMap.FireCommandEvent("SendBackward");
        }

        public void OnBringForwardClicked(object sender, EventArgs e)
        {
            TrackMap.FireCommandEvent("SendForward");
        }

        /// <summary>
        /// With Ctrl toggled on, this button sets the selection vertical instead of rotating it.
        /// Otherwise it rotates by the negative RotationAmount, which is the counter-clockwise
        /// direction here.
        /// </summary>
        public void OnRotateCCClicked(object sender, EventArgs e)
        {
            if (_controlDown)
                TrackMap.FireCommandEvent("SetVert");
            else
                TrackMap.FireCommandEvent("Rotate", -RotationAmount);
        }

        /// <summary>
        /// Mirror of the counter-clockwise handler: Ctrl sets horizontal, otherwise it rotates by
        /// the positive RotationAmount.
        /// </summary>
        public void OnRotateCClicked(object sender, EventArgs e)
        {
            if (_controlDown)
                TrackMap.FireCommandEvent("SetHoriz");
            else
                TrackMap.FireCommandEvent("Rotate", RotationAmount);
        }

        public void OnDeleteClicked(object sender, EventArgs e)
        {
            TrackMap.FireCommandEvent("Delete");
        }

        public void OnUndoClicked(object sender, EventArgs e)
        {
            TrackMap.FireCommandEvent("Undo");
        }

        public void OnRedoClicked(object sender, EventArgs e)
        {
            TrackMap.FireCommandEvent("Redo");
        }

        /// <summary>
        /// Lock and Unlock swap visibility so only the button for the opposite action is shown.
        /// </summary>
        public void OnLockClicked(object sender, EventArgs e)
        {
            TrackMap.FireCommandEvent("Lock");
            UnlockButton.IsVisible = true;
            LockButton.IsVisible = false;
        }

        public void OnUnlockClicked(object sender, EventArgs e)
        {
            TrackMap.FireCommandEvent("Unlock");
            UnlockButton.IsVisible = false;
            LockButton.IsVisible = true;
        }

        /// <summary>
        /// Clears the selected toolbox feature, logical device and map tool after a feature is
        /// placed. When sticky mode is on the selection is kept for repeated placing, unless
        /// forceExit is passed, which also turns sticky mode off.
        /// </summary>
        private void ExitAddFeature(bool forceExit = false)
        {
            if (!_stickyFeature || forceExit)
            {
                MapFeatures.SelectedItem = null;
                LogicalDevices.SelectedItem = null;
                TrackMap.SelectedToolboxItem = null;
                _stickyFeature = false;
            }
        }

        /// <summary>
        /// Moves the page into or out of edit mode. It sets TrackMap.EditMode, swaps the edit and
        /// run button bars, shows or hides the toolbox and device lists, and locks picker, connect,
        /// power and tabs while editing.
        /// </summary>
        private void SetEditMode(bool isEditMode)
        {
            _editMode = isEditMode;

            TrackMap.EditMode = _editMode;

            EditButtonBar.IsVisible = _editMode;
            RunButtonBar.IsVisible = !_editMode;
            ToolboxGrid.IsVisible = _editMode;
            LogicalDevicesGrid.IsVisible = _editMode;

            MapPicker.IsEnabled = !_editMode;
            Connect.IsEnabled = !_editMode;

            PowerOnButton.IsEnabled = PowerOffButton.IsEnabled = !_editMode && (_isConnected || SettingsVM.AllowDisconnectedPowerChange == 1) && (MapsVM.SelectedMap?.IncludesPower == true);
            EnableTabs(!_editMode);

            if (!_editMode)
            {
                // Out of edit mode the map spans columns 0 to 2. In edit mode it moves to column 1
                // with span 2, which ends at the same column and gives column 0 to the edit side
                // panels.
                MapGrid.SetValue(Grid.ColumnProperty, 0);
                MapGrid.SetValue(Grid.ColumnSpanProperty, 3);

                // Leaving edit mode restarts the heartbeat only if still connected, the same rule
                // as OnMapRunModeClicked.
                if (_isConnected) MapsVM.StartHeartbeat();
            }
            else
            {
                MapGrid.SetValue(Grid.ColumnProperty, 1);
                MapGrid.SetValue(Grid.ColumnSpanProperty, 2);

                MapsVM.StopHeartbeat();

                // All edit tools start disabled on entry; nothing in this document enables them
                // again.
                UndoButton.IsEnabled = RedoButton.IsEnabled = SaveMapButton.IsEnabled = NudgeLeftButton.IsEnabled = NudgeUpButton.IsEnabled = NudgeRightButton.IsEnabled =
                    NudgeDownButton.IsEnabled = SendBackButton.IsEnabled = BringFwdButton.IsEnabled = RotateCButton.IsEnabled = RotateCCButton.IsEnabled = DeleteButton.IsEnabled =
                        MatchLeftButton.IsEnabled = MatchRightButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// Saves the edited map in a fixed order: Ctrl and Shift are released first, so the map is
        /// not left in a modified-key state. MapsVM then stores tracks, placed logical devices and
        /// connections for the current RegionMapId, and only then is CommitChanges sent.
        /// </summary>
        public void OnMapSaveClicked(object sender, EventArgs e)
        {
            _controlDown = false;
            _shiftDown = false;
            ShowControlShiftButtons();
            MapsVM.UpdateTracks(TrackMap.StaticFeatures, TrackMap.RegionMapId);
            
            MapsVM.UpdateMappedLogicalDevices(TrackMap.LogicalDevices, TrackMap.RegionMapId);
            MapsVM.UpdateConnects(TrackMap.FeatureConnections, TrackMap.RegionMapId);
            // CommitChanges is sent after the three MapsVM updates have read the feature
            // collections.
            TrackMap.FireCommandEvent("CommitChanges");
        }

        /// <summary>
        /// Before the popup opens, CheckUnsavedData gets a chance to handle pending edits. The page
        /// is then disabled and the name box and message cleared.
        /// </summary>
        public void OnCreateMapClicked(object sender, EventArgs e)
        {
            CheckUnsavedData(() =>
            {
                CreateMapNameTextBox.Text = string.Empty;

                DisableForMapsSpecialFunction(true);
                CreateMapContinue.IsEnabled = CreateMapCancel.IsEnabled = true;
                CreateMapMessage.Text = string.Empty;
                CreateMapPopup.IsVisible = true;
            });
        }

        public void OnCreateMapContinueClicked(object sender, EventArgs e)
        {
            var message = string.Empty;
            CreateMapMessage.TextColor = InfoMessageColor;
            CreateMapMessage.Text = TowerOperator.Properties.Resources.MSG_MAPS_CREATE_CREATING;
            // Both buttons stay disabled while CreateNew runs, so the popup can be neither
            // resubmitted nor closed mid-create.
            CreateMapContinue.IsEnabled = false;
            CreateMapCancel.IsEnabled = false;
            // The name is read here on the main thread; the controls are changed back on it too.
            var name = CreateMapNameTextBox.Text;
            Task.Run(() =>
            {
                // message is passed as an out argument from the worker thread. The failure branch
                // reads it inside the posted action, after CreateNew has filled it in.
                if (MapsVM.CreateNew(name, out int newMapId, out message))
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // The new map is looked up by the id that CreateNew returns. If no map has
                        // that id, the picker selection becomes null.
                        MapPicker.SelectedItem = MapsVM.Maps.FirstOrDefault(reg => reg.RegionMapId == newMapId);
                        CreateMapMessage.Text = TowerOperator.Properties.Resources.MSG_MAPS_CREATE_SUCCESS;
                        CreateMapMessage.TextColor = ConfirmMessageColor;
                        CreateMapNameTextBox.Text = string.Empty;

                        // The success message stays visible for one second before the page is
                        // re-enabled and the popup closed.
                        await Task.Delay(1000);

                        DisableForMapsSpecialFunction(false);
                        CreateMapPopup.IsVisible = false;
                    });
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        CreateMapMessage.TextColor = ErrorMessageColor;
                        CreateMapMessage.Text = message;
                        // On failure the popup stays open with the error, so the user can change
                        // the name and try again or cancel.
                        CreateMapContinue.IsEnabled = CreateMapCancel.IsEnabled = true;
                    });
                }
            });
        }

        public void OnCreateMapCancelClicked(object sender, EventArgs e)
        {
            DisableForMapsSpecialFunction(false);
            CreateMapPopup.IsVisible = false;
        }

        public void OnDeleteMapClicked(object sender, EventArgs e)
        {
            CheckUnsavedData(() =>
            {
                DisableForMapsSpecialFunction(true);

                // RegionName is read from SelectedMap without a null check. The Delete button is
                // enabled only when a map is selected.
                MapForDelete.Text = MapsVM.SelectedMap.RegionName;
                DeleteMapContinue.IsEnabled = DeleteMapCancel.IsEnabled = true;
                DeleteMapMessage.Text = string.Empty;
                DeleteMapPopup.IsVisible = true;
            });
        }

        public void OnDeleteMapContinueClicked(object sender, EventArgs e)
        {
            var message = string.Empty;
            DeleteMapMessage.Text = TowerOperator.Properties.Resources.MSG_MAPS_DELETE_DELETING;
            DeleteMapMessage.TextColor = InfoMessageColor;
            DeleteMapContinue.IsEnabled = false;
            DeleteMapCancel.IsEnabled = false;
            Task.Run(() =>
            {
                // The id is read before DeleteSelected runs, so it is the id of the map that was
                // selected when the delete started.
                var oldMapId = MapsVM.SelectedMap?.RegionMapId;
                if (MapsVM.DeleteSelected(out message))
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // The picker is moved to the id of the deleted map in oldMapId. If that id
                        // is no longer in Maps, the selection becomes null.
                        MapPicker.SelectedItem = MapsVM.Maps.FirstOrDefault(reg => reg.RegionMapId == oldMapId);

                        DeleteMapMessage.Text = TowerOperator.Properties.Resources.MSG_MAPS_DELETE_SUCCESS;
                        DeleteMapMessage.TextColor = ConfirmMessageColor;

                        await Task.Delay(1000);

                        // Re-enabling here runs the same rules as the cancel path, including
                        // IsMapSelected checks on the new picker selection.
                        DisableForMapsSpecialFunction(false);
                        DeleteMapPopup.IsVisible = false;
                    });
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        DeleteMapMessage.TextColor = ErrorMessageColor;
                        DeleteMapMessage.Text = message;

                        DeleteMapContinue.IsEnabled = DeleteMapCancel.IsEnabled = true;
                    });
                }
            });
        }

        public void OnDeleteMapCancelClicked(object sender, EventArgs e)
        {
            DisableForMapsSpecialFunction(false);
            DeleteMapPopup.IsVisible = false;
        }

        public void OnRenameMapClicked(object sender, EventArgs e)
        {
            CheckUnsavedData(() =>
            {
                DisableForMapsSpecialFunction(true);

                // The current name is shown for reference, and the new name box starts empty.
                MapOldName.Text = MapsVM.SelectedMap.RegionName;
                MapNewName.Text = string.Empty;
                RenameMapCancel.IsEnabled = RenameMapContinue.IsEnabled = true;
                RenameMapMessage.Text = string.Empty;
                RenameMapPopup.IsVisible = true;
            });
        }

        public void OnRenameMapContinueClicked(object sender, EventArgs e)
        {
            var message = string.Empty;
            RenameMapMessage.Text = TowerOperator.Properties.Resources.MSG_MAPS_RENAME_RENAMING;
            RenameMapMessage.TextColor = InfoMessageColor;
            RenameMapContinue.IsEnabled = false;
            RenameMapCancel.IsEnabled = false;
            // The new name is read on the main thread before the worker starts, as in the create
            // handler.
            var newName = MapNewName.Text;
            Task.Run(() =>
            {
                // RenameSelected works on the current selection, so the map being renamed is
                // whatever is selected when this runs.
                if (MapsVM.RenameSelected(newName, out message))
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        RenameMapMessage.Text = TowerOperator.Properties.Resources.MSG_MAPS_RENAME_SUCCESS;
                        RenameMapMessage.TextColor = ConfirmMessageColor;

                        await Task.Delay(1000);

                        DisableForMapsSpecialFunction(false);
                        RenameMapPopup.IsVisible = false;
                    });
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        RenameMapMessage.TextColor = ErrorMessageColor;
                        RenameMapMessage.Text = message;

                        RenameMapContinue.IsEnabled = RenameMapCancel.IsEnabled = true;
                    });
                }
            });
        }

        public void OnRenameMapCancelClicked(object sender, EventArgs e)
        {
            DisableForMapsSpecialFunction(false);
            RenameMapPopup.IsVisible = false;
        }

        public void OnExportMapClicked(object sender, EventArgs e)
        {
            CheckUnsavedData(() =>
            {
                DisableForMapsSpecialFunction(true);

                ExportMapFileNameTextBox.Text = string.Empty;
                ExportMapContinue.IsEnabled = ExportMapFileNameTextBox.IsEnabled = ExportMapCancel.IsEnabled = true;
                ExportMapMessage.Text = string.Empty;
                ExportMapPopup.IsVisible = true;
            });
        }

        public void OnExportMapCancelClicked(object sender, EventArgs e)
        {
            DisableForMapsSpecialFunction(false);
            ExportMapPopup.IsVisible = false;
        }

        /// <summary>
        /// The file name is checked with ValidateFileName on the main thread before any work
        /// starts. An invalid name only shows the error and leaves the buttons enabled.
        /// </summary>
        public void OnExportMapContinueClicked(object sender, EventArgs e)
        {
            ExportMapMessage.TextColor = InfoMessageColor;
            ExportMapMessage.Text = TowerOperator.Properties.Resources.MSG_MAPS_EXPORT_EXPORTING;

            var message = string.Empty;
            if (MapsVM.ValidateFileName(ExportMapFileNameTextBox.Text, out message))
            {
                ExportMapMessage.Text = TowerOperator.Properties.Resources.MSG_MAPS_EXPORT_EXPORTING;
                ExportMapMessage.TextColor = InfoMessageColor;
                ExportMapContinue.IsEnabled = false;
                ExportMapCancel.IsEnabled = false;
                // The name is read on the main thread, as it was checked.
                var fileName = ExportMapFileNameTextBox.Text;
                Task.Run(() =>
                {
                    // The export runs on a worker thread with the checked name. message is reused
                    // as the out argument for the export error.
                    if (MapsVM.ExportSelectedMap(fileName, out message))
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            ExportMapMessage.Text = TowerOperator.Properties.Resources.MSG_MAPS_EXPORT_SUCCESS;
                            ExportMapMessage.TextColor = ConfirmMessageColor;

                            await Task.Delay(1000);
                            DisableForMapsSpecialFunction(false);
                            ExportMapPopup.IsVisible = false;
                        });
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            ExportMapMessage.TextColor = ErrorMessageColor;
                            ExportMapMessage.Text = message;
                            ExportMapContinue.IsEnabled = ExportMapCancel.IsEnabled = true;
                        });
                    }
                });
            }
            else
            {
                // Validation failure keeps the popup open and enabled, so the name can be
                // corrected at once.
                ExportMapMessage.TextColor = ErrorMessageColor;
                ExportMapMessage.Text = message;
            }
        }

        public void OnImportMapClicked(object sender, EventArgs e)
        {
            CheckUnsavedData(() =>
            {
                DisableForMapsSpecialFunction(true);

                ImportMapFileNameTextBox.Text = string.Empty;
                // The files MapsVM offers for import are copied into an array to fill the list,
                // and the list and name box are enabled for a new choice.
                var mapsCanImport = MapsVM.GetMapImportFiles();
                ImportFiles.ItemsSource = mapsCanImport.ToArray();
                ImportMapContinue.IsEnabled = ImportMapFileNameTextBox.IsEnabled = ImportMapCancel.IsEnabled = ImportFiles.IsEnabled = true;
                ImportMapMessage.Text = string.Empty;
                ImportMapPopup.IsVisible = true;
            } );
        }

        /// <summary>
        /// Picking a file copies its FileName into the name box. The box stays editable, so the
        /// name can also be typed. A non-ImportFileVM or cleared selection gives an empty name.
        /// </summary>
        public void OnImportFilesItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = ImportFiles.SelectedItem as ImportFileVM;
            ImportMapFileNameTextBox.Text = item?.FileName ?? string.Empty;
        }

        public void OnImportMapCancelClicked(object sender, EventArgs e)
        {
            DisableForMapsSpecialFunction(false);
            ImportMapPopup.IsVisible = false;
        }

        public void OnImportMapContinueClicked(object sender, EventArgs e)
        {
            var message = string.Empty;

            // Uses the same file name check as export before anything runs on a worker thread.
            if (MapsVM.ValidateFileName(ImportMapFileNameTextBox.Text, out message))
            {
                ImportMapMessage.Text = TowerOperator.Properties.Resources.MSG_MAPS_IMPORT_IMPORTING;
                ImportMapMessage.TextColor = InfoMessageColor;
                // The file list and name box are locked along with the buttons, so the chosen name
                // cannot change during the import.
                ImportMapContinue.IsEnabled = ImportMapFileNameTextBox.IsEnabled = ImportMapCancel.IsEnabled = ImportFiles.IsEnabled = false;
                var fileName = ImportMapFileNameTextBox.Text;
                Task.Run(() =>
                {
                    // Support multiple map import files
                    MapsVM.ImportMap(fileName, out _, out message);
                    // Success is judged only by an empty message. The return value of ImportMap
                    // is not used.
                    if (string.IsNullOrEmpty(message))
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            ImportMapMessage.Text = TowerOperator.Properties.Resources.MSG_MAPS_IMPORT_SUCCESS;
                            ImportMapMessage.TextColor = ConfirmMessageColor;

                            await Task.Delay(1000);

                            DisableForMapsSpecialFunction(false);
                            ImportMapPopup.IsVisible = false;
                        });
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            ImportMapMessage.TextColor = ErrorMessageColor;
                            ImportMapMessage.Text = message;
                            ImportMapContinue.IsEnabled = ImportMapFileNameTextBox.IsEnabled = ImportMapCancel.IsEnabled = ImportFiles.IsEnabled = true;
                        });
                    }
                });
            }
            else
            {
                ImportMapMessage.TextColor = ErrorMessageColor;
                ImportMapMessage.Text = message;
            }
        }

        /// <summary>
        /// Opens the controllers page after CheckUnsavedData, with tabs re-enabled and the other
        /// pages hidden.
        /// </summary>
        public void OnControllersClicked(object sender, EventArgs e)
        {
            CheckUnsavedData(() =>
            {
                EnableTabs(true);

                HidePages();

                //Here for screen flickering when changing and waiting for the devices to be populated. We simulate a refresh here by disabling it.
                ControllerView.IsVisible = true;
                // The grid is hidden and a loading message shown, so the old list is not displayed
                // during the short wait.
                ControllersGrid.IsVisible = false;
                ControllersLoadingMessage.IsVisible = true;

                Task.Run(() =>
                {
                    // This waits on a worker thread, so the UI thread stays free to show the
                    // loading message for half a second.
                    Task.Delay(500).Wait();

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // The view model is refreshed and the list rebound on the main thread
                        // before the grid is shown again and the controllers page re-enabled.
                        DevicesVM.UpdateView();
                        ControllersList.ItemsSource = DevicesVM.Controllers;
                        ControllersGrid.IsVisible = true;
                        ControllersLoadingMessage.IsVisible = false;
                        DisableForControllersSpecialFunction(false);
                    });
                });
            });
        }
    }
}
