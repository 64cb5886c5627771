using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TowerOperator.Tests
{
    /// <summary>
    /// Points HOME and the working folder at a fresh folder, so each test gets its own database
    /// and Downloads folder; Start then starts the app there as the host does.
    /// </summary>
    public static class AppHome
    {
        public static string Fresh()
        {
            var home = Path.Combine(Path.GetTempPath(), "TowerOperator.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(home, "Documents"));
            Environment.SetEnvironmentVariable("HOME", home);
            Directory.SetCurrentDirectory(home);
            return home;
        }

        public static AndroidHost.Device Start(params string[] args)
        {
            Fresh();
            // An alert an earlier test left open belongs to its app, not to this one.
            while (Xamarin.Forms.Platform.Android.Platform.AnswerAlert(false))
            {
            }
            return AndroidHost.Device.Start(args);
        }
    }
}
