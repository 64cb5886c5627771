/*
 * Base JSON model holding an IPAddress, inherited by ControllerJM and ProductSettingsJM.
 */
namespace Contract.Json
{
    using System;

    public class BaseJM
    {
        public String IPAddress { get; set; }
    }
}
