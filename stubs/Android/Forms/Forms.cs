// Stand-in for Xamarin.Forms.Platform.Android's Forms class and ExportRendererAttribute, written
// for this project. Init installs the platform services Xamarin.Forms needs, as it does on a phone.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xamarin.Forms.Internals;
using AndroidPlatform = Xamarin.Forms.Platform.Android.Platform;

namespace Xamarin.Forms
{
    public static class Forms
    {
        private static bool _resourcesRegistered;

        [Obsolete("Use a local context instead.")]
        public static global::Android.Content.Context Context { get; private set; }

        public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo();
            Device.Info.CurrentOrientation = AndroidPlatform.ScreenWidth > AndroidPlatform.ScreenHeight
                ? DeviceOrientation.Landscape
                : DeviceOrientation.Portrait;
            // Android calls a device whose shorter side is 600 units or more a tablet.
            Device.SetIdiom(Math.Min(AndroidPlatform.ScreenWidth, AndroidPlatform.ScreenHeight) >= 600
                ? TargetIdiom.Tablet
                : TargetIdiom.Phone);
            if (!_resourcesRegistered)
            {
                DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
                _resourcesRegistered = true;
            }

            // The app's assemblies are all loaded at start, as an Android app's are, so that
            // [assembly: Dependency] and [assembly: ExportRenderer] are found in every one of them.
            LoadReferences(activity.GetType().Assembly, new HashSet<string>());
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }

        private static void LoadReferences(Assembly assembly, HashSet<string> seen)
        {
            foreach (var name in assembly.GetReferencedAssemblies())
            {
                if (name.Name.StartsWith("System", StringComparison.Ordinal) ||
                    name.Name.StartsWith("Microsoft", StringComparison.Ordinal) ||
                    name.Name == "netstandard" || name.Name == "mscorlib" || !seen.Add(name.Name))
                    continue;
                try
                {
                    LoadReferences(Assembly.Load(name), seen);
                }
                catch (System.IO.IOException)
                {
                    // A reference that is not shipped is not loaded (Android would not have it either).
                }
            }
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    internal sealed class AndroidDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => ScaledScreenSize;

        public override Size ScaledScreenSize =>
            new Size(AndroidPlatform.ScreenWidth, AndroidPlatform.ScreenHeight);

        /// <summary>One device-independent unit is one pixel here, so view, touch and canvas coordinates agree.</summary>
        public override double ScalingFactor => 1;
    }

    /// <summary>The system text styles (Device.Styles), sized by GetNamedSize.</summary>
    internal sealed class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            return new ResourceDictionary
            {
                [Device.Styles.TitleStyleKey] = TextStyle(NamedSize.Title),
                [Device.Styles.SubtitleStyleKey] = TextStyle(NamedSize.Subtitle),
                [Device.Styles.BodyStyleKey] = TextStyle(NamedSize.Body),
                [Device.Styles.CaptionStyleKey] = TextStyle(NamedSize.Caption),
                [Device.Styles.ListItemTextStyleKey] = TextStyle(NamedSize.Default),
                [Device.Styles.ListItemDetailTextStyleKey] = TextStyle(NamedSize.Small),
            };
        }

        private static Style TextStyle(NamedSize size)
        {
            var style = new Style(typeof(Label));
            style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(size, typeof(Label)) });
            return style;
        }
    }
}
