// Stand-in for Android's Android.Runtime, Android.Util, Android.Widget, Android.Locations,
// Android.Graphics.Drawables and Android.Content.Res namespaces, written for this project. The
// code only names these namespaces in `using` lines; each holds one type so the namespace exists.
namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>Resource ids are fixed at build time here, so there is nothing to update.</summary>
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
    }
}

namespace Android.Widget
{
    public class Toast : Java.Lang.Object
    {
    }
}

namespace Android.Locations
{
    public class LocationManager : Java.Lang.Object
    {
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
    }
}

namespace Android.Content.Res
{
    public class AssetManager : Java.Lang.Object
    {
    }
}
