// Stand-in for the third-party PerPixelAlphaForm (per-pixel alpha-blended layered window, user32/gdi32 UpdateLayeredWindow): a plain borderless Form showing the bitmap.
using System.Drawing;
using System.Windows.Forms;

namespace PerPixelForm
{
    public class PerPixelAlphaForm : Form
    {
        public PerPixelAlphaForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
        }

        public void SetBitmap(Bitmap bitmap)
        {
            BackgroundImage = bitmap;
            BackgroundImageLayout = ImageLayout.None;
            ClientSize = bitmap.Size;
        }
    }
}
