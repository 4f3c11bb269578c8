using System;
using System.Drawing;
using System.Windows.Forms;

namespace Wordinator
{
    /// <summary>
    /// Small borderless window shown while a dictionary search runs: its Text (the search's progress) followed by
    /// moving dots while it is started. Its ContextMenu is set by the search (Abort Search).
    /// </summary>
    public class form_Busy : Form
    {
        classEventController.classEventTicket cEventTicket_Animation = null;
        int intStep = 0;
        const int intNumSteps = 4;

        public form_Busy()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            TopMost = true;
            BackColor = Color.DarkBlue;
            Size = new Size(260, 30);
            DoubleBuffered = true;
            TextChanged += (s, e) => Invalidate();
            ForeColorChanged += (s, e) => Invalidate();
        }

        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        /// <summary>
        /// starts the dots moving
        /// </summary>
        public void Start()
        {
            intStep = 0;
            if (cEventTicket_Animation == null)
                cEventTicket_Animation = formWordinator.cEventController.Ticket("form_Busy_Animation", 200, new EventHandler(tmrAnimation_Tick));
            cEventTicket_Animation.AutoRepeat = true;
            cEventTicket_Animation.Reschedule();
        }

        /// <summary>
        /// stops the dots
        /// </summary>
        public void Stop()
        {
            if (cEventTicket_Animation != null) cEventTicket_Animation.AutoRepeat = false;
        }

        void tmrAnimation_Tick(object sender, EventArgs e)
        {
            intStep = (intStep + 1) % intNumSteps;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            string strText = Text + new string('.', intStep);
            using (Brush br = new SolidBrush(ForeColor))
                e.Graphics.DrawString(strText, Font, br, new PointF(4, (Height - Font.Height) / 2f));
        }
    }
}
