/*
 * Makes a single shared trash-bin picture box look transparent over the main form. Draw hides the
 * box, snapshots the whole form into a cached bitmap, copies the patch that lies behind the box
 * into a working bitmap, and then paints the dull or highlighted bin image on top. The box shows
 * that composed image. Setting Highlight redraws only when the value changes, and recToScreen
 * reports the box's bounds in screen coordinates.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Wordinator
{
    public class picturebox_TrashBin : PictureBox
    {
        /// <summary>
        /// The box starts hidden and is sized to the dull bin image, so it matches the working
        /// bitmap that Draw fills.
        /// </summary>
        public picturebox_TrashBin()
        {
            Hide();
            Size = Properties.Resources.TrashBin_Dull.Size;
        }

        /// <summary>
        /// Every static member acts on this one instance, so only one bin exists per process.
        /// </summary>
        public static picturebox_TrashBin instance = new picturebox_TrashBin();
        
        public static Bitmap bmpTrash_Dull
        {
            get
            {
                if(_bmpTrash_Dull == null)
                {
                    _bmpTrash_Dull = new Bitmap(Properties.Resources.TrashBin_Dull);
                    // The colour of the top-left pixel becomes transparent wherever it appears,
                    // which lets the copied form background show through around the bin.
                    _bmpTrash_Dull.MakeTransparent(_bmpTrash_Dull.GetPixel(0, 0));
                }
                return _bmpTrash_Dull;
            }
        }
        public static Bitmap bmpTrash_Highlight
        {
            get
            {
                if (_bmpTrash_Highlight == null)
                {
                    _bmpTrash_Highlight = new Bitmap(Properties.Resources.TrashBin_Highlight);
                    _bmpTrash_Highlight.MakeTransparent(_bmpTrash_Highlight.GetPixel(0, 0));
                }
                return _bmpTrash_Highlight;
            }
        }
        private static Bitmap _bmpTrash_Dull = null;
        private static Bitmap _bmpTrash_Highlight = null;
        
        public static Bitmap bmpWorking
        {
            get
            {
                if (_bmpWorking == null)
                {
                    // This is allocated once at the dull image's size and reused on every Draw.
                    // The cached bitmap is never resized.
                    _bmpWorking = new Bitmap(bmpTrash_Dull.Width, bmpTrash_Dull.Height);
                }
                return _bmpWorking;
            }
        }
        private static Bitmap _bmpWorking = null;

        public static formWordinator frmWordinator
        {
            get
            {
                return formWordinator.instance;
            }
        }

        public static System.Drawing.Rectangle recToScreen
        {
            get
            {
                return new System.Drawing.Rectangle
                (
                    instance.PointToScreen(new Point(0,0)),
                    instance.Size
                );
            }
        }

        private static bool bolHighlight = false;
        public static bool Highlight
        {
            get
            {
                return bolHighlight;
            }
            set
            {
                // Redrawing only on a real change avoids a full form snapshot when the same value
                // is set again.
                if(bolHighlight != value)
                {
                    bolHighlight = value;
                    Draw();
                }
            }
        }
        
        private static Bitmap _bmpformWordinator = null;
        private static Bitmap bmpformWordinator
        {
            get
            {
                // A null result makes Draw skip composing. The box then shows whatever bmpWorking
                // last held.
                if(frmWordinator == null || frmWordinator.IsDisposed == true || formWordinator.bolClosing == true)
                {
                    return null;
                }
                if(_bmpformWordinator != null)
                {
                    // The snapshot must match the form's current size, so a resize replaces the
                    // cached bitmap.
                    if(_bmpformWordinator.Width != frmWordinator.Width || _bmpformWordinator.Height != frmWordinator.Height)
                    {
                        _bmpformWordinator.Dispose();
                        _bmpformWordinator = null;
                    }
                }
                if(_bmpformWordinator == null)
                {
                    _bmpformWordinator = new Bitmap(frmWordinator.Width, frmWordinator.Height);
                }
                frmWordinator.Refresh();
                frmWordinator.DrawToBitmap(_bmpformWordinator, new Rectangle(0, 0, frmWordinator.Width, frmWordinator.Height));
                return _bmpformWordinator;
            }
        }

        public static void Draw()
        {
            // Hiding first keeps the bin itself out of the snapshot taken below.
            instance.Hide();
            frmWordinator.Refresh();
            using (Graphics g = Graphics.FromImage(bmpWorking))
            {
                Bitmap bmpToDrawFrom = bmpformWordinator;
                if(bmpToDrawFrom != null)
                {
                    Point locButton = instance.PointToScreen(new Point(0, 0));
                    Point locSnapForm = instance.Parent.PointToScreen(new Point(0, 0));
                    Size sizeTitleBar = new Size(10, 31);
                    // This maps the box's position from the parent's client area into the
                    // whole-window bitmap. For example, with the box at screen (300,200) and the
                    // parent origin at (250,150), the source is (50+10, 50+31) = (60,81).
                    Point locSource = new Point(locButton.X - locSnapForm.X + sizeTitleBar.Width, locButton.Y - locSnapForm.Y + sizeTitleBar.Height);
                    Rectangle recSource = new Rectangle(locSource, instance.Size);

                    Rectangle recWhole = new Rectangle(new Point(0, 0), instance.Size);

                    g.DrawImage(bmpToDrawFrom, recWhole, recSource, GraphicsUnit.Pixel);

                    Bitmap bmpToDraw = (Highlight == true) ? bmpTrash_Highlight : bmpTrash_Dull;
                    // The bin is drawn after the background, so its opaque pixels cover it.
                    g.DrawImage(bmpToDraw, new PointF(0, 0));
                }
            }
            instance.Image = bmpWorking;
            instance.Show();
            instance.BringToFront();
        }
    }
}
