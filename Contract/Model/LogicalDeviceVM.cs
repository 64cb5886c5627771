/*
 * Models one logical device as a state machine whose named states fix attribute values, and keeps
 * those attributes in step with Wi-Fi controllers reached through BaseVM.WifiControllerService.
 * Tapped picks a transition out of the current state and hands off to SetState. SetState copies
 * the new state's attribute values, can move other devices on the parent map that share a
 * controller and channel into the same-named state, and pushes attributes out to the controllers.
 * SetStateFromControllers goes the other way: it polls controller tunings, writes changed values
 * into Attributes and re-derives StateId from the states. SetState also sets a counter that
 * DecrementHeartbeatInhibitTime counts down, and while it is non-zero, polling and any poll
 * results are skipped.
 */
using Contract.Enum;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using Xamarin.Forms;

namespace Contract.Model
{
	public class LogicalDeviceVM : BaseVM
	{
        public int LogicalDeviceId { get; set; }
        public int LogicalDeviceTypeId { get; set; } // Also Logical Device Type Id
        public int LogicalDeviceCategoryId { get; set; }

        /// <summary>
        /// This is looked up again on every access. FirstOrDefault gives null when no category has
        /// this id, which makes IsTrackRoute false.
        /// </summary>
        public LogicalDeviceCategoryM LogicalDeviceCategory => DeviceTypesVM.LogicalDeviceCategories.FirstOrDefault(ldc => ldc.LogicalDeviceCategoryId == LogicalDeviceCategoryId);
		public string LogicalDeviceName { get; set; }
		public Guid LogicalDeviceKey { get; set; }
        public string LogicalDeviceTypeName { get; set; }

        public string RepresentationType { get; set; }

		public IEnumerable<LogicalDeviceAttributeVM> Attributes { get; set; }
		public IEnumerable<LogicalDeviceControlVM> Controls { get; set; }
		public IEnumerable<LogicalDeviceTypeStateVM> States { get; set; }

        public RegionMapVM ParentMap { get; set; }

		/// <summary>
		/// Holds the LogicalDeviceTypeStateId of the current entry in States. Tapped reads it, and
		/// SetState and SetStateFromControllers write it.
		/// </summary>
		public int StateId { get; set; }

        /// <summary>
        /// This is true only when every control has both a Channel and a ControllerId. All returns
        /// true for an empty Controls, and a null Controls gives false. It gates both transmitting
        /// and polling.
        /// </summary>
        public bool IsImplemented => Controls?.All(cr => cr.Channel.HasValue && cr.ControllerId.HasValue) ?? false;
        public bool IsTrackRoute => LogicalDeviceCategory?.IsTrackRoute ?? false;

        public LogicalDeviceVM()
        {
            
        }

