/*
 * Declares Editor, whose only member is a parameterless constructor that holds no state.
 */
using Android.Content.Res;

namespace ControlLib.Droid.Controls.Helpers
{
    public class Editor 
    {


        public Editor()
        {

        }


    }
}
