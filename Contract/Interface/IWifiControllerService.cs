/*
 * Declares a service that scans a subnet for controllers and exchanges data with a controller at
 * an IP address, reporting results through callbacks rather than return values.
 */
using Contract.Json;
using System;
using System.Collections.Generic;

namespace Contract.Interface
{
    public delegate void ScanCompleteDelegate(IEnumerable<ControllerJM> controllers);
    public delegate void ScanProgressDelegate(int totalAddresses, int addressesComplete);

    public interface IWifiControllerService
    {
        string SubnetString { get; set; }
        int HttpTimeout { get; set; }

        /// <summary>
        /// Results arrive through onComplete as ControllerJM items, and onProgress is optional.
        /// </summary>
        void ScanControllers(int startSubnetIndex, int endSubnetIndex, ScanCompleteDelegate onComplete, ScanProgressDelegate onProgress = null);

        void SendData(object data, string iPAddress, string path, Action complete = null);

        void GetProductSettings(string iPAddress, string path, Action<ProductSettingsJM> complete, Action<object> fail = null);

        void GetCapabilityTunings(string iPAddress, string path, Action<object> complete, Action<object> fail = null);
    }
}
