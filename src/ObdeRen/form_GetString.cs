/*
 * Always-on-top window that collects free text in a multiline text box filling the form. An Ok
 * label-button sits inside the text box at its bottom-right corner. Ok hides the window and calls
 * the handler passed to the constructor, after which the caller reads Text_Input. The button is
 * positioned on the first activation and on every resize.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObdeRen
{
    public class form_GetString : Form
    {
        private TextBox txt = new TextBox();
        private classLabelButton lbtnOk = new classLabelButton();
        private bool bolActivated = false;
        private EventHandler _Event_Completed = null;
        /// <summary>
        /// Shared by all instances; the handler-only constructor uses whatever font is held here at
        /// that moment.
        /// </summary>
        private static Font _font = new System.Drawing.Font("sans-serif", 10);
        public static Font font
        {
            get { return _font; }
            set { _font = value; }
        }
        public form_GetString(string strHeading, Font fnt, EventHandler EventCompleted)
        {
            Init(strHeading, fnt, EventCompleted);
        }
        public form_GetString(EventHandler EventCompleted)
        {
            Init("get String", font, EventCompleted);
        }
        private void Init(string strHeading, Font fnt, EventHandler EventCompleted)
        {
            this.TopMost = true;
            Text = strHeading;
            this.Controls.Add(txt);
            txt.Font = fnt;
            txt.Dock = DockStyle.Fill;
            txt.Multiline = true;
            _Event_Completed = EventCompleted;
            // The button is a child of the text box, so its location is measured in text box
            // coordinates.
            this.txt.Controls.Add(this.lbtnOk);
            this.lbtnOk.Text = "Ok";
            this.lbtnOk.AutoSize = true;
            this.lbtnOk.BringToFront();
            this.lbtnOk.Click += LbtnOk_Click;
            this.SizeChanged += Form_GetString_SizeChanged;
            Activated += Form_GetString_Activated;
        }
        private void Form_GetString_Activated(object sender, EventArgs e)
        {
            // Only the first activation places the button; after that, placement comes from
            // SizeChanged.
            if (bolActivated == true) return;
            bolActivated = true;
            placeObjects();
        }
        private void Form_GetString_SizeChanged(object sender, EventArgs e)
        {
            placeObjects();
        }
        private void placeObjects()
        {
            int intHorSpace = 3;
            // Places the button bottom-right with a 3-pixel margin: a 200x100 text box and a 30x20
            // button give (167, 77).
            lbtnOk.Location = new Point(txt.Width - lbtnOk.Width - intHorSpace, txt.Height - lbtnOk.Height - intHorSpace);
        }
        private void LbtnOk_Click(object sender, EventArgs e)
        {
            // The form is hidden, not closed, so Text_Input can still be read inside the handler.
            this.Hide();
            _Event_Completed.Invoke(this, new EventArgs());
        }
        public string Text_Input
        {
            get { return txt.Text; }
        }
    }
}
