/*
 * Holds the helper code for the Main page: checks that compare a device, category or control
 * against the current selection, the loading flow for the devices page, and one small context
 * class for each map, controller, device, import/export and settings operation. The loading flow
 * sets the page to a loading state, updates DevicesVM on a thread-pool thread, then binds the
 * sorted list back on the main thread. Each operation context keeps the Owner page, the sender and
 * args of the click, and an out message. Its Run calls one view-model method that returns a bool
 * and queues a success or failure handler through BeginInvokeOnMainThread. Success handlers
 * usually finish by calling the Owner's matching Cancel-click handler with the stored sender and
 * args. Failure handlers re-enable the dialog's buttons and show the message in ErrorMessageColor.
 */
using System;

using System.Linq;

using Xamarin.Forms;
using Contract.ViewModel.Devices;
using Contract.Model;
using System.Threading.Tasks;

namespace TowerOperator
{
    public partial class Main : ContentPage
    {
        #region Events and Properties handling

        /// <summary>
        /// Returns true when the device's category id equals that of
        /// DevicesVM.SelectedLogicalDeviceCategory. For example, device category 3 with selected
        /// category 3 gives true, and 4 against 3 gives false. A selected category must be set, or
        /// reading its id throws NullReferenceException.
        /// </summary>
        bool IsInSelectedCategory(LogicalDeviceVM ld)
        {
            if (ld.LogicalDeviceCategoryId == DevicesVM.SelectedLogicalDeviceCategory.LogicalDeviceCategoryId)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Does the same id comparison as IsInSelectedCategory, but for a category model instead of
        /// a device view-model. It also needs SelectedLogicalDeviceCategory to be non-null.
        /// </summary>
        bool IsSelectedCategory(LogicalDeviceCategoryM ldc)
        {
            if (ldc.LogicalDeviceCategoryId == DevicesVM.SelectedLogicalDeviceCategory.LogicalDeviceCategoryId)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Shows the devices page with a loading message while the device list is updated in the background.
        /// </summary>
        void ShowDevicesLoading()
        {
            EnableTabs(true);
            HidePages();
            DeviceView.IsVisible = true;
            // The grid stays hidden and the loading message stays shown until BindDeviceList
            // reverses both flags on the main thread.
            DevicesGrid.IsVisible = false;
            DevicesLoadingMessage.IsVisible = true;
            ShowAllCapabilities(false);
            // The update runs on a thread-pool thread, so this method returns at once and the
            // loading state set above stays on screen while DevicesVM refreshes.
            Task.Run(() => UpdateDevicesView());
        }

        /// <summary>
        /// Runs on the background thread started by ShowDevicesLoading. It passes null to
        /// DevicesVM.UpdateView, then queues BindDeviceList on the main thread because controls
        /// must be changed there.
        /// </summary>
        void UpdateDevicesView()
        {
            DevicesVM.UpdateView(null);
            Xamarin.Forms.Device.BeginInvokeOnMainThread(BindDeviceList);
        }

        void BindDeviceList()
        {
            // OrderBy is deferred, so the list enumerates LogicalDevices sorted by name with the
            // default string comparer each time it reads ItemsSource. For example, "Pump" and
            // "Fan" are shown as "Fan", "Pump".
            LogicalDevicesList.ItemsSource = DevicesVM.LogicalDevices.OrderBy(ld => ld.LogicalDeviceName);
            // The selection is the first item of LogicalDevices in its own order, not of the
            // sorted sequence. With "Pump" stored before "Fan", "Pump" is selected while "Fan" is
            // listed first. When the collection is empty, the selection is cleared to null.
            LogicalDevicesList.SelectedItem = DevicesVM.LogicalDevices?.FirstOrDefault();
            // Only after binding is the grid swapped back in for the loading message, which ends
            // the state set by ShowDevicesLoading.
            DevicesGrid.IsVisible = true;
            DevicesLoadingMessage.IsVisible = false;
            DisableForDevicesSpecialFunction(false);
        }

        /// <summary>
        /// Returns true when the control's LogicalDeviceTypeControlId equals the page field
        /// _currentSelectedLogicalDeviceTypeControlId. ControlMatcher reads the same field, so both
        /// follow one current selection.
        /// </summary>
        bool IsCurrentDeviceType(LogicalDeviceControlVM ldc)
        {
            if (ldc.LogicalDeviceTypeControlId == _currentSelectedLogicalDeviceTypeControlId)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Pairs a single static Instance with static delegate fields. The fields have the same
        /// shapes as the instance methods below: name selectors, NewValue tests and parameterless
        /// actions. Three selectors return LogicalDeviceName and one returns LogicalDeviceTypeName.
        /// The two NewValue tests return the same result.
        /// </summary>
        [Serializable]
        private sealed class DelegateCache
        {
            public static readonly DelegateCache Instance = new DelegateCache();

            public static Func<LogicalDeviceVM, string> TypeNameSelector;
            public static Func<LogicalDeviceVM, string> DeviceNameSelector;
            public static Func<CapabilityTuningVM, bool> ValueEditedFilter;
            public static Action ReloadAction;
            public static Func<CapabilityTuningVM, bool> ValueEditedPredicate;
            public static Action RefreshAction;
            public static Action ShowMapsAction;
            public static Func<LogicalDeviceVM, string> DeviceNameSortKey;
            public static Func<LogicalDeviceVM, string> DeviceNameOrderKey;
            public static Action ShowDevicesAction;
            public static Action ShowControllersAction;

            internal string GetTypeName(LogicalDeviceVM ld) => ld.LogicalDeviceTypeName;

            internal string GetDeviceName(LogicalDeviceVM ld) => ld.LogicalDeviceName;

            /// <summary>
            /// True only for a non-empty NewValue: "" gives false and "12" gives true. NewValue
            /// must not be null, or Length throws.
            /// </summary>
            internal bool IsNewValueSet(CapabilityTuningVM t) => t.NewValue.Length > 0;

            /// <summary>
            /// Gives the same result as IsNewValueSet: true when NewValue holds at least one
            /// character.
            /// </summary>
            internal bool IsNewValuePending(CapabilityTuningVM t) => t.NewValue.Length > 0;

            internal string GetDeviceNameForSort(LogicalDeviceVM ld) => ld.LogicalDeviceName;

            internal string GetDeviceNameForOrder(LogicalDeviceVM ld) => ld.LogicalDeviceName;
        }

        /// <summary>
        /// Captures one map id so that MatchesRegionMap can serve as a predicate over RegionMapM
        /// items. Set regionMapId before use, because its default of 0 matches only a map whose id
        /// is 0.
        /// </summary>
        private sealed class RegionMapFilter
        {
            public int regionMapId;

            internal bool MatchesRegionMap(RegionMapM rm) => rm.RegionMapId == regionMapId;
        }

        #endregion

        #region Maps operations

        /// <summary>
        /// Carries the state for creating a map. Run does the MapsVM call, and the queued handler
        /// reads newMapId and message back from this same object. The sender and Args fields are
        /// kept only so they can be passed on to the Owner's cancel handler.
        /// </summary>
        private sealed class CreateMapContext
        {
            public Main Owner;
            public int newMapId;
            public string message;
            public object sender;
            public EventArgs Args;
            public Action SuccessAction;
            public Action FailureAction;

            internal void Run()
            {
                // CreateNew reads the name typed in CreateMapNameTextBox and fills newMapId and
                // message. Its bool result alone decides which handler is queued.
                if (Owner.MapsVM.CreateNew(Owner.CreateMapNameTextBox.Text, out newMapId, out message))
                {
                    // The ?? assignment creates the method-group delegate on the first Run and
                    // reuses it on later Runs of the same context.
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(SuccessAction ?? (SuccessAction = OnCreateSuccess));
                }
                else
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(FailureAction ?? (FailureAction = OnCreateFailure));
                }
            }

            internal void OnCreateSuccess()
            {
                // The new map is selected on the picker by id before the dialog is closed through
                // the cancel handler.
                Owner.SelectMapOnPicker(newMapId);
                Owner.OnCreateMapCancelClicked(sender, Args);
            }

            internal void OnCreateFailure()
            {
                // The chained assignment enables both Continue and Cancel. The dialog stays open
                // with the error so the name can be changed and tried again.
                Owner.CreateMapContinue.IsEnabled = Owner.CreateMapCancel.IsEnabled = true;
                Owner.CreateMapMessage.TextColor = Owner.ErrorMessageColor;
                Owner.CreateMapMessage.Text = message;
            }
        }

        /// <summary>
        /// Same pattern as CreateMapContext, for deleting the map that MapsVM has selected. No id
        /// is needed here, so only the message comes back from the call.
        /// </summary>
        private sealed class DeleteMapContext
        {
            public Main Owner;
            public string message;
            public object sender;
            public EventArgs Args;
            public Action SuccessAction;
            public Action FailureAction;

            internal void Run()
            {
                // DeleteSelected acts on whatever map MapsVM has selected when Run executes.
                if (Owner.MapsVM.DeleteSelected(out message))
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(SuccessAction ?? (SuccessAction = OnDeleteSuccess));
                }
                else
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(FailureAction ?? (FailureAction = OnDeleteFailure));
                }
            }

            internal void OnDeleteSuccess()
            {
                // After a successful delete, the selected map is closed and the export message is
                // cleared, both before the dialog is closed.
                Owner.MapsVM.CloseSelectedMap();
                Owner.ExportMapMessage.Text = string.Empty;
                Owner.OnDeleteMapCancelClicked(sender, Args);
            }

            internal void OnDeleteFailure()
            {
                Owner.DeleteMapContinue.IsEnabled = Owner.DeleteMapCancel.IsEnabled = true;
                Owner.DeleteMapMessage.TextColor = Owner.ErrorMessageColor;
                Owner.DeleteMapMessage.Text = message;
            }
        }

