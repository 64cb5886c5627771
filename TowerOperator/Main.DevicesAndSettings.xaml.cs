using Contract;
using Contract.Interface;
using Contract.ViewModel.Devices;
using Contract.ViewModel.Maps;
using Contract.ViewModel.Settings;
using Repository;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ControlLib.Controls;
using WifiControllerServices;
using Contract.Model;

namespace TowerOperator
{
    public partial class Main : ContentPage
    {
        #region Devices Tab

        #region List Devices


        /// <summary>
        /// Invoked when user selects the logical device in the list.
        /// </summary>
        public void OnLogicalDeviceSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // SelectedItem is null when the selection is cleared, so the cast yields null and a
            // null id is passed on to clear the detail.
            var selectedLogicalDevice = e.SelectedItem as LogicalDeviceVM;

            DevicesVM.UpdateSelectedDeviceDetail(selectedLogicalDevice?.LogicalDeviceId);

            OnLogicalDeviceSelected();
        }
        private void OnLogicalDeviceSelected()
        {
            LogicalDeviceNameLabel.Text = DevicesVM.SelectedLogicalDevice?.LogicalDeviceName;
            LogicalDeviceTypeLabel.Text = DevicesVM.SelectedLogicalDevice?.LogicalDeviceTypeName;
            LogicalDeviceTypeImage.Source = DevicesVM.SelectedLogicalDevice?.ConfigurationImage;

            // Update delete logical device popup
            DeviceForDelete.Text = DevicesVM.SelectedLogicalDevice?.LogicalDeviceName;

            // Update controls list
            ControlsList.ItemsSource = null;
            // ItemsSource was set to null just above so that the list rebinds even when the same
            // Controls collection is assigned again.
            ControlsList.ItemsSource = DevicesVM.SelectedLogicalDevice?.Controls;
            // Keeps the same control row selected when switching between devices, matched by its
            // type-control id. If the new device has no such control it falls back to the first
            // control, and it is null when no device is selected.
            ControlsList.SelectedItem = DevicesVM.SelectedLogicalDevice?.Controls.FirstOrDefault(ldc => ldc.LogicalDeviceTypeControlId == _currentSelectedLogicalDeviceTypeControlId)
                                        ?? DevicesVM.SelectedLogicalDevice?.Controls.FirstOrDefault();
        }

        #endregion List Devices

        #region Controls

        /// <summary>
        /// Invoked when the user clicks on a control in the list of controls.
        /// Depending on operation mode of the tower, this could mean the user is trying to map a control to an capability, or
        /// user is trying to test the selected control.
        /// </summary>
        public void OnLogicalDeviceControlSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var selectedLogicalDeviceControlVM = e.SelectedItem as LogicalDeviceControlConfigVM;
            // Remembers the chosen type-control id so that OnLogicalDeviceSelected can reselect
            // the matching control on the next device.
            if (_currentSelectedLogicalDeviceTypeControlId != selectedLogicalDeviceControlVM?.LogicalDeviceTypeControlId)
                _currentSelectedLogicalDeviceTypeControlId = selectedLogicalDeviceControlVM?.LogicalDeviceTypeControlId;

            DevicesVM.SelectLogicalDeviceControl(selectedLogicalDeviceControlVM?.LogicalDeviceTypeControlId);

