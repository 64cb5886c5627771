using Xamarin.Forms;

// The platform services that DependencyService.Get hands to the shared code.
[assembly: Dependency(typeof(SqLiteServices.Droid.SQLiteService))]
[assembly: Dependency(typeof(FileService.Droid.FileService))]
[assembly: Dependency(typeof(PermissionService.Droid.PermissionService))]
[assembly: Dependency(typeof(TowerOperator.Droid.InfoServiceImplementation))]
[assembly: Dependency(typeof(TowerOperator.Droid.WiFiService))]
[assembly: Dependency(typeof(TowerOperator.Droid.WiredLanService))]
