using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TowerOperator.Tests
{
    /// <summary>
    /// Points HOME and the working folder at a fresh folder, so each test gets its own database
    /// and Downloads folder.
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
    }
}
