using System.Windows.Forms;

namespace Wordinator
{
    /// <summary>
    /// NumericUpDown that steps by exactly one Increment per mouse-wheel notch.
    /// MouseWheel handlers run first; when they change Value themselves (wrap-around), no step is added.
    /// </summary>
    public class MyNumericUpDown : NumericUpDown
    {
        /// <summary>
        /// raised on every wheel notch over the control, before the step
        /// </summary>
        public new event MouseEventHandler MouseWheel;

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Mono hands over a plain MouseEventArgs, Windows a HandledMouseEventArgs
            HandledMouseEventArgs eHandled = e as HandledMouseEventArgs;
            if (eHandled != null) eHandled.Handled = true;

            decimal decValue_Before = Value;
            if (MouseWheel != null) MouseWheel(this, e);
            if (Value != decValue_Before || e.Delta == 0) return;

            decimal decValue = Value + (e.Delta > 0 ? Increment : -Increment);
            if (decValue > Maximum) decValue = Maximum;
            if (decValue < Minimum) decValue = Minimum;
            Value = decValue;
        }
    }
}
