#pragma warning disable 1591

namespace SwitchCapability.Droid {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
    public partial class Resource {
        static Resource() {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
        
        public Resource() {
        }

        public partial class Drawable {
            public static int BringForward;

            public static int Controllers;

            public static int Ctrl;

            public static int Devices;

            public static int Esc;

            public static int Help;

            public static int KeyBoard;

            public static int Lock;

            public static int Map;

            public static int MatchLeft;

            public static int MatchRight;

            public static int NudgeDown;

            public static int NudgeLeft;

            public static int NudgeRight;

            public static int NudgeUp;

            public static int PlainBlue;

            public static int PlainBlueNarrow;

            public static int PlainRed;

            public static int Redo;

            public static int Remove;

            public static int RotateCCW;

            public static int RotateCW;

            public static int Save;

            public static int Search;

            public static int SendBackward;

            public static int Settings;

            public static int Shift;

            public static int Undo;

            public static int Unlock;
            
            static Drawable() {
                BringForward = 2130837504;
                Controllers = 2130837505;
                Ctrl = 2130837506;
                Devices = 2130837507;
                Esc = 2130837508;
                Help = 2130837509;
                KeyBoard = 2130837510;
                Lock = 2130837511;
                Map = 2130837512;
                MatchLeft = 2130837513;
                MatchRight = 2130837514;
                NudgeDown = 2130837515;
                NudgeLeft = 2130837516;
                NudgeRight = 2130837517;
                NudgeUp = 2130837518;
                PlainBlue = 2130837519;
                PlainBlueNarrow = 2130837520;
                PlainRed = 2130837521;
                Redo = 2130837522;
                Remove = 2130837523;
                RotateCCW = 2130837524;
                RotateCW = 2130837525;
                Save = 2130837526;
                Search = 2130837527;
                SendBackward = 2130837528;
                Settings = 2130837529;
                Shift = 2130837530;
                Undo = 2130837531;
                Unlock = 2130837532;
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Drawable() {
            }
        }
        
        public partial class String {
            public static int ApplicationName;

            public static int Hello;
            
            static String() {
                ApplicationName = 2130903041;
                Hello = 2130903040;
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private String() {
            }
        }

        public partial class Attribute {
            static Attribute() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Attribute() {
            }
        }
    }
}
#pragma warning restore 1591
