/*
 * Builds, once per process, the fixed catalogue of device categories, capability types, tuning
 * parameters and logical device types that DeviceTypesVM exposes as static arrays. The tables are
 * linked by integer ids, not object references. Logical device types point at categories, controls
 * point at types, and attributes, states, transitions, attribute values, attachment points and
 * connections hang off a type id. Capability types, their tunings and their attributes form a
 * second family keyed by CapabilityTypeId, and the control tables join the two families. No table
 * is read while another is built, so the only thing keeping the ids consistent is editing them
 * together by hand.
 */
using System;
using System.Text;
using System.Resources;
using Contract.Enum;

namespace Contract.Model
{
	/// <summary>
	/// Provides standardized Device Categories, Types, etc.
	/// </summary>
	public partial class DeviceTypesVM : BaseVM
	{
		/// <summary>
		/// The runtime runs this static constructor at most once, before the first use of any
		/// static member or the first instance of DeviceTypesVM, so every array below exists before
		/// any other code can read it. The assignments do not depend on one another. The only
		/// outside call is Resources.GetString for the category names, and an exception thrown
		/// there leaves the type unusable for the rest of the process. Every id is a hard-coded
		/// literal, so adding a row means choosing an id not already used in that table and adding
		/// matching rows in each table that refers to it.
		/// </summary>
		static DeviceTypesVM ()
		{
			// Five categories with ids 1 to 5; each logical device type below names its category
			// through LogicalDeviceCategoryId. IsTrackRoute is true only for ids 1 and 5. In the
			// data shown, those two categories hold exactly the types that also have attachment
			// points and state connections further down: types 1, 2, 6, 7, 10 and 11 in category
			// 1, and type 12 in category 5. The other categories group types 8, 9, 13 and 14 under
			// id 2, types 4 and 5 under id 3, and types 3 and 15 under id 4.
			LogicalDeviceCategories = new LogicalDeviceCategoryM [] {
				new LogicalDeviceCategoryM () {
					// Category names are the only values in this file passed through
					// Resources.GetString. The lookup happens here, once, so DisplayName keeps the
					// text returned while the static constructor ran and is not looked up again on
					// later reads. Other tables refer to a category only by
					// LogicalDeviceCategoryId, never by this text, so a changed or missing
					// resource affects what is displayed but not how rows link up.
					LogicalDeviceCategoryId = 1,
					DisplayName = Resources.GetString("DT_DEVICES_CATEGORY_SWITCHES"),
					IsTrackRoute = true
				},
				new LogicalDeviceCategoryM () {
					LogicalDeviceCategoryId = 2,
					DisplayName = Resources.GetString("DT_DEVICES_CATEGORY_SIGNALS"),
					IsTrackRoute = false
				},
				new LogicalDeviceCategoryM () {
					LogicalDeviceCategoryId = 3,
					DisplayName = Resources.GetString("DT_DEVICES_CATEGORY_LIGHTS"),
					IsTrackRoute = false
				},
				new LogicalDeviceCategoryM () {
					LogicalDeviceCategoryId = 4,
					DisplayName = Resources.GetString("DT_DEVICES_CATEGORY_POWER"),
					IsTrackRoute = false
				},
				new LogicalDeviceCategoryM () {
					LogicalDeviceCategoryId = 5,
					DisplayName = Resources.GetString("DT_DEVICES_CATEGORY_TTABLES"),
					IsTrackRoute = true
				}
			};
			// Eight capability types keyed by CapabilityTypeId. The ids are not contiguous (10,
			// 11, 20, 21, 22, 30, 31, 40) and the array is not sorted by them, so a type has to be
			// found by id, not by position. Two pairs share a Command. Ids 10 and 11 both send
			// "switch" and differ in SettingsCommand. Ids 30 and 31 both send "powerBlock", have
			// the same SettingsCommand, and differ only in DisplayName. Tunings, attributes and
			// control capabilities all refer to these ids, so Command alone cannot tell the twins
			// in a pair apart.
			StandardCapabilitiesTypes = new CapabilityTypeM [] {
				new CapabilityTypeM () {
					// Entries 10 and 11 have the same DisplayName and Command, so DisplayName
					// alone does not identify either one. Only CapabilityTypeId, or
					// SettingsCommand ("settings" here, "swSetngs" for 11), separates them. Each
					// switch control in the control-capability table lists both. Each has one
					// tuning row of its own, ids 1 and 6, both "dirRvsd". Each also has a "thrown"
					// attribute of its own, capability attribute rows 1 and 9.
					CapabilityTypeId = 10,
					DisplayName = "Switch M/C Control",
					Command = "switch",
					SettingsCommand = "settings"
				},
				new CapabilityTypeM () {
					CapabilityTypeId = 20,
					DisplayName = "General Purpose Current Control",
					Command = "discrete",
					SettingsCommand = "settings"
				},
				new CapabilityTypeM () {
					CapabilityTypeId = 30,
					DisplayName = "Power District Control",
					Command = "powerBlock",
					SettingsCommand = "settings"
				},
				new CapabilityTypeM () {
					CapabilityTypeId = 31,
					DisplayName = "Universal Power District Control",
					Command = "powerBlock",
					SettingsCommand = "settings"
				},
				new CapabilityTypeM () {
					CapabilityTypeId = 22,
					DisplayName = "Dimmer Control",
					Command = "dimmerBank",
					SettingsCommand = "dimSet"
				},
				new CapabilityTypeM () {
					CapabilityTypeId = 40,
					DisplayName = "Turntable Control",
					Command = "turntable",
					SettingsCommand = "ttbleSet"
				},
				new CapabilityTypeM () {
					CapabilityTypeId = 21,
					DisplayName = "Loco Control",
					Command = "loco",
					SettingsCommand = "locoSet"
				},
				new CapabilityTypeM () {
					CapabilityTypeId = 11,
					DisplayName = "Switch M/C Control",
					Command = "switch",
					SettingsCommand = "swSetngs"
				}
			};
			// Thirty-eight tuning parameters, ids 1 to 38, each bound to one capability type by
			// CapabilityTypeId. Capability 30 has eight rows, 31 has twelve and 21 has fourteen.
			// Capabilities 10, 11, 20 and 22 have one each, all "dirRvsd", and 40 has none.
			// Several Command strings repeat across capability types: "autRvsEn", "arThrsh",
			// "extInEn", "ovrCurTh", "totOrCrTh", "crScale" and "crOff" each appear under both 30
			// and 31. So a row is picked out by the pair of CapabilityTypeId and Command, not by
			// Command alone. Every row sets MaxCharacters to 31.
			StandardCapabilityTypeTunings = new CapabilityTypeTuningM [] {
				new CapabilityTypeTuningM () {
					// Integer tunings carry their limits in MinimumIntValue and MaximumIntValue;
					// this row allows 0 or 1, and its DisplayName repeats that as "(0-1)". The
					// range in the text is typed by hand, not built from the two fields, so
					// changing a bound does not change the label. Row 35, for example, shows
					// "(2500-3600)" with bounds 2500 and 3600, and both the label and the fields
					// would need editing together. Row 23 is the only Text row. Both its bounds
					// are 0, so MaxCharacters is the only limit it states.
					CapabilityTypeTuningId = 1,
					CapabilityTypeId = 10,
					DisplayName = "Reversed (0-1)",
					TuningValueType = TuningValueType.Integer,
					MaxCharacters = 31,
					MinimumIntValue = 0,
					MaximumIntValue = 1,
					Command = "dirRvsd"
				},
				new CapabilityTypeTuningM () {
					CapabilityTypeTuningId = 2,
					CapabilityTypeId = 20,
					DisplayName = "Reversed (0-1)",
					TuningValueType = TuningValueType.Integer,
					MaxCharacters = 31,
					MinimumIntValue = 0,
					MaximumIntValue = 1,
					Command = "dirRvsd"
				},
				new CapabilityTypeTuningM () {
					CapabilityTypeTuningId = 3,
					CapabilityTypeId = 30,
					DisplayName = "Reversed (0-1)",
					TuningValueType = TuningValueType.Integer,
					MaxCharacters = 31,
					MinimumIntValue = 0,
					MaximumIntValue = 1,
					Command = "dirRvsd"
				},
				new CapabilityTypeTuningM () {
					CapabilityTypeTuningId = 4,
					CapabilityTypeId = 22,
					DisplayName = "Reversed (0-1)",
					TuningValueType = TuningValueType.Integer,
					MaxCharacters = 31,
					MinimumIntValue = 0,
					MaximumIntValue = 1,
					Command = "dirRvsd"
				},
				new CapabilityTypeTuningM () {
					CapabilityTypeTuningId = 5,
					CapabilityTypeId = 31,
					DisplayName = "Reversed (0-1)",
					TuningValueType = TuningValueType.Integer,
					MaxCharacters = 31,
					MinimumIntValue = 0,
					MaximumIntValue = 1,
					Command = "dirRvsd"
				},
				new CapabilityTypeTuningM () {
					CapabilityTypeTuningId = 6,
					CapabilityTypeId = 11,
					DisplayName = "Reversed (0-1)",
					TuningValueType = TuningValueType.Integer,
					MaxCharacters = 31,
					MinimumIntValue = 0,
					MaximumIntValue = 1,
					Command = "dirRvsd"
				},
				new CapabilityTypeTuningM () {
					CapabilityTypeTuningId = 7,
					CapabilityTypeId = 30,
					DisplayName = "Auto Rev. Enab. (0-1)",
					TuningValueType = TuningValueType.Integer,
					MaxCharacters = 31,
					MinimumIntValue = 0,
					MaximumIntValue = 1,
					Command = "autRvsEn"
				},
				new CapabilityTypeTuningM () {
					CapabilityTypeTuningId = 8,
					CapabilityTypeId = 30,
					DisplayName = "Auto Rev. Thresh. (0-2500mA)",
					TuningValueType = TuningValueType.Integer,
					MaxCharacters = 31,
					MinimumIntValue = 0,
					MaximumIntValue = 2500,
					Command = "arThrsh"
				},
				new CapabilityTypeTuningM () {
					CapabilityTypeTuningId = 9,
					CapabilityTypeId = 30,
					DisplayName = "Extern. In. Enab. (0-1)",
					TuningValueType = TuningValueType.Integer,
					MaxCharacters = 31,
					MinimumIntValue = 0,
					MaximumIntValue = 1,
					Command = "extInEn"
				},
				new CapabilityTypeTuningM () {
					CapabilityTypeTuningId = 10,
					CapabilityTypeId = 30,
					DisplayName = "Chan. Overcur. Thresh. (0-1650mA)",
					TuningValueType = TuningValueType.Integer,
					MaxCharacters = 31,
					MinimumIntValue = 0,
					MaximumIntValue = 1650,
					Command = "ovrCurTh"
				},
				new CapabilityTypeTuningM () {
					CapabilityTypeTuningId = 11,
					CapabilityTypeId = 30,
					DisplayName = "Tot. Overcur. Thresh. (0-2500mA)",
					TuningValueType = TuningValueType.Integer,
					MaxCharacters = 31,
					MinimumIntValue = 0,
					MaximumIntValue = 2500,
					Command = "totOrCrTh"
				},
				new CapabilityTypeTuningM () {
					CapabilityTypeTuningId = 12,
					CapabilityTypeId = 30,
					DisplayName = "Current Scale (0-2000)",
					TuningValueType = TuningValueType.Integer,
					MaxCharacters = 31,
					MinimumIntValue = 0,
					MaximumIntValue = 2000,
					Command = "crScale"
				},
				new CapabilityTypeTuningM () {
					CapabilityTypeTuningId = 13,
					CapabilityTypeId = 30,
					DisplayName = "Current Offset (0-100)",
					TuningValueType = TuningValueType.Integer,
					MaxCharacters = 31,
					MinimumIntValue = 0,
					MaximumIntValue = 100,
					Command = "crOff"
				},
				new CapabilityTypeTuningM () {
					CapabilityTypeTuningId = 14,
					CapabilityTypeId = 31,
					DisplayName = "Start Mode (0-8)",
					TuningValueType = TuningValueType.Integer,
					MaxCharacters = 31,
					MinimumIntValue = 0,
					MaximumIntValue = 8,
					Command = "strtMode"
				},
				new CapabilityTypeTuningM () {
					CapabilityTypeTuningId = 15,
					CapabilityTypeId = 31,
					DisplayName = "Auto Rev. Enab. (0-1)",
					TuningValueType = TuningValueType.Integer,
					MaxCharacters = 31,
					MinimumIntValue = 0,
					MaximumIntValue = 1,
					Command = "autRvsEn"
				},
				new CapabilityTypeTuningM () {
					CapabilityTypeTuningId = 16,
					CapabilityTypeId = 31,
					DisplayName = "Auto Rev. Thresh. (0-2500mA)",
					TuningValueType = TuningValueType.Integer,
					MaxCharacters = 31,
					MinimumIntValue = 0,
					MaximumIntValue = 2500,
					Command = "arThrsh"
				},
				new CapabilityTypeTuningM () {
					CapabilityTypeTuningId = 17,
					CapabilityTypeId = 31,
					DisplayName = "Extern. In. Enab. (0-1)",
					TuningValueType = TuningValueType.Integer,
					MaxCharacters = 31,
					MinimumIntValue = 0,
					MaximumIntValue = 1,
					Command = "extInEn"
				},
				new CapabilityTypeTuningM () {
					CapabilityTypeTuningId = 18,
					CapabilityTypeId = 31,
					DisplayName = "Chan. Overcur. Thresh. (0-1650mA)",
					TuningValueType = TuningValueType.Integer,
					MaxCharacters = 31,
					MinimumIntValue = 0,
					MaximumIntValue = 1650,
					Command = "ovrCurTh"
				},
				new CapabilityTypeTuningM () {
					CapabilityTypeTuningId = 19,
					CapabilityTypeId = 31,
					DisplayName = "Tot. Overcur. Thresh. (0-2500mA)",
					TuningValueType = TuningValueType.Integer,
					MaxCharacters = 31,
					MinimumIntValue = 0,
					MaximumIntValue = 2500,
					Command = "totOrCrTh"
				},
				new CapabilityTypeTuningM () {
					CapabilityTypeTuningId = 20,
					CapabilityTypeId = 31,
					DisplayName = "Current Scale (0-2000)",
					TuningValueType = TuningValueType.Integer,
					MaxCharacters = 31,
					MinimumIntValue = 0,
					MaximumIntValue = 2000,
					Command = "crScale"
				},
				new CapabilityTypeTuningM () {
					CapabilityTypeTuningId = 21,
					CapabilityTypeId = 31,
					DisplayName = "Current Offset (0-100)",
					TuningValueType = TuningValueType.Integer,
					MaxCharacters = 31,
					MinimumIntValue = 0,
					MaximumIntValue = 100,
					Command = "crOff"
				},
				new CapabilityTypeTuningM () {
					CapabilityTypeTuningId = 22,
					CapabilityTypeId = 21,
					DisplayName = "Scale (0=N, 1=HO)",
					TuningValueType = TuningValueType.Integer,
					MaxCharacters = 31,
					MinimumIntValue = 0,
					MaximumIntValue = 2,
					Command = "lcScale"
				},
				new CapabilityTypeTuningM () {
					CapabilityTypeTuningId = 23,
					CapabilityTypeId = 21,
					DisplayName = "Name",
					TuningValueType = TuningValueType.Text,
					MaxCharacters = 31,
					MinimumIntValue = 0,
					MaximumIntValue = 0,
					Command = "name"
				},
				new CapabilityTypeTuningM () {
					CapabilityTypeTuningId = 24,
					CapabilityTypeId = 21,
					DisplayName = "Differential Term (0-10)",
					TuningValueType = TuningValueType.Integer,
					MaxCharacters = 31,
					MinimumIntValue = 0,
					MaximumIntValue = 10,
					Command = "diffTerm"
				},
				new CapabilityTypeTuningM () {
					CapabilityTypeTuningId = 25,
					CapabilityTypeId = 21,
					DisplayName = "Low Prop. Term (0-500)",
					TuningValueType = TuningValueType.Integer,
					MaxCharacters = 31,
					MinimumIntValue = 0,
					MaximumIntValue = 500,
					Command = "loPropTerm"
				},
				new CapabilityTypeTuningM () {
					CapabilityTypeTuningId = 26,
					CapabilityTypeId = 21,
					DisplayName = "Low Prop. Threshold (1-5000)",
					TuningValueType = TuningValueType.Integer,
					MaxCharacters = 31,
					MinimumIntValue = 1,
					MaximumIntValue = 5000,
					Command = "loThrsh"
				},
				new CapabilityTypeTuningM () {
					CapabilityTypeTuningId = 27,
					CapabilityTypeId = 21,
					DisplayName = "Mid. Prop. Term (0-500)",
					TuningValueType = TuningValueType.Integer,
					MaxCharacters = 31,
					MinimumIntValue = 0,
					MaximumIntValue = 500,
					Command = "mdPropTerm"
				},
				new CapabilityTypeTuningM () {
					CapabilityTypeTuningId = 28,
					CapabilityTypeId = 21,
					DisplayName = "Mid. Prop. Threshold (1-10000)",
					TuningValueType = TuningValueType.Integer,
					MaxCharacters = 31,
					MinimumIntValue = 1,
					MaximumIntValue = 10000,
					Command = "mdThrsh"
				},
				new CapabilityTypeTuningM () {
					CapabilityTypeTuningId = 29,
					CapabilityTypeId = 21,
					DisplayName = "High Prop. Term (0-200)",
					TuningValueType = TuningValueType.Integer,
					MaxCharacters = 31,
					MinimumIntValue = 0,
					MaximumIntValue = 200,
					Command = "propTerm"
				},
				new CapabilityTypeTuningM () {
					CapabilityTypeTuningId = 30,
					CapabilityTypeId = 21,
					DisplayName = "Integral Term (0-100)",
					TuningValueType = TuningValueType.Integer,
					MaxCharacters = 31,
					MinimumIntValue = 0,
					MaximumIntValue = 100,
					Command = "intTerm"
				},
				new CapabilityTypeTuningM () {
					CapabilityTypeTuningId = 31,
					CapabilityTypeId = 21,
					DisplayName = "Mass (0-100)",
					TuningValueType = TuningValueType.Integer,
					MaxCharacters = 31,
					MinimumIntValue = 0,
					MaximumIntValue = 100,
					Command = "mass"
				},
				new CapabilityTypeTuningM () {
					CapabilityTypeTuningId = 32,
					CapabilityTypeId = 21,
					DisplayName = "Minimum Speed (1-10)",
					TuningValueType = TuningValueType.Integer,
					MaxCharacters = 31,
					MinimumIntValue = 1,
					MaximumIntValue = 10,
					Command = "mnSpd"
				},
				new CapabilityTypeTuningM () {
					CapabilityTypeTuningId = 33,
					CapabilityTypeId = 21,
					DisplayName = "Direction Reversed (0-1)",
					TuningValueType = TuningValueType.Integer,
					MaxCharacters = 31,
					MinimumIntValue = 0,
					MaximumIntValue = 1,
					Command = "dirRvsd"
				},
				new CapabilityTypeTuningM () {
					CapabilityTypeTuningId = 34,
					CapabilityTypeId = 21,
					DisplayName = "Contact Loss Stop Time (1-10000)",
					TuningValueType = TuningValueType.Integer,
					MaxCharacters = 31,
					MinimumIntValue = 0,
					MaximumIntValue = 10000,
					Command = "idleStop"
				},
				new CapabilityTypeTuningM () {
					CapabilityTypeTuningId = 35,
					CapabilityTypeId = 21,
					DisplayName = "Max Speed (2500-3600)",
					TuningValueType = TuningValueType.Integer,
					MaxCharacters = 31,
					MinimumIntValue = 2500,
					MaximumIntValue = 3600,
					Command = "spHigh"
				},
				new CapabilityTypeTuningM () {
					CapabilityTypeTuningId = 36,
					CapabilityTypeId = 31,
					DisplayName = "Occupation Test Period (ms) (0-30000)",
					TuningValueType = TuningValueType.Integer,
					MaxCharacters = 31,
					MinimumIntValue = 0,
					MaximumIntValue = 30000,
					Command = "prPollmS"
				},
				new CapabilityTypeTuningM () {
					CapabilityTypeTuningId = 37,
					CapabilityTypeId = 31,
					DisplayName = "Wi-Fi DC Direction Lock (0-1)",
					TuningValueType = TuningValueType.Integer,
					MaxCharacters = 31,
					MinimumIntValue = 0,
					MaximumIntValue = 1,
					Command = "drLock"
				},
				new CapabilityTypeTuningM () {
					CapabilityTypeTuningId = 38,
					CapabilityTypeId = 31,
					DisplayName = "Wi-Fi DC Auto Rev. Enab. (0-1)",
					TuningValueType = TuningValueType.Integer,
					MaxCharacters = 31,
					MinimumIntValue = 0,
					MaximumIntValue = 1,
					Command = "wAutRvsEn"
				}
			};
			// Nine named values that capability types expose, ids 1 to 9, each tied to one
			// capability by CapabilityTypeId, and all of type Integer. Capability 30 owns three of
			// them: "up", "presence" and "current". Capabilities 10, 11, 20, 22, 31 and 40 own one
			// each, and 21 owns none. These lower-case names are separate from the capitalised
			// logical attribute names further down. The two sets are linked only through
			// StandardLogicalDeviceTypeControlAttributes, which pairs a CapabilityTypeAttributeId
			// with a LogicalDeviceTypeAttributeId for a given control.
			StandardCapabilityTypeAttributes = new CapabilityTypeAttributeM [] {
				new CapabilityTypeAttributeM () {
					// Attribute 1, "thrown" on capability 10, is the most reused entry in the join
					// table. Controls 1, 2, 6, 7, 13, 14 and 15 all map their Thrown-style logical
					// attributes to it. These ids are unique across all capability types, unlike
					// the state and attachment ids further down, so a CapabilityTypeAttributeId
					// alone fixes both the attribute and its capability type.
					CapabilityTypeAttributeId = 1,
					CapabilityTypeId = 10,
					AttributeName = "thrown",
					AttributeType = CapabilityAttributeType.Integer
				},
				new CapabilityTypeAttributeM () {
					CapabilityTypeAttributeId = 2,
					CapabilityTypeId = 30,
					AttributeName = "up",
					AttributeType = CapabilityAttributeType.Integer
				},
				new CapabilityTypeAttributeM () {
					CapabilityTypeAttributeId = 3,
					CapabilityTypeId = 20,
					AttributeName = "on",
					AttributeType = CapabilityAttributeType.Integer
				},
				new CapabilityTypeAttributeM () {
					CapabilityTypeAttributeId = 4,
					CapabilityTypeId = 22,
					AttributeName = "dutyCycle",
					AttributeType = CapabilityAttributeType.Integer
				},
				new CapabilityTypeAttributeM () {
					CapabilityTypeAttributeId = 5,
					CapabilityTypeId = 30,
					AttributeName = "presence",
					AttributeType = CapabilityAttributeType.Integer
				},
				new CapabilityTypeAttributeM () {
					CapabilityTypeAttributeId = 6,
					CapabilityTypeId = 30,
					AttributeName = "current",
					AttributeType = CapabilityAttributeType.Integer
				},
				new CapabilityTypeAttributeM () {
					CapabilityTypeAttributeId = 7,
					CapabilityTypeId = 40,
					AttributeName = "angleDegrees",
					AttributeType = CapabilityAttributeType.Integer
				},
				new CapabilityTypeAttributeM () {
					CapabilityTypeAttributeId = 8,
					CapabilityTypeId = 31,
					AttributeName = "mode",
					AttributeType = CapabilityAttributeType.Integer
				},
				new CapabilityTypeAttributeM () {
					CapabilityTypeAttributeId = 9,
					CapabilityTypeId = 11,
					AttributeName = "thrown",
					AttributeType = CapabilityAttributeType.Integer
				}
			};
			// Fifteen logical device types, ids 1 to 15, each in one category.
			// LogicalDeviceTypeName holds a key with the same DT_ prefix as the category resource
			// keys, but it is stored as is and not passed to Resources.GetString here.
			// RepresentationType is a composite format string with two placeholders, {0} and {1},
			// in the shape of an assembly-qualified type name. The text names a usable type only
			// after both arguments are supplied, and any literal brace added to it would need
			// doubling. Types 8 and 13, 9 and 14, and 3 and 15 share a ConfigurationImage.
			StandardLogicalDeviceTypes = new LogicalDeviceTypeM [] {
				new LogicalDeviceTypeM () {
					// LogicalDeviceTypeId is the root key for the rest of the file: states,
					// transitions, attributes, controls, attachments and connections all carry it.
					// Type 1 is traced through the tables below. It has one control (id 1)
					// offering capabilities 10 and 11, and one Bool attribute (id 1, Thrown). It
					// has two states, Straight and Thrown, joined by a pair of "Throw"
					// transitions. It has three attachment points, Entry, Main and Turnout, and
					// one connection row per state.
					LogicalDeviceTypeId = 1,
					LogicalDeviceCategoryId = 1,
					LogicalDeviceTypeName = "DT_LOGDEV_SWITCH_LH",
					RepresentationType = "SwitchCapability.{0}.Controls.LHSwitchControl, SwitchCapability.{1}, Version=1.0.0.0, Culture=neutral",
					ConfigurationImage = "LHSwitch.png"
				},
				new LogicalDeviceTypeM () {
					LogicalDeviceTypeId = 2,
					LogicalDeviceCategoryId = 1,
					LogicalDeviceTypeName = "DT_LOGDEV_SWITCH_RH",
					RepresentationType = "SwitchCapability.{0}.Controls.RHSwitchControl, SwitchCapability.{1}, Version=1.0.0.0, Culture=neutral",
					ConfigurationImage = "RHSwitch.png"
				},
				new LogicalDeviceTypeM () {
					LogicalDeviceTypeId = 3,
					LogicalDeviceCategoryId = 4,
					LogicalDeviceTypeName = "DT_LOGDEV_POWER_DISTRICT",
					RepresentationType = "PowerDistrictCapability.{0}.Controls.PwrDistrictControl, PowerDistrictCapability.{1}, Version=1.0.0.0, Culture=neutral",
					ConfigurationImage = "PowerDistrict.png"
				},
				new LogicalDeviceTypeM () {
					LogicalDeviceTypeId = 4,
					LogicalDeviceCategoryId = 3,
					LogicalDeviceTypeName = "DT_LOGDEV_LIGHT_LIGHT",
					RepresentationType = "DiscretesCapability.{0}.Controls.LightControl, DiscretesCapability.{1}, Version=1.0.0.0, Culture=neutral",
					ConfigurationImage = "Light.png"
				},
				new LogicalDeviceTypeM () {
					LogicalDeviceTypeId = 5,
					LogicalDeviceCategoryId = 3,
					LogicalDeviceTypeName = "DT_LOGDEV_LIGHT_DIMMER",
					RepresentationType = "DiscretesCapability.{0}.Controls.DimmerControl, DiscretesCapability.{1}, Version=1.0.0.0, Culture=neutral",
					ConfigurationImage = "Dimmer.png"
				},
				new LogicalDeviceTypeM () {
					LogicalDeviceTypeId = 6,
					LogicalDeviceCategoryId = 1,
					LogicalDeviceTypeName = "DT_LOGDEV_SWITCH_DS",
					RepresentationType = "SwitchCapability.{0}.Controls.DSSwitchControl, SwitchCapability.{1}, Version=1.0.0.0, Culture=neutral",
					ConfigurationImage = "DSSwitch.png"
				},
				new LogicalDeviceTypeM () {
					LogicalDeviceTypeId = 7,
					LogicalDeviceCategoryId = 1,
					LogicalDeviceTypeName = "DT_LOGDEV_SWITCH_GX",
					RepresentationType = "SwitchCapability.{0}.Controls.GradeXingControl, SwitchCapability.{1}, Version=1.0.0.0, Culture=neutral",
					ConfigurationImage = "GradeXing.png"
				},
				new LogicalDeviceTypeM () {
					LogicalDeviceTypeId = 8,
					LogicalDeviceCategoryId = 2,
					LogicalDeviceTypeName = "DT_LOGDEV_SIG_2L_R",
					RepresentationType = "DiscretesCapability.{0}.Controls.LightSig2WayR, DiscretesCapability.{1}, Version=1.0.0.0, Culture=neutral",
					ConfigurationImage = "SigLight2Way.png"
				},
				new LogicalDeviceTypeM () {
					LogicalDeviceTypeId = 9,
					LogicalDeviceCategoryId = 2,
					LogicalDeviceTypeName = "DT_LOGDEV_SIG_3L_R",
					RepresentationType = "DiscretesCapability.{0}.Controls.LightSig3WayR, DiscretesCapability.{1}, Version=1.0.0.0, Culture=neutral",
					ConfigurationImage = "SigLight3Way.png"
				},
				new LogicalDeviceTypeM () {
					LogicalDeviceTypeId = 10,
					LogicalDeviceCategoryId = 1,
					LogicalDeviceTypeName = "DT_LOGDEV_SWITCH_3W",
					RepresentationType = "SwitchCapability.{0}.Controls.W3SwitchControl, SwitchCapability.{1}, Version=1.0.0.0, Culture=neutral",
					ConfigurationImage = "W3Switch.png"
				},
				new LogicalDeviceTypeM () {
					LogicalDeviceTypeId = 11,
					LogicalDeviceCategoryId = 1,
					LogicalDeviceTypeName = "DT_LOGDEV_SWITCH_3Y",
					RepresentationType = "SwitchCapability.{0}.Controls.YSwitchControl, SwitchCapability.{1}, Version=1.0.0.0, Culture=neutral",
					ConfigurationImage = "YSwitch.png"
				},
				new LogicalDeviceTypeM () {
					LogicalDeviceTypeId = 12,
					LogicalDeviceCategoryId = 5,
					LogicalDeviceTypeName = "DT_LOGDEV_TTBLE_12T",
					RepresentationType = "SwitchCapability.{0}.Controls.Tk12TTableControl, SwitchCapability.{1}, Version=1.0.0.0, Culture=neutral",
					ConfigurationImage = "Tk12TTable.png"
				},
				new LogicalDeviceTypeM () {
					LogicalDeviceTypeId = 13,
					LogicalDeviceCategoryId = 2,
					LogicalDeviceTypeName = "DT_LOGDEV_SIG_2L_L",
					RepresentationType = "DiscretesCapability.{0}.Controls.LightSig2WayL, DiscretesCapability.{1}, Version=1.0.0.0, Culture=neutral",
					ConfigurationImage = "SigLight2Way.png"
				},
				new LogicalDeviceTypeM () {
					LogicalDeviceTypeId = 14,
					LogicalDeviceCategoryId = 2,
					LogicalDeviceTypeName = "DT_LOGDEV_SIG_3L_L",
					RepresentationType = "DiscretesCapability.{0}.Controls.LightSig3WayL, DiscretesCapability.{1}, Version=1.0.0.0, Culture=neutral",
					ConfigurationImage = "SigLight3Way.png"
				},
				new LogicalDeviceTypeM () {
					LogicalDeviceTypeId = 15,
					LogicalDeviceCategoryId = 4,
					LogicalDeviceTypeName = "DT_LOGDEV_2DRIVE_DISTRICT",
					RepresentationType = "PowerDistrictCapability.{0}.Controls.PwrDistrictControl2Drive, PowerDistrictCapability.{1}, Version=1.0.0.0, Culture=neutral",
					ConfigurationImage = "PowerDistrict.png"
				}
			};
			// Twenty-two controls, ids 1 to 22, unique across the table, each owned by one logical
			// device type. ControlDisplayName restarts at "1" within each type and counts up. So
			// types 6, 8, 10 and 13 have two controls, types 9 and 14 have three, and every other
			// listed type has one. A control is the unit that the two tables below attach
			// capability types and attribute mappings to, keyed by LogicalDeviceTypeControlId.
			StandardLogicalDeviceTypeControls = new LogicalDeviceTypeControlM [] {
				new LogicalDeviceTypeControlM () {
					// ControlDisplayName is a per-type label, not an id, and many rows share "1".
					// Code that needs to address a control must use LogicalDeviceTypeControlId.
					// For type 6, control 6 is labelled "1" and control 7 is labelled "2". The
					// join table below maps them to Thrown1 (attribute 6) and Thrown2 (attribute
					// 7) respectively, so the label order and the attribute numbering line up only
					// because the rows were written that way.
					LogicalDeviceTypeControlId = 1,
					ControlDisplayName = "1",
					LogicalDeviceTypeId = 1
				},
				new LogicalDeviceTypeControlM () {
					LogicalDeviceTypeControlId = 2,
					ControlDisplayName = "1",
					LogicalDeviceTypeId = 2
				},
				new LogicalDeviceTypeControlM () {
					LogicalDeviceTypeControlId = 3,
					ControlDisplayName = "1",
					LogicalDeviceTypeId = 3
				},
				new LogicalDeviceTypeControlM () {
					LogicalDeviceTypeControlId = 4,
					ControlDisplayName = "1",
					LogicalDeviceTypeId = 4
				},
				new LogicalDeviceTypeControlM () {
					LogicalDeviceTypeControlId = 5,
					ControlDisplayName = "1",
					LogicalDeviceTypeId = 5
				},
				new LogicalDeviceTypeControlM () {
					LogicalDeviceTypeControlId = 6,
					ControlDisplayName = "1",
					LogicalDeviceTypeId = 6
				},
				new LogicalDeviceTypeControlM () {
					LogicalDeviceTypeControlId = 7,
					ControlDisplayName = "2",
					LogicalDeviceTypeId = 6
				},
				new LogicalDeviceTypeControlM () {
					LogicalDeviceTypeControlId = 8,
					ControlDisplayName = "1",
					LogicalDeviceTypeId = 8
				},
				new LogicalDeviceTypeControlM () {
					LogicalDeviceTypeControlId = 9,
					ControlDisplayName = "2",
					LogicalDeviceTypeId = 8
				},
				new LogicalDeviceTypeControlM () {
					LogicalDeviceTypeControlId = 10,
					ControlDisplayName = "1",
					LogicalDeviceTypeId = 9
				},
				new LogicalDeviceTypeControlM () {
					LogicalDeviceTypeControlId = 11,
					ControlDisplayName = "2",
					LogicalDeviceTypeId = 9
				},
				new LogicalDeviceTypeControlM () {
					LogicalDeviceTypeControlId = 12,
					ControlDisplayName = "3",
					LogicalDeviceTypeId = 9
				},
				new LogicalDeviceTypeControlM () {
					LogicalDeviceTypeControlId = 13,
					ControlDisplayName = "1",
					LogicalDeviceTypeId = 10
				},
				new LogicalDeviceTypeControlM () {
					LogicalDeviceTypeControlId = 14,
					ControlDisplayName = "2",
					LogicalDeviceTypeId = 10
				},
				new LogicalDeviceTypeControlM () {
					LogicalDeviceTypeControlId = 15,
					ControlDisplayName = "1",
					LogicalDeviceTypeId = 11
				},
				new LogicalDeviceTypeControlM () {
					LogicalDeviceTypeControlId = 16,
					ControlDisplayName = "1",
					LogicalDeviceTypeId = 12
				},
				new LogicalDeviceTypeControlM () {
					LogicalDeviceTypeControlId = 17,
					ControlDisplayName = "1",
					LogicalDeviceTypeId = 13
				},
				new LogicalDeviceTypeControlM () {
					LogicalDeviceTypeControlId = 18,
					ControlDisplayName = "2",
					LogicalDeviceTypeId = 13
				},
				new LogicalDeviceTypeControlM () {
					LogicalDeviceTypeControlId = 19,
					ControlDisplayName = "1",
					LogicalDeviceTypeId = 14
				},
				new LogicalDeviceTypeControlM () {
					LogicalDeviceTypeControlId = 20,
					ControlDisplayName = "2",
					LogicalDeviceTypeId = 14
				},
				new LogicalDeviceTypeControlM () {
					LogicalDeviceTypeControlId = 21,
					ControlDisplayName = "3",
					LogicalDeviceTypeId = 14
				},
				new LogicalDeviceTypeControlM () {
					LogicalDeviceTypeControlId = 22,
					ControlDisplayName = "1",
					LogicalDeviceTypeId = 15
				}
			};
			// Join rows that bind a logical device attribute to the capability attribute carrying
			// it on a given control. A row has no id of its own, so its identity is the triple of
			// control, logical attribute and capability attribute. Controls 3 and 22 have three
			// rows each; every other control has one. Tracing control 3 of type 3: attribute 3 Up
			// maps to capability attribute 2 "up", 15 Presence maps to 5 "presence", and 16
			// Current maps to 6 "current". All three belong to capability 30, which is the
			// capability control 3 is given further down.
			StandardLogicalDeviceTypeControlAttributes = new LogicalDeviceTypeControlAttributeM [] {
				new LogicalDeviceTypeControlAttributeM () {
					// Row 1 sends control 1's Thrown (attribute 1) to "thrown" on capability 10.
					// Signal types follow a one-to-one pattern. Each of type 9's three controls
					// (10, 11 and 12) maps its own logical attribute to the same capability
					// attribute 3, "on" of capability 20: Danger (10), Caution (11) and Proceed
					// (12) respectively. So each aspect attribute is driven by a separate
					// control's "on" value, and which logical attribute a row names decides which
					// aspect that control stands for.
					LogicalDeviceTypeControlId = 1,
					LogicalDeviceTypeAttributeId = 1,
					CapabilityTypeAttributeId = 1
				},
				new LogicalDeviceTypeControlAttributeM () {
					LogicalDeviceTypeControlId = 2,
					LogicalDeviceTypeAttributeId = 2,
					CapabilityTypeAttributeId = 1
				},
				new LogicalDeviceTypeControlAttributeM () {
					LogicalDeviceTypeControlId = 3,
					LogicalDeviceTypeAttributeId = 3,
					CapabilityTypeAttributeId = 2
				},
				new LogicalDeviceTypeControlAttributeM () {
					LogicalDeviceTypeControlId = 3,
					LogicalDeviceTypeAttributeId = 15,
					CapabilityTypeAttributeId = 5
				},
				new LogicalDeviceTypeControlAttributeM () {
					LogicalDeviceTypeControlId = 3,
					LogicalDeviceTypeAttributeId = 16,
					CapabilityTypeAttributeId = 6
				},
				new LogicalDeviceTypeControlAttributeM () {
					LogicalDeviceTypeControlId = 4,
					LogicalDeviceTypeAttributeId = 4,
					CapabilityTypeAttributeId = 3
				},
				new LogicalDeviceTypeControlAttributeM () {
					LogicalDeviceTypeControlId = 5,
					LogicalDeviceTypeAttributeId = 5,
					CapabilityTypeAttributeId = 4
				},
				new LogicalDeviceTypeControlAttributeM () {
					LogicalDeviceTypeControlId = 6,
					LogicalDeviceTypeAttributeId = 6,
					CapabilityTypeAttributeId = 1
				},
				new LogicalDeviceTypeControlAttributeM () {
					LogicalDeviceTypeControlId = 7,
					LogicalDeviceTypeAttributeId = 7,
					CapabilityTypeAttributeId = 1
				},
				new LogicalDeviceTypeControlAttributeM () {
					LogicalDeviceTypeControlId = 8,
					LogicalDeviceTypeAttributeId = 8,
					CapabilityTypeAttributeId = 3
				},
				new LogicalDeviceTypeControlAttributeM () {
					LogicalDeviceTypeControlId = 9,
					LogicalDeviceTypeAttributeId = 9,
					CapabilityTypeAttributeId = 3
				},
				new LogicalDeviceTypeControlAttributeM () {
					LogicalDeviceTypeControlId = 10,
					LogicalDeviceTypeAttributeId = 10,
					CapabilityTypeAttributeId = 3
				},
				new LogicalDeviceTypeControlAttributeM () {
					LogicalDeviceTypeControlId = 11,
					LogicalDeviceTypeAttributeId = 11,
					CapabilityTypeAttributeId = 3
				},
				new LogicalDeviceTypeControlAttributeM () {
					LogicalDeviceTypeControlId = 12,
					LogicalDeviceTypeAttributeId = 12,
					CapabilityTypeAttributeId = 3
				},
				new LogicalDeviceTypeControlAttributeM () {
					LogicalDeviceTypeControlId = 13,
					LogicalDeviceTypeAttributeId = 13,
					CapabilityTypeAttributeId = 1
				},
				new LogicalDeviceTypeControlAttributeM () {
					LogicalDeviceTypeControlId = 14,
					LogicalDeviceTypeAttributeId = 14,
					CapabilityTypeAttributeId = 1
				},
				new LogicalDeviceTypeControlAttributeM () {
					LogicalDeviceTypeControlId = 15,
					LogicalDeviceTypeAttributeId = 17,
					CapabilityTypeAttributeId = 1
				},
				new LogicalDeviceTypeControlAttributeM () {
					LogicalDeviceTypeControlId = 16,
					LogicalDeviceTypeAttributeId = 18,
					CapabilityTypeAttributeId = 7
				},
				new LogicalDeviceTypeControlAttributeM () {
					LogicalDeviceTypeControlId = 17,
					LogicalDeviceTypeAttributeId = 19,
					CapabilityTypeAttributeId = 3
				},
				new LogicalDeviceTypeControlAttributeM () {
					LogicalDeviceTypeControlId = 18,
					LogicalDeviceTypeAttributeId = 20,
					CapabilityTypeAttributeId = 3
				},
				new LogicalDeviceTypeControlAttributeM () {
					LogicalDeviceTypeControlId = 19,
					LogicalDeviceTypeAttributeId = 21,
					CapabilityTypeAttributeId = 3
				},
				new LogicalDeviceTypeControlAttributeM () {
					LogicalDeviceTypeControlId = 20,
					LogicalDeviceTypeAttributeId = 22,
					CapabilityTypeAttributeId = 3
				},
				new LogicalDeviceTypeControlAttributeM () {
					LogicalDeviceTypeControlId = 21,
					LogicalDeviceTypeAttributeId = 23,
					CapabilityTypeAttributeId = 3
				},
				new LogicalDeviceTypeControlAttributeM () {
					LogicalDeviceTypeControlId = 22,
					LogicalDeviceTypeAttributeId = 24,
					CapabilityTypeAttributeId = 8
				},
				new LogicalDeviceTypeControlAttributeM () {
					LogicalDeviceTypeControlId = 22,
					LogicalDeviceTypeAttributeId = 25,
					CapabilityTypeAttributeId = 5
				},
				new LogicalDeviceTypeControlAttributeM () {
					LogicalDeviceTypeControlId = 22,
					LogicalDeviceTypeAttributeId = 26,
					CapabilityTypeAttributeId = 6
				}
			};
			// Lists the capability types each control may use, and a control can appear more than
			// once. Each switch control (1, 2, 6, 7, 13, 14 and 15) has two rows, one for
			// capability 10 and one for 11. Every other control has exactly one row. The
			// LogicalDeviceTypeId in each row repeats the owner already given for that control in
			// StandardLogicalDeviceTypeControls, and in every row shown the two agree. Editing
			// either table alone would leave them disagreeing.
			StandardLogicalDeviceTypeControlCapabilities = new LogicalDeviceTypeControlCapabilityM [] {
				new LogicalDeviceTypeControlCapabilityM () {
					// This row and the next give control 1 both switch capabilities. A worked
					// lookup: rows with LogicalDeviceTypeControlId 22 give capability 31.
					// Capability 31's tunings are rows 5, 14 to 21, and 36 to 38, and its one
					// capability attribute is 8, "mode". Control 16 of the turntable type 12
					// resolves the same way to capability 40, which has one attribute (7,
					// "angleDegrees") and no tuning rows.
					LogicalDeviceTypeId = 1,
					LogicalDeviceTypeControlId = 1,
					CapabilityTypeId = 10
				},
				new LogicalDeviceTypeControlCapabilityM () {
					LogicalDeviceTypeId = 1,
					LogicalDeviceTypeControlId = 1,
					CapabilityTypeId = 11
				},
				new LogicalDeviceTypeControlCapabilityM () {
					LogicalDeviceTypeId = 2,
					LogicalDeviceTypeControlId = 2,
					CapabilityTypeId = 10
				},
				new LogicalDeviceTypeControlCapabilityM () {
					LogicalDeviceTypeId = 2,
					LogicalDeviceTypeControlId = 2,
					CapabilityTypeId = 11
				},
				new LogicalDeviceTypeControlCapabilityM () {
					LogicalDeviceTypeId = 3,
					LogicalDeviceTypeControlId = 3,
					CapabilityTypeId = 30
				},
				new LogicalDeviceTypeControlCapabilityM () {
					LogicalDeviceTypeId = 4,
					LogicalDeviceTypeControlId = 4,
					CapabilityTypeId = 20
				},
				new LogicalDeviceTypeControlCapabilityM () {
					LogicalDeviceTypeId = 5,
					LogicalDeviceTypeControlId = 5,
					CapabilityTypeId = 22
				},
				new LogicalDeviceTypeControlCapabilityM () {
					LogicalDeviceTypeId = 6,
					LogicalDeviceTypeControlId = 6,
					CapabilityTypeId = 10
				},
				new LogicalDeviceTypeControlCapabilityM () {
					LogicalDeviceTypeId = 6,
					LogicalDeviceTypeControlId = 6,
					CapabilityTypeId = 11
				},
				new LogicalDeviceTypeControlCapabilityM () {
					LogicalDeviceTypeId = 6,
					LogicalDeviceTypeControlId = 7,
					CapabilityTypeId = 10
				},
				new LogicalDeviceTypeControlCapabilityM () {
					LogicalDeviceTypeId = 6,
					LogicalDeviceTypeControlId = 7,
					CapabilityTypeId = 11
				},
				new LogicalDeviceTypeControlCapabilityM () {
					LogicalDeviceTypeId = 8,
					LogicalDeviceTypeControlId = 8,
					CapabilityTypeId = 20
				},
				new LogicalDeviceTypeControlCapabilityM () {
					LogicalDeviceTypeId = 8,
					LogicalDeviceTypeControlId = 9,
					CapabilityTypeId = 20
				},
				new LogicalDeviceTypeControlCapabilityM () {
					LogicalDeviceTypeId = 9,
					LogicalDeviceTypeControlId = 10,
					CapabilityTypeId = 20
				},
				new LogicalDeviceTypeControlCapabilityM () {
					LogicalDeviceTypeId = 9,
					LogicalDeviceTypeControlId = 11,
					CapabilityTypeId = 20
				},
				new LogicalDeviceTypeControlCapabilityM () {
					LogicalDeviceTypeId = 9,
					LogicalDeviceTypeControlId = 12,
					CapabilityTypeId = 20
				},
				new LogicalDeviceTypeControlCapabilityM () {
					LogicalDeviceTypeId = 10,
					LogicalDeviceTypeControlId = 13,
					CapabilityTypeId = 10
				},
				new LogicalDeviceTypeControlCapabilityM () {
					LogicalDeviceTypeId = 10,
					LogicalDeviceTypeControlId = 13,
					CapabilityTypeId = 11
				},
				new LogicalDeviceTypeControlCapabilityM () {
					LogicalDeviceTypeId = 10,
					LogicalDeviceTypeControlId = 14,
					CapabilityTypeId = 10
				},
				new LogicalDeviceTypeControlCapabilityM () {
					LogicalDeviceTypeId = 10,
					LogicalDeviceTypeControlId = 14,
					CapabilityTypeId = 11
				},
				new LogicalDeviceTypeControlCapabilityM () {
					LogicalDeviceTypeId = 11,
					LogicalDeviceTypeControlId = 15,
					CapabilityTypeId = 10
				},
				new LogicalDeviceTypeControlCapabilityM () {
					LogicalDeviceTypeId = 11,
					LogicalDeviceTypeControlId = 15,
					CapabilityTypeId = 11
				},
				new LogicalDeviceTypeControlCapabilityM () {
					LogicalDeviceTypeId = 12,
					LogicalDeviceTypeControlId = 16,
					CapabilityTypeId = 40
				},
				new LogicalDeviceTypeControlCapabilityM () {
					LogicalDeviceTypeId = 13,
					LogicalDeviceTypeControlId = 17,
					CapabilityTypeId = 20
				},
				new LogicalDeviceTypeControlCapabilityM () {
					LogicalDeviceTypeId = 13,
					LogicalDeviceTypeControlId = 18,
					CapabilityTypeId = 20
				},
				new LogicalDeviceTypeControlCapabilityM () {
					LogicalDeviceTypeId = 14,
					LogicalDeviceTypeControlId = 19,
					CapabilityTypeId = 20
				},
				new LogicalDeviceTypeControlCapabilityM () {
					LogicalDeviceTypeId = 14,
					LogicalDeviceTypeControlId = 20,
					CapabilityTypeId = 20
				},
				new LogicalDeviceTypeControlCapabilityM () {
					LogicalDeviceTypeId = 14,
					LogicalDeviceTypeControlId = 21,
					CapabilityTypeId = 20
				},
				new LogicalDeviceTypeControlCapabilityM () {
					LogicalDeviceTypeId = 15,
					LogicalDeviceTypeControlId = 22,
					CapabilityTypeId = 31
				}
			};
			// Twenty-six attributes, ids 1 to 26, unique across types, each owned by one logical
			// device type. AttributeType is Bool or Integer, and the RawValue strings further down
			// follow it: "true" or "false" for Bool, decimal text for Integer. Ids are not grouped
			// by type. Type 3's Up is 3, but its Presence and Current are 15 and 16. So a type's
			// attributes must be gathered by LogicalDeviceTypeId rather than taken as a contiguous
			// block of ids.
			StandardLogicalDeviceTypeAttributes = new LogicalDeviceTypeAttributeM [] {
				new LogicalDeviceTypeAttributeM () {
					// The same AttributeName recurs across types: Thrown on types 1, 2 and 11;
					// Danger on 8, 9, 13 and 14; Presence and Current on 3 and 15. A name is
					// therefore unique only within its type. Type 3's Up is Integer and type 4's
					// On is Bool, although the capability attributes they map to ("up" and "on")
					// are both Integer. The logical type set here is what the state values below
					// are written in.
					LogicalDeviceTypeAttributeId = 1,
					LogicalDeviceTypeId = 1,
					AttributeName = "Thrown",
					AttributeType = LogicalDeviceAttributeType.Bool
				},
				new LogicalDeviceTypeAttributeM () {
					LogicalDeviceTypeAttributeId = 2,
					LogicalDeviceTypeId = 2,
					AttributeName = "Thrown",
					AttributeType = LogicalDeviceAttributeType.Bool
				},
				new LogicalDeviceTypeAttributeM () {
					LogicalDeviceTypeAttributeId = 3,
					LogicalDeviceTypeId = 3,
					AttributeName = "Up",
					AttributeType = LogicalDeviceAttributeType.Integer
				},
				new LogicalDeviceTypeAttributeM () {
					LogicalDeviceTypeAttributeId = 4,
					LogicalDeviceTypeId = 4,
					AttributeName = "On",
					AttributeType = LogicalDeviceAttributeType.Bool
				},
				new LogicalDeviceTypeAttributeM () {
					LogicalDeviceTypeAttributeId = 5,
					LogicalDeviceTypeId = 5,
					AttributeName = "DutyCycle",
					AttributeType = LogicalDeviceAttributeType.Integer
				},
				new LogicalDeviceTypeAttributeM () {
					LogicalDeviceTypeAttributeId = 6,
					LogicalDeviceTypeId = 6,
					AttributeName = "Thrown1",
					AttributeType = LogicalDeviceAttributeType.Bool
				},
				new LogicalDeviceTypeAttributeM () {
					LogicalDeviceTypeAttributeId = 7,
					LogicalDeviceTypeId = 6,
					AttributeName = "Thrown2",
					AttributeType = LogicalDeviceAttributeType.Bool
				},
				new LogicalDeviceTypeAttributeM () {
					LogicalDeviceTypeAttributeId = 8,
					LogicalDeviceTypeId = 8,
					AttributeName = "Danger",
					AttributeType = LogicalDeviceAttributeType.Bool
				},
				new LogicalDeviceTypeAttributeM () {
					LogicalDeviceTypeAttributeId = 9,
					LogicalDeviceTypeId = 8,
					AttributeName = "Proceed",
					AttributeType = LogicalDeviceAttributeType.Bool
				},
				new LogicalDeviceTypeAttributeM () {
					LogicalDeviceTypeAttributeId = 10,
					LogicalDeviceTypeId = 9,
					AttributeName = "Danger",
					AttributeType = LogicalDeviceAttributeType.Bool
				},
				new LogicalDeviceTypeAttributeM () {
					LogicalDeviceTypeAttributeId = 11,
					LogicalDeviceTypeId = 9,
					AttributeName = "Caution",
					AttributeType = LogicalDeviceAttributeType.Bool
				},
				new LogicalDeviceTypeAttributeM () {
					LogicalDeviceTypeAttributeId = 12,
					LogicalDeviceTypeId = 9,
					AttributeName = "Proceed",
					AttributeType = LogicalDeviceAttributeType.Bool
				},
				new LogicalDeviceTypeAttributeM () {
					LogicalDeviceTypeAttributeId = 13,
					LogicalDeviceTypeId = 10,
					AttributeName = "Thrown1",
					AttributeType = LogicalDeviceAttributeType.Bool
				},
				new LogicalDeviceTypeAttributeM () {
					LogicalDeviceTypeAttributeId = 14,
					LogicalDeviceTypeId = 10,
					AttributeName = "Thrown2",
					AttributeType = LogicalDeviceAttributeType.Bool
				},
				new LogicalDeviceTypeAttributeM () {
					LogicalDeviceTypeAttributeId = 15,
					LogicalDeviceTypeId = 3,
					AttributeName = "Presence",
					AttributeType = LogicalDeviceAttributeType.Bool
				},
				new LogicalDeviceTypeAttributeM () {
					LogicalDeviceTypeAttributeId = 16,
					LogicalDeviceTypeId = 3,
					AttributeName = "Current",
					AttributeType = LogicalDeviceAttributeType.Integer
				},
				new LogicalDeviceTypeAttributeM () {
					LogicalDeviceTypeAttributeId = 17,
					LogicalDeviceTypeId = 11,
					AttributeName = "Thrown",
					AttributeType = LogicalDeviceAttributeType.Bool
				},
				new LogicalDeviceTypeAttributeM () {
					LogicalDeviceTypeAttributeId = 18,
					LogicalDeviceTypeId = 12,
					AttributeName = "Angle",
					AttributeType = LogicalDeviceAttributeType.Integer
				},
				new LogicalDeviceTypeAttributeM () {
					LogicalDeviceTypeAttributeId = 19,
					LogicalDeviceTypeId = 13,
					AttributeName = "Danger",
					AttributeType = LogicalDeviceAttributeType.Bool
				},
				new LogicalDeviceTypeAttributeM () {
					LogicalDeviceTypeAttributeId = 20,
					LogicalDeviceTypeId = 13,
					AttributeName = "Proceed",
					AttributeType = LogicalDeviceAttributeType.Bool
				},
				new LogicalDeviceTypeAttributeM () {
					LogicalDeviceTypeAttributeId = 21,
					LogicalDeviceTypeId = 14,
					AttributeName = "Danger",
					AttributeType = LogicalDeviceAttributeType.Bool
				},
				new LogicalDeviceTypeAttributeM () {
					LogicalDeviceTypeAttributeId = 22,
					LogicalDeviceTypeId = 14,
					AttributeName = "Caution",
					AttributeType = LogicalDeviceAttributeType.Bool
				},
				new LogicalDeviceTypeAttributeM () {
					LogicalDeviceTypeAttributeId = 23,
					LogicalDeviceTypeId = 14,
					AttributeName = "Proceed",
					AttributeType = LogicalDeviceAttributeType.Bool
				},
				new LogicalDeviceTypeAttributeM () {
					LogicalDeviceTypeAttributeId = 24,
					LogicalDeviceTypeId = 15,
					AttributeName = "Mode",
					AttributeType = LogicalDeviceAttributeType.Integer
				},
				new LogicalDeviceTypeAttributeM () {
					LogicalDeviceTypeAttributeId = 25,
					LogicalDeviceTypeId = 15,
					AttributeName = "Presence",
					AttributeType = LogicalDeviceAttributeType.Bool
				},
				new LogicalDeviceTypeAttributeM () {
					LogicalDeviceTypeAttributeId = 26,
					LogicalDeviceTypeId = 15,
					AttributeName = "Current",
					AttributeType = LogicalDeviceAttributeType.Integer
				}
			};
			// States of each logical device type. LogicalDeviceTypeStateId restarts at 1 for every
			// type, so a state is identified by the pair of LogicalDeviceTypeId and
			// LogicalDeviceTypeStateId, and the transition, attribute-value and connection tables
			// all use that pair. Types 1, 2, 4, 5, 7, 8, 11 and 13 have two states; types 3, 9, 10
			// and 14 have three; type 6 has four; types 12 and 15 have twelve. Type 15's twelve
			// form four groups of three: Off, Down and Up, then Ext, Ch1 and Ch2 versions of the
			// same three.
			StandardLogicalDeviceTypeStates = new LogicalDeviceTypeStateM [] {
				new LogicalDeviceTypeStateM () {
					// Type 12's states Track1 to Track12 pair with attribute 18, Angle, in steps
					// of 30. State n carries (n − 1) × 30, so state 1 is 0, state 4 is 90 and
					// state 12 is 330. Type 6's four state names are compass pairs built from its
					// attachment names NW, NE, SW and SE. The connection table joins exactly the
					// two points each name lists.
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeId = 1,
					StateName = "Straight"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeId = 1,
					StateName = "Thrown"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeId = 2,
					StateName = "Straight"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeId = 2,
					StateName = "Thrown"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeId = 3,
					StateName = "Off"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeId = 3,
					StateName = "Down"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 3,
					LogicalDeviceTypeId = 3,
					StateName = "Up"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeId = 4,
					StateName = "Off"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeId = 4,
					StateName = "On"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeId = 5,
					StateName = "Off"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeId = 5,
					StateName = "On"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeId = 6,
					StateName = "NW-SE"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeId = 6,
					StateName = "NW-NE"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 3,
					LogicalDeviceTypeId = 6,
					StateName = "SW-NE"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 4,
					LogicalDeviceTypeId = 6,
					StateName = "SW-SE"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeId = 7,
					StateName = "NW-SE"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeId = 7,
					StateName = "NE-SW"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeId = 8,
					StateName = "Danger"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeId = 8,
					StateName = "Proceed"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeId = 9,
					StateName = "Danger"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeId = 9,
					StateName = "Caution"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 3,
					LogicalDeviceTypeId = 9,
					StateName = "Proceed"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeId = 10,
					StateName = "Right"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeId = 10,
					StateName = "Center"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 3,
					LogicalDeviceTypeId = 10,
					StateName = "Left"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeId = 11,
					StateName = "Left"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeId = 11,
					StateName = "Right"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeId = 12,
					StateName = "Track1"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeId = 12,
					StateName = "Track2"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 3,
					LogicalDeviceTypeId = 12,
					StateName = "Track3"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 4,
					LogicalDeviceTypeId = 12,
					StateName = "Track4"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 5,
					LogicalDeviceTypeId = 12,
					StateName = "Track5"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 6,
					LogicalDeviceTypeId = 12,
					StateName = "Track6"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 7,
					LogicalDeviceTypeId = 12,
					StateName = "Track7"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 8,
					LogicalDeviceTypeId = 12,
					StateName = "Track8"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 9,
					LogicalDeviceTypeId = 12,
					StateName = "Track9"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 10,
					LogicalDeviceTypeId = 12,
					StateName = "Track10"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 11,
					LogicalDeviceTypeId = 12,
					StateName = "Track11"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 12,
					LogicalDeviceTypeId = 12,
					StateName = "Track12"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeId = 13,
					StateName = "Danger"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeId = 13,
					StateName = "Proceed"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeId = 14,
					StateName = "Danger"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeId = 14,
					StateName = "Caution"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 3,
					LogicalDeviceTypeId = 14,
					StateName = "Proceed"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeId = 15,
					StateName = "Off"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeId = 15,
					StateName = "Down"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 3,
					LogicalDeviceTypeId = 15,
					StateName = "Up"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 4,
					LogicalDeviceTypeId = 15,
					StateName = "OffExt"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 5,
					LogicalDeviceTypeId = 15,
					StateName = "DownExt"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 6,
					LogicalDeviceTypeId = 15,
					StateName = "UpExt"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 7,
					LogicalDeviceTypeId = 15,
					StateName = "OffCh1"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 8,
					LogicalDeviceTypeId = 15,
					StateName = "DownCh1"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 9,
					LogicalDeviceTypeId = 15,
					StateName = "UpCh1"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 10,
					LogicalDeviceTypeId = 15,
					StateName = "OffCh2"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 11,
					LogicalDeviceTypeId = 15,
					StateName = "DownCh2"
				},
				new LogicalDeviceTypeStateM () {
					LogicalDeviceTypeStateId = 12,
					LogicalDeviceTypeId = 15,
					StateName = "UpCh2"
				}
			};
			// Each row is a directed edge from a begin state to an end state within one type,
			// labelled with a TapFunction. Both state ids are read together with
			// LogicalDeviceTypeId, because state ids restart per type. Simple types form one cycle
			// under one function: type 6 goes 1, 2, 3, 4 and back to 1 on "Throw", and type 12
			// walks 1 to 12 and back to 1 on "Nothing". One begin and end pair can sit under
			// several functions, such as type 3's 1 to 2 under "Block" and "ON". In the rows
			// shown, though, each begin state and function pair occurs once.
			StandardLogicalDeviceTypeStateTransitions = new LogicalDeviceTypeStateTransitionM [] {
				new LogicalDeviceTypeStateTransitionM () {
					// Two rows with the same function and swapped states make a toggle. For type
					// 1, "Throw" takes Straight (1) to Thrown (2) and Thrown back to Straight.
					// Type 3 has a three-step cycle: "Block" takes Off (1) to Down (2),
					// "UpDownArrow" takes Down to Up (3) and Up back to Off. "OFF" returns either
					// Down or Up straight to Off. Type 15 repeats this pattern inside each of its
					// four groups.
					LogicalDeviceTypeBeginStateId = 1,
					LogicalDeviceTypeEndStateId = 2,
					LogicalDeviceTypeId = 1,
					TapFunction = "Throw"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 2,
					LogicalDeviceTypeEndStateId = 1,
					LogicalDeviceTypeId = 1,
					TapFunction = "Throw"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 1,
					LogicalDeviceTypeEndStateId = 2,
					LogicalDeviceTypeId = 2,
					TapFunction = "Throw"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 2,
					LogicalDeviceTypeEndStateId = 1,
					LogicalDeviceTypeId = 2,
					TapFunction = "Throw"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 1,
					LogicalDeviceTypeEndStateId = 2,
					LogicalDeviceTypeId = 3,
					TapFunction = "Block"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 2,
					LogicalDeviceTypeEndStateId = 3,
					LogicalDeviceTypeId = 3,
					TapFunction = "UpDownArrow"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 3,
					LogicalDeviceTypeEndStateId = 1,
					LogicalDeviceTypeId = 3,
					TapFunction = "UpDownArrow"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 1,
					LogicalDeviceTypeEndStateId = 2,
					LogicalDeviceTypeId = 3,
					TapFunction = "ON"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 2,
					LogicalDeviceTypeEndStateId = 1,
					LogicalDeviceTypeId = 3,
					TapFunction = "OFF"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 3,
					LogicalDeviceTypeEndStateId = 1,
					LogicalDeviceTypeId = 3,
					TapFunction = "OFF"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 1,
					LogicalDeviceTypeEndStateId = 2,
					LogicalDeviceTypeId = 4,
					TapFunction = "Lens"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 2,
					LogicalDeviceTypeEndStateId = 1,
					LogicalDeviceTypeId = 4,
					TapFunction = "Lens"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 1,
					LogicalDeviceTypeEndStateId = 2,
					LogicalDeviceTypeId = 6,
					TapFunction = "Throw"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 2,
					LogicalDeviceTypeEndStateId = 3,
					LogicalDeviceTypeId = 6,
					TapFunction = "Throw"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 3,
					LogicalDeviceTypeEndStateId = 4,
					LogicalDeviceTypeId = 6,
					TapFunction = "Throw"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 4,
					LogicalDeviceTypeEndStateId = 1,
					LogicalDeviceTypeId = 6,
					TapFunction = "Throw"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 1,
					LogicalDeviceTypeEndStateId = 2,
					LogicalDeviceTypeId = 8,
					TapFunction = "Throw"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 2,
					LogicalDeviceTypeEndStateId = 1,
					LogicalDeviceTypeId = 8,
					TapFunction = "Throw"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 1,
					LogicalDeviceTypeEndStateId = 2,
					LogicalDeviceTypeId = 9,
					TapFunction = "Throw"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 2,
					LogicalDeviceTypeEndStateId = 3,
					LogicalDeviceTypeId = 9,
					TapFunction = "Throw"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 3,
					LogicalDeviceTypeEndStateId = 1,
					LogicalDeviceTypeId = 9,
					TapFunction = "Throw"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 1,
					LogicalDeviceTypeEndStateId = 2,
					LogicalDeviceTypeId = 10,
					TapFunction = "Throw"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 2,
					LogicalDeviceTypeEndStateId = 3,
					LogicalDeviceTypeId = 10,
					TapFunction = "Throw"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 3,
					LogicalDeviceTypeEndStateId = 1,
					LogicalDeviceTypeId = 10,
					TapFunction = "Throw"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 1,
					LogicalDeviceTypeEndStateId = 2,
					LogicalDeviceTypeId = 11,
					TapFunction = "Throw"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 2,
					LogicalDeviceTypeEndStateId = 1,
					LogicalDeviceTypeId = 11,
					TapFunction = "Throw"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 1,
					LogicalDeviceTypeEndStateId = 2,
					LogicalDeviceTypeId = 12,
					TapFunction = "Nothing"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 2,
					LogicalDeviceTypeEndStateId = 3,
					LogicalDeviceTypeId = 12,
					TapFunction = "Nothing"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 3,
					LogicalDeviceTypeEndStateId = 4,
					LogicalDeviceTypeId = 12,
					TapFunction = "Nothing"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 4,
					LogicalDeviceTypeEndStateId = 5,
					LogicalDeviceTypeId = 12,
					TapFunction = "Nothing"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 5,
					LogicalDeviceTypeEndStateId = 6,
					LogicalDeviceTypeId = 12,
					TapFunction = "Nothing"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 6,
					LogicalDeviceTypeEndStateId = 7,
					LogicalDeviceTypeId = 12,
					TapFunction = "Nothing"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 7,
					LogicalDeviceTypeEndStateId = 8,
					LogicalDeviceTypeId = 12,
					TapFunction = "Nothing"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 8,
					LogicalDeviceTypeEndStateId = 9,
					LogicalDeviceTypeId = 12,
					TapFunction = "Nothing"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 9,
					LogicalDeviceTypeEndStateId = 10,
					LogicalDeviceTypeId = 12,
					TapFunction = "Nothing"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 10,
					LogicalDeviceTypeEndStateId = 11,
					LogicalDeviceTypeId = 12,
					TapFunction = "Nothing"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 11,
					LogicalDeviceTypeEndStateId = 12,
					LogicalDeviceTypeId = 12,
					TapFunction = "Nothing"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 12,
					LogicalDeviceTypeEndStateId = 1,
					LogicalDeviceTypeId = 12,
					TapFunction = "Nothing"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 1,
					LogicalDeviceTypeEndStateId = 2,
					LogicalDeviceTypeId = 13,
					TapFunction = "Throw"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 2,
					LogicalDeviceTypeEndStateId = 1,
					LogicalDeviceTypeId = 13,
					TapFunction = "Throw"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 1,
					LogicalDeviceTypeEndStateId = 2,
					LogicalDeviceTypeId = 14,
					TapFunction = "Throw"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 2,
					LogicalDeviceTypeEndStateId = 3,
					LogicalDeviceTypeId = 14,
					TapFunction = "Throw"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 3,
					LogicalDeviceTypeEndStateId = 1,
					LogicalDeviceTypeId = 14,
					TapFunction = "Throw"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 1,
					LogicalDeviceTypeEndStateId = 2,
					LogicalDeviceTypeId = 15,
					TapFunction = "Block"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 2,
					LogicalDeviceTypeEndStateId = 3,
					LogicalDeviceTypeId = 15,
					TapFunction = "UpDownArrow"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 3,
					LogicalDeviceTypeEndStateId = 1,
					LogicalDeviceTypeId = 15,
					TapFunction = "UpDownArrow"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 4,
					LogicalDeviceTypeEndStateId = 5,
					LogicalDeviceTypeId = 15,
					TapFunction = "Block"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 5,
					LogicalDeviceTypeEndStateId = 6,
					LogicalDeviceTypeId = 15,
					TapFunction = "UpDownArrow"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 6,
					LogicalDeviceTypeEndStateId = 4,
					LogicalDeviceTypeId = 15,
					TapFunction = "UpDownArrow"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 7,
					LogicalDeviceTypeEndStateId = 8,
					LogicalDeviceTypeId = 15,
					TapFunction = "Block"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 8,
					LogicalDeviceTypeEndStateId = 9,
					LogicalDeviceTypeId = 15,
					TapFunction = "UpDownArrow"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 9,
					LogicalDeviceTypeEndStateId = 7,
					LogicalDeviceTypeId = 15,
					TapFunction = "UpDownArrow"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 10,
					LogicalDeviceTypeEndStateId = 11,
					LogicalDeviceTypeId = 15,
					TapFunction = "Block"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 11,
					LogicalDeviceTypeEndStateId = 12,
					LogicalDeviceTypeId = 15,
					TapFunction = "UpDownArrow"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 12,
					LogicalDeviceTypeEndStateId = 10,
					LogicalDeviceTypeId = 15,
					TapFunction = "UpDownArrow"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 2,
					LogicalDeviceTypeEndStateId = 1,
					LogicalDeviceTypeId = 15,
					TapFunction = "OFF"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 3,
					LogicalDeviceTypeEndStateId = 1,
					LogicalDeviceTypeId = 15,
					TapFunction = "OFF"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 5,
					LogicalDeviceTypeEndStateId = 4,
					LogicalDeviceTypeId = 15,
					TapFunction = "OFF"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 6,
					LogicalDeviceTypeEndStateId = 4,
					LogicalDeviceTypeId = 15,
					TapFunction = "OFF"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 8,
					LogicalDeviceTypeEndStateId = 7,
					LogicalDeviceTypeId = 15,
					TapFunction = "OFF"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 9,
					LogicalDeviceTypeEndStateId = 7,
					LogicalDeviceTypeId = 15,
					TapFunction = "OFF"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 11,
					LogicalDeviceTypeEndStateId = 10,
					LogicalDeviceTypeId = 15,
					TapFunction = "OFF"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 12,
					LogicalDeviceTypeEndStateId = 10,
					LogicalDeviceTypeId = 15,
					TapFunction = "OFF"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 1,
					LogicalDeviceTypeEndStateId = 2,
					LogicalDeviceTypeId = 15,
					TapFunction = "ON"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 4,
					LogicalDeviceTypeEndStateId = 5,
					LogicalDeviceTypeId = 15,
					TapFunction = "ON"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 7,
					LogicalDeviceTypeEndStateId = 8,
					LogicalDeviceTypeId = 15,
					TapFunction = "ON"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 10,
					LogicalDeviceTypeEndStateId = 11,
					LogicalDeviceTypeId = 15,
					TapFunction = "ON"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 1,
					LogicalDeviceTypeEndStateId = 5,
					LogicalDeviceTypeId = 15,
					TapFunction = "EXT"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 2,
					LogicalDeviceTypeEndStateId = 5,
					LogicalDeviceTypeId = 15,
					TapFunction = "EXT"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 3,
					LogicalDeviceTypeEndStateId = 6,
					LogicalDeviceTypeId = 15,
					TapFunction = "EXT"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 1,
					LogicalDeviceTypeEndStateId = 8,
					LogicalDeviceTypeId = 15,
					TapFunction = "CHA"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 2,
					LogicalDeviceTypeEndStateId = 8,
					LogicalDeviceTypeId = 15,
					TapFunction = "CHA"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 3,
					LogicalDeviceTypeEndStateId = 9,
					LogicalDeviceTypeId = 15,
					TapFunction = "CHA"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 1,
					LogicalDeviceTypeEndStateId = 11,
					LogicalDeviceTypeId = 15,
					TapFunction = "CHB"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 2,
					LogicalDeviceTypeEndStateId = 11,
					LogicalDeviceTypeId = 15,
					TapFunction = "CHB"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 3,
					LogicalDeviceTypeEndStateId = 12,
					LogicalDeviceTypeId = 15,
					TapFunction = "CHB"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 4,
					LogicalDeviceTypeEndStateId = 8,
					LogicalDeviceTypeId = 15,
					TapFunction = "CHA"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 5,
					LogicalDeviceTypeEndStateId = 8,
					LogicalDeviceTypeId = 15,
					TapFunction = "CHA"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 6,
					LogicalDeviceTypeEndStateId = 9,
					LogicalDeviceTypeId = 15,
					TapFunction = "CHA"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 4,
					LogicalDeviceTypeEndStateId = 11,
					LogicalDeviceTypeId = 15,
					TapFunction = "CHB"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 5,
					LogicalDeviceTypeEndStateId = 11,
					LogicalDeviceTypeId = 15,
					TapFunction = "CHB"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 6,
					LogicalDeviceTypeEndStateId = 12,
					LogicalDeviceTypeId = 15,
					TapFunction = "CHB"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 1,
					LogicalDeviceTypeEndStateId = 2,
					LogicalDeviceTypeId = 15,
					TapFunction = "DC"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 4,
					LogicalDeviceTypeEndStateId = 2,
					LogicalDeviceTypeId = 15,
					TapFunction = "DC"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 5,
					LogicalDeviceTypeEndStateId = 2,
					LogicalDeviceTypeId = 15,
					TapFunction = "DC"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 6,
					LogicalDeviceTypeEndStateId = 3,
					LogicalDeviceTypeId = 15,
					TapFunction = "DC"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 7,
					LogicalDeviceTypeEndStateId = 11,
					LogicalDeviceTypeId = 15,
					TapFunction = "CHB"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 8,
					LogicalDeviceTypeEndStateId = 11,
					LogicalDeviceTypeId = 15,
					TapFunction = "CHB"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 9,
					LogicalDeviceTypeEndStateId = 12,
					LogicalDeviceTypeId = 15,
					TapFunction = "CHB"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 7,
					LogicalDeviceTypeEndStateId = 5,
					LogicalDeviceTypeId = 15,
					TapFunction = "EXT"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 8,
					LogicalDeviceTypeEndStateId = 5,
					LogicalDeviceTypeId = 15,
					TapFunction = "EXT"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 9,
					LogicalDeviceTypeEndStateId = 6,
					LogicalDeviceTypeId = 15,
					TapFunction = "EXT"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 7,
					LogicalDeviceTypeEndStateId = 2,
					LogicalDeviceTypeId = 15,
					TapFunction = "DC"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 8,
					LogicalDeviceTypeEndStateId = 2,
					LogicalDeviceTypeId = 15,
					TapFunction = "DC"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 9,
					LogicalDeviceTypeEndStateId = 3,
					LogicalDeviceTypeId = 15,
					TapFunction = "DC"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 10,
					LogicalDeviceTypeEndStateId = 2,
					LogicalDeviceTypeId = 15,
					TapFunction = "DC"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 11,
					LogicalDeviceTypeEndStateId = 2,
					LogicalDeviceTypeId = 15,
					TapFunction = "DC"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 12,
					LogicalDeviceTypeEndStateId = 3,
					LogicalDeviceTypeId = 15,
					TapFunction = "DC"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 10,
					LogicalDeviceTypeEndStateId = 5,
					LogicalDeviceTypeId = 15,
					TapFunction = "EXT"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 11,
					LogicalDeviceTypeEndStateId = 5,
					LogicalDeviceTypeId = 15,
					TapFunction = "EXT"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 12,
					LogicalDeviceTypeEndStateId = 6,
					LogicalDeviceTypeId = 15,
					TapFunction = "EXT"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 10,
					LogicalDeviceTypeEndStateId = 8,
					LogicalDeviceTypeId = 15,
					TapFunction = "CHA"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 11,
					LogicalDeviceTypeEndStateId = 8,
					LogicalDeviceTypeId = 15,
					TapFunction = "CHA"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 12,
					LogicalDeviceTypeEndStateId = 9,
					LogicalDeviceTypeId = 15,
					TapFunction = "CHA"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 7,
					LogicalDeviceTypeEndStateId = 8,
					LogicalDeviceTypeId = 15,
					TapFunction = "CHA"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 10,
					LogicalDeviceTypeEndStateId = 11,
					LogicalDeviceTypeId = 15,
					TapFunction = "CHB"
				},
				new LogicalDeviceTypeStateTransitionM () {
					LogicalDeviceTypeBeginStateId = 4,
					LogicalDeviceTypeEndStateId = 5,
					LogicalDeviceTypeId = 15,
					TapFunction = "EXT"
				}
			};
			// For each state, the text value each attribute takes, keyed by type, state and
			// attribute id. Not every attribute has rows: type 3's Presence and Current (15, 16)
			// and type 15's Presence and Current (25, 26) have none, so only Up or Mode varies
			// with state there. Type 15's Mode values do not rise with state id. States 1 to 3
			// give 0, 1 and 2; state 4 gives 21, and 5 and 6 give 3 and 4. State 7 gives 22, and 8
			// and 9 give 5 and 6. State 10 gives 23, and 11 and 12 give 7 and 8.
			StandardLogicalDeviceTypeStateAttributeValues = new LogicalDeviceTypeStateAttributeValueM [] {
				new LogicalDeviceTypeStateAttributeValueM () {
					// Types with several attributes need one row per attribute per state. Type 6
					// encodes its four states in two bools, Thrown1 and Thrown2: NW-SE is
					// false/true, NW-NE is false/false, SW-NE is true/false and SW-SE is
					// true/true. Signal types set exactly one aspect to "true" per state. Type 9's
					// states Danger, Caution and Proceed turn on attributes 10, 11 and 12 in turn,
					// and types 8, 13 and 14 do the same. Type 10 counts up instead: false/false,
					// true/false and true/true for states 1 to 3.
					LogicalDeviceTypeId = 1,
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeAttributeId = 1,
					RawValue = "false"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 1,
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeAttributeId = 1,
					RawValue = "true"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 2,
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeAttributeId = 2,
					RawValue = "false"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 2,
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeAttributeId = 2,
					RawValue = "true"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 3,
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeAttributeId = 3,
					RawValue = "0"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 3,
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeAttributeId = 3,
					RawValue = "1"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 3,
					LogicalDeviceTypeStateId = 3,
					LogicalDeviceTypeAttributeId = 3,
					RawValue = "2"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 4,
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeAttributeId = 4,
					RawValue = "false"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 4,
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeAttributeId = 4,
					RawValue = "true"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 5,
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeAttributeId = 5,
					RawValue = "0"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 5,
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeAttributeId = 5,
					RawValue = "100"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 6,
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeAttributeId = 6,
					RawValue = "false"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 6,
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeAttributeId = 7,
					RawValue = "true"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 6,
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeAttributeId = 6,
					RawValue = "false"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 6,
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeAttributeId = 7,
					RawValue = "false"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 6,
					LogicalDeviceTypeStateId = 3,
					LogicalDeviceTypeAttributeId = 6,
					RawValue = "true"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 6,
					LogicalDeviceTypeStateId = 3,
					LogicalDeviceTypeAttributeId = 7,
					RawValue = "false"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 6,
					LogicalDeviceTypeStateId = 4,
					LogicalDeviceTypeAttributeId = 6,
					RawValue = "true"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 6,
					LogicalDeviceTypeStateId = 4,
					LogicalDeviceTypeAttributeId = 7,
					RawValue = "true"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 8,
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeAttributeId = 8,
					RawValue = "true"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 8,
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeAttributeId = 9,
					RawValue = "false"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 8,
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeAttributeId = 8,
					RawValue = "false"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 8,
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeAttributeId = 9,
					RawValue = "true"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 9,
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeAttributeId = 10,
					RawValue = "true"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 9,
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeAttributeId = 11,
					RawValue = "false"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 9,
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeAttributeId = 12,
					RawValue = "false"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 9,
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeAttributeId = 10,
					RawValue = "false"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 9,
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeAttributeId = 11,
					RawValue = "true"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 9,
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeAttributeId = 12,
					RawValue = "false"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 9,
					LogicalDeviceTypeStateId = 3,
					LogicalDeviceTypeAttributeId = 10,
					RawValue = "false"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 9,
					LogicalDeviceTypeStateId = 3,
					LogicalDeviceTypeAttributeId = 11,
					RawValue = "false"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 9,
					LogicalDeviceTypeStateId = 3,
					LogicalDeviceTypeAttributeId = 12,
					RawValue = "true"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 10,
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeAttributeId = 13,
					RawValue = "false"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 10,
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeAttributeId = 14,
					RawValue = "false"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 10,
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeAttributeId = 13,
					RawValue = "true"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 10,
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeAttributeId = 14,
					RawValue = "false"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 10,
					LogicalDeviceTypeStateId = 3,
					LogicalDeviceTypeAttributeId = 13,
					RawValue = "true"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 10,
					LogicalDeviceTypeStateId = 3,
					LogicalDeviceTypeAttributeId = 14,
					RawValue = "true"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 11,
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeAttributeId = 17,
					RawValue = "false"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 11,
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeAttributeId = 17,
					RawValue = "true"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 12,
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeAttributeId = 18,
					RawValue = "0"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 12,
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeAttributeId = 18,
					RawValue = "30"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 12,
					LogicalDeviceTypeStateId = 3,
					LogicalDeviceTypeAttributeId = 18,
					RawValue = "60"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 12,
					LogicalDeviceTypeStateId = 4,
					LogicalDeviceTypeAttributeId = 18,
					RawValue = "90"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 12,
					LogicalDeviceTypeStateId = 5,
					LogicalDeviceTypeAttributeId = 18,
					RawValue = "120"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 12,
					LogicalDeviceTypeStateId = 6,
					LogicalDeviceTypeAttributeId = 18,
					RawValue = "150"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 12,
					LogicalDeviceTypeStateId = 7,
					LogicalDeviceTypeAttributeId = 18,
					RawValue = "180"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 12,
					LogicalDeviceTypeStateId = 8,
					LogicalDeviceTypeAttributeId = 18,
					RawValue = "210"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 12,
					LogicalDeviceTypeStateId = 9,
					LogicalDeviceTypeAttributeId = 18,
					RawValue = "240"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 12,
					LogicalDeviceTypeStateId = 10,
					LogicalDeviceTypeAttributeId = 18,
					RawValue = "270"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 12,
					LogicalDeviceTypeStateId = 11,
					LogicalDeviceTypeAttributeId = 18,
					RawValue = "300"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 12,
					LogicalDeviceTypeStateId = 12,
					LogicalDeviceTypeAttributeId = 18,
					RawValue = "330"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 13,
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeAttributeId = 19,
					RawValue = "true"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 13,
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeAttributeId = 20,
					RawValue = "false"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 13,
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeAttributeId = 19,
					RawValue = "false"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 13,
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeAttributeId = 20,
					RawValue = "true"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 14,
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeAttributeId = 21,
					RawValue = "true"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 14,
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeAttributeId = 22,
					RawValue = "false"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 14,
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeAttributeId = 23,
					RawValue = "false"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 14,
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeAttributeId = 21,
					RawValue = "false"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 14,
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeAttributeId = 22,
					RawValue = "true"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 14,
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeAttributeId = 23,
					RawValue = "false"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 14,
					LogicalDeviceTypeStateId = 3,
					LogicalDeviceTypeAttributeId = 21,
					RawValue = "false"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 14,
					LogicalDeviceTypeStateId = 3,
					LogicalDeviceTypeAttributeId = 22,
					RawValue = "false"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 14,
					LogicalDeviceTypeStateId = 3,
					LogicalDeviceTypeAttributeId = 23,
					RawValue = "true"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 15,
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeAttributeId = 24,
					RawValue = "0"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 15,
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeAttributeId = 24,
					RawValue = "1"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 15,
					LogicalDeviceTypeStateId = 3,
					LogicalDeviceTypeAttributeId = 24,
					RawValue = "2"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 15,
					LogicalDeviceTypeStateId = 4,
					LogicalDeviceTypeAttributeId = 24,
					RawValue = "21"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 15,
					LogicalDeviceTypeStateId = 5,
					LogicalDeviceTypeAttributeId = 24,
					RawValue = "3"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 15,
					LogicalDeviceTypeStateId = 6,
					LogicalDeviceTypeAttributeId = 24,
					RawValue = "4"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 15,
					LogicalDeviceTypeStateId = 7,
					LogicalDeviceTypeAttributeId = 24,
					RawValue = "22"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 15,
					LogicalDeviceTypeStateId = 8,
					LogicalDeviceTypeAttributeId = 24,
					RawValue = "5"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 15,
					LogicalDeviceTypeStateId = 9,
					LogicalDeviceTypeAttributeId = 24,
					RawValue = "6"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 15,
					LogicalDeviceTypeStateId = 10,
					LogicalDeviceTypeAttributeId = 24,
					RawValue = "23"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 15,
					LogicalDeviceTypeStateId = 11,
					LogicalDeviceTypeAttributeId = 24,
					RawValue = "7"
				},
				new LogicalDeviceTypeStateAttributeValueM () {
					LogicalDeviceTypeId = 15,
					LogicalDeviceTypeStateId = 12,
					LogicalDeviceTypeAttributeId = 24,
					RawValue = "8"
				}
			};
			// Named connection points of the route types 1, 2, 6, 7, 10, 11 and 12, the same set
			// that sits in track-route categories. Like state ids, LogicalDeviceTypeAttachmentId
			// restarts at 1 for every type, so a point is known by its type id together with its
			// attachment id. StandardLogicalDeviceTypeStateConnectValues uses these ids as source
			// and destination. Types 1, 2 and 11 have three points, types 6, 7 and 10 have four,
			// and the turntable type 12 has twelve. Type 12's points Track1 to Track12 share their
			// numbers with its states.
			StandardLogicalDeviceTypeAttachmentValues = new LogicalDeviceTypeAttachmentM [] {
				new LogicalDeviceTypeAttachmentM () {
					// Type 1's three points let the connection table describe a turnout. In state
					// 1, Straight, it links Entry (1) to Main (2), and in state 2, Thrown, it
					// links Entry to Turnout (3). Types 6 and 7 use compass names instead, so a
					// reader can check a connection against the state name directly. Type 6's
					// state "NW-SE", for example, links point 1, NW, to point 4, SE.
					LogicalDeviceTypeAttachmentId = 1,
					LogicalDeviceTypeId = 1,
					DisplayName = "Entry"
				},
				new LogicalDeviceTypeAttachmentM () {
					LogicalDeviceTypeAttachmentId = 2,
					LogicalDeviceTypeId = 1,
					DisplayName = "Main"
				},
				new LogicalDeviceTypeAttachmentM () {
					LogicalDeviceTypeAttachmentId = 3,
					LogicalDeviceTypeId = 1,
					DisplayName = "Turnout"
				},
				new LogicalDeviceTypeAttachmentM () {
					LogicalDeviceTypeAttachmentId = 1,
					LogicalDeviceTypeId = 2,
					DisplayName = "Entry"
				},
				new LogicalDeviceTypeAttachmentM () {
					LogicalDeviceTypeAttachmentId = 2,
					LogicalDeviceTypeId = 2,
					DisplayName = "Main"
				},
				new LogicalDeviceTypeAttachmentM () {
					LogicalDeviceTypeAttachmentId = 3,
					LogicalDeviceTypeId = 2,
					DisplayName = "Turnout"
				},
				new LogicalDeviceTypeAttachmentM () {
					LogicalDeviceTypeAttachmentId = 1,
					LogicalDeviceTypeId = 6,
					DisplayName = "NW"
				},
				new LogicalDeviceTypeAttachmentM () {
					LogicalDeviceTypeAttachmentId = 2,
					LogicalDeviceTypeId = 6,
					DisplayName = "NE"
				},
				new LogicalDeviceTypeAttachmentM () {
					LogicalDeviceTypeAttachmentId = 3,
					LogicalDeviceTypeId = 6,
					DisplayName = "SW"
				},
				new LogicalDeviceTypeAttachmentM () {
					LogicalDeviceTypeAttachmentId = 4,
					LogicalDeviceTypeId = 6,
					DisplayName = "SE"
				},
				new LogicalDeviceTypeAttachmentM () {
					LogicalDeviceTypeAttachmentId = 1,
					LogicalDeviceTypeId = 7,
					DisplayName = "NW"
				},
				new LogicalDeviceTypeAttachmentM () {
					LogicalDeviceTypeAttachmentId = 2,
					LogicalDeviceTypeId = 7,
					DisplayName = "NE"
				},
				new LogicalDeviceTypeAttachmentM () {
					LogicalDeviceTypeAttachmentId = 3,
					LogicalDeviceTypeId = 7,
					DisplayName = "SW"
				},
				new LogicalDeviceTypeAttachmentM () {
					LogicalDeviceTypeAttachmentId = 4,
					LogicalDeviceTypeId = 7,
					DisplayName = "SE"
				},
				new LogicalDeviceTypeAttachmentM () {
					LogicalDeviceTypeAttachmentId = 1,
					LogicalDeviceTypeId = 10,
					DisplayName = "Entry"
				},
				new LogicalDeviceTypeAttachmentM () {
					LogicalDeviceTypeAttachmentId = 2,
					LogicalDeviceTypeId = 10,
					DisplayName = "Left"
				},
				new LogicalDeviceTypeAttachmentM () {
					LogicalDeviceTypeAttachmentId = 3,
					LogicalDeviceTypeId = 10,
					DisplayName = "Center"
				},
				new LogicalDeviceTypeAttachmentM () {
					LogicalDeviceTypeAttachmentId = 4,
					LogicalDeviceTypeId = 10,
					DisplayName = "Right"
				},
				new LogicalDeviceTypeAttachmentM () {
					LogicalDeviceTypeAttachmentId = 1,
					LogicalDeviceTypeId = 11,
					DisplayName = "Entry"
				},
				new LogicalDeviceTypeAttachmentM () {
					LogicalDeviceTypeAttachmentId = 2,
					LogicalDeviceTypeId = 11,
					DisplayName = "Left"
				},
				new LogicalDeviceTypeAttachmentM () {
					LogicalDeviceTypeAttachmentId = 3,
					LogicalDeviceTypeId = 11,
					DisplayName = "Right"
				},
				new LogicalDeviceTypeAttachmentM () {
					LogicalDeviceTypeAttachmentId = 1,
					LogicalDeviceTypeId = 12,
					DisplayName = "Track1"
				},
				new LogicalDeviceTypeAttachmentM () {
					LogicalDeviceTypeAttachmentId = 2,
					LogicalDeviceTypeId = 12,
					DisplayName = "Track2"
				},
				new LogicalDeviceTypeAttachmentM () {
					LogicalDeviceTypeAttachmentId = 3,
					LogicalDeviceTypeId = 12,
					DisplayName = "Track3"
				},
				new LogicalDeviceTypeAttachmentM () {
					LogicalDeviceTypeAttachmentId = 4,
					LogicalDeviceTypeId = 12,
					DisplayName = "Track4"
				},
				new LogicalDeviceTypeAttachmentM () {
					LogicalDeviceTypeAttachmentId = 5,
					LogicalDeviceTypeId = 12,
					DisplayName = "Track5"
				},
				new LogicalDeviceTypeAttachmentM () {
					LogicalDeviceTypeAttachmentId = 6,
					LogicalDeviceTypeId = 12,
					DisplayName = "Track6"
				},
				new LogicalDeviceTypeAttachmentM () {
					LogicalDeviceTypeAttachmentId = 7,
					LogicalDeviceTypeId = 12,
					DisplayName = "Track7"
				},
				new LogicalDeviceTypeAttachmentM () {
					LogicalDeviceTypeAttachmentId = 8,
					LogicalDeviceTypeId = 12,
					DisplayName = "Track8"
				},
				new LogicalDeviceTypeAttachmentM () {
					LogicalDeviceTypeAttachmentId = 9,
					LogicalDeviceTypeId = 12,
					DisplayName = "Track9"
				},
				new LogicalDeviceTypeAttachmentM () {
					LogicalDeviceTypeAttachmentId = 10,
					LogicalDeviceTypeId = 12,
					DisplayName = "Track10"
				},
				new LogicalDeviceTypeAttachmentM () {
					LogicalDeviceTypeAttachmentId = 11,
					LogicalDeviceTypeId = 12,
					DisplayName = "Track11"
				},
				new LogicalDeviceTypeAttachmentM () {
					LogicalDeviceTypeAttachmentId = 12,
					LogicalDeviceTypeId = 12,
					DisplayName = "Track12"
				}
			};
			// For each state of a route type, the pair of that type's attachment points it joins,
			// given as a source and a destination attachment id. Every state of these types has
			// exactly one row. On the turntable, every row joins two points that differ by 6:
			// state 1 joins 1 and 7, state 4 joins 10 and 4, state 7 joins 7 and 1, and state 12
			// joins 2 and 8. With states stepping by 30 degrees, six points apart is 180 degrees,
			// so each state links opposite sides of the twelve-point ring.
			StandardLogicalDeviceTypeStateConnectValues = new LogicalDeviceTypeStateConnectM [] {
				new LogicalDeviceTypeStateConnectM () {
					// Source and destination are attachment ids local to LogicalDeviceTypeId, not
					// global ids: the 2 here is type 1's Main, while 2 under type 6 is NE. Type
					// 6's four states join NW to SE (1 and 4), NW to NE (1 and 2), SW to NE (3 and
					// 2) and SW to SE (3 and 4), matching its state names. Type 7 joins NW to SE
					// (1 and 4) in state 1 and NE to SW (2 and 3) in state 2.
					LogicalDeviceTypeId = 1,
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeSourceConnectId = 1,
					LogicalDeviceTypeDestConnectId = 2
				},
				new LogicalDeviceTypeStateConnectM () {
					LogicalDeviceTypeId = 1,
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeSourceConnectId = 1,
					LogicalDeviceTypeDestConnectId = 3
				},
				new LogicalDeviceTypeStateConnectM () {
					LogicalDeviceTypeId = 2,
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeSourceConnectId = 1,
					LogicalDeviceTypeDestConnectId = 2
				},
				new LogicalDeviceTypeStateConnectM () {
					LogicalDeviceTypeId = 2,
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeSourceConnectId = 1,
					LogicalDeviceTypeDestConnectId = 3
				},
				new LogicalDeviceTypeStateConnectM () {
					LogicalDeviceTypeId = 6,
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeSourceConnectId = 1,
					LogicalDeviceTypeDestConnectId = 4
				},
				new LogicalDeviceTypeStateConnectM () {
					LogicalDeviceTypeId = 6,
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeSourceConnectId = 1,
					LogicalDeviceTypeDestConnectId = 2
				},
				new LogicalDeviceTypeStateConnectM () {
					LogicalDeviceTypeId = 6,
					LogicalDeviceTypeStateId = 3,
					LogicalDeviceTypeSourceConnectId = 3,
					LogicalDeviceTypeDestConnectId = 2
				},
				new LogicalDeviceTypeStateConnectM () {
					LogicalDeviceTypeId = 6,
					LogicalDeviceTypeStateId = 4,
					LogicalDeviceTypeSourceConnectId = 3,
					LogicalDeviceTypeDestConnectId = 4
				},
				new LogicalDeviceTypeStateConnectM () {
					LogicalDeviceTypeId = 7,
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeSourceConnectId = 1,
					LogicalDeviceTypeDestConnectId = 4
				},
				new LogicalDeviceTypeStateConnectM () {
					LogicalDeviceTypeId = 7,
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeSourceConnectId = 2,
					LogicalDeviceTypeDestConnectId = 3
				},
				new LogicalDeviceTypeStateConnectM () {
					LogicalDeviceTypeId = 10,
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeSourceConnectId = 1,
					LogicalDeviceTypeDestConnectId = 2
				},
				new LogicalDeviceTypeStateConnectM () {
					LogicalDeviceTypeId = 10,
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeSourceConnectId = 1,
					LogicalDeviceTypeDestConnectId = 3
				},
				new LogicalDeviceTypeStateConnectM () {
					LogicalDeviceTypeId = 10,
					LogicalDeviceTypeStateId = 3,
					LogicalDeviceTypeSourceConnectId = 1,
					LogicalDeviceTypeDestConnectId = 4
				},
				new LogicalDeviceTypeStateConnectM () {
					LogicalDeviceTypeId = 11,
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeSourceConnectId = 1,
					LogicalDeviceTypeDestConnectId = 3
				},
				new LogicalDeviceTypeStateConnectM () {
					LogicalDeviceTypeId = 11,
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeSourceConnectId = 1,
					LogicalDeviceTypeDestConnectId = 2
				},
				new LogicalDeviceTypeStateConnectM () {
					LogicalDeviceTypeId = 12,
					LogicalDeviceTypeStateId = 1,
					LogicalDeviceTypeSourceConnectId = 1,
					LogicalDeviceTypeDestConnectId = 7
				},
				new LogicalDeviceTypeStateConnectM () {
					LogicalDeviceTypeId = 12,
					LogicalDeviceTypeStateId = 2,
					LogicalDeviceTypeSourceConnectId = 12,
					LogicalDeviceTypeDestConnectId = 6
				},
				new LogicalDeviceTypeStateConnectM () {
					LogicalDeviceTypeId = 12,
					LogicalDeviceTypeStateId = 3,
					LogicalDeviceTypeSourceConnectId = 11,
					LogicalDeviceTypeDestConnectId = 5
				},
				new LogicalDeviceTypeStateConnectM () {
					LogicalDeviceTypeId = 12,
					LogicalDeviceTypeStateId = 4,
					LogicalDeviceTypeSourceConnectId = 10,
					LogicalDeviceTypeDestConnectId = 4
				},
				new LogicalDeviceTypeStateConnectM () {
					LogicalDeviceTypeId = 12,
					LogicalDeviceTypeStateId = 5,
					LogicalDeviceTypeSourceConnectId = 9,
					LogicalDeviceTypeDestConnectId = 3
				},
				new LogicalDeviceTypeStateConnectM () {
					LogicalDeviceTypeId = 12,
					LogicalDeviceTypeStateId = 6,
					LogicalDeviceTypeSourceConnectId = 8,
					LogicalDeviceTypeDestConnectId = 2
				},
				new LogicalDeviceTypeStateConnectM () {
					LogicalDeviceTypeId = 12,
					LogicalDeviceTypeStateId = 7,
					LogicalDeviceTypeSourceConnectId = 7,
					LogicalDeviceTypeDestConnectId = 1
				},
				new LogicalDeviceTypeStateConnectM () {
					LogicalDeviceTypeId = 12,
					LogicalDeviceTypeStateId = 8,
					LogicalDeviceTypeSourceConnectId = 6,
					LogicalDeviceTypeDestConnectId = 12
				},
				new LogicalDeviceTypeStateConnectM () {
					LogicalDeviceTypeId = 12,
					LogicalDeviceTypeStateId = 9,
					LogicalDeviceTypeSourceConnectId = 5,
					LogicalDeviceTypeDestConnectId = 11
				},
				new LogicalDeviceTypeStateConnectM () {
					LogicalDeviceTypeId = 12,
					LogicalDeviceTypeStateId = 10,
					LogicalDeviceTypeSourceConnectId = 4,
					LogicalDeviceTypeDestConnectId = 10
				},
				new LogicalDeviceTypeStateConnectM () {
					LogicalDeviceTypeId = 12,
					LogicalDeviceTypeStateId = 11,
					LogicalDeviceTypeSourceConnectId = 3,
					LogicalDeviceTypeDestConnectId = 9
				},
				new LogicalDeviceTypeStateConnectM () {
					LogicalDeviceTypeId = 12,
					LogicalDeviceTypeStateId = 12,
					LogicalDeviceTypeSourceConnectId = 2,
					LogicalDeviceTypeDestConnectId = 8
				}
			};
		}
	}
}
