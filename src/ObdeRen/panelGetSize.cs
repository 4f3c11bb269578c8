/*
 * Panel that asks for a width and a height through two integer text boxes, with Ok and Cancel
 * label-buttons below them. Ok calls the Event_Click handler and only then hides the panel, so the
 * handler can read the entered values through size. Cancel just hides the panel. Layout is
 * computed at construction and again on each resize.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObdeRen
{
    public class panelGetSize : Panel
    {
        textBox_NumericInput_Integer txt_Width = new textBox_NumericInput_Integer();
        textBox_NumericInput_Integer txt_Height = new textBox_NumericInput_Integer();
        classLabelButton lbtnOk = new classLabelButton();
        classLabelButton lbtnCancel = new classLabelButton();
        Label lblWidth = new Label();
        Label lblHeight = new Label();
        public panelGetSize()
        {
            this.Controls.Add(lbtnOk);
            lbtnOk.Text = "Ok";
            lbtnOk.AutoSize = true;
            this.Controls.Add(lbtnCancel);
            lbtnCancel.Text = "Cancel";
            lbtnCancel.AutoSize = true;
            this.Controls.Add(txt_Height);
            this.Controls.Add(txt_Width);
            // Both dimensions start with a lower bound of 1, which Width_Min and Height_Min can
            // change.
            txt_Height.Min = txt_Width.Min = 1;
            this.Controls.Add(lblWidth);
            lblWidth.AutoSize = true;
            lblWidth.Text = "Width";
            this.Controls.Add(lblHeight);
            lblHeight.AutoSize = true;
            lblHeight.Text = "Height";
            // Runs once with the panel's starting size, before SizeChanged is subscribed.
            placeObjects();
            lbtnOk.Click += LbtnOk_Click;
            lbtnCancel.Click += LbtnCancel_Click;
            this.SizeChanged += PanelGetSize_SizeChanged;
        }
        public EventHandler Event_Click
        {
            get {  return _Event_click; }
            set { _Event_click = value; } 
        }
        private EventHandler _Event_click = null;
        private void LbtnCancel_Click(object sender, EventArgs e)
        {
            this.Hide();
        }

        private void LbtnOk_Click(object sender, EventArgs e)
        {
            // The button, not the panel, is passed as sender.
            if (Event_Click != null)Event_Click.Invoke(sender, e);
            this.Hide();
        }

        private void PanelGetSize_SizeChanged(object sender, EventArgs e)
        {
            placeObjects();
        }
        private void placeObjects()
        {
            int intHorSpace = 3;
            lblWidth.Location = new Point(intHorSpace, intHorSpace);
            // Each box starts at its label's right edge, so the two boxes need not line up when
            // the labels differ in width.
            txt_Width.Location = new Point(lblWidth.Right, lblWidth.Top);
            // The width box reaches the panel's right edge, while the height box below stops
            // intHorSpace short of it.
            txt_Width.Width = this.Width - txt_Width.Left;
            lblHeight.Location = new Point(intHorSpace, txt_Width.Bottom + intHorSpace);
            txt_Height.Location = new Point(lblHeight.Right, lblHeight.Top);
            txt_Height.Width = this.Width - txt_Height.Left - intHorSpace;
            lbtnOk.Location = new Point(intHorSpace, txt_Height.Bottom + intHorSpace);
            lbtnCancel.Location = new Point(lbtnOk.Right + intHorSpace, lbtnOk.Top);
        }
        public int Width_Min
        {
            get { return txt_Width.Min; }
            set { txt_Width.Min = value; }
        }
        public int Width_Max
        {
            get { return txt_Width.Max; }
            set { txt_Width.Max = value; }
        }
        public int Height_Min
        {
            get { return txt_Height.Min; }
            set { txt_Height.Min = value; }
        }
        public int Height_Max
        {
            get { return txt_Height.Max; }
            set { txt_Height.Max = value; }
        }
        public Size size
        {
            get { return new Size(txt_Width.Value, txt_Height.Value); }
            set
            {
                txt_Width.Text = value.Width.ToString();
                txt_Height.Text = value.Height.ToString();
            }
        }
    }
}
