/*
 * Drives the controller-management panel of the main page: scanning for, forgetting, clearing,
 * exporting and importing controllers, plus editing the selected controller, its capability
 * tunings and its network settings. The scan, forget, clear, export and import actions each use an
 * "open" handler that hides the controller list and shows a panel, a "continue" handler that runs
 * a DevicesVM operation on a worker task, and a "cancel" handler that restores the list. Callbacks
 * from those operations are marshalled back with Device.BeginInvokeOnMainThread before any control
 * is touched. DisableForControllersSpecialFunction is the shared gate that recomputes which
 * buttons and tabs are enabled while a panel is open. The lazily created DevicesVM raises
 * PropertyChanged, and DevicesVM_PropertyChanged answers by rebinding lists and rebuilding the
 * tunings grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Contract.Model;
using TowerOperator.Properties;

namespace TowerOperator
{
    public partial class Main : ContentPage
    {
        #region Controller Control Event Handlers
        /// <summary>
        /// Opens the scan panel over the controller list. Passing true to
        /// DisableForControllersSpecialFunction also turns the tabs off, because that method calls
        /// EnableTabs(false).
        /// </summary>
        public void OnScanControllersClicked(object sender, EventArgs e)
        {
            ScanControllerGrid.IsVisible = true;
            // These five list widgets are hidden together here and shown together again by the
            // cancel handlers, so a widget added to one set has to be added to the other.
            ControllersListScroll.IsVisible = ControllerTuningsLabel.IsVisible = SelectedControllerName1.IsVisible =
                NoControllersMessageGrid.IsVisible = ControllerTuningsGrid.IsVisible = false;
            // Resets the panel from any earlier run: both buttons enabled, progress bar hidden and
            // message cleared.
            ScanControllersContinue.IsEnabled = ScanControllersCancel.IsEnabled = true;
            ScanControllersProgress.IsVisible = false;
            ScanControllersMessage.Text = String.Empty;
            ScanControllersMessage.TextColor = InfoMessageColor;

            DisableForControllersSpecialFunction(true);
        }


        /// <summary>
        /// Shows the loading message while DevicesVM.UpdateView runs. The completion callback is
        /// posted to the main thread before it swaps the message back for the grid.
        /// </summary>
        public void OnRefreshControllersClicked(object sender, EventArgs e)
        {
            ControllersLoadingMessage.IsVisible = true;
            ControllersGrid.IsVisible = false;

            DevicesVM.UpdateView(() => Device.BeginInvokeOnMainThread(() =>
            {
                ControllersLoadingMessage.IsVisible = false;
                ControllersGrid.IsVisible = true;
            }));
        }


        /// <summary>
        /// The three callbacks given to ScanControllers do three jobs: the first closes the panel
        /// through the cancel handler, the second updates the progress bar, and the third
        /// re-enables the buttons and shows the captured message in the error colour.
        /// </summary>
        public void OnScanControllersContinueClicked(object sender, EventArgs e)
        {
            var message = String.Empty;
            ScanControllersMessage.TextColor = InfoMessageColor;
            ScanControllersMessage.Text = Properties.Resources.MSG_CONTROLLER_SCAN_SCANNING;
            // Both buttons stay disabled while the scan runs, so the scan cannot be started twice
            // or the panel cancelled mid-scan.
            ScanControllersContinue.IsEnabled = ScanControllersCancel.IsEnabled = false;
            ScanControllersProgress.IsVisible = true;

            // The operation runs on a worker task so the page stays responsive. Every callback
            // re-enters the UI thread through BeginInvokeOnMainThread.
            Task.Run(() => DevicesVM.ScanControllers(
                       () => Device.BeginInvokeOnMainThread(() => 
                       {
                           OnScanControllersCancelClicked(sender, e);
                       }),
                       (total, completed) => Device.BeginInvokeOnMainThread(() => ScanControllersProgress.Progress = (double)completed / (double)total),
                       () => Device.BeginInvokeOnMainThread(() =>
                       {
                           ScanControllersContinue.IsEnabled = ScanControllersCancel.IsEnabled = true;
                           ScanControllersMessage.TextColor = ErrorMessageColor;
                           ScanControllersMessage.Text = message;
                           ScanControllersProgress.IsVisible = false;
                       })));
        }
        /// <summary>
        /// Closes the scan panel and restores the list. EnableTabs(true) runs first, then
        /// DisableForControllersSpecialFunction(false) recomputes each button from the current
        /// DevicesVM state.
        /// </summary>
        public void OnScanControllersCancelClicked(object sender, EventArgs e)
        {
            ScanControllerGrid.IsVisible = false;

            ControllersListScroll.IsVisible = ControllerTuningsLabel.IsVisible = SelectedControllerName1.IsVisible =
                NoControllersMessageGrid.IsVisible = ControllerTuningsGrid.IsVisible = true;

            EnableTabs(true);

            DisableForControllersSpecialFunction(false);
        }

        /// <summary>
        /// Opens the forget-confirmation panel with fresh button and message state. The explicit
        /// EnableTabs(false) matches what DisableForControllersSpecialFunction(true) does anyway.
        /// </summary>
        public void OnForgetControllerClicked(object sender, EventArgs e)
        {
            ForgetControllerGrid.IsVisible = true;

            ControllersListScroll.IsVisible = ControllerTuningsLabel.IsVisible = SelectedControllerName1.IsVisible =
                NoControllersMessageGrid.IsVisible = ControllerTuningsGrid.IsVisible = false;

            ForgetControllerContinue.IsEnabled = ForgetControllerCancel.IsEnabled = true;
            ForgetControllerMessage.Text = String.Empty;
            ForgetControllerMessage.TextColor = InfoMessageColor;

            EnableTabs(false);

            DisableForControllersSpecialFunction(true);
        }

        /// <summary>
        /// The local message is captured by both the exception callback and the failure callback.
        /// Both post work to the main thread, so if the exception callback is invoked first, the
        /// failure callback shows its text.
        /// </summary>
        public void OnForgetControllerContinueClicked(object sender, EventArgs e)
        {
            var message = String.Empty;
            ForgetControllerMessage.TextColor = InfoMessageColor;
            ForgetControllerMessage.Text = Properties.Resources.MSG_CONTROLLER_DELETE_DELETING;
            ForgetControllerContinue.IsEnabled = ForgetControllerCancel.IsEnabled = false;

            // The callbacks given to ForgetController are, in order: an exception handler, a
            // completion handler that closes the panel, and a failure handler that restores the
            // buttons.
            Task.Run(() => DevicesVM.ForgetController(
                       (exc) => Device.BeginInvokeOnMainThread(() =>
                       {
                           message = exc.Message;
                           var messageStr = String.Concat(Properties.Resources.MSG_CONTROLLER_DELETE_EXCEPTION, exc.Message);
                           // The alert joins a resource prefix with the exception text. Its action
                           // does nothing, so dismissing the alert leaves the panel open.
                           DisplayAlertOnMainThread(Properties.Resources.MSG_CONTROLLER_DELETE_TITLE, messageStr, Properties.Resources.MSG_GENERAL_OK, () => { });
                       }),
                       () => Device.BeginInvokeOnMainThread(() =>
                       {
                           OnForgetControllerCancelClicked(sender, e);
                       }),
                       () => Device.BeginInvokeOnMainThread(() =>
                       {
                           ForgetControllerContinue.IsEnabled = ForgetControllerCancel.IsEnabled = true;
                           ForgetControllerMessage.TextColor = ErrorMessageColor;
                           ForgetControllerMessage.Text = message;
                       })));
        }

        public void OnForgetControllerCancelClicked(object sender, EventArgs e)
        {
            ForgetControllerGrid.IsVisible = false;

            ControllersListScroll.IsVisible = ControllerTuningsLabel.IsVisible = SelectedControllerName1.IsVisible =
                NoControllersMessageGrid.IsVisible = ControllerTuningsGrid.IsVisible = true;

            EnableTabs(true);

            DisableForControllersSpecialFunction(false);
        }

        /// <summary>
        /// Opens the clear-all-controllers confirmation panel, using the same layout steps as the
        /// forget panel.
        /// </summary>
        public void OnClearControllersClicked(object sender, EventArgs e)
        {
            ClearControllersGrid.IsVisible = true;

            ControllersListScroll.IsVisible = ControllerTuningsLabel.IsVisible = SelectedControllerName1.IsVisible =
                NoControllersMessageGrid.IsVisible = ControllerTuningsGrid.IsVisible = false;

            ClearControllerContinue.IsEnabled = ClearControllerCancel.IsEnabled = true;
            ClearControllerMessage.Text = String.Empty;
            ClearControllerMessage.TextColor = InfoMessageColor;

            EnableTabs(false);

            DisableForControllersSpecialFunction(true);
        }


        /// <summary>
        /// Follows the forget pattern: the exception text goes into the captured message and an
        /// alert, completion closes the panel, and failure re-enables the buttons with the message
        /// shown in the error colour.
        /// </summary>
        public void OnClearControllersContinueClicked(object sender, EventArgs e)
        {
            var message = String.Empty;
            ClearControllerMessage.TextColor = InfoMessageColor;
            ClearControllerMessage.Text = Properties.Resources.MSG_CONTROLLER_CLEAR_CLEARING;
            ClearControllerContinue.IsEnabled = ClearControllerCancel.IsEnabled = false;

            Task.Run(() => DevicesVM.ClearAllControllers(
                       (exc) => Device.BeginInvokeOnMainThread(() =>
                       {
                           message = exc.Message;
                           var messageStr = String.Concat(Properties.Resources.MSG_CONTROLLER_CLEAR_EXCEPTION, exc.Message);
                           DisplayAlertOnMainThread(Properties.Resources.MSG_CONTROLLER_CLEAR_TITLE, messageStr, Properties.Resources.MSG_GENERAL_OK, () => { });
                       }),
                       () => Device.BeginInvokeOnMainThread(() =>
                       {
                           OnClearControllersCancelClicked(sender, e);
                       }),
                       () => Device.BeginInvokeOnMainThread(() =>
                       {
                           ClearControllerContinue.IsEnabled = ClearControllerCancel.IsEnabled = true;
                           ClearControllerMessage.TextColor = ErrorMessageColor;
                           ClearControllerMessage.Text = message;
                       })));
        }

        public void OnClearControllersCancelClicked(object sender, EventArgs e)
        {
            ClearControllersGrid.IsVisible = false;

            ControllersListScroll.IsVisible = ControllerTuningsLabel.IsVisible = SelectedControllerName1.IsVisible =
                NoControllersMessageGrid.IsVisible = ControllerTuningsGrid.IsVisible = true;

            EnableTabs(true);

            DisableForControllersSpecialFunction(false);
        }


        /// <summary>
        /// The gate is applied before the popup appears. The file-name box is emptied, so each
        /// export starts without a name.
        /// </summary>
        public void OnExportControllersClicked(object sender, EventArgs e)
        {
            DisableForControllersSpecialFunction(true);

            ExportControllersPopup.IsVisible = true;
            ControllersListScroll.IsVisible = ControllerTuningsLabel.IsVisible = SelectedControllerName1.IsVisible =
                NoControllersMessageGrid.IsVisible = ControllerTuningsGrid.IsVisible = false;

            ExportControllersMessage.Text = ExportControllersFileNameTextBox.Text = String.Empty;

            ExportControllersCancel.IsEnabled = ExportControllersContinue.IsEnabled = true;
        }


        /// <summary>
        /// Unlike forget and clear, export errors are written straight into the popup message
        /// rather than shown as an alert. The failure callback then replaces that text with the
        /// bare exception message.
        /// </summary>
        public void OnExportControllersContinueClicked(object sender, EventArgs e)
        {
            var message = String.Empty;
            ExportControllersMessage.TextColor = InfoMessageColor;
            ExportControllersMessage.Text = Properties.Resources.MSG_CONTROLLERS_EXPORT_EXPORTING;
            ExportControllersContinue.IsEnabled = ExportControllersCancel.IsEnabled = false;

            // The file name is read from the text box when the worker task starts, not when it is
            // captured.
            Task.Run(() => DevicesVM.ExportControllers(ExportControllersFileNameTextBox.Text,
                       (exc) =>
                       {
                           Device.BeginInvokeOnMainThread(() =>
                           {
                               message = exc.Message;
                               ExportControllersMessage.Text = String.Concat(Properties.Resources.MSG_CONTROLLERS_EXPORT_EXCEPTION, exc.Message);
                           });
                       },
                       (fileName) => Device.BeginInvokeOnMainThread(() =>
                       {
                           ExportControllersPopup.IsVisible = false;
                           ControllersListScroll.IsVisible = ControllerTuningsLabel.IsVisible = SelectedControllerName1.IsVisible =
                               NoControllersMessageGrid.IsVisible = ControllerTuningsGrid.IsVisible = true;

                           OnExportControllersCancelClicked(sender, e);
                       }),
                       () => Device.BeginInvokeOnMainThread(() =>
                       {
                           ExportControllersContinue.IsEnabled = ExportControllersCancel.IsEnabled = true;
                           ExportControllersMessage.TextColor = ErrorMessageColor;
                           ExportControllersMessage.Text = message;
                       })));
        }


        public void OnExportControllersCancelClicked(object sender, EventArgs e)
        {
            ExportControllersPopup.IsVisible = false;
            ControllersListScroll.IsVisible = ControllerTuningsLabel.IsVisible = SelectedControllerName1.IsVisible =
                NoControllersMessageGrid.IsVisible = ControllerTuningsGrid.IsVisible = true;

            EnableTabs(true);

            DisableForControllersSpecialFunction(false);
        }


        /// <summary>
        /// Lists the files available for import by calling DevicesVM.GetControllerImportFiles on
        /// the UI thread. ToArray gives the ListView a fixed snapshot, so files that appear later
        /// are not shown until the popup is reopened.
        /// </summary>
        public void OnImportControllersClicked(object sender, EventArgs e)
        {
            ImportControllersMessage.Text = String.Empty;
            ImportControllersMessage.TextColor = InfoMessageColor;

            DisableForControllersSpecialFunction(true);

            var packageFilesList = DevicesVM.GetControllerImportFiles();
            ImportControllersFileNameTextBox.Text = String.Empty;

            ControllerImportFiles.ItemsSource = packageFilesList.ToArray();

            ImportControllersPopup.IsVisible = true;
            ControllersListScroll.IsVisible = ControllerTuningsLabel.IsVisible = SelectedControllerName1.IsVisible =
                NoControllersMessageGrid.IsVisible = ControllerTuningsGrid.IsVisible = false;

            ImportControllersCancel.IsEnabled = ImportControllersContinue.IsEnabled = true;
        }

        /// <summary>
        /// Copies the chosen file name into the text box. If nothing is selected, or the item is
        /// not an ImportFileVM, the box is set to the empty string.
        /// </summary>
        public void OnControllersImportFilesItemSelected(object sender, EventArgs e)
        {
            ImportControllersMessage.Text = String.Empty;
            // when they make a selection, disable any active functions
            DisableForControllersSpecialFunction(true);

            var importFile = ControllerImportFiles.SelectedItem as Contract.ViewModel.Maps.ImportFileVM;
            ImportControllersFileNameTextBox.Text = importFile?.FileName ?? String.Empty;
        }

        /// <summary>
        /// Follows the same flow as export, with the file name taken from the import text box.
        /// </summary>
        public void OnImportControllersContinueClicked(object sender, EventArgs e)
        {
            var message = String.Empty;
            ImportControllersMessage.TextColor = InfoMessageColor;
            ImportControllersMessage.Text = Properties.Resources.MSG_CONTROLLERS_IMPORT_IMPORTING;
            ImportControllersContinue.IsEnabled = ImportControllersCancel.IsEnabled = false;

            Task.Run(() => DevicesVM.ImportControllers(ImportControllersFileNameTextBox.Text,
                       (exc) =>
                       {
                           Device.BeginInvokeOnMainThread(() =>
                           {
                               message = exc.Message;
                               ImportControllersMessage.Text = String.Concat(Properties.Resources.MSG_CONTROLLERS_IMPORT_EXCEPTION, exc.Message);
                           });
                       },
                       (fileName) => Device.BeginInvokeOnMainThread(() =>
                       {
                           ImportControllersPopup.IsVisible = false;
                           ControllersListScroll.IsVisible = ControllerTuningsLabel.IsVisible = SelectedControllerName1.IsVisible =
                               NoControllersMessageGrid.IsVisible = ControllerTuningsGrid.IsVisible = true;

                           OnImportControllersCancelClicked(sender, e);
                       }),
                       () => Device.BeginInvokeOnMainThread(() =>
                       {
                           ImportControllersContinue.IsEnabled = ImportControllersCancel.IsEnabled = true;
                           ImportControllersMessage.TextColor = ErrorMessageColor;
                           ImportControllersMessage.Text = message;
                       })));
        }


        /// <summary>
        /// Here the gate is released before the popup is hidden. Tabs come back through
        /// DisableForControllersSpecialFunction(false), which calls EnableTabs(true).
        /// </summary>
        public void OnImportControllersCancelClicked(object sender, EventArgs e)
        {
            DisableForControllersSpecialFunction(false);

            ImportControllersPopup.IsVisible = false;
            ControllersListScroll.IsVisible = ControllerTuningsLabel.IsVisible = SelectedControllerName1.IsVisible =
                NoControllersMessageGrid.IsVisible = ControllerTuningsGrid.IsVisible = true;
        }

        public void OnBuyOpenOnline (object sender, EventArgs e)
        {
            // Opens the address stored in the resources with the platform's default handler.
            Device.OpenUri(new Uri(Properties.Resources.PT_BUYCONTROLLERS_URL));
        }

        /// <summary>
        /// Takes true while a panel or popup is open and false when it closes. The tabs and each
        /// listed control follow !isdisabled; some controls also need view-model state before they
        /// are enabled.
        /// </summary>
        private void DisableForControllersSpecialFunction(bool isdisabled)
        {
            EnableTabs(!isdisabled);

            // Clear, refresh and export need at least one controller present, even when not
            // disabled.
            ClearControllers.IsEnabled = DeviceRefresh.IsEnabled = ExportControllers.IsEnabled = !isdisabled && DevicesVM.ControllersPresent;

            // Forget needs a selected controller. Applying a name or serial needs a selected
            // controller with a non-empty NewName or NewSerialNumber. For example, NewName "" and
            // NewSerialNumber null give lengths 0 and 0, so the button stays off.
            ForgetController.IsEnabled = !isdisabled && DevicesVM.ControllerSelected;
            ControllerTuningsApply.IsEnabled = !isdisabled && DevicesVM.SelectedController != null &&
                ((DevicesVM.SelectedController.NewName?.Length ?? 0) > 0 ||
                 (DevicesVM.SelectedController.NewSerialNumber?.Length ?? 0) > 0);

            // The result is null when there is no capability or it has no tunings, and false for
            // an empty tunings list. The lifted comparison null > 0 is false, so tunings with a
            // null NewValue do not count.
            var canSaveSelectedCapability = DevicesVM.SelectedCapability?.Tunings?.Any(t => t.NewValue?.Length > 0);

            // The && binds tighter than ?:, so the button is enabled only when the result is
            // non-null, the page is not disabled, and some tuning has a new value.
            ApplyTunings.IsEnabled = canSaveSelectedCapability != null && !isdisabled ? (bool)canSaveSelectedCapability : false;


            // These controls depend only on the disabled flag and not on any selection.
            ImportControllers.IsEnabled = DeviceScan.IsEnabled = ControllersList.IsEnabled = CapabilitiesList.IsEnabled = 
                HomeNetDetailsApply.IsEnabled = HomeNetClearApply.IsEnabled = !isdisabled;
        }
        #endregion

        #region Generic Device Controls

        /// <summary>
        /// The selected item goes into the view model. A non-ControllerVM item becomes null. When
        /// the view model raises SelectedController, DevicesVM_PropertyChanged rebinds the
        /// capabilities list.
        /// </summary>
        public void OnControllerSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var list = sender as ListView;
            DevicesVM.SelectedController = list.SelectedItem as ControllerVM;
        }


        /// <summary>
        /// Same pattern for capabilities. When the view model raises SelectedCapability, the
        /// tunings grid is rebuilt.
        /// </summary>
        public void OnCapabilitySelected(object sender, SelectedItemChangedEventArgs e)
        {
            var list = sender as ListView;
            DevicesVM.SelectedCapability = list.SelectedItem as CapabilityVM;
        }

        public void OnTuningSelected(object sender, SelectedItemChangedEventArgs e)
        {
        }

        #endregion

        #region Current Selected Controller Controls

        public void OnControllersNameApply(object sender, EventArgs e)
        {
            DevicesVM.SaveNewName();
        }

        /// <summary>
        /// After all tunings are applied, the name/serial apply button is turned off.
        /// OnControllerTuningChanged turns it back on when a new name or serial is entered.
        /// </summary>
        public void OnApplyAllControllerTunings(object sender, EventArgs e)
        {
            DevicesVM.ApplyAllControllerTunings();
            ControllerTuningsApply.IsEnabled = false;
        }

        /// <summary>
        /// Asks for confirmation first. RestoreFactorySettings runs only from the continue action;
        /// cancel does nothing.
        /// </summary>
        public void OnRestoreFactorySettings(object sender, EventArgs e)
        {
            DisplayAlertOnMainThread(Properties.Resources.MSG_CONTROLLERS_REST_FACT_TITLE,
                     Properties.Resources.MSG_CONTROLLERS_REST_FACT_MSG,
                     Properties.Resources.MSG_GENERAL_CONTINUE,
                     Properties.Resources.MSG_GENERAL_CANCEL, () =>
                     {
                         DevicesVM.RestoreFactorySettings();
                     }, () => { }); 
        }

        /// <summary>
        /// Uses the same name/serial rule as DisableForControllersSpecialFunction but ignores the
        /// disabled flag.
        /// </summary>
        public void OnControllerTuningChanged(object sender, EventArgs e)
        {
            ControllerTuningsApply.IsEnabled = (DevicesVM.SelectedController.NewName?.Length ?? 0) > 0 ||
                                               (DevicesVM.SelectedController.NewSerialNumber?.Length ?? 0) > 0;
        }

        #endregion

        #region Currently Selected Capability Control
        

        /// <summary>
        /// Turns the button off before saving. The message returned by SaveTunings is used as both
        /// the alert title and its body, and the returned task is not awaited.
        /// </summary>
        public void OnApplyTuningsClicked(object sender, EventArgs e)
        {
            var message = String.Empty;
            ApplyTunings.IsEnabled = false;
            DevicesVM.SaveTunings(out message);
            DisplayAlert(message, message, Properties.Resources.MSG_GENERAL_CONTINUE);
        }

        /// <summary>
        /// Attached to every tuning entry built in DevicesVM_PropertyChanged. It re-checks whether
        /// any tuning has a new value after each keystroke, without considering the disabled flag.
        /// </summary>
        private void OnCapabilitySettingTextChanged(object sender, TextChangedEventArgs e)
        {
            var canSaveSelectedCapability = DevicesVM.SelectedCapability?.Tunings?.Any(t => t.NewValue?.Length > 0);

            ApplyTunings.IsEnabled = canSaveSelectedCapability != null ? (bool)canSaveSelectedCapability : false;
        }

        #endregion

        #region Controller HomeNet Settings controls

        /// <summary>
        /// Asks for confirmation through the unsaved-data wording. Only the continue action reaches
        /// the view model.
        /// </summary>
        public void OnControllersHomeNetDetailsApply(object sender, EventArgs e)
        {
            DisplayAlertOnMainThread(Properties.Resources.MSG_CONTROLLERS_SETHOMENET_TITLE,
                     Properties.Resources.MSG_CONTROLLERS_SETHOMENET_MSG,
                     Properties.Resources.MSG_GENERAL_UNSAVEDDATA_CONTINUE,
                     Properties.Resources.MSG_GENERAL_UNSAVEDDATA_CANCEL, () =>
                     {
                         DevicesVM.OnControllersHomeNetDetailsApply();
                     }, () => { });
        }


        /// <summary>
        /// Same confirmation pattern, for clearing the controller's network settings.
        /// </summary>
        public void OnControllersHomeNetClearApply(object sender, EventArgs e)
        {
            DisplayAlertOnMainThread(Properties.Resources.MSG_CONTROLLERS_CLEARHOMENET_TITLE,
                     Properties.Resources.MSG_CONTROLLERS_CLEARHOMENET_MSG,
                     Properties.Resources.MSG_GENERAL_UNSAVEDDATA_CONTINUE,
                     Properties.Resources.MSG_GENERAL_UNSAVEDDATA_CANCEL, () =>
                     {
                         DevicesVM.OnControllersHomeNetClearApply();
                     }, () => { });
        }


        /// <summary>
        /// Runs without any confirmation.
        /// </summary>
        public void OnControllersRestartClearApply(object sender, EventArgs e)
        {
            DevicesVM.ClearRestartCount();
        }

        #endregion

        DevicesVM _devicesVM;

        /// <summary>
        /// The view model is created on first access, and the PropertyChanged subscription is
        /// attached only then, so it is attached once. Service, Repository and SettingsVM must be
        /// usable by that first access.
        /// </summary>
        public DevicesVM DevicesVM
        {
            get
            {
                if (_devicesVM == null)
                {
                    _devicesVM = new DevicesVM(Service, Repository, SettingsVM);
                    _devicesVM.PropertyChanged += DevicesVM_PropertyChanged;
                }
                return _devicesVM;
            }
        }

        /// <summary>
        /// Dispatches on the property name the view model raises. Names that are not listed, and
        /// SelectedLogicalDeviceControlMapping, cause no change on the page.
        /// </summary>
        private void DevicesVM_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "SelectedLogicalDevice":
                    OnLogicalDeviceSelected();
                    break;
                case "SelectedLogicalDeviceControl":
                    OnLogicalDeviceSelected();
                    break;
                case "SelectedLogicalDeviceControlMapping":
                    break;
                case "Controllers":
                    // The source is cleared before it is reassigned because setting a bindable
                    // property to the same instance raises no change, so the list would not
                    // refresh.
                    ControllersList.ItemsSource = null;
                    ControllersList.ItemsSource = DevicesVM.Controllers;
                    break;
                case "SelectedController":
                    CapabilitiesList.ItemsSource = null;
                    CapabilitiesList.ItemsSource = DevicesVM.SelectedController?.Capabilities;
                    break;
                case "SelectedCapability":
                    // The grid is rebuilt only when the new capability has tunings. Otherwise the
                    // previous rows stay on screen.
                    if (DevicesVM.SelectedCapability?.Tunings != null)
                    {
                        TuningsGrid.Children.Clear();
                        TuningsGrid.RowDefinitions.Clear();
                        // Each tuning gets one 40-unit row: column 0 shows the display name,
                        // column 1 the current value, and column 2 an editable entry. Three
                        // tunings fill rows 0, 1 and 2.
                        int row = 0;
                        foreach (var tuning in DevicesVM.SelectedCapability.Tunings)
                        {
                            var rDef = new RowDefinition { Height = new GridLength(40d) };
                            TuningsGrid.RowDefinitions.Add(rDef);

                            // create display label
                            var label = new Label { Text = tuning.DisplayName };
                            label.SetValue(Grid.RowProperty, row);
                            label.SetValue(Grid.ColumnProperty, 0);
                            TuningsGrid.Children.Add(label);

                            var curValueLabel = new Label { Text = tuning.CurrentValue };
                            curValueLabel.SetValue(Grid.RowProperty, row);
                            curValueLabel.SetValue(Grid.ColumnProperty, 1);
                            TuningsGrid.Children.Add(curValueLabel);

                            var tuningEntry = new Entry { Text = tuning.NewValue, Margin = new Thickness(1, 0) };
                            // The two-way binding writes the typed text into tuning.NewValue,
                            // which is the value the apply checks and SaveTunings read.
                            var newValueBinding = new Binding { Source = tuning, Path = nameof(tuning.NewValue), Mode = BindingMode.TwoWay };
                            tuningEntry.SetBinding(Entry.TextProperty, newValueBinding);
                            tuningEntry.SetValue(Grid.RowProperty, row);
                            tuningEntry.SetValue(Grid.ColumnProperty, 2);
                            // Each new entry gets its own TextChanged subscription. The entries
                            // are dropped from the grid by the Clear call on the next rebuild.
                            tuningEntry.TextChanged += OnCapabilitySettingTextChanged;
                            TuningsGrid.Children.Add(tuningEntry);



                            ++row;
                        }
                    }
                    break;
                case "LogicalDevices":
                    LogicalDevicesList.ItemsSource = null;
                    // Shown sorted by display name; the selection is then looked up in the
                    // unsorted list by IsInSelectedCategory.
                    LogicalDevicesList.ItemsSource = DevicesVM.LogicalDevices.OrderBy(d => d.LogicalDeviceName).ToArray();
                    // FirstOrDefault gives null when no device matches, and the ?. also gives null
                    // when the list itself is null.
                    LogicalDevicesList.SelectedItem = DevicesVM.LogicalDevices?.FirstOrDefault(IsInSelectedCategory);
                    break;
                case "LogicalDeviceTypes":
                    // The picker receives a List copy of the types, with the first one
                    // preselected, or null if there are none.
                    NewLogicalDeviceTypePicker.ItemsSource = DevicesVM.LogicalDeviceTypes.ToList();
                    NewLogicalDeviceTypePicker.SelectedItem = DevicesVM.LogicalDeviceTypes.FirstOrDefault();
                    break;
                case "DeviceCategories":
                    // The as cast gives null when the categories collection is not an IList, which
                    // leaves the picker with no items.
                    LogicalDeviceCategoryPicker.ItemsSource = DevicesVM.LogicalDeviceCategories as System.Collections.IList;
                    LogicalDeviceCategoryPicker.SelectedItem = DevicesVM.LogicalDeviceCategories?.FirstOrDefault(IsSelectedCategory);
                    break;
            }
        }

        public void OnDevicesClicked(object sender, EventArgs e)
        {
            // ShowDevicesLoading is handed to CheckUnsavedData, with null as its second argument,
            // instead of being called directly.
            CheckUnsavedData(ShowDevicesLoading, null);
        }
    }
}
