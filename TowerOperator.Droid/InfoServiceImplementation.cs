/*
 * Returns a stored IP address and closes the app by finishing the current Android activity.
 */
using Contract.Interface;
using Xamarin.Forms;

namespace TowerOperator.Droid
{
    public class InfoServiceImplementation : IInfoService
    {
        /// <summary>
        /// Shared by all instances; null until IPAddress is set.
        /// </summary>
        private static string _ipAddress;

        public static string IPAddress
        {
            set { _ipAddress = value; }
        }

        public string GetIPAddress()
        {
            return _ipAddress;
        }

        public void CloseApp()
        {
            var activity = Forms.Context as global::Android.App.Activity;

            activity.Finish();
        }
    }
}
