/*
 * Describes a logical device placed on a region map. It extends the device view model with the map
 * feature and region it belongs to, a lock flag, a capability id, and its position, expansion and
 * rotation on that map. Its copy constructor rebuilds such a device from another one value by
 * value.
 */
using Contract.Enum;

namespace Contract.Model
{
    public class MappedLogicalDeviceVM: LogicalDeviceVM
    {
        /// <summary>
        /// Leaves every number here at zero and Locked false until set.
        /// </summary>
        public MappedLogicalDeviceVM() { }
        /// <summary>
        /// Assigns each listed value from the source, inherited device members included; a null
        /// source throws NullReferenceException on the first read.
        /// </summary>
        public MappedLogicalDeviceVM(MappedLogicalDeviceVM mappedLogicalDevice)
        {
            FeatureId = mappedLogicalDevice.FeatureId;
            RegionMapId = mappedLogicalDevice.RegionMapId;
            CapabilityId = mappedLogicalDevice.CapabilityId;
            PositionX = mappedLogicalDevice.PositionX;
            PositionY = mappedLogicalDevice.PositionY;
            ExpansionX = mappedLogicalDevice.ExpansionX;
            ExpansionY = mappedLogicalDevice.ExpansionY;
            RotationDegrees = mappedLogicalDevice.RotationDegrees;
            LogicalDeviceId = mappedLogicalDevice.LogicalDeviceId;
            LogicalDeviceTypeId = mappedLogicalDevice.LogicalDeviceTypeId;
            LogicalDeviceName = mappedLogicalDevice.LogicalDeviceName;
            LogicalDeviceKey = mappedLogicalDevice.LogicalDeviceKey;
            LogicalDeviceTypeName = mappedLogicalDevice.LogicalDeviceTypeName;
            RepresentationType = mappedLogicalDevice.RepresentationType;
            Attributes = mappedLogicalDevice.Attributes;
            Controls = mappedLogicalDevice.Controls;
            States = mappedLogicalDevice.States;
            StateId = mappedLogicalDevice.StateId;
            Locked = mappedLogicalDevice.Locked;
        }
        public int FeatureId { get; set; }
        public int RegionMapId { get; set; }
        public bool Locked { get; set; }
        public int CapabilityId { get; set; }

        public double PositionX { get; set; }
        public double PositionY { get; set; }

        public double ExpansionX { get; set; }
        public double ExpansionY { get; set; }

        public double RotationDegrees { get; set; }
    }
}
