// Stand-in for Android's Android.OS (Bundle, Build, Environment), written for this project.
using System.IO;

namespace Android.OS
{
    public sealed class Bundle : Java.Lang.Object
    {
    }

    public enum BuildVersionCodes
    {
        M = 23,
        N = 24,
        O = 26,
        P = 28,
        Q = 29,
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
        }
    }

    /// <summary>
    /// Public storage is the real folder $HOME/&lt;type&gt; (e.g. $HOME/Download), created on first use.
    /// </summary>
    public static class Environment
    {
        public const string DirectoryDownloads = "Download";

        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            var home = System.Environment.GetEnvironmentVariable("HOME");
            if (string.IsNullOrEmpty(home))
                home = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);
            var path = Path.Combine(home, type);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }
    }
}
