using Android.Content;
using Android.OS;
using System;
using Android.App;
using Android.Content.PM;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Android;

namespace PermissionService.Droid
{
    public class PermissionService: Contract.Interface.IPermissionService
    {
        /// <summary>
        /// Only AccessStorage is handled; any other permission value falls through and returns false.
        /// </summary>
        public bool GetPermission(Contract.Enum.Permission permission)
        {
            switch (permission)
            {
                case Contract.Enum.Permission.AccessStorage:
                    const string storagePermission = Manifest.Permission.WriteExternalStorage;
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.M &&
                        Application.Context.CheckSelfPermission(storagePermission) !=
                        Android.Content.PM.Permission.Granted)
                    {
                        if (Application.Context.CheckSelfPermission(storagePermission) ==
                            Android.Content.PM.Permission.Granted)
                        {
                            return true;
                        }

                        //ask for permission, from the app's activity (the application context is not one)
                        ActivityCompat.RequestPermissions((Activity)Xamarin.Forms.Forms.Context, new[] { storagePermission }, 1);
                    }
                    else
                    {
                        // Already granted, or granted at install below Android 6.
                        return true;
                    }
                    break;
            }

            return false;
        }
    }
}
