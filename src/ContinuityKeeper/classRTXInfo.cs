/*
 * Holds one run of text with its font, colour and start and stop values. The constructor only
 * copies its five arguments into the public fields.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Wordinator {
  public class classRTXInfo {
    public string text;
    public Font fnt;
    public Color clr;
    public int start, stop;

    public classRTXInfo(string _text, Font _fnt, Color _clr, int _start, int _stop) {
      text = _text;
      fnt = _fnt;
      clr = _clr;
      start = _start;
      stop = _stop;
    }
  }
}
