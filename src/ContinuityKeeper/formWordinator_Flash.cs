/*
 * Shows a topmost window, kept out of the taskbar and centred on the primary screen, that displays
 * the Words resource bitmap through per-pixel alpha. The bitmap's top-left pixel colour is made
 * transparent first. The constructor shows the window itself and stores it in the static instance.
 */
using PerPixelForm;
using System.Drawing;
using System.Windows.Forms;
using Wordinator.Properties;

namespace Wordinator
{
  public class formWordinator_Flash : PerPixelAlphaForm
  {
    public static formWordinator_Flash instance;

    public formWordinator_Flash()
    {
      instance = this;
      TopMost = true;
      ShowInTaskbar = false;
      this.ControlBox = false;
      ShowInTaskbar = false;

      Bitmap wordinator = new Bitmap(Resources.Words);
      wordinator.MakeTransparent(wordinator.GetPixel(0, 0));
      this.Size = wordinator.Size;
      Location = new Point((Screen.PrimaryScreen.Bounds.Width - this.Width) / 2,
        (Screen.PrimaryScreen.Bounds.Height - this.Height) / 2);

      SetBitmap(wordinator);
      this.Show();
      this.Refresh();

    }
  }
}
