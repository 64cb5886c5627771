/*
 * Enumerates start, end and four side sizing pads, with None meaning no pad.
 */
namespace ControlLib.Droid.Controls
{


    public enum Handle
	{
		None,
		StartPad,
		EndPad,
		LeftSizePad,
		TopSizePad,
		RightSizePad,
		BottomSizePad,
	}


}