        /// <summary>
        /// Same pattern, for renaming the selected map to the text in MapNewName.
        /// </summary>
        private sealed class RenameMapContext
        {
            public Main Owner;
            public string message;
            public object sender;
            public EventArgs Args;
            public Action SuccessAction;
            public Action FailureAction;

            internal void Run()
            {
                // MapNewName.Text is read when Run executes, not when the context is built.
                if (Owner.MapsVM.RenameSelected(Owner.MapNewName.Text, out message))
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(SuccessAction ?? (SuccessAction = OnRenameSuccess));
                }
                else
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(FailureAction ?? (FailureAction = OnRenameFailure));
                }
            }

            internal void OnRenameSuccess()
            {
                // A successful rename clears ExportMapMessage as well before closing the rename
                // dialog.
                Owner.ExportMapMessage.Text = string.Empty;
                Owner.OnRenameMapCancelClicked(sender, Args);
            }

            internal void OnRenameFailure()
            {
                // Both buttons are enabled again, and the failure text is shown in the error
                // colour.
                Owner.RenameMapContinue.IsEnabled = Owner.RenameMapCancel.IsEnabled = true;
                Owner.RenameMapMessage.Text = message;
                Owner.RenameMapMessage.TextColor = Owner.ErrorMessageColor;
            }
        }

        /// <summary>
        /// Same pattern, for exporting the selected map to the file name typed in
        /// ExportMapFileNameTextBox.
        /// </summary>
        private sealed class ExportMapContext
        {
            public Main Owner;
            public string message;
            public object sender;
            public EventArgs Args;
            public Action SuccessAction;
            public Action FailureAction;

            internal void Run()
            {
                if (Owner.MapsVM.ExportSelectedMap(Owner.ExportMapFileNameTextBox.Text, out message))
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(SuccessAction ?? (SuccessAction = OnExportSuccess));
                }
                else
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(FailureAction ?? (FailureAction = OnExportFailure));
                }
            }

            internal void OnExportSuccess()
            {
                Owner.ExportMapMessage.Text = string.Empty;
                Owner.OnExportMapCancelClicked(sender, Args);
            }

            internal void OnExportFailure()
            {
                // Three controls are enabled again, the file name box among them, so another file
                // name can be entered after a failure.
                Owner.ExportMapContinue.IsEnabled = Owner.ExportMapFileNameTextBox.IsEnabled = Owner.ExportMapCancel.IsEnabled = true;
                Owner.ExportMapMessage.TextColor = Owner.ErrorMessageColor;
                Owner.ExportMapMessage.Text = message;
            }
        }

        /// <summary>
        /// Same pattern, for importing a map from the named file. newMapId receives the id of the
        /// imported map.
        /// </summary>
        private sealed class ImportMapContext
        {
            public Main Owner;
            public int newMapId;
            public string message;
            public object sender;
            public EventArgs Args;
            public Action SuccessAction;
            public Action FailureAction;

            internal void Run()
            {
                // ImportMap reads ImportMapFileNameTextBox.Text and fills newMapId, which the
                // success handler uses.
                if (Owner.MapsVM.ImportMap(Owner.ImportMapFileNameTextBox.Text, out newMapId, out message))
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(SuccessAction ?? (SuccessAction = OnImportSuccess));
                }
                else
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(FailureAction ?? (FailureAction = OnImportFailure));
                }
            }

            /// <summary>
            /// Clears the message, selects the imported map on the picker by its new id, and then
            /// closes the dialog.
            /// </summary>
            internal void OnImportSuccess()
            {
                Owner.ImportMapMessage.Text = string.Empty;
                Owner.SelectMapOnPicker(newMapId);
                Owner.OnImportMapCancelClicked(sender, Args);
            }

            internal void OnImportFailure()
            {
                Owner.ImportMapMessage.TextColor = Owner.ErrorMessageColor;
                Owner.ImportMapMessage.Text = message;
                // Four controls are enabled again, including the file name box and ImportFiles, so
                // another file can be picked.
                Owner.ImportMapContinue.IsEnabled = Owner.ImportMapFileNameTextBox.IsEnabled = Owner.ImportMapCancel.IsEnabled = Owner.ImportFiles.IsEnabled = true;
            }
        }

        #endregion

        #region Controllers operations

        /// <summary>
        /// Same pattern, for removing the controller that DevicesVM has selected.
        /// </summary>
        private sealed class ForgetControllerContext
        {
            public Main Owner;
            public string message;
            public object sender;
            public EventArgs Args;
            public Action SuccessAction;
            public Action FailureAction;

            internal void Run()
            {
                // DeleteSelectedController acts on the current controller selection of DevicesVM.
                if (Owner.DevicesVM.DeleteSelectedController(out message))
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(SuccessAction ?? (SuccessAction = OnForgetSuccess));
                }
                else
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(FailureAction ?? (FailureAction = OnForgetFailure));
                }
            }

            internal void OnForgetSuccess()
            {
                Owner.OnForgetControllerCancelClicked(sender, Args);
            }

            internal void OnForgetFailure()
            {
                // Continue and Cancel are enabled again so that the operation can be retried or
                // the dialog dismissed.
                Owner.ForgetControllerContinue.IsEnabled = Owner.ForgetControllerCancel.IsEnabled = true;
                Owner.ForgetControllerMessage.TextColor = Owner.ErrorMessageColor;
                Owner.ForgetControllerMessage.Text = message;
            }
        }

        /// <summary>
        /// Same pattern, for clearing the controllers through DevicesVM.ClearControllers.
        /// </summary>
        private sealed class ClearControllersContext
        {
            public Main Owner;
            public string message;
            public object sender;
            public EventArgs Args;
            public Action SuccessAction;
            public Action FailureAction;

            internal void Run()
            {
                if (Owner.DevicesVM.ClearControllers(out message))
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(SuccessAction ?? (SuccessAction = OnClearSuccess));
                }
                else
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(FailureAction ?? (FailureAction = OnClearFailure));
                }
            }

            internal void OnClearSuccess()
            {
                // On success the dialog closes through the cancel handler. No other page state is
                // changed here.
                Owner.OnClearControllersCancelClicked(sender, Args);
            }

            internal void OnClearFailure()
            {
                Owner.ClearControllerContinue.IsEnabled = Owner.ClearControllerCancel.IsEnabled = true;
                Owner.ClearControllerMessage.TextColor = Owner.ErrorMessageColor;
                Owner.ClearControllerMessage.Text = message;
            }
        }

        /// <summary>
        /// Same pattern, but Run checks the file name before exporting the controllers.
        /// </summary>
        private sealed class ExportControllersContext
        {
            public Main Owner;
            public string message;
            public object sender;
            public EventArgs Args;
            public Action SuccessAction;
            public Action FailureAction;

            internal void Run()
            {
                // The && short-circuits. If ValidateFileName fails, ExportControllers is not
                // called and message keeps the validation text. If it passes, ExportControllers
                // writes its own message over it. Both calls read the same text box value.
                if (Owner.MapsVM.ValidateFileName(Owner.ExportControllersFileNameTextBox.Text, out message)
                    && Owner.DevicesVM.ExportControllers(Owner.ExportControllersFileNameTextBox.Text, out message))
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(SuccessAction ?? (SuccessAction = OnExportSuccess));
                }
                else
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(FailureAction ?? (FailureAction = OnExportFailure));
                }
            }

            internal void OnExportSuccess()
            {
                Owner.OnExportControllersCancelClicked(sender, Args);
            }

            internal void OnExportFailure()
            {
                Owner.ExportControllersContinue.IsEnabled = Owner.ExportControllersCancel.IsEnabled = true;
                Owner.ExportControllersMessage.TextColor = Owner.ErrorMessageColor;
                Owner.ExportControllersMessage.Text = message;
            }
        }

        /// <summary>
        /// Same pattern as ExportControllersContext, for importing controllers from the named file.
        /// </summary>
        private sealed class ImportControllersContext
        {
            public Main Owner;
            public string message;
            public object sender;
            public EventArgs Args;
            public Action SuccessAction;
            public Action FailureAction;

            internal void Run()
            {
                // As with export, the file name must pass ValidateFileName before
                // ImportControllers is called, and either call may leave the message shown on
                // failure.
                if (Owner.MapsVM.ValidateFileName(Owner.ImportControllersFileNameTextBox.Text, out message)
                    && Owner.DevicesVM.ImportControllers(Owner.ImportControllersFileNameTextBox.Text, out message))
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(SuccessAction ?? (SuccessAction = OnImportSuccess));
                }
                else
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(FailureAction ?? (FailureAction = OnImportFailure));
                }
            }

            internal void OnImportSuccess()
            {
                Owner.OnImportControllersCancelClicked(sender, Args);
            }

            internal void OnImportFailure()
            {
                Owner.ImportControllersContinue.IsEnabled = Owner.ImportControllersCancel.IsEnabled = true;
                Owner.ImportControllersMessage.TextColor = Owner.ErrorMessageColor;
                Owner.ImportControllersMessage.Text = message;
            }
        }

        #endregion

        #region Capabilities filtering

        /// <summary>
        /// Holds the Owner page and a selected control config for predicates over capabilities.
        /// HasConflictingControl needs DevicesVM.SelectedLogicalDevice. MatchesSelectedControl
        /// needs selectedLogicalDeviceControlVM to be set.
        /// </summary>
        private sealed class CapabilityFilter
        {
            public Main Owner;
            public LogicalDeviceControlConfigVM selectedLogicalDeviceControlVM;

            /// <summary>
            /// A new ControlMatcher is built for each capability. The result is true when no
            /// control of the selected device shares the capability's controller id and channel
            /// while having a type-control id other than the current one. Example: capability
            /// controller 2 channel 5, device control controller 2 channel 5 with type-control 7,
            /// current type-control 4. The matcher is true, Any is true, and the result is false.
            /// </summary>
            internal bool HasConflictingControl(CapabilityVM cb)
            {
                var matcher = new ControlMatcher { Capability = cb, Selector = this };
                // The cast throws InvalidCastException if SelectedLogicalDevice is not a
                // LogicalDeviceVM.
                return !((LogicalDeviceVM)Owner.DevicesVM.SelectedLogicalDevice).Controls.Any(matcher.MatchesControl);
            }

            /// <summary>
            /// True when the capability uses the same controller id and the same channel as the
            /// selected control. For example, 2/5 against 2/5 gives true, and 2/6 gives false. The
            /// config is cast to LogicalDeviceControlVM to read those two values.
            /// </summary>
            internal bool MatchesSelectedControl(CapabilityVM ac)
            {
                return ac.ControllerId == ((LogicalDeviceControlVM)selectedLogicalDeviceControlVM).ControllerId
                    && ac.ControllerChannel == ((LogicalDeviceControlVM)selectedLogicalDeviceControlVM).Channel;
            }
        }

        /// <summary>
        /// Pairs one capability with its filter so that MatchesControl fits Any's one-argument
        /// predicate. It reaches the page through Selector.Owner.
        /// </summary>
        private sealed class ControlMatcher
        {
            public CapabilityVM Capability;
            public CapabilityFilter Selector;

            internal bool MatchesControl(LogicalDeviceControlVM ct)
            {
                // All three tests must hold: the same controller, the same channel, and a
                // type-control id different from the page's current one. A control of the current
                // type therefore never counts.
                return ct.ControllerId == Capability.ControllerId
                    && ct.Channel == Capability.ControllerChannel
                    && ct.LogicalDeviceTypeControlId != Selector.Owner._currentSelectedLogicalDeviceTypeControlId;
            }
        }

        #endregion

        #region Devices operations

        /// <summary>
        /// Same pattern, for creating a logical device. Its extra DeviceFilter field caches the
        /// predicate that finds the new device afterwards.
        /// </summary>
        private sealed class CreateDeviceContext
        {
            public Main Owner;
            public int newDeviceId;
            public string message;
            public object sender;
            public EventArgs Args;
            public Func<LogicalDeviceVM, bool> DeviceFilter;
            public Action SuccessAction;
            public Action FailureAction;

            internal void Run()
            {
                // Name and type are read from the dialog when Run executes. A LogicalDeviceTypeM
                // must be selected in the picker, because otherwise the as cast yields null and
                // reading LogicalDeviceTypeId throws.
                if (Owner.DevicesVM.CreateLogicalDevice(
                    Owner.NewLogicalDeviceNameTextBox.Text,
                    (Owner.NewLogicalDeviceTypePicker.SelectedItem as LogicalDeviceTypeM).LogicalDeviceTypeId,
                    out newDeviceId,
                    out message))
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(SuccessAction ?? (SuccessAction = OnCreateSuccess));
                }
                else
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(FailureAction ?? (FailureAction = OnCreateFailure));
                }
            }

            internal void OnCreateSuccess()
            {
                // The new device is found by the id that CreateLogicalDevice returned. The
                // selection becomes null if no device has that id or if LogicalDevices is null.
                Owner.LogicalDevicesList.SelectedItem = Owner.DevicesVM.LogicalDevices?.FirstOrDefault(DeviceFilter ?? (DeviceFilter = MatchesNewDevice));
                Owner.OnCreateLogicalDeviceCancelClicked(sender, Args);
            }

            /// <summary>
            /// Compares against newDeviceId, so it is meaningful only after a successful
            /// CreateLogicalDevice has filled that field.
            /// </summary>
            internal bool MatchesNewDevice(LogicalDeviceVM ld) => ld.LogicalDeviceId == newDeviceId;

            internal void OnCreateFailure()
            {
                // The dialog stays open with both buttons enabled, and the failure text is shown
                // in the error colour.
                Owner.LogicalDeviceCreateContinue.IsEnabled = Owner.LogicalDeviceCreateCancel.IsEnabled = true;
                Owner.CreateDeviceMessage.TextColor = Owner.ErrorMessageColor;
                Owner.CreateDeviceMessage.Text = message;
            }
        }

        /// <summary>
        /// Same pattern, for deleting the logical device that DevicesVM has selected.
        /// </summary>
        private sealed class DeleteDeviceContext
        {
            public Main Owner;
            public string message;
            public object sender;
            public EventArgs Args;
            public Action SuccessAction;
            public Action FailureAction;

            internal void Run()
            {
                if (Owner.DevicesVM.DeleteSelectedLogicalDevice(out message))
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(SuccessAction ?? (SuccessAction = OnDeleteSuccess));
                }
                else
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(FailureAction ?? (FailureAction = OnDeleteFailure));
                }
            }

            internal void OnDeleteSuccess()
            {
                // On success the dialog closes through the cancel handler and nothing else is
                // changed here.
                Owner.OnDeleteLogicalDeviceCancelClicked(sender, Args);
            }

            internal void OnDeleteFailure()
            {
                Owner.DeleteLogicalDeviceContinue.IsEnabled = Owner.DeleteLogicalDeviceCancel.IsEnabled = true;
                Owner.DeleteDeviceMessage.TextColor = Owner.ErrorMessageColor;
                Owner.DeleteDeviceMessage.Text = message;
            }
        }

        /// <summary>
        /// Same pattern, for clearing the logical devices through DevicesVM.ClearLogicalDevices.
        /// </summary>
        private sealed class ClearDevicesContext
        {
            public Main Owner;
            public string message;
            public object sender;
            public EventArgs Args;
            public Action SuccessAction;
            public Action FailureAction;

            internal void Run()
            {
                if (Owner.DevicesVM.ClearLogicalDevices(out message))
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(SuccessAction ?? (SuccessAction = OnClearSuccess));
                }
                else
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(FailureAction ?? (FailureAction = OnClearFailure));
                }
            }

            internal void OnClearSuccess()
            {
                Owner.OnClearLogicalDevicesCancelClicked(sender, Args);
            }

            internal void OnClearFailure()
            {
                // Both buttons are enabled again so the operation can be retried after the error
                // is read.
                Owner.ClearLogicalDeviceContinue.IsEnabled = Owner.ClearLogicalDeviceCancel.IsEnabled = true;
                Owner.ClearDeviceMessage.TextColor = Owner.ErrorMessageColor;
                Owner.ClearDeviceMessage.Text = message;
            }
        }

        /// <summary>
        /// Same pattern, for renaming the selected logical device to the text in DeviceNewName.
        /// </summary>
        private sealed class RenameDeviceContext
        {
            public Main Owner;
            public string message;
            public object sender;
            public EventArgs Args;
            public Action SuccessAction;
            public Action FailureAction;

            internal void Run()
            {
                // DeviceNewName.Text is read when Run executes, and message is filled whether the
                // rename succeeds or fails.
                if (Owner.DevicesVM.RenameSelectedLogicalDevice(Owner.DeviceNewName.Text, out message))
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(SuccessAction ?? (SuccessAction = OnRenameSuccess));
                }
                else
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(FailureAction ?? (FailureAction = OnRenameFailure));
                }
            }

            internal void OnRenameSuccess()
            {
                Owner.OnRenameLogicalDeviceCancelClicked(sender, Args);
            }

            internal void OnRenameFailure()
            {
                Owner.RenameDeviceContinue.IsEnabled = Owner.RenameDeviceCancel.IsEnabled = true;
                Owner.RenameDeviceMessage.TextColor = Owner.ErrorMessageColor;
                Owner.RenameDeviceMessage.Text = message;
            }
        }

        #endregion

        #region Import / Export

        /// <summary>
        /// Same pattern as the controller export, for exporting devices to the named file.
        /// </summary>
        private sealed class ExportDevicesContext
        {
            public Main Owner;
            public string message;
            public object sender;
            public EventArgs Args;
            public Action SuccessAction;
            public Action FailureAction;

            internal void Run()
            {
                // MapsVM.ValidateFileName checks the name first, and ExportDevices runs only if
                // the check passes. Either call may leave the message shown on failure.
                if (Owner.MapsVM.ValidateFileName(Owner.ExportDevicesFileNameTextBox.Text, out message)
                    && Owner.DevicesVM.ExportDevices(Owner.ExportDevicesFileNameTextBox.Text, out message))
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(SuccessAction ?? (SuccessAction = OnExportSuccess));
                }
                else
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(FailureAction ?? (FailureAction = OnExportFailure));
                }
            }

            internal void OnExportSuccess()
            {
                Owner.OnExportDevicesCancelClicked(sender, Args);
            }

            internal void OnExportFailure()
            {
                Owner.ExportDevicesContinue.IsEnabled = Owner.ExportDevicesCancel.IsEnabled = true;
                Owner.ExportDeviceMessage.TextColor = Owner.ErrorMessageColor;
                Owner.ExportDeviceMessage.Text = message;
            }
        }

        /// <summary>
        /// Same pattern, for importing devices from the named file after the same file name check.
        /// </summary>
        private sealed class ImportDevicesContext
        {
            public Main Owner;
            public string message;
            public object sender;
            public EventArgs Args;
            public Action SuccessAction;
            public Action FailureAction;

            internal void Run()
            {
                // The short-circuit && keeps ImportDevices from running when validation fails, so
                // message then holds the validation text.
                if (Owner.MapsVM.ValidateFileName(Owner.ImportDevicesFileNameTextBox.Text, out message)
                    && Owner.DevicesVM.ImportDevices(Owner.ImportDevicesFileNameTextBox.Text, out message))
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(SuccessAction ?? (SuccessAction = OnImportSuccess));
                }
                else
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(FailureAction ?? (FailureAction = OnImportFailure));
                }
            }

            internal void OnImportSuccess()
            {
                Owner.OnImportDevicesCancelClicked(sender, Args);
            }

            internal void OnImportFailure()
            {
                Owner.ImportDevicesContinue.IsEnabled = Owner.ImportDevicesCancel.IsEnabled = true;
                Owner.ImportDeviceMessage.TextColor = Owner.ErrorMessageColor;
                Owner.ImportDeviceMessage.Text = message;
            }
        }

        #endregion

        #region Settings

        /// <summary>
        /// Captures a timeout string so that MatchesWifiTimeout can be used as a predicate over
        /// candidate strings.
        /// </summary>
        private sealed class SettingsPropertyContext
        {
            public string wifiTimeoutString;

            /// <summary>
            /// Uses ordinal string equality: "30" matches "30" but not "30 " or "030".
            /// </summary>
            internal bool MatchesWifiTimeout(string it) => it == wifiTimeoutString;
        }

        /// <summary>
        /// Same pattern, for scanning networks through SettingsVM.ScanNets. It has an extra
        /// CancelAction field for a second queued step.
        /// </summary>
        private sealed class ScanNetsContext
        {
            public Main Owner;
            public string message;
            public object sender;
            public EventArgs Args;
            public Action CancelAction;
            public Action SuccessAction;
            public Action FailureAction;

            internal void Run()
            {
                if (Owner.SettingsVM.ScanNets(out message))
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(SuccessAction ?? (SuccessAction = OnScanSuccess));
                }
                else
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(FailureAction ?? (FailureAction = OnScanFailure));
                }
            }

            internal void OnScanSuccess()
            {
                // This success handler itself runs on the main thread and queues OnScanCancelled
                // once more. The dialog therefore closes in a later main-thread pass, not within
                // this one.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(CancelAction ?? (CancelAction = OnScanCancelled));
            }

            internal void OnScanCancelled()
            {
                Owner.OnScanNetsCancelClicked(sender, Args);
            }

            internal void OnScanFailure()
            {
                // Both buttons are enabled again and the scan failure text is shown in the error
                // colour.
                Owner.ScanNetsContinue.IsEnabled = Owner.ScanNetsCancel.IsEnabled = true;
                Owner.ScanNetsMessage.Text = message;
                Owner.ScanNetsMessage.TextColor = Owner.ErrorMessageColor;
            }
        }

        #endregion
    }
}