            // Configure the list of possible capabilities that this control can be mapped to.
            var csource = DevicesVM.SelectedLogicalDeviceControl?.AvailableControllers.ToArray();
            // Capabilities whose control type name begins with "Interface" are never offered,
            // compared without regard to case.
            AvailableControllersPicker.ItemsSource = csource?.Where(cc => !cc.Command.StartsWith("Interface", StringComparison.OrdinalIgnoreCase)).ToList();
            // The current mapping is looked up in the full array rather than the filtered list.
            // The lambda only runs when csource is non-null, which means
            // SelectedLogicalDeviceControl is non-null there.
            AvailableControllersPicker.SelectedItem = csource?.FirstOrDefault(cc => cc.ControllerId == DevicesVM.SelectedLogicalDeviceControl.ControllerId && cc.ControllerChannel == DevicesVM.SelectedLogicalDeviceControl.Channel);
        }

        /// <summary>
        /// User has selected a capability for the action of mapping this to the currently selected control. 
        /// This is in response to the first step of the two-step process of mapping: first the control that the user
        /// wants to map is selected, then the capability it is to be mapped to.
        /// </summary>
        public void OnLogicalDeviceControlMappingChanged(object sender, EventArgs e)
        {
            var selectedCapability = AvailableControllersPicker.SelectedItem as CapabilityVM;
            // The picker also raises this event with a null SelectedItem, for example when its
            // ItemsSource is replaced, so a null selection is never sent to the view model as a
            // mapping.
            if (selectedCapability != null)
                DevicesVM.SetSelectedControlCapability(selectedCapability);
        }

        /// <summary>
        /// Toggle the show all button.
        /// </summary>
        private void OnShowAllCapabiliesClicked(object sender, EventArgs args)
        {
            // Flips the view model's current state rather than the button's own state.
            ShowAllCapabilities(! DevicesVM.ShowAll);
        }

        /// <summary>
        /// Toggle the show all button.
        /// </summary>
        private void ShowAllCapabilities(bool all)
        {
            // The label and the view-model flag are always set together, so the text matches the
            // filter in use.
            ShowAll.Text = all ? Properties.Resources.PT_DEVICES_LABEL_DETAILS_CONTROLS_SHOWALL : Properties.Resources.PT_DEVICES_LABEL_DETAILS_CONTROLS_SHOWAVAILABLE;
            DevicesVM.ShowAll = all;
        }

        /// <summary>
        /// Invokes when the user chooses to unmap the currently selected 
        /// device control. The selected mapping is simply removed from the
        /// list of control mappings. This is temporary in just this session until
        /// the devices are saved.
        /// </summary>
        public void OnUnmapCapabilityClicked(object sender, EventArgs e)
        {
            // Only the session copy of the mapping is removed; it persists only when the devices
            // are saved.
            DevicesVM.UnmapSelectedLogicalElementControl();
        }

        /// <summary>
        /// Invokes when the user chooses to test the currently selected 
        /// device control. The selected control assigned is simply pressed.
        /// </summary>
        public void OnTestCapabilityClicked(object sender, EventArgs e)
        {
            DevicesVM.TapSelectedLogicalElementControl();
        }
        #endregion Controls


        #region Logical Device Management


        /// <summary>
        /// Invoked when the user changes the selection in the device category selection dropdown.
        /// </summary>
        public void OnDeviceCategorySelectionChanged(object sender, EventArgs e)
        {
            // The picker index is passed straight through, so it is -1 when nothing is selected.
            DevicesVM.SetSelectedLogicalDeviceCategory(LogicalDeviceCategoryPicker.SelectedIndex);
            DisableForDevicesSpecialFunction(false); // don't show "actions"
        }

        /// <summary>
        /// Handler called when the user is wishing to create a new logical device.
        /// Will present a popup to lookup what to call the new device then invoke VM code to create the device.
        /// </summary>
        public void OnCreateLogicalDeviceClicked(object sender, EventArgs e)
        {
            // Clears both the message and the name entry in one chained assignment, so no text
            // from a previous attempt remains.
            CreateDeviceMessage.Text = NewLogicalDeviceNameTextBox.Text = string.Empty;
            CreateDeviceMessage.TextColor = Main.InfoMessageColor;
            LogicalDeviceCreateContinue.IsEnabled = LogicalDeviceCreateCancel.IsEnabled = true;
            DisableForDevicesSpecialFunction(true);  // show "actions" (devices list?: hide controls, hide clear/export devices button, etc) and disable buttons

            NewLogicalDevicePopup.IsVisible = true; // "create" dialog        
            // The popup takes the place of the list and the empty-list message while open.
            NoLogicalDevicesMessageGrid.IsVisible = LogicalDevicesListScroll.IsVisible = false;  // therefore need to hide this
        }

        /// <summary>
        /// Invoked when the user finished entering the details for the logical device to create and confirms this with the user.
        /// </summary>
        public void OnCreateLogicalDeviceContinueClicked(object sender, EventArgs e)
        {
            var message = string.Empty;

            // Resets the colour in case an earlier attempt left it showing an error.
            CreateDeviceMessage.TextColor = Main.InfoMessageColor;
            CreateDeviceMessage.Text = Properties.Resources.MSG_DEVICE_CREATE_CREATING;
            // Continue and Cancel stay disabled until the worker finishes, so the operation cannot
            // be started twice.
            LogicalDeviceCreateContinue.IsEnabled = false;
            LogicalDeviceCreateCancel.IsEnabled = false;

            // The view-model call runs on a worker thread so the page stays responsive. Every
            // control update after it goes through Dispatcher.BeginInvokeOnMainThread, because
            // controls may only be touched on the main thread.
            Task.Run(() =>
            {
                // The name and type are read from the worker thread. A null result means success;
                // any other value is the error text shown to the user.
                message = DevicesVM.CreateLogicalDevice(NewLogicalDeviceNameTextBox.Text, (NewLogicalDeviceTypePicker.SelectedItem as LogicalDeviceTypeM).LogicalDeviceTypeId, out _, out message) ? null : message;
                Dispatcher.BeginInvokeOnMainThread(async () =>
                {
                    LogicalDeviceCreateContinue.IsEnabled = true;
                    LogicalDeviceCreateCancel.IsEnabled = true;

                    if (message == null)
                    {
                        CreateDeviceMessage.TextColor = Main.InfoMessageColor;
                        CreateDeviceMessage.Text = Properties.Resources.MSG_DEVICE_CREATE_SUCCESS;
                        // The success message stays visible for 500 ms before the popup closes.
                        await Task.Delay(500);
                        LogicalDeviceCreateCancel.IsEnabled = false;

                        // After showing the message for 500ms return to the original list of logical devices and refresh
                        NewLogicalDevicePopup.IsVisible = false;
                        LogicalDevicesListScroll.IsVisible = true;  // show the "devices" tab list "dialog"
                        NoLogicalDevicesMessageGrid.IsVisible = !LogicalDevicesListScroll.IsVisible;
                    }
                    else
                    {
                        CreateDeviceMessage.TextColor = ErrorMessageColor;
                        CreateDeviceMessage.Text = message;
                    }

                    // Cancel ends enabled on both paths, so a failed create can be dismissed or
                    // retried.
                    LogicalDeviceCreateCancel.IsEnabled = true;
                    // Recomputes the button states from the devices now present.
                    DisableForDevicesSpecialFunction(false);  // hide "actions" (devices list: no longer controls, perhaps clear/export devices display)                    
                });
            });
        }

        /// <summary>
        /// Invoked when the user changes their minds about creating a logical device.
        /// Will hide the "create logical device" popup "dialog".
        /// </summary>
        public void OnCreateLogicalDeviceCancelClicked(object sender, EventArgs e)
        {
            NewLogicalDevicePopup.IsVisible = false;
            // Both the list and the empty message are made visible; which one the user sees is
            // left to their own bindings.
            NoLogicalDevicesMessageGrid.IsVisible = LogicalDevicesListScroll.IsVisible = true;
            DisableForDevicesSpecialFunction(false); // hide "actions" (devices list: no longer controls, perhaps clear/export devices display)
        }

        /// <summary>
        /// Invoked when the user chooses to delete the currently selected logical device.
        /// A confirmation popup (dialog) will be displayed.
        /// </summary>
        public void OnDeleteLogicalDeviceClicked(object sender, EventArgs e)
        {
            DeleteDeviceMessage.Text = string.Empty;
            DeleteDeviceMessage.TextColor = Main.InfoMessageColor;
            DeleteLogicalDeviceContinue.IsEnabled = DeleteLogicalDeviceCancel.IsEnabled = true;
            DisableForDevicesSpecialFunction(true);  // show "actions" (devices list: hide controls, hide clear/export devices buttons, etc) and disable buttons

            DeleteLogicalDevicePopup.IsVisible = true; // "delete" dialog
            NoLogicalDevicesMessageGrid.IsVisible = LogicalDevicesListScroll.IsVisible = false; // therefore need to hide this
        }

        /// <summary>
        /// Invoked when the user changes their minds about deleting the selected logical device.
        /// Will hide the "delete logical device" popup "dialog".
        /// </summary>
        public void OnDeleteLogicalDeviceCancelClicked(object sender, EventArgs e)
        {
            DeleteLogicalDevicePopup.IsVisible = false;

            LogicalDevicesListScroll.IsVisible = true;  // show the "devices" tab list "dialog"

            DisableForDevicesSpecialFunction(false);  // hide "actions" (devices list: no longer controls, perhaps clear/export devices display)            
        }

        /// <summary>
        /// Invoked when the user has confirmed they are sure about deleting the currently selected logical device.
        /// </summary>
        public void OnDeleteLogicalDeviceContinueClicked(object sender, EventArgs e)
        {
            var message = string.Empty;

            DeleteDeviceMessage.TextColor = Main.InfoMessageColor;
            DeleteDeviceMessage.Text = Properties.Resources.MSG_DEVICE_DELETE_DELETING;
            DeleteLogicalDeviceContinue.IsEnabled = false;
            DeleteLogicalDeviceCancel.IsEnabled = false;

            Task.Run(() =>
            {
                // A null message means the selected device was deleted.
                message = DevicesVM.DeleteSelectedLogicalDevice(out message) ? null : message;

                Dispatcher.BeginInvokeOnMainThread(async () =>
                {
                    DeleteLogicalDeviceContinue.IsEnabled = true;
                    DeleteLogicalDeviceCancel.IsEnabled = true;

                    if (message == null)
                    {
                        DeleteDeviceMessage.TextColor = Main.InfoMessageColor;
                        DeleteDeviceMessage.Text = Properties.Resources.MSG_DEVICE_DELETE_SUCCESS;

                        LogicalDevicesListScroll.IsVisible = true;  // show the "devices" tab list "dialog"
                        NoLogicalDevicesMessageGrid.IsVisible = true;
                        // The success message stays visible for 500 ms before the popup closes.
                        await Task.Delay(500);
                        LogicalDeviceCreateCancel.IsEnabled = false;
                        DeleteLogicalDevicePopup.IsVisible = false;

                    }
                    else
                    {
                        DeleteDeviceMessage.TextColor = ErrorMessageColor;
                        DeleteDeviceMessage.Text = message;
                    }
                    DeleteLogicalDeviceCancel.IsEnabled = true;
                    DisableForDevicesSpecialFunction(false);  // hide "actions" (devices list: no longer controls, perhaps clear/export devices display)                    
                });
            });
        }

        /// <summary>
        /// Invoked when the user chooses to clear all the current logical devices in the list.
        /// A confirmation popup (dialog) will be displayed.
        /// </summary>
        public void OnClearLogicalDevicesClicked(object sender, EventArgs e)
        {
            ClearDeviceMessage.Text = string.Empty;
            ClearDeviceMessage.TextColor = Main.InfoMessageColor;
            ClearLogicalDeviceContinue.IsEnabled = ClearLogicalDeviceCancel.IsEnabled = true;
            DisableForDevicesSpecialFunction(true);  // show "actions" (devices list: hide controls, hide clear/export devices buttons, etc) and disable buttons

            ClearLogicalDevicePopup.IsVisible = true; // "clear" dialog
            NoLogicalDevicesMessageGrid.IsVisible = LogicalDevicesListScroll.IsVisible = false; // therefore need to hide this
        }

        /// <summary>
        /// Invoked when the user changes their minds about clearing the logical device list.
        /// Will hide the "clear logical device" popup "dialog".
        /// </summary>
        public void OnClearLogicalDevicesCancelClicked(object sender, EventArgs e)
        {
            ClearLogicalDevicePopup.IsVisible = false;

            LogicalDevicesListScroll.IsVisible = true;  // show the "devices" tab list "dialog"

            DisableForDevicesSpecialFunction(false);  // hide "actions" (devices list: no longer controls, perhaps clear/export devices display)            
        }

        /// <summary>
        /// Invoked when the user has confirmed they are sure about clearing all the current logical devices in the list.
        /// </summary>
        public void OnClearLogicalDevicesContinueClicked(object sender, EventArgs e)
        {
            var message = string.Empty;

            ClearDeviceMessage.TextColor = Main.InfoMessageColor;
            ClearDeviceMessage.Text = Properties.Resources.MSG_DEVICE_CLEAR_DELETING;
            ClearLogicalDeviceContinue.IsEnabled = false;
            ClearLogicalDeviceCancel.IsEnabled = false;

            Task.Run(() =>
            {
                // A null message means all devices were cleared.
                message = DevicesVM.ClearLogicalDevices(out message) ? null : message;

                Dispatcher.BeginInvokeOnMainThread(async () =>
                {
                    ClearLogicalDeviceContinue.IsEnabled = true;
                    ClearLogicalDeviceCancel.IsEnabled = true;

                    if (message == null)
                    {
                        ClearDeviceMessage.TextColor = Main.InfoMessageColor;
                        ClearDeviceMessage.Text = Properties.Resources.MSG_DEVICE_CLEAR_SUCCESS;

                        // Return to the original list of logical devices and refresh
                        ClearLogicalDevicePopup.IsVisible = false;
                        LogicalDevicesListScroll.IsVisible = true;  // show the "devices" tab list "dialog"
                        // With the list made visible, this always hides the empty-list message.
                        NoLogicalDevicesMessageGrid.IsVisible = !LogicalDevicesListScroll.IsVisible;
                    }
                    else
                    {
                        ClearDeviceMessage.TextColor = ErrorMessageColor;
                        ClearDeviceMessage.Text = message;
                    }

                    ClearLogicalDeviceCancel.IsEnabled = true;
                    DisableForDevicesSpecialFunction(false);  // hide "actions" (devices list: no longer controls, perhaps clear/export devices display)
                });
            });
        }

        /// <summary>
        /// Invoked when the user chooses to rename the currently selected logical device.
        /// Will present a popup to lookup what to rename the device to then invoke VM code to rename the device.
        /// </summary>
        public void OnRenameLogicalDeviceClicked(object sender, EventArgs e)
        {
            RenameDeviceMessage.Text = string.Empty;
            RenameDeviceMessage.TextColor = Main.InfoMessageColor;
            RenameDeviceContinue.IsEnabled = RenameDeviceCancel.IsEnabled = true;
            // Shows the current name so the user can see what is being renamed.
            DeviceOldName.Text = DevicesVM.SelectedLogicalDevice?.LogicalDeviceName;
            DeviceNewName.Text = string.Empty;
            DisableForDevicesSpecialFunction(true);  // show "actions" (devices list?: hide controls, hide clear/export devices buttons, etc) and disable buttons

            RenameDevicePopup.IsVisible = true; // "rename" dialog
            NoLogicalDevicesMessageGrid.IsVisible = LogicalDevicesListScroll.IsVisible = false; // therefore need to hide this
        }

        /// <summary>
        /// Invoked when the user has entered a new name and presses the "continue" button.
        /// Executes the behaviour to rename the device.
        /// </summary>
        public void OnRenameLogicalDeviceContinueClicked(object sender, EventArgs e)
        {
            var message = string.Empty;

            RenameDeviceMessage.TextColor = Main.InfoMessageColor;
            RenameDeviceMessage.Text = Properties.Resources.MSG_DEVICE_RENAME_RENAMING;
            RenameDeviceContinue.IsEnabled = false;
            RenameDeviceCancel.IsEnabled = false;

            Task.Run(() =>
            {
                // A null message means the rename succeeded.
                message = DevicesVM.RenameSelectedLogicalDevice(DeviceNewName.Text, out message) ? null : message;

                Dispatcher.BeginInvokeOnMainThread(async () =>
                {
                    RenameDeviceContinue.IsEnabled = true;
                    RenameDeviceCancel.IsEnabled = true;

                    if (message == null)
                    {
                        RenameDeviceMessage.TextColor = Main.InfoMessageColor;
                        RenameDeviceMessage.Text = Properties.Resources.MSG_DEVICE_RENAME_SUCCESS;

                        // Return to the original list of logical devices and refresh
                        RenameDevicePopup.IsVisible = LogicalDevicesListScroll.IsVisible = false;
                        LogicalDevicesListScroll.IsVisible = true;   // show the "devices" tab list "dialog"
                        NoLogicalDevicesMessageGrid.IsVisible = !LogicalDevicesListScroll.IsVisible;
                    }
                    else
                    {
                        RenameDeviceMessage.TextColor = ErrorMessageColor;
                        RenameDeviceMessage.Text = message;
                    }

                    RenameDeviceContinue.IsEnabled = true;
                    DisableForDevicesSpecialFunction(false);  // hide "actions" (devices list: no longer controls, perhaps clear/export devices display)
                });
            });
        }

        /// <summary>
        /// Invoked when the user finishes (or changes their mind) about renaming the currently selected device.
        /// Will hide the "rename logical device" popup "dialog".
        /// </summary>
        public void OnRenameLogicalDeviceCancelClicked(object sender, EventArgs e)
        {
            RenameDevicePopup.IsVisible = false;
            LogicalDevicesListScroll.IsVisible = true;  // show the "devices" tab list "dialog"
            DisableForDevicesSpecialFunction(false);  // hide "actions" (devices list: no longer controls, perhaps clear/export devices display)
        }
        #endregion Logical Device Management


        #region Device Export

        /// <summary>
        /// Invoked when the user chooses to export their logical devices.
        /// Will present the user with a (text) entry popup to nominate the file to be exported to.
        /// </summary>
        public void OnExportDevicesClicked(object sender, EventArgs e)
        {
            ExportDevicesFileNameTextBox.Text = ExportDeviceMessage.Text = string.Empty;
            DisableForDevicesSpecialFunction(true);  // show "actions" (devices list: hide controls, hide clear/export devices buttons, etc) and disable buttons

            // "export" dialog
            ExportDevicesPopup.IsVisible = true;
            LogicalDevicesListScroll.IsVisible = false;
            NoLogicalDevicesMessageGrid.IsVisible = false;
            // The second button bar is hidden while the export popup is open and restored on
            // success or cancel.
            DevicesButtonBar2.IsVisible = false;
            ExportDevicesContinue.IsEnabled = ExportDevicesCancel.IsEnabled = true;
        }

        /// <summary>
        /// Invoked when the user has entered the export location based on OnExportDevicesClicked.
        /// </summary>
        public void OnExportDevicesContinueClicked(object sender, EventArgs e)
        {
            var message = string.Empty;

            ExportDeviceMessage.TextColor = Main.InfoMessageColor;
            ExportDeviceMessage.Text = Properties.Resources.MSG_DEVICE_EXPORT_EXPORTING;
            ExportDevicesContinue.IsEnabled = false;
            ExportDevicesCancel.IsEnabled = false;

            Task.Run(() =>
            {
                // The file name entry is read on the worker thread and checked before the export.
                message = MapsVM.ValidateFileName(ExportDevicesFileNameTextBox.Text, out message) && DevicesVM.ExportDevices(ExportDevicesFileNameTextBox.Text, out message) ? null : message;

                Dispatcher.BeginInvokeOnMainThread(async () =>
                {
                    ExportDevicesContinue.IsEnabled = true;
                    ExportDevicesCancel.IsEnabled = true;

                    if (message == null)
                    {
                        ExportDeviceMessage.TextColor = Main.InfoMessageColor;
                        ExportDeviceMessage.Text = Properties.Resources.MSG_DEVICE_EXPORT_SUCCESS;

                        // Return to the original list of logical devices and refresh
                        ExportDevicesPopup.IsVisible = false;
                        // All three views are restored together only on success; on failure the
                        // popup stays open with the error.
                        LogicalDevicesListScroll.IsVisible = DevicesButtonBar2.IsVisible = NoLogicalDevicesMessageGrid.IsVisible = true;
                    }
                    else
                    {
                        ExportDeviceMessage.TextColor = ErrorMessageColor;
                        ExportDeviceMessage.Text = message;
                    }

                    ExportDevicesCancel.IsEnabled = true;
                    DisableForDevicesSpecialFunction(false);  // hide "actions" (devices list: no longer controls, perhaps clear/export devices display)
                });
            });
        }

        /// <summary>
        /// Invoked when the user changes their mind and no longer wants to export the devices.
        /// Will hide the "export" popup dialog.
        /// </summary>
        public void OnExportDevicesCancelClicked(object sender, EventArgs e)
        {
            ExportDevicesPopup.IsVisible = false;
            NoLogicalDevicesMessageGrid.IsVisible = LogicalDevicesListScroll.IsVisible = DevicesButtonBar2.IsVisible = true;
            DisableForDevicesSpecialFunction(false);
        }

        #endregion Device Export

        #region Device Import

        /// <summary>
        /// Invoked when the user chooses to import their logical devices.
        /// Will present the user with a (text) entry popup to nominate the file to be imported from.
        /// Incoming logical devices will be merged into the logical devices in the app.
        /// </summary>
        public void OnImportDevicesClicked(object sender, EventArgs e)
        {
            ImportDeviceMessage.Text = string.Empty;

            // "import" dialog
            ImportDevicesPopup.IsVisible = false;
            DisableForDevicesSpecialFunction(true);  // show "actions" (devices list: hide controls, hide clear/export devices buttons, etc) and disable buttons

            ImportDevicesFileNameTextBox.Text = string.Empty;
            // The list of import files is fetched again each time the popup opens.
            var files = DevicesVM.GetDeviceImportFiles();
            // Bound as an array snapshot, so later changes to the source are not reflected until
            // the popup reopens.
            DeviceImportFiles.ItemsSource = files.ToArray();

            ImportDevicesPopup.IsVisible = true;
            LogicalDevicesListScroll.IsVisible = false;
            NoLogicalDevicesMessageGrid.IsVisible = false;
            DevicesButtonBar2.IsVisible = false;
            ImportDevicesContinue.IsEnabled = ImportDevicesCancel.IsEnabled = true;
        }

        /// <summary>
        /// Invoked when the user selects a import file from the list of options.
        /// This will put the name of the file into the text box.
        /// </summary>
        public void OnDeviceImportFilesItemSelected(object sender, EventArgs e)
        {
            ImportDeviceMessage.Text = string.Empty;

            DisableForDevicesSpecialFunction(true);  // show "actions" (devices list: hide controls, hide clear/export devices buttons, etc) and disable buttons

            var file = DeviceImportFiles.SelectedItem as ImportFileVM;
            // A cleared selection empties the file name instead of leaving the previous name.
            ImportDevicesFileNameTextBox.Text = file?.FileName ?? string.Empty;
        }

        /// <summary>
        /// Invoked when the user has entered the import location based on OnImportDevicesClicked.
        /// This will do the import and update the logical device list with the result.
        /// </summary>
        public void OnImportDevicesContinueClicked(object sender, EventArgs e)
        {
            var message = string.Empty;

            ImportDeviceMessage.TextColor = Main.InfoMessageColor;
            ImportDeviceMessage.Text = Properties.Resources.MSG_DEVICE_IMPORT_IMPORTING;
            ImportDevicesContinue.IsEnabled = false;
            ImportDevicesCancel.IsEnabled = false;

            Task.Run(() =>
            {
                // Imported devices are merged into the existing ones by the view model; a null
                // message means success.
                message = MapsVM.ValidateFileName(ImportDevicesFileNameTextBox.Text, out message) && DevicesVM.ImportDevices(ImportDevicesFileNameTextBox.Text, out message) ? null : message;

                Dispatcher.BeginInvokeOnMainThread(async () =>
                {
                    ImportDevicesContinue.IsEnabled = true;
                    ImportDevicesCancel.IsEnabled = true;

                    if (message == null)
                    {
                        ImportDeviceMessage.TextColor = Main.InfoMessageColor;
                        ImportDeviceMessage.Text = Properties.Resources.MSG_DEVICE_IMPORT_SUCCESS;

                        // Return to the original list of logical devices and refresh
                        ImportDevicesPopup.IsVisible = false;
                        // All three views are restored together only on success; on failure the
                        // popup stays open with the error.
                        LogicalDevicesListScroll.IsVisible = DevicesButtonBar2.IsVisible = NoLogicalDevicesMessageGrid.IsVisible = true;
                    }
                    else
                    {
                        ImportDeviceMessage.TextColor = ErrorMessageColor;
                        ImportDeviceMessage.Text = message;
                    }

                    ImportDevicesCancel.IsEnabled = true;
                    DisableForDevicesSpecialFunction(false);  // hide "actions" (devices list: no longer controls, perhaps clear/export devices display)
                });
            });
        }

        /// <summary>
        /// Invoked when the user changes their mind and no longer wants to import the devices.
        /// Will hide the "import" popup dialog.
        /// </summary>
        public void OnImportDevicesCancelClicked(object sender, EventArgs e)
        {
            DisableForDevicesSpecialFunction(false);  // hide "actions" (devices list: no longer controls, perhaps clear/export devices display)
            ImportDevicesPopup.IsVisible = false;
            LogicalDevicesListScroll.IsVisible = DevicesButtonBar2.IsVisible = NoLogicalDevicesMessageGrid.IsVisible = true;
            DisableForDevicesSpecialFunction(false);
        }

        #endregion Device Import


        #region DevicesTabUtilities

        /// <summary>
        /// Invoked when the user is busy and so the devices tab operation is doing something specfic and other tabs and the buttons.
        /// Also invoked when the user is finished when it will enable those things again.
        /// </summary>
        private void DisableForDevicesSpecialFunction(bool isdisabled)
        {
            // The tabs are locked whenever a devices popup is open, so the user cannot leave
            // mid-operation.
            EnableTabs(!isdisabled);

            // Clear and export also need at least one device, so this is called again after each
            // operation to reflect the new device count.
            ClearLogicalDevices.IsEnabled = ExportDevices.IsEnabled = !isdisabled && DevicesVM.DevicesPresent;
            // Delete and rename need a selected device, whatever the popup state.
            DeleteLogicalDevice.IsEnabled = RenameLogicalDevice.IsEnabled = !isdisabled && DevicesVM.DeviceSelected;

            NewLogicalDevice.IsEnabled = ImportDevices.IsEnabled
                = UnmapCapability.IsEnabled = ControlsList.IsEnabled = AvailableControllersPicker.IsEnabled
                = LogicalDevicesList.IsEnabled = TestCapability.IsEnabled = !isdisabled;
        }
        #endregion DevicesTabUtilities
        #endregion Devices Tab

        #region Settings Tab

        SettingsVM _settingsVM;

        /// <summary>
        /// Created lazily on first access. The PropertyChanged handler is attached only after the
        /// first UpdateView, so that initial load does not push values into the pickers through
        /// SettingsVM_PropertyChanged.
        /// </summary>
        public SettingsVM SettingsVM
        {
            get
            {
                if (_settingsVM == null)
                {
                    _settingsVM = new SettingsVM(Service, Repository);
                    _settingsVM.UpdateView();
                    _settingsVM.PropertyChanged += SettingsVM_PropertyChanged;
                    // A freshly created view model starts with no pending edits.
                    _editChanges = false;
                }
                return _settingsVM;
            }
        }

        /// <summary>
        /// Turn on the settings tab, and display the network settings page, for normal operating control settings
        /// </summary>
        public void OnSettingsClicked(object sender, EventArgs e)
        {

            // Switching to settings goes through CheckUnsavedData, so the tab is shown only
            // through its callback.
            CheckUnsavedData(() => { ShowSettingsTab(); });
        }
        /// <summary>
        /// Update any networks combo selection (as view) from network (view model) changes
        /// </summary>
        private void SettingsVM_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var wifiTimeoutString = string.Empty;

            switch (e.PropertyName)
            {
                // Each picker gets its own list copy. The indices are set again after ItemsSource
                // is replaced, because replacing the source resets the selection.
                case "ControllerNets":
                    // Replace the scanned networks for all pickers
                    NetworkPicker.ItemsSource = SettingsVM.ControllerNets.ToList();
                    HomeNetworkPicker.ItemsSource = SettingsVM.ControllerNets.ToList();
                    OperatingNetworkPicker.ItemsSource = SettingsVM.ControllerNets.ToList();
                    NetworkPicker.SelectedIndex = SettingsVM.SelectedIndex;
                    HomeNetworkPicker.SelectedIndex = SettingsVM.SelectedHomeNetIndex;
                    OperatingNetworkPicker.SelectedIndex = SettingsVM.SelectedOperatingNetIndex;
                    break;
                case "SelectedIndex":    // update the selected control network index
                    NetworkPicker.SelectedIndex = SettingsVM.SelectedIndex;
                    break;
                case "SelectedHomeNetIndex":    // update the selected control home network index
                    HomeNetworkPicker.SelectedIndex = SettingsVM.SelectedHomeNetIndex;
                    break;
                case "SelectedOperatingNetIndex":    // update the selected operating network index
                    OperatingNetworkPicker.SelectedIndex = SettingsVM.SelectedOperatingNetIndex;
                    break;
                case "SelectedOperatingNet":     // update the service  to use the new control network selected
                    // The service subnet follows the operating network and becomes null when none
                    // is selected.
                    Service.SubnetString = SettingsVM.SelectedOperatingNet?.SubnetString;
                    break;
                case "PowerOnDisconnect":
                    PowerOffDisconnectPicker.SelectedIndex = SettingsVM.PowerOnDisconnect;
                    break;
                case "AllowUnimplementedMapConnect":
                    AllowUnimpMapConnectPicker.SelectedIndex = SettingsVM.AllowUnimplementedMapConnect;
                    break;
                case "WiFiTimeout":
                    wifiTimeoutString = SettingsVM.WiFiTimeout.ToString();
                    // The timeout is matched against the picker items as text. If no item equals
                    // it, SelectedItem becomes null, but the service timeout is still updated from
                    // the view model.
                    WifiTimeoutPicker.SelectedItem = WifiTimeoutPicker.Items.FirstOrDefault(s => s == wifiTimeoutString);
                    Service.HttpTimeout = SettingsVM.WiFiTimeout;
                    break;
                case "AllowDisconnectedPowerChange":
                    DisconnectedPowerChangePicker.SelectedIndex = SettingsVM.AllowDisconnectedPowerChange;
                    break;
            }
        }

        public void OnSelectedNetworkChanged(object sender, EventArgs e)
        {
            var picker = sender as Picker;
            // These handlers are only wired to Picker controls; the cast result is used without a
            // null check.
            SettingsVM.SelectedIndex = picker.SelectedIndex;
            _editChanges = true;
        }

        private void OnHomeNetworkChanged(object sender, EventArgs e)
        {
            var picker = sender as Picker;
            SettingsVM.SelectedHomeNetIndex = picker.SelectedIndex;
            _editChanges = true;
        }

        private void OnOperatingNetworkChanged(object sender, EventArgs e)
        {
            var picker = sender as Picker;
            SettingsVM.SelectedOperatingNetIndex = picker.SelectedIndex;
            _editChanges = true;
        }

        private void OnPowerOffDisconnectChanged(object sender, EventArgs e)
        {
            var picker = sender as Picker;
            // Picker index 1 means power stays on; any other index, including -1 for no selection,
            // means off.
            SettingsVM.PowerOnWhenDisconnect = picker.SelectedIndex == 1;
            _editChanges = true;
        }

        private void OnUnimpMapConnectChanged(object sender, EventArgs e)
        {
            var picker = sender as Picker;
            SettingsVM.AllowUnimplementedMapConnect = picker.SelectedIndex;
            _editChanges = true;
        }

        private void OnWifiTimeoutChanged(object sender, EventArgs e)
        {
            var picker = sender as Picker;
            var text = picker.SelectedItem;
            int timeValue;
            // A null or non-numeric selection fails TryParse and leaves both the setting and the
            // edit flag unchanged.
            if (int.TryParse((string)text, out timeValue))
            {
                SettingsVM.WiFiTimeout = timeValue;
                _editChanges = true;
            }
        }

        private void OnDisconnectedPowerChangeChanged(object sender, EventArgs e)
        {
            var picker = sender as Picker;
            SettingsVM.AllowDisconnectedPowerChange = picker.SelectedIndex;
            _editChanges = true;
        }

        /// <summary>
        /// Prepare the settings tab to be activated
        /// </summary>
        private void ShowSettingsTab()
        {
            EnableTabs(true);
            HidePages();

            SettingsView.IsVisible = true;

            SettingsVM.UpdateView();
            // With no known networks the user lands on the network page, which in turn opens the
            // scan popup.
            if (!SettingsVM.ControllerNets.Any())
            {
                OnSettingsPage2(null, null); // Show the network configuration page if there are no current known networks
            }
            // Cleared last, because the view updates above may set the flag through the picker
            // change handlers.
            _editChanges = false;
        }

        private void OnSettingsPage1(object sender, EventArgs e)
        {
            SettingsPage1.IsVisible = true;
            SettingsPage2.IsVisible = false;
        }


        #region Network Setup Page

        private void OnSettingsPage2(object sender, EventArgs e)
        {
            SettingsPage1.IsVisible = false;
            SettingsPage2.IsVisible = true;
            // A scan is offered automatically only when the list is empty, so returning to this
            // page with known networks does not rescan.
            if (!SettingsVM.ControllerNets.Any())   // Trigger a scan on arrival at network setup page, if no current networks in list
            {
                OnScanNetsClicked(null, null);
            }
        }


        /// <summary>
        /// Save the settings to the database
        /// </summary>
        public void OnSaveSettingsClicked(object sender, EventArgs e)
        {
            SettingsVM.SaveSettings();
            _editChanges = false;
            // The alert is not awaited; the settings are already saved and the flag cleared before
            // it shows.
            DisplayAlert(Properties.Resources.MSG_SETTINGS_SAVED_TITLE, Properties.Resources.MSG_SETTINGS_SAVED_MSG,
                Properties.Resources.MSG_SETTINGS_SAVED_OK);
        }

        /// <summary>
        /// Deletes the selected network, following a user confirmation request
        /// </summary>
        public void OnForgetNetworkClicked(object sender, EventArgs e)
        {
            DisplayAlertOnMainThread(Properties.Resources.MSG_SETTINGS_FORGETNETWORK_TITLE, Properties.Resources.MSG_SETTINGS_FORGETNETWORK_MSG,
                                     Properties.Resources.MSG_SETTINGS_FORGETNETWORK_CONTINUE, Properties.Resources.MSG_SETTINGS_FORGETNETWORK_CANCEL,
                                     () =>
                                     {
                                         // Runs only when the user confirms; cancelling does
                                         // nothing.
                                         SettingsVM.DeleteSelectedNet();
                                     },
                                     () => { } // no additional action
            );
        }

        #endregion Network Setup Page

        private void OnTapAmountChanged(object sender, EventArgs e)
        {
            // Marks the settings as edited without reading the new value here.
            _editChanges = true;
        }

        private void OnSpeedUnitsChanged(object sender, EventArgs e)
        {
        }

        public void OnSelectedNetworkTypeChanged(object sender, EventArgs e)
        {
        }

        public void OnScanNetsClicked(object sender, EventArgs e)
        {
            DisableForSettingsSpecialFunction(true);
            // Both buttons start enabled each time the popup opens, whatever the previous scan
            // left.
            ScanNetsContinue.IsEnabled = ScanNetsCancel.IsEnabled = true;
            ScanNetsMessage.Text = string.Empty;
            ScanNetsPopup.IsVisible = true;
        }

        public void OnScanNetsContinueClicked(object sender, EventArgs e)
        {
            var message = string.Empty;

            ScanNetsMessage.Text = Properties.Resources.PT_SETTINGS_NETSCAN_SCANNING;
            ScanNetsContinue.IsEnabled = ScanNetsCancel.IsEnabled = false;
            ScanNetsMessage.TextColor = Main.InfoMessageColor;

            Task.Run(() =>
            {
                // Here too a null message means success.
                message = SettingsVM.ScanNets(out message) ? null : message;
                Dispatcher.BeginInvokeOnMainThread(async () =>
                 {
                     ScanNetsCancel.IsEnabled = true;

                     if (message == null)
                     {
                         ScanNetsMessage.TextColor = Main.InfoMessageColor;
                         ScanNetsMessage.Text = Properties.Resources.PT_SETTINGS_NETSCAN_SUCCESS;

                         // The success text stays up for 500 ms before the popup closes.
                         await Task.Delay(500); // Make sure SUCCESS is visible to user for a while
                         ScanNetsContinue.IsEnabled = false;

                         // After showing the message for 500ms return to the normal
                         ScanNetsPopup.IsVisible = false;
                     }
                     else
                     {
                         ScanNetsMessage.TextColor = ErrorMessageColor;
                         ScanNetsMessage.Text = message;
                         // On failure the popup stays open and Continue is re-enabled after the
                         // pause, so the user can retry.
                         await Task.Delay(500); // Make sure above is visible to user
                         ScanNetsContinue.IsEnabled = true;
                     }
                     // Runs on both paths so the tabs and buttons are always re-enabled after a
                     // scan.
                     DisableForSettingsSpecialFunction(false);  // hide settings "actions" (settings general/network tabs, network-setup and back buttons)
                 });
            });
        }

        public void OnScanNetsCancelClicked(object sender, EventArgs e)
        {
            // Re-enables the settings controls before hiding the popup.
            DisableForSettingsSpecialFunction(false);  // hide settings "actions" (settings general/network tabs, network-setup and back buttons)
            ScanNetsPopup.IsVisible = false;
        }

        /// <summary>
        /// Invoked when the user is busy and so the settings tab operation is doing something specfic and other tabs and the buttons.
        /// Also invoked when the user is finished when it will enable those things again.
        /// </summary>
        private void DisableForSettingsSpecialFunction(bool isdisabled)
        {
            EnableTabs(!isdisabled);

            SettingsButtonBar.IsEnabled = !isdisabled;
            SettingsPage2ButtonBar.IsEnabled = !isdisabled;

            // Every settings control that could start another action is locked while a scan popup
            // is open.
            SettingsGeneral.IsEnabled = SettingsNetworks.IsEnabled = NetScan.IsEnabled = ForgetNetwork.IsEnabled 
                = HomeNetworkPicker.IsEnabled = SaveSettings.IsEnabled = !isdisabled;
        }

        #region Page2 Control Network Controls

        public void OnSA1Changed(object sender, EventArgs e)
        {
            // Any change to the network fields marks the settings as edited, so CheckUnsavedData
            // can warn before leaving the tab.
            _editChanges = true;
        }

        public void OnSA2Changed(object sender, EventArgs e)
        {
            _editChanges = true;
        }

        public void OnSA3Changed(object sender, EventArgs e)
        {
            _editChanges = true;
        }

        public void OnStartIPChanged(object sender, EventArgs e)
        {
            _editChanges = true;
        }

        public void OnEndIPChanged(object sender, EventArgs e)
        {
            _editChanges = true;
        }

        public void OnPasswordChanged(object sender, EventArgs e)
        {
            _editChanges = true;
        }
        #endregion
        #endregion Settings Tab
    }
}
