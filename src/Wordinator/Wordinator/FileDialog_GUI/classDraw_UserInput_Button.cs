/*
 * Renders the idle and highlight bitmaps of a button at the size of its parent region. The idle
 * image draws the text in the foreground brush on the background. The highlight image uses a
 * foreground fill with a one-pixel border and text in a color derived from the background. With
 * blending, that color is each background channel plus 255 modulo 256, one step below it with
 * wraparound, e.g. 200 becomes 199 and 0 becomes 255.
 */
using System.Drawing;
using System.Windows.Forms;

namespace FileDialog_GUI
{
    /// <summary>
    /// Summary description for classDraw_UserInput_Button.
    /// </summary>
    public class classDraw_UserInput_Button
    {
        private FileDialog_GUI fdGUIParent = null;
        
        public classDraw_UserInput_Button(ref FileDialog_GUI fdGUI)
        {
            fdGUIParent = fdGUI;
        }
        /// <summary>
        /// Replaces both bitmaps of the given button each time it runs.
        /// </summary>
        public void Draw(ref classButton cBtn)
        {
            cBtn.bmp = new Bitmap(cBtn.cParentRegion.rec.Width, cBtn.cParentRegion.rec.Height);
            using (Graphics gfx = Graphics.FromImage(cBtn.bmp))
            {
                gfx.FillRectangle(cBtn.cParentRegion.brBackground, 0, 0, cBtn.bmp.Width, cBtn.bmp.Height);
                gfx.DrawString(cBtn.Text, cBtn.cParentRegion.font, cBtn.cParentRegion.brForeground, new Point(1, 1));
            }

            SolidBrush brDarkForeground = cBtn.cParentRegion.BlendBackground ?
                  new SolidBrush(Color.FromArgb((cBtn.cParentRegion.brBackground.Color.R + 255) % 256,
                         (cBtn.cParentRegion.brBackground.Color.G + 255) % 256, (cBtn.cParentRegion.brBackground.Color.B + 255) % 256)) :
                  cBtn.cParentRegion.brBackground;
            
            cBtn.bmpHighlight = new Bitmap(cBtn.cParentRegion.rec.Width, cBtn.cParentRegion.rec.Height);
            using (Graphics gfx = Graphics.FromImage(cBtn.bmpHighlight))
            {
                gfx.FillRectangle(cBtn.cParentRegion.brForeground, 0, 0, cBtn.bmp.Width, cBtn.bmp.Height);
                // Subtracting one from width and height keeps the right and bottom border lines
                // inside the bitmap.
                gfx.DrawRectangle(new Pen(brDarkForeground), 0, 0, cBtn.bmp.Width - 1, cBtn.bmp.Height - 1);
                gfx.DrawString(cBtn.Text, cBtn.cParentRegion.font, brDarkForeground, new Point(1, 1));
            }       
        }
    }
}
