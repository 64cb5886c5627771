using System;
using Xamarin.Forms;

namespace ControlLib.Controls
{
    /// <summary>
    /// An image button that also reports a long press. The page reads CommandParameter (the
    /// button's tip key) in its LongPressed handler.
    /// </summary>
    public class ImageControl : ImageButton
    {
        public event EventHandler LongPressed;

        public void SendLongPressed()
        {
            LongPressed?.Invoke(this, EventArgs.Empty);
        }
    }
}
