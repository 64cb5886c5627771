/*
 * Hosts the Xamarin.Forms app in an Android activity and forwards each hardware key press and
 * release to the app's TowerOperatorMain, translated by Keyboard.GetKey.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using ControlLib.Droid.Utilities;

namespace TowerOperator.Droid
{
    /// <summary>
    /// Handling orientation and screen-size changes here keeps Android from recreating the activity
    /// on rotation, so the same App instance survives.
    /// </summary>
    [Activity(Label = "TowerOperator", Icon = "@drawable/icon", Theme = "@style/MainTheme", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        private App app;
        private bool permissionsGranted;
        private bool result;
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(bundle);

            // Forms must be initialised before App is constructed.
            global::Xamarin.Forms.Forms.Init(this, bundle);
            app = new App();
            LoadApplication(app);
        }
        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            app.TowerOperatorMain.KeyDown(Keyboard.GetKey(e.KeyCode));
            // Calling the base still lets Android's default key handling run.
            return base.OnKeyDown(keyCode, e);
        }

        public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            app.TowerOperatorMain.KeyUp(Keyboard.GetKey(e.KeyCode));
            return base.OnKeyUp(keyCode, e);
        }
    }
}
