/*
 * Lets shared code ask the platform about a Permission and get a bool answer.
 */
namespace Contract.Interface
{
    using Enum;

    public interface IPermissionService
    {
        bool GetPermission(Permission permission);
    }
}
