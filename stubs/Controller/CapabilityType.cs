// Stand-in for the WiFi controller device: the capability types it can carry on a channel, with
// the command paths, tunings and state attributes the app uses for each (ids as the app seeds them).
namespace Controller
{
    using System.Collections.Generic;
    using System.Linq;
    using Newtonsoft.Json.Linq;

    internal class CapabilityType
    {
        public int Id;
        // POST /config?command=<Command> carries device commands.
        public string Command;
        // GET /<SettingsCommand>?channel=N reads tunings and state; POST /config?command=<SettingsCommand> sets tunings.
        public string SettingsCommand;
        // Tuning name -> factory value.
        public Dictionary<string, JToken> Tunings = new Dictionary<string, JToken>();
        // State attribute name -> value at power-up.
        public Dictionary<string, JToken> States = new Dictionary<string, JToken>();

        private static readonly Dictionary<string, JToken> PowerDistrictTunings = new Dictionary<string, JToken>
        {
            { "dirRvsd", 0 }, { "autRvsEn", 0 }, { "arThrsh", 1000 }, { "extInEn", 0 },
            { "ovrCurTh", 1500 }, { "totOrCrTh", 2500 }, { "crScale", 1000 }, { "crOff", 0 }
        };

        public static readonly Dictionary<int, CapabilityType> All = new CapabilityType[]
        {
            new CapabilityType { Id = 10, Command = "switch", SettingsCommand = "settings",
                Tunings = { { "dirRvsd", 0 } }, States = { { "thrown", 1 } } },
            new CapabilityType { Id = 11, Command = "switch", SettingsCommand = "swSetngs",
                Tunings = { { "dirRvsd", 0 } }, States = { { "thrown", 1 } } },
            new CapabilityType { Id = 20, Command = "discrete", SettingsCommand = "settings",
                Tunings = { { "dirRvsd", 0 } }, States = { { "on", 1 } } },
            new CapabilityType { Id = 21, Command = "loco", SettingsCommand = "locoSet",
                Tunings = { { "lcScale", 1 }, { "name", "" }, { "diffTerm", 0 }, { "loPropTerm", 100 },
                    { "loThrsh", 1000 }, { "mdPropTerm", 100 }, { "mdThrsh", 5000 }, { "propTerm", 50 },
                    { "intTerm", 10 }, { "mass", 10 }, { "mnSpd", 1 }, { "dirRvsd", 0 },
                    { "idleStop", 1000 }, { "spHigh", 3000 } },
                States = { { "dutyCycle", 0 } } },
            new CapabilityType { Id = 22, Command = "dimmerBank", SettingsCommand = "dimSet",
                Tunings = { { "dirRvsd", 0 } }, States = { { "dutyCycle", 0 } } },
            new CapabilityType { Id = 30, Command = "powerBlock", SettingsCommand = "settings",
                Tunings = new Dictionary<string, JToken>(PowerDistrictTunings),
                States = { { "up", 0 }, { "presence", 1 }, { "current", 0 } } },
            new CapabilityType { Id = 31, Command = "powerBlock", SettingsCommand = "settings",
                Tunings = new Dictionary<string, JToken>(PowerDistrictTunings)
                {
                    { "strtMode", 0 }, { "prPollmS", 1000 }, { "drLock", 0 }, { "wAutRvsEn", 0 }
                },
                States = { { "mode", 0 }, { "presence", 1 }, { "current", 0 } } },
            new CapabilityType { Id = 40, Command = "turntable", SettingsCommand = "ttbleSet",
                States = { { "angleDegrees", 0 } } }
        }.ToDictionary(t => t.Id);
    }
}
