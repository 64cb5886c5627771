/*
 * Abstracts platform calls for reading the device's IP address and closing the app.
 */
namespace Contract.Interface
{
    public interface IInfoService
    {
        string GetIPAddress();
        void CloseApp();
    }
}