        /// <summary>
        /// Attribute names not found are ignored, and only Bool and Integer attributes are handled.
        /// newValue is unboxed to bool or int, so a value of any other boxed type throws
        /// InvalidCastException. Controllers are sent data only when the value actually changes, so
        /// repeating the same value causes no traffic.
        /// </summary>
        public void OnAttributeValueChanged (string attributeName, object newValue)
        {
            var attribute = Attributes.FirstOrDefault(at => at.AttributeName == attributeName);

            if (attribute != null)
            {
                switch (attribute.AttributeType)
                {
                    case LogicalDeviceAttributeType.Bool:
                        var attrBool = attribute as LogicalDeviceBooleanAttributeVM;

                        if (attrBool.AttributeValue != (bool) newValue)
                        {
                            attrBool.AttributeValue = (bool) newValue;
                            TransmitAttributesToControllers();
                        }
                        break;
                    case LogicalDeviceAttributeType.Integer:
                        var attrInteger = attribute as LogicalDeviceIntegerAttributeVM;

                        if (attrInteger.AttributeValue != (int) newValue)
                        {
                            attrInteger.AttributeValue = (int) newValue;
                            TransmitAttributesToControllers();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Counts the decrements left during which controller polling is suppressed. SetState sets
        /// it to HeartbeatInhibitPeriod whenever it transmits. For example, after a transmit, two
        /// calls to DecrementHeartbeatInhibitTime take it 2 → 1 → 0, and only then does
        /// SetStateFromControllers poll again.
        /// </summary>
        private int _heartbeatInhibitTime;
        private const int HeartbeatInhibitPeriod = 2;

        /// <summary>
        /// StateId must match an entry in States. A null tapFunction lets any transition leaving
        /// the current state qualify; otherwise the TapFunction must match. The first match wins.
        /// SetState is called with noAllied false, so devices sharing a controller channel on the
        /// parent map follow along.
        /// </summary>
        public void Tapped(bool isConnected, string tapFunction = null, bool noAllied = true)
        {
            var state = States.FirstOrDefault(st => st.LogicalDeviceTypeStateId == StateId);
	        var transition = state.Transitions.FirstOrDefault(tr => tr.LogicalDeviceTypeBeginStateId == StateId &&
											  (tapFunction == null || tr.TapFunction == tapFunction));

	        if (transition != null)
	        {
		        var nextState = States.FirstOrDefault(st => st.LogicalDeviceTypeStateId== transition.LogicalDeviceTypeEndStateId);
                if (nextState != null)
                    SetState(nextState, isConnected, false);
            }
        }

        /// <summary>
        /// Each attribute value of the target state is matched to an attribute by
        /// LogicalDeviceTypeAttributeId. Settings with no matching attribute are skipped, and
        /// attributes the state does not list keep their current values.
        /// </summary>
        public void SetState(LogicalDeviceTypeStateVM state, bool isConnected, bool noAllied = true)
        {
            // explicitly set all of the attributes to this state
            foreach (var attributeSetting in state.AttributeValues)
            {
                var attribute = this.Attributes.FirstOrDefault(at => at.LogicalDeviceTypeAttributeId == attributeSetting.LogicalDeviceTypeAttributeId);
                if (attribute != null)
                    attribute.RawValue = attributeSetting.RawValue;
            }

            this.StateId = state.LogicalDeviceTypeStateId;
            // The change notification for the whole Attributes collection is raised on the main
            // thread.
            Device.BeginInvokeOnMainThread(() => this.NotifyPropertyChanged("Attributes"));

            // go through the mapped assets and explicitly set the corresponding state to this device is in
            if (ParentMap != null && ! noAllied)
            {
                foreach (var control in Controls)
                {
                    // This selects other devices on the parent map with any control on the same
                    // ControllerId and Channel, excluding this device by LogicalDeviceId. These
                    // are nullable comparisons, so two null ControllerIds also count as equal.
                    var mappedAssets = ParentMap.MappedCapabilities.Where(mc => mc.Controls.Any(ct => ct.ControllerId == control.ControllerId && ct.Channel == control.Channel)
                                                              && mc.LogicalDeviceId != this.LogicalDeviceId);

                    foreach (var mappedAsset in mappedAssets)
                    {
                        // A mapped device follows only if it has a state with the same StateName.
                        // Its SetState gets isConnected false and the default noAllied true. That
                        // means it neither transmits nor propagates further, which stops the
                        // recursion after one hop.
                        var mappedAssetState = mappedAsset.States.FirstOrDefault(st => st.StateName == state.StateName);

                        // has the accumulated effect of setting all connected devices to identical states when they share a channel and module
                        if (mappedAssetState != null)
                            mappedAsset.SetState(mappedAssetState, false);
                    }
                }
            }

            // The counter is reset to 2 before transmitting. Poll responses that arrive afterwards
            // therefore see a non-zero counter and are discarded instead of overwriting the values
            // just sent.
            if (IsImplemented && isConnected)
            {
                _heartbeatInhibitTime = HeartbeatInhibitPeriod;
                this.TransmitAttributesToControllers();
            }
        }

        /// <summary>
        /// On each path exactly one callback kind fires: fail when the device is not implemented,
        /// skip while inhibited or when there are no controls, and otherwise success, fail or skip
        /// from each controller response. Because there is one request per control, success may be
        /// invoked once per responding control.
        /// </summary>
        public void SetStateFromControllers(Action<bool> success = null, Action fail = null, Action skip = null)
        {
            if (IsImplemented)
            {
                if (_heartbeatInhibitTime == 0)
                    this.GetAttributesFromControllers(attributeChange =>
                    {
                        // A state matches when every one of its AttributeValues equals the current
                        // attribute's RawValue as a string, so a state with no AttributeValues
                        // always matches. The first matching state that differs from StateId
                        // becomes current. If the current state matches, the search goes on, and a
                        // later state with the same values can take over.
                        foreach (var state in this.States)
                        {
                            var foundInState = true;
                            foreach (var attributeValue in state.AttributeValues)
                            {
                                var attribute =
                                    this.Attributes.FirstOrDefault(
                                        at =>
                                            at.LogicalDeviceTypeAttributeId ==
                                            attributeValue.LogicalDeviceTypeAttributeId);

                                if (attribute == null || attribute.RawValue != attributeValue.RawValue)
                                {
                                    foundInState = false;

                                    break;
                                }
                            }

                            if (foundInState && this.StateId != state.LogicalDeviceTypeStateId)
                            {
                                this.StateId = state.LogicalDeviceTypeStateId;
                                break;
                            }
                        }

                        // The UI is notified only when some attribute value really changed. The
                        // same flag is passed to success.
                        if (attributeChange)
                            Device.BeginInvokeOnMainThread(() => this.NotifyPropertyChanged("Attributes"));

                        success?.Invoke(attributeChange);
                    }, () => fail?.Invoke(), ()=> skip?.Invoke());
                else
                {
                    skip?.Invoke();
                    
                }
            }
            else
            {
                fail?.Invoke();
            }
        }

        /// <summary>
        /// This floors at zero. How long the inhibit lasts depends on how often the caller ticks
        /// this method.
        /// </summary>
        public void DecrementHeartbeatInhibitTime()
        {
            if (_heartbeatInhibitTime > 0)
                _heartbeatInhibitTime--;
        }

        /// <summary>
        /// This will retrieve attribute data from the connected device
        /// </summary>
        private void GetAttributesFromControllers(Action<bool> complete, Action fail = null, Action skip = null)
        {
            // With no controls, skip is raised and complete is never called.
            if (!Controls.Any())
            {
                skip?.Invoke();
                return;
            }
            
            // One GetCapabilityTunings request is sent per control, and a null Channel is sent as
            // 0. For example, command "settings" on channel 3 requests "/settings?channel=3".
            foreach (var control in Controls)
            {
                var channel = control.Channel ?? 0;
                var capSettingsPath = control.CapabilitySettingsCommand;
                

                BaseVM.WifiControllerService.GetCapabilityTunings(control.ControllerIPAddress, "/" + capSettingsPath + "?channel=" + channel, data =>
                {
                    // The counter is checked again when the response arrives. A SetState transmit
                    // made after the request was sent turns this response into a skip.
                    if (_heartbeatInhibitTime == 0)
                    {
                        var attributeChange = false;
                        // This is the value of the first top-level property of the response. Its
                        // properties are setting name/value pairs. For example,
                        // {"tunings":{"level":"3"}} yields one pair, level = "3".
                        var tunings = (data as JObject).Children().First().Children().First();
                    
                        foreach (JToken tuning in tunings)
                        {
                            var jproperty = tuning as JProperty;
    
                            var settingName = jproperty.Name;
                            var settingValue = jproperty.Value;

                            // This searches the mappings of every control on the requested channel
                            // and takes the first mapping whose capability attribute name equals
                            // the setting name.
                            var match = Controls.Where(ct => ct.Channel == channel)
                                .SelectMany(ct => ct.CapabilityAttributeMappings)
                                .FirstOrDefault(cam => cam.CapabilityAttributeName == settingName);

                            if (match != null)
                            {
                                var attribute = Attributes.FirstOrDefault(ab => ab.AttributeName == match.LogicalDeviceAttributeName);

                                if (attribute != null)
                                {
                                    // convert the retrieved value to a valid state for the LogicalDeviceType
                                    var rawValue = ConvertFromCapabilityType(settingValue.ToString(), attribute.AttributeType, CapabilityAttributeType.String);

                                    // The value is always converted as a String capability. For a
                                    // Bool attribute, the text "2" becomes "true" and anything
                                    // else, such as "1", becomes "false". Integer and String
                                    // attributes keep the text unchanged. Only a real difference
                                    // sets attributeChange.
                                    if (attribute.RawValue != rawValue)
                                    {
                                        attribute.RawValue = rawValue;
                                        attributeChange = true;
                                    }
                                }
                            }
                        }

                        complete?.Invoke(attributeChange);
                    }
                    else skip?.Invoke();
                }, error => fail?.Invoke());
            }
        }

        /// <summary>
        /// One SendData call is made per mapping rather than per control. Each payload carries the
        /// control's channel plus a single capability key. Mappings whose
        /// LogicalDeviceTypeAttributeId has no attribute are skipped. The result callback is null,
        /// so send outcomes are not observed.
        /// </summary>
        private void TransmitAttributesToControllers()
        {
            // retrieve all of the controllers associated with this device
            foreach (var control in Controls)
            {
                foreach (var capabilityAttributeMapping in control.CapabilityAttributeMappings)
                {
                    var logicalAttribute = Attributes.FirstOrDefault(at => at.LogicalDeviceTypeAttributeId == capabilityAttributeMapping.LogicalDeviceTypeAttributeId);

                    if (logicalAttribute != null)
                    {
                        var rawValue = logicalAttribute.RawValue;
                        // For example, a Bool attribute "true" mapped to an Integer capability
                        // "power" on channel 3 gives the fields channel = 3 and power = 2.
                        var capabilityValue = ConvertToCapabilityType(rawValue, capabilityAttributeMapping.LogicalDeviceAttributeType, capabilityAttributeMapping.CapabilityAttributeType);

                        dynamic c = new ExpandoObject();
                        c.channel = control.Channel;

                        var ctlDict = c as IDictionary<string, object>;
                        var capabilityAttributeName = capabilityAttributeMapping.CapabilityAttributeName;

                        // A capability named "channel" overwrites the channel entry. Calling Add
                        // on the dictionary with an existing key would throw.
                        if (ctlDict.ContainsKey(capabilityAttributeName))
                            ctlDict[capabilityAttributeName] = capabilityValue;
                        else
                            ctlDict.Add(capabilityAttributeName, capabilityValue);

                        var payload = new Expando<Object>(c);

                        BaseVM.WifiControllerService.SendData(payload, control.ControllerIPAddress, "/config?command=" + control.CapabilityCommand, null);
                    }
                }
            }
        }

        /// <summary>
        /// Only the exact lowercase text "true" counts as true. A Bool sent as an Integer is
        /// encoded as 2 for true and 1 for false, and an Integer sent as a Bool is true only for 1.
        /// int.Parse throws FormatException on non-numeric text.
        /// </summary>
        private object ConvertToCapabilityType(string logicalAttributeValue, LogicalDeviceAttributeType logicalAttributeType, CapabilityAttributeType capabilityAttributeType)
        {
            switch (logicalAttributeType)
            {
                case LogicalDeviceAttributeType.Bool:
                    switch (capabilityAttributeType)
                    {
                        case CapabilityAttributeType.Bool:
                            return logicalAttributeValue == "true";
                        case CapabilityAttributeType.Integer:
                            return logicalAttributeValue == "true"? 2 : 1;
                        case CapabilityAttributeType.String:
                            return logicalAttributeValue == "true" ? "true" : "false";
                    }
                    break;

                case LogicalDeviceAttributeType.Integer:
                    switch (capabilityAttributeType)
                    {
                        case CapabilityAttributeType.Bool:
                            return int.Parse(logicalAttributeValue) == 1;
                        case CapabilityAttributeType.Integer:
                            return int.Parse(logicalAttributeValue);
                        case CapabilityAttributeType.String:
                            return logicalAttributeValue;
                    }
                    break;

                case LogicalDeviceAttributeType.String:
                    switch (capabilityAttributeType)
                    {
                        case CapabilityAttributeType.Bool:
                            return logicalAttributeValue == "true";
                        case CapabilityAttributeType.Integer:
                            return int.Parse(logicalAttributeValue);
                        case CapabilityAttributeType.String:
                            return logicalAttributeValue;
                    }
                    break;
            }

            // This is reached only for type combinations not listed above.
            return null;
        }

        /// <summary>
        /// This is the reverse mapping: an Integer capability value of 2, or the String "2", reads
        /// back as "true". Each cast throws InvalidCastException when capabilityValue is not the
        /// expected boxed type, and string casts pass null through unchanged.
        /// </summary>
        private string ConvertFromCapabilityType(object capabilityValue, LogicalDeviceAttributeType logicalAttributeType, CapabilityAttributeType capabilityAttributeType)
        {
            switch (logicalAttributeType)
            {
                case LogicalDeviceAttributeType.Bool:
                    switch (capabilityAttributeType)
                    {
                        case CapabilityAttributeType.Bool:
                            return ((bool)capabilityValue) ? "true" : "false";
                        case CapabilityAttributeType.Integer:
                            return ((int)capabilityValue) == 2 ? "true" : "false";
                        case CapabilityAttributeType.String:
                            return (capabilityValue as string) == "2" ? "true" : "false";
                    }
                    break;

                case LogicalDeviceAttributeType.Integer:
                    switch (capabilityAttributeType)
                    {
                        case CapabilityAttributeType.Bool:
                            return ((bool) capabilityValue) ? "1": "0";
                        case CapabilityAttributeType.Integer:
                            return ((int) capabilityValue).ToString();
                        case CapabilityAttributeType.String:
                            return (string) capabilityValue;
                    }
                    break;

                case LogicalDeviceAttributeType.String:
                    switch (capabilityAttributeType)
                    {
                        case CapabilityAttributeType.Bool:
                            return ((bool)capabilityValue)? "true" : "false";
                        case CapabilityAttributeType.Integer:
                            return ((int)capabilityValue).ToString();
                        case CapabilityAttributeType.String:
                            return (string)capabilityValue;
                    }
                    break;
            }

            // Unlisted type combinations produce null.
            return null;
        }
    }
}
