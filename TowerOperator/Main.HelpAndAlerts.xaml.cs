using System;
using System.Reflection;
using System.ComponentModel;
using System.Dynamic;
using System.Threading.Tasks;
using Contract.Interface;
using Contract.Model;
using Contract.ViewModel;
using Contract.ViewModel.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ControlLib.Controls;
using TowerOperator.Properties;

namespace TowerOperator
{
    public partial class Main
    {
        #region "internal helper"

        HelpVM _helpVM;

        public HelpVM HelpVM
        {
            // Created lazily on first access; creating it also resets _editChanges to false.
            get
            {
                if (_helpVM == null)
                {
                    var vm = new HelpVM(Service, Repository);
                    vm.UpdateView();
                    // The handler is attached once here, so each HelpVM instance gets exactly one
                    // subscription.
                    vm.PropertyChanged += HelpVM_PropertyChanged;
                    _helpVM = vm;
                    _editChanges = false;
                }
                return _helpVM;
            }
        }

        public void OnImageButtonLongPressed(object sender, EventArgs e)
        {
            var imageButton = sender as ImageControl;
            // Only an ImageControl can be the sender; any other sender is treated as a programming
            // error.
            if (imageButton == null) throw new Exception("Internal Error");
            var objectKey = imageButton.CommandParameter as string;
            DisplayToolTipAlert(objectKey);
        }

        /// <summary>
        /// displays popup help message
        /// </summary>
        /// <param name="objectKey"></param>
        private void DisplayToolTipAlert(string objectKey)
        {
            // The key is upper-cased to form the resource name, e.g. "save" looks up
            // MSG_HELP_SAVE_TITLE and MSG_HELP_SAVE_TEXT.
            var propTitle = "MSG_HELP_" + objectKey.ToUpper() + "_TITLE";
            var propText = "MSG_HELP_" + objectKey.ToUpper() + "_TEXT";
            var propOk = "MSG_HELP_GENERAL_OK";
            TypeInfo typeInfo = typeof(TowerOperator.Properties.Resources).GetTypeInfo();
            // GetDeclaredProperty returns null for a missing resource, so GetValue throws and the
            // catch shows a generic "not available" message.
            try
            {
                string title = typeInfo.GetDeclaredProperty(propTitle).GetValue(null) as string;
                string text =  typeInfo.GetDeclaredProperty(propText).GetValue(null) as string;
                string ok =    typeInfo.GetDeclaredProperty(propOk).GetValue(null) as string;
                DisplayAlert(title, text, ok);
            }
            catch (Exception)
            {
                // The raw key is shown as the title so the missing help entry can be identified.
                DisplayAlert(objectKey, String.Format(Properties.Resources.MSG_HELP_NOTAVAILABLE, objectKey), Properties.Resources.MSG_HELP_GENERAL_OK);
            }
        }

        private void HelpVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
        #endregion

        #region Help View

        public void OnHelpClicked(object sender, EventArgs e)
        {
            CheckUnsavedData(() => { ShowHelpTab(); });
        }

        /// <summary>
        /// make Tab visible and fills data in view
        /// </summary>
        private void ShowHelpTab()
        {
            EnableTabs(true);
            HidePages();
            HelpView.IsVisible = true;
            // Reloads the help data on every show, even when the view model already existed.
            HelpVM.UpdateView();
        }

        public void OnHelpOpenOnline(object sender, EventArgs e)
        {
            // The URL comes from resources; an invalid string makes the Uri constructor throw.
            Xamarin.Forms.Device.OpenUri( new Uri(Properties.Resources.PT_ONLINEHELP_URL) );
        }

        public void OnHelpOpenQuickStart(object sender, EventArgs e)
        {
            Xamarin.Forms.Device.OpenUri(new Uri(Properties.Resources.PT_OPENQUICKSTART_URL));
        }
        #endregion

        /// <summary>
        /// checks invariants (valid) and displays dialog asking whether unsaved edited data should be disgarded.
        /// if _editChanges == false immediate invokes action
        /// </summary>
        /// <param name="action"></param>
        /// <param name="cancelAction"></param>
        private void CheckUnsavedData(Action action, Action cancelAction = null)
        {
            // With unsaved edits the action runs later, on the main thread, and only if the user
            // accepts; without them it runs at once on the caller's thread.
            if(_editChanges)
                Task.Run(() =>
                {
                    DisplayAlertOnMainThread(Properties.Resources.MSG_GENERAL_UNSAVEDDATA_TITLE, Properties.Resources.MSG_GENERAL_UNSAVEDDATA_MSG, Properties.Resources.MSG_GENERAL_UNSAVEDDATA_CONTINUE, Properties.Resources.MSG_GENERAL_UNSAVEDDATA_CANCEL,
                        () =>
                        {
                            // The flag is cleared before the action is queued, so the action
                            // itself does not prompt again.
                            _editChanges = false;
                            Xamarin.Forms.Device.BeginInvokeOnMainThread(action);
                        },
                        ()=> { if (cancelAction != null) Xamarin.Forms.Device.BeginInvokeOnMainThread(cancelAction); }
                    );
                });
            else
                action.Invoke();
        }
        #region "overloads, thread safe versions of DisplayAlert()"

        /// <summary>
        /// helper, launches alert and invokes callback function after alert has been closed, called on main thread (thread safe version of DisplayAlert)
        /// </summary>
        /// <param name="title"></param>
        /// <param name="message"></param>
        /// <param name="cancel"></param>
        /// <param name="accept"></param>
        /// <param name="acceptCallback"></param>
        /// <param name="cancelCallback"></param>
        private void DisplayAlertOnMainThread(string title, string message, string accept, string cancel, Action acceptCallback, Action cancelCallback = null)
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
            {
                var proceed = await DisplayAlert(title, message, accept, cancel);
                if (proceed)
                    acceptCallback.Invoke();
                else
                {
                    if (cancelCallback != null)
                        cancelCallback.Invoke();
                }
            });
        }
        /// <summary>
        /// helper, launches alert and invokes callback function after alert has been closed, called on main thread (thread safe version of DisplayAlert)
        /// <remark>blocks on task waiting for termination, then invokes callback back on popup thread!</remark>
        /// </summary>
        /// <param name="title"></param>
        /// <param name="message"></param>
        /// <param name="accept"></param>
        /// <param name="acceptCallback"></param>
        private void DisplayAlertOnMainThread(string title, string message, string accept, Action acceptCallback)
        {
            Task popupRead = Task.Run(() =>
            {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                {
                    await DisplayAlert(title, message, accept);
                    acceptCallback.Invoke(); // is called back on main thread 
                });
            });
            // Waits only until the popup is queued on the main thread, not until it is closed; the
            // callback runs later on the main thread.
            popupRead.Wait();
        }
        #endregion
        /// <summary>
        /// Always returns true so the page does not close on its own; the app is closed only
        /// through the confirm dialog's accept callback.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // The dialog is queued from a worker task and not awaited, because this override must
            // return synchronously.
            Task.Run(() =>
            {
                DisplayAlertOnMainThread(Properties.Resources.AT_BACKBUTTON_TITLE, Properties.Resources.AT_BACKBUTTON_TEXT, Properties.Resources.AT_GENERAL_CONTINUE, Properties.Resources.AT_GENERAL_CANCEL,
                    () =>
                    {
                        // do not show process anymore, cancel heartbeat tasks
                        MapsVM.StopHeartbeat();
                        // stop
                        DependencyService.Get<IInfoService>().CloseApp();
                    },
                    ()=>
                    {
                        /*continue*/
                });
            });
            // do not close form when the back button is pressed
            return true;
        }
    }

}
