// Stand-in for Android's Android.Content.Context and Android.Content.PM, written for this project.
using System;
using Android.Content.PM;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string WifiService = "wifi";

        private static readonly Android.Views.InputMethods.InputMethodManager InputMethods =
            new Android.Views.InputMethods.InputMethodManager();
        private static readonly Android.Net.Wifi.WifiManager Wifi = new Android.Net.Wifi.WifiManager();

        /// <summary>The system service of that name, or null for a service this device does not have.</summary>
        public Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case InputMethodService:
                    return InputMethods;
                case WifiService:
                    return Wifi;
                default:
                    return null;
            }
        }

        /// <summary>The app holds every permission it asks for.</summary>
        public Permission CheckSelfPermission(string permission)
        {
            return Permission.Granted;
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400,
    }
}
