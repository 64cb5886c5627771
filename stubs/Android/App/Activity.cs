// Stand-in for Android's Android.App (Activity, Application, ActivityAttribute), Android.Manifest
// and the support library's ActivityCompat/ContextCompat, written for this project.
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class Activity : Context
    {
        private readonly TaskCompletionSource<bool> _finished =
            new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        /// <summary>
        /// Host: starts the activity as Android does, on the UI thread (starting the UI loop if
        /// needed): constructs it, then OnCreate and OnStart. An exception they throw is rethrown.
        /// </summary>
        public static T Launch<T>(Bundle savedInstanceState = null) where T : Activity, new()
        {
            return Looper.MainLooper.Start().Invoke(() =>
            {
                var activity = new T();
                activity.OnCreate(savedInstanceState);
                activity.OnStart();
                return activity;
            });
        }

        public bool IsFinishing { get; private set; }

        /// <summary>Host: completes when Finish() has been called.</summary>
        public Task WhenFinished => _finished.Task;

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        /// <summary>Back is tracked on its down and acted on at its up; other keys are not handled.</summary>
        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            return keyCode == Keycode.Back;
        }

        public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back)
            {
                OnBackPressed();
                return true;
            }
            return false;
        }

        public virtual void OnBackPressed()
        {
            Finish();
        }

        /// <summary>Closes the activity: prints FINISHED once and completes WhenFinished.</summary>
        public virtual void Finish()
        {
            if (IsFinishing)
                return;
            IsFinishing = true;
            Console.WriteLine("FINISHED");
            _finished.TrySetResult(true);
        }
    }

    public class Application : Context
    {
        private static readonly Application App = new Application();

        /// <summary>The application's context (the Application, not an Activity).</summary>
        public static Context Context => App;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}

namespace Android.Support.V4.App
{
    public static class ActivityCompat
    {
        /// <summary>Every permission is already granted, so there is nothing to ask.</summary>
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode)
        {
        }
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission)
        {
            return context.CheckSelfPermission(permission);
        }
    }
}
