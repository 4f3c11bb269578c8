/*
 * Draws a progress bar into a PictureBox's Image by compositing two cached bitmaps of the heading
 * text. The background bitmap has ForeColor text on BackColor, and the foreground bitmap swaps the
 * two colours. Setting Value, directly or through Increment, calls Draw, which copies the left
 * fraction of the foreground over the background into a reused working bitmap. Changing Minimum,
 * Maximum or Heading does not redraw until Value is next set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObdeRen
{
    public class progressbar : PictureBox
    {
        private int _intMinimum = 0;
        public int Minimum
        {
            get { return _intMinimum; }
            set
            {
                _intMinimum = value;
            }
        }

        private int _intMaximum = 100;
        public int Maximum
        {
            get { return _intMaximum; }
            set
            {
                _intMaximum = value;
            }
        }

        private int _intValue = 0;
        public int Value
        {
            get { return _intValue; }
            set
            {
                // Every assignment redraws, even when the value is the same. Value is not clamped
                // to Minimum..Maximum, so the fill fraction computed in Draw can fall outside
                // 0..1.
                _intValue = value;
                Draw();
            }
        }
        public progressbar()
        {
            this.Height = 17;
            this.SizeChanged += Progressbar_SizeChanged;
            this.TextChanged += Progressbar_TextChanged;
        }
        private void Progressbar_TextChanged(Object sender, EventArgs e)
        {
            _bmpBackground = null;
            _bmpForeground = null;
        }
        private void Progressbar_SizeChanged(Object sender, EventArgs e)
        {
            // Only the background is dropped here, but Draw drops both caches before it uses them
            // anyway.
            _bmpBackground = null;
        }
        private string strHeading = "";
        public string Heading
        {
            get { return strHeading; }
            set
            {
                strHeading = value;
            }
        }

        public void Increment()
        {
            // Goes through the Value setter, so each step redraws.
            Value++;
        }
        private Bitmap _bmpBackground = null;
        public Bitmap bmpBackground
        {
            get
            {
                if (_bmpBackground == null)
                {
                    // Text is centred vertically using integer division: a Height of 17 and a
                    // measured text height of 13 give y = 2.
                    Size size = TextRenderer.MeasureText(Heading, this.Font);
                    _bmpBackground = new Bitmap(this.Width, this.Height);
                    using (Graphics g = Graphics.FromImage(_bmpBackground))
                    {
                        g.FillRectangle(new SolidBrush(this.BackColor), new Rectangle(0, 0, this.Width, this.Height));
                        g.DrawString(Heading, this.Font, new SolidBrush(this.ForeColor), new Point(0, (int)(this.Height - size.Height) / 2));
                    }
                }
                return _bmpBackground;
            }
        }
        private Bitmap _bmpForeground = null;
        public Bitmap bmpForeground
        {
            get
            {
                if (_bmpForeground == null)
                {
                    Size size = TextRenderer.MeasureText(Heading, this.Font);
                    _bmpForeground = new Bitmap(this.Width, this.Height);
                    using (Graphics g = Graphics.FromImage(_bmpForeground))
                    {
                        // Same layout as bmpBackground with the colours swapped, so the filled
                        // part shows inverted text.
                        g.FillRectangle(new SolidBrush(this.ForeColor), new Rectangle(0, 0, this.Width, this.Height));
                        g.DrawString(Heading, this.Font, new SolidBrush(this.BackColor), new Point(0, (int)(this.Height - size.Height) / 2));
                    }
                }
                return _bmpForeground;
            }
        }
        private Bitmap bmpWorking = null;
        private void Draw()
        {
            // Both caches are cleared on every redraw, so the lazy getters rebuild them at the
            // current size, colours and Heading.
            _bmpBackground = null;
            _bmpForeground = null;
            // Gives the fraction of the range completed. With Minimum 0, Maximum 100 and Value 25
            // this is 0.25, and on a Width of 200 the fill is 50 pixels wide. An empty range,
            // where Maximum equals Minimum, gives 0.
            float fltPercentageCompleted = ((Maximum - Minimum) != 0 ? (float)(Value - Minimum) / (float)(Maximum - Minimum) : 0);
            Size szFill = new Size((int)(fltPercentageCompleted * this.Width), this.Height);
            bool _bolDraw = true;
            // The working bitmap is kept between calls and is replaced only when the control size
            // no longer matches the freshly built background.
            if (bmpWorking != null)
            {
                if ((bmpWorking.Width != bmpBackground.Width) || (bmpWorking.Height != bmpBackground.Height))
                {
                    bmpWorking.Dispose();
                    bmpWorking = null;
                }
            }
            if (bmpWorking == null)
            {
                bmpWorking = new Bitmap(bmpBackground);
                // A new working bitmap is already a copy of the background, so repainting the
                // background over it is skipped.
                _bolDraw = false;
            }
            using (Graphics g = Graphics.FromImage(bmpWorking))
            {
                // A reused bitmap still holds the previous fill, which the background repaint
                // erases before the new, possibly shorter fill is drawn.
                if (_bolDraw == true) g.DrawImage(bmpBackground, new Point(0, 0));
                Rectangle rectDest_Fill = new Rectangle(0, 0, szFill.Width, szFill.Height);
                // Source and destination are the same rectangle, so the foreground is copied pixel
                // for pixel without scaling.
                Rectangle rectSrc_Fill = rectDest_Fill;
                g.DrawImage(bmpForeground, rectDest_Fill, rectSrc_Fill, GraphicsUnit.Pixel);
            }
            Image = bmpWorking;
            BringToFront();
            // Refresh repaints at once instead of waiting for the message loop.
            this.Refresh();
        }            
    }
}
