/*
 * Names the permissions IPermissionService.GetPermission can be asked about: storage, Wi-Fi and
 * network.
 */
namespace Contract.Enum
{
    public enum Permission
    {
        AccessStorage,
        AccessWifi,
        AccessNetwork
    }
}
