#pragma warning disable 1591

namespace DiscretesCapability.Droid
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public class Resource
	{
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}

		public Resource()
		{
		}
		
		public class Attribute
		{
			static Attribute()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute()
			{
			}
		}
		
		public class Drawable
		{
			
			// aapt resource value: 0x7f020000
			public static int BringForward = 2130837504;
			
			// aapt resource value: 0x7f020001
			public static int Controllers = 2130837505;
			
			// aapt resource value: 0x7f020002
			public static int Ctrl = 2130837506;
			
			// aapt resource value: 0x7f020003
			public static int Devices = 2130837507;
			
			// aapt resource value: 0x7f020004
			public static int Esc = 2130837508;
			
			// aapt resource value: 0x7f020005
			public static int Help = 2130837509;
			
			// aapt resource value: 0x7f020006
			public static int KeyBoard = 2130837510;
			
			// aapt resource value: 0x7f020007
			public static int Lock = 2130837511;
			
			// aapt resource value: 0x7f020008
			public static int Map = 2130837512;
			
			// aapt resource value: 0x7f020009
			public static int MatchLeft = 2130837513;
			
			// aapt resource value: 0x7f02000a
			public static int MatchRight = 2130837514;
			
			// aapt resource value: 0x7f02000b
			public static int NudgeDown = 2130837515;
			
			// aapt resource value: 0x7f02000c
			public static int NudgeLeft = 2130837516;
			
			// aapt resource value: 0x7f02000d
			public static int NudgeRight = 2130837517;
			
			// aapt resource value: 0x7f02000e
			public static int NudgeUp = 2130837518;
			
			// aapt resource value: 0x7f02000f
			public static int PlainBlue = 2130837519;
			
			// aapt resource value: 0x7f020010
			public static int PlainBlueNarrow = 2130837520;
			
			// aapt resource value: 0x7f020011
			public static int PlainRed = 2130837521;
			
			// aapt resource value: 0x7f020012
			public static int Redo = 2130837522;
			
			// aapt resource value: 0x7f020013
			public static int Remove = 2130837523;
			
			// aapt resource value: 0x7f020014
			public static int RotateCCW = 2130837524;
			
			// aapt resource value: 0x7f020015
			public static int RotateCW = 2130837525;
			
			// aapt resource value: 0x7f020016
			public static int Save = 2130837526;
			
			// aapt resource value: 0x7f020017
			public static int Search = 2130837527;
			
			// aapt resource value: 0x7f020018
			public static int SendBackward = 2130837528;
			
			// aapt resource value: 0x7f020019
			public static int Settings = 2130837529;
			
			// aapt resource value: 0x7f02001a
			public static int Shift = 2130837530;
			
			// aapt resource value: 0x7f02001b
			public static int Undo = 2130837531;
			
			// aapt resource value: 0x7f02001c
			public static int Unlock = 2130837532;
			
			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable()
			{
			}
		}
		
		public class String
		{
			
			// aapt resource value: 0x7f050001
			public static int ApplicationName = 2130903041;
			
			// aapt resource value: 0x7f050000
			public static int Hello = 2130903040;
			
			static String()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String()
			{
			}
		}
	}
}
#pragma warning restore 1591
