/*
 * Small always-on-top window that edits one integer in a docked numeric text box. It reports
 * through two public handler fields: _event_ValueChanged on each Value assignment, and
 * _eventCompleted when Return is pressed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObdeRen
{
    public class form_GetInteger : Form
    {
        private textBox_NumericInput_Integer txt = new textBox_NumericInput_Integer();
        public EventHandler _eventCompleted = null;
        public form_GetInteger(string strText, int _Value)
        {
            this.Text = strText;
            // Assigned before any handler can be attached, so no change event fires during
            // construction.
            Value = _Value;
            this.Controls.Add(txt);
            txt.Text = Value.ToString();
            txt.MouseWheel += Txt_MouseWheel;
            txt.KeyDown += Txt_KeyDown;
            txt.Dock = DockStyle.Fill;
            this.Size = new Size(200, 50);
            this.TopMost = true;
        }

        private void Txt_KeyDown(object sender, KeyEventArgs e)
        {
            // Copies the box value back through the setter, so every key press raises
            // _event_ValueChanged, not just Return.
            Value = txt.Value;
            if ((_eventCompleted != null) && e.KeyCode == Keys.Return)_eventCompleted.Invoke(this, new EventArgs());
        }

        private void Txt_MouseWheel(object sender, MouseEventArgs e)
        {
            // Steps by exactly one in the direction of the wheel turn, whatever the size of Delta.
            Value = txt.Value + (e.Delta > 0 ? 1 : -1);
        }

        public int Value
        {
            get
            {
                return txt.Value;
            }
            set
            {
                txt.Value = value;
                if (_event_ValueChanged != null) _event_ValueChanged.Invoke(this, new EventArgs());
            }
        }
        public EventHandler _event_ValueChanged = null;
    }
}
