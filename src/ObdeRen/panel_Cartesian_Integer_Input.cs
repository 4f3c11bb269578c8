/*
 * Panel that shows and edits an integer point as Title ( X , Y ), using borderless numeric text
 * boxes that grow or shrink to fit their text. X and Y are clamped to their bounds and pushed into
 * the text boxes, then the layout is redone and the event_ValueChanged handler is called. Typing
 * in either box routes back through the same setters. The panel resizes itself so its right and
 * bottom edges meet the closing bracket.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ObdeRen
{
    public class panel_Cartesian_Integer_Input : Panel
    {
        Label lblTitle = new Label();
        public string Title
        {
            get { return lblTitle.Text; }
            set 
            { 
                lblTitle.Text = value;
                // With AutoSize on, the title width can change with its text, so everything after
                // it is shifted.
                placeObjects();
            }
        }
        public Size Title_Size
        {
            get { return lblTitle.Size; }
            set 
            { 
                lblTitle.Size = value;
                placeObjects();
            }
        }
        public bool Title_AutoSize
        {
            get { return lblTitle.AutoSize; }
            set 
            { 
                lblTitle.AutoSize = value;
                placeObjects();
            }
        }
        Label lblOpenBracket = new Label();
        Label lblComma = new Label();
        Label lblCloseBracket = new Label();
        textBox_NumericInput_Integer txtX = new textBox_NumericInput_Integer();
        /// <summary>
        /// Changing a bound does not re-clamp the current X; it applies only to later assignments.
        /// The same holds for the Y bounds.
        /// </summary>
        public int Min_X
        {
            get { return intMinX; }
            set { intMinX = value; }
        }
        public int Max_X
        {
            get { return intMaxX; }
            set { intMaxX = value; }
        }
        public int X
        {
            get { return intX; }
            set 
            {
                intX = value;
                // The bounds default to int.MinValue and int.MaxValue, so nothing is clamped until
                // they are set. With Min_X 0 and Max_X 10, assigning 15 stores 10 and shows 10 in
                // the box.
                if (intX < intMinX) intX = intMinX;
                if (intX > intMaxX) intX = intMaxX;
                txtX.Value = intX;
                // The box is resized to fit the new digits before the layout runs, so the comma
                // and bracket follow its new width.
                txt_FitSize(ref txtX);
                placeObjects();
                valueChanged();
            }
        }
        textBox_NumericInput_Integer txtY = new textBox_NumericInput_Integer();
        private int intMinX = int.MinValue;
        private int intMaxX = int.MaxValue;
        private int intX = 0;
        public int Min_Y
        {
            get { return intMinY; }
            set { intMinY = value; }
        }
        public int Max_Y
        {
            get { return intMaxY; }
            set { intMaxY = value; }
        }
        public int Y
        {
            get { return intY; }
            set 
            {
                intY = value;
                if (intY < intMinY) intY = intMinY;
                if (intY > intMaxY) intY = intMaxY;
                txtY.Value = intY;
                txt_FitSize(ref txtY);
                placeObjects();
                valueChanged();
            }
        }
        private int intMinY = int.MinValue;
        private int intMaxY = int.MaxValue;
        private int intY = 0;
        private EventHandler _event_ValueChanged = null;
        public panel_Cartesian_Integer_Input()
        {
            this.Controls.Add(lblTitle);
            this.Controls.Add(lblOpenBracket);
            lblOpenBracket.Text = "(";
            // Colours are copied from the panel once, here; later changes to the panel's colours
            // are not passed on.
            lblOpenBracket.BackColor = this.BackColor;
            lblOpenBracket.ForeColor = this.ForeColor;
            lblOpenBracket.AutoSize = true;
            this.Controls.Add(lblComma);
            lblComma.Text = ",";
            lblComma.BackColor = this.BackColor;
            lblComma.ForeColor = this.ForeColor;
            lblComma.AutoSize = true;
            this.Controls.Add(lblCloseBracket);
            lblCloseBracket.Text = ")";
            lblCloseBracket.BackColor = this.BackColor;
            lblCloseBracket.ForeColor = this.ForeColor;
            lblCloseBracket.AutoSize = true;
            this.Controls.Add(txtX);
            txtX.Name = "txtX";
            // Set before TextChanged is hooked, so the initial 0 does not go through the X setter
            // or raise the event.
            txtX.Text = X.ToString();
            txtX.BorderStyle = BorderStyle.None;
            txtX.BackColor = this.BackColor;
            txtX.ForeColor = this.ForeColor;
            txtX.TextChanged += txt_TextChanged;
            txt_FitSize(ref txtX);
            this.Controls.Add(txtY);
            txtY.Name = "txtY";
            txtY.Text = Y.ToString();
            txtY.BackColor = this.BackColor;
            txtY.ForeColor = this.ForeColor;
            txtY.BorderStyle = BorderStyle.None;
            txtY.TextChanged += txt_TextChanged;
            txt_FitSize(ref txtY);
            placeObjects();
        }
        private void txt_FitSize(ref textBox_NumericInput_Integer txt)
        {
            // Measured with the box's own font, so the box is just large enough for its current
            // text; three digits need a wider box than one.
            Size size = TextRenderer.MeasureText(txt.Text, txt.Font);
            txt.Size = size;
        }
        private void txt_TextChanged(object sender, EventArgs e)
        {
            TextBox txt = (TextBox)sender;
            // The boxes are told apart by Name: only "txtY" contains an uppercase Y, so the other
            // hooked box updates X.
            if (txt.Name.Contains('Y'))Y = ((textBox_NumericInput_Integer)txt).Value;
                else X = ((textBox_NumericInput_Integer)txt).Value;
        }
        private void placeObjects()
        {
            // All parts sit on the title's top edge, each starting at the right edge of the one
            // before. Only the gap after the title adds 3 pixels.
            lblTitle.Location = new Point(0, 0);
            lblOpenBracket.Location = new Point(lblTitle.Right + 3, lblTitle.Top);
            txtX.Location = new Point(lblOpenBracket.Right, lblTitle.Top);
            lblComma.Location = new Point(txtX.Right, lblTitle.Top);
            txtY.Location = new Point(lblComma.Right, lblTitle.Top);
            lblCloseBracket.Location = new Point(txtY.Right, lblTitle.Top);
            // Example: a 40-pixel title, 5-pixel brackets and comma, and 10-pixel boxes put the
            // closing bracket's right edge at 40+3+5+10+5+10+5 = 78. That becomes the panel width.
            this.Size = new Size(lblCloseBracket.Right, lblCloseBracket.Bottom);
        }
        private void valueChanged()
        {
            // Nothing fires until a handler is assigned through event_ValueChanged. It is called
            // after clamping, so it sees the stored value.
            if (_event_ValueChanged != null)
            {
                _event_ValueChanged.Invoke(this, new EventArgs());
            }
        }
        public EventHandler event_ValueChanged
        {
            get { return _event_ValueChanged; }
            set { _event_ValueChanged = value; }
        }
    }
}
