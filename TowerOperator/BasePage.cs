using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Contract;
using Contract.Model;
using Contract.ViewModel;
using Repository;
using WifiControllerServices;
using TowerOperator.Properties;

namespace TowerOperator
{
	public class BasePage : ContentPage
	{
		#region Private //------------------------------------------

		// only one repository for the application.  No need to
		// keep creating it over and over again.

		private static Contract.Interface.ITowerRepository _repository = null;
		/// <summary>
		/// Static, so every page shares one controller connection, created lazily on first use of
		/// Service.
		/// </summary>
		private static Contract.Interface.IWifiControllerService _wifiControllerService = null;

		#endregion

		#region Protected //----------------------------------------

		protected bool _editChanges;
		public PageModel _pageModel;

		#endregion

		#region Public //------------------------------------------
       
		public BasePage ()
        {
            _pageModel = new PageModel ();

            // Each new page overwrites the static page model, so view models see the most recently
            // constructed page's model.
            BaseVM.PageModelStatic = _pageModel;
            BaseVM.Resources = TowerOperator.Properties.Resources.ResourceManager;
        }

        public Contract.ViewModel.PageModel PageModel
        {
            get
            {
                return _pageModel;
            }
        }

		public Contract.Interface.ITowerRepository TowerRepository
		{
			get
			{
				// Created on first access and then reused by every BasePage instance.
				return _repository ?? (_repository = new TowerRepository ());
			}
		}

		public Contract.Interface.IWifiControllerService Service
		{
			get
			{
                return _wifiControllerService ?? (_wifiControllerService = new WifiControllerService("192.168.0.0", 1000));
			}
		}

		#endregion

		#region Protected //----------------------------------------

		// Displays a warning if the user has made any changes since navigating
		// to the page.  The argument is an Action delegate that will be executed
		// after the user has opted to continue leaving (if they choose to leave).
		protected void CheckUnsavedData(Action action, Action cancelAction = null)
		{
			// Need to pass the delegate in so we may call it after the user has
			// responded to the prompt.
			if (_editChanges)
			{
				// The alert is queued from a background task and returns at once; action runs
				// later, only if the user chooses to continue.
				Task.Run(() => DisplayAlertOnMainThread(
						TowerOperator.Properties.Resources.MSG_GENERAL_UNSAVEDDATA_TITLE,
						TowerOperator.Properties.Resources.MSG_GENERAL_UNSAVEDDATA_MSG,
						TowerOperator.Properties.Resources.MSG_GENERAL_UNSAVEDDATA_CONTINUE,
						TowerOperator.Properties.Resources.MSG_GENERAL_UNSAVEDDATA_CANCEL,
						acceptCallback: () =>
						{
							// Cleared before navigating on, so the same edits do not prompt a
							// second time.
							_editChanges = false;
							Device.BeginInvokeOnMainThread(action);
						},
						cancelCallback: () =>
						{
							if (cancelAction != null)
							{
								Device.BeginInvokeOnMainThread(cancelAction);
							}
						}));
			}
			else
			{
				// With no unsaved edits the action runs synchronously on the caller's thread, with
				// no prompt.
				action.Invoke();
			}
		}

		// Displays an alert windows on the main thread.  This is a wrapper for the OS-specific
		// (hence is outside shared app code) DisplayAlert method
		protected void DisplayAlertOnMainThread(string title, string message, string accept, string cancel, Action acceptCallback, Action cancelCallback = null)
		{
			// DisplayAlert must run on the UI thread; callbacks also run there, after the user
			// answers.
			Device.BeginInvokeOnMainThread(async () =>
				{
					var proceed = await DisplayAlert(title, message, accept, cancel);
					// True means the accept button was pressed; with no cancelCallback a cancel
					// does nothing.
					if (proceed)
					{
						acceptCallback.Invoke();
					}
					else if (cancelCallback != null)
					{
						cancelCallback.Invoke();
					}

				});
		}

		protected void EnableTabs(bool enabled)
		{
		}

		protected override void OnSizeAllocated(double width, double height)
		{
			// Width is truncated to whole units before comparing; fonts are set before the base
			// layout runs.
			this.SetFontSize((int)width);
			base.OnSizeAllocated(width, height);
		}

	    private void SetFontSize(int width)
	    {
	        // Widths above 500 use the wide font set, so exactly 500 still counts as narrow.
	        if (width > 500)
	        {
	            // int.Parse throws if a resource string is not a plain integer.
	            _pageModel.TinyFontSize = int.Parse(TowerOperator.Properties.Resources.PT_FONTSIZE_WIDE_TINY);
	            _pageModel.SmallFontSize = int.Parse(TowerOperator.Properties.Resources.PT_FONTSIZE_WIDE_SMALL);
	            _pageModel.MediumFontSize = int.Parse(TowerOperator.Properties.Resources.PT_FONTSIZE_WIDE_MEDIUM);
	            _pageModel.LargeFontSize = int.Parse(TowerOperator.Properties.Resources.PT_FONTSIZE_WIDE_LARGE);
	            _pageModel.HugeFontSize = int.Parse(TowerOperator.Properties.Resources.PT_FONTSIZE_WIDE_HUGE);
	            _pageModel.JumboFontSize = int.Parse(TowerOperator.Properties.Resources.PT_FONTSIZE_WIDE_JUMBO);
	        }
	        else
	        {
                _pageModel.TinyFontSize = int.Parse(TowerOperator.Properties.Resources.PT_FONTSIZE_NARROW_TINY);
                _pageModel.SmallFontSize = int.Parse(TowerOperator.Properties.Resources.PT_FONTSIZE_NARROW_SMALL);
                _pageModel.MediumFontSize = int.Parse(TowerOperator.Properties.Resources.PT_FONTSIZE_NARROW_MEDIUM);
                _pageModel.LargeFontSize = int.Parse(TowerOperator.Properties.Resources.PT_FONTSIZE_NARROW_LARGE);
                _pageModel.HugeFontSize = int.Parse(TowerOperator.Properties.Resources.PT_FONTSIZE_NARROW_HUGE);
                _pageModel.JumboFontSize = int.Parse(TowerOperator.Properties.Resources.PT_FONTSIZE_NARROW_JUMBO);
	        }
	    }

	    #endregion    
	}
}
