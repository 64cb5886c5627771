/*
 * Define JSON models for a product's settings, such as name, serial number, SSID, restart count
 * and firmware; ProductSettingsJM nests one SettingsJM beside the IPAddress from BaseJM.
 */
namespace Contract.Json
{
    using System;

    public class SettingsJM
    {
        public String name { get; set; }
        public Int32 serialNumber { get; set; }
        public String sSID { get; set; }
        public String password { get; set; }
        public Int32 restartCount { get; set; }
        public String firmwareVersion { get; set; }
    }

    public class ProductSettingsJM : BaseJM
    {
        public SettingsJM settings { get; set; }
    }
}
