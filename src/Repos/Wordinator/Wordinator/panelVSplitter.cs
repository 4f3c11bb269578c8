/*
 * Splits a panel into an upper and a lower panel divided by a thin horizontal bar placed at a
 * fraction of the height. Pressing the bar turns on auto-repeat of an event-controller ticket,
 * whose tick reads the mouse's vertical position and sets SplitterDistance; releasing the bar
 * turns it off. The setter clamps the value to 0..1, lays out the children again and calls the
 * SplitterMoved handler only when the value changes. Resizing the panel also redoes the layout.
 */
using Math3;
using System;
using System.Windows.Forms;
using static Math3.classMath3;
using static Wordinator.classTabPageManager;
using System.Drawing;

namespace Wordinator {
  public class panelVSplitter:Panel {
    public Panel panel1 = new Panel();
    public Panel panel2 = new Panel();
    Label lblGrab = new Label();
    private classEventController.classEventTicket cEventTiclet_Grab = null;
    private EventHandler _SplitterMoved = null;
    /// <summary>
    /// Bar position as a fraction of the height: 0 at the top, 1 at the bottom.
    /// </summary>
    private float fltDistance = 0.5f;
    public panelVSplitter () {
      this.Controls.Add(panel1);
      this.Controls.Add(panel2);
      this.Controls.Add(lblGrab);
      lblGrab.MouseEnter += lblGrab_MouseEnter;
      lblGrab.MouseLeave += lblGrab_MouseLeave;
      lblGrab.MouseDown += LblGrab_MouseDown;
      lblGrab.MouseUp += LblGrab_MouseUp;
      SizeChanged += PanelVSplitter_SizeChanged;
      cEventTiclet_Grab =formWordinator.cEventController.Ticket("pnlSplitter_Grab", 100, tmr_Grab_Tick);
      cEventTiclet_Grab.quit();
    }
    int intGrabHeight = 5;
    private void LblGrab_MouseUp (object sender, MouseEventArgs e) {
      cEventTiclet_Grab.AutoRepeat = false;
    }

    private void LblGrab_MouseDown (object sender, MouseEventArgs e) {
      cEventTiclet_Grab.AutoRepeat=true;
    }

    /// <summary>
    /// A plain delegate property rather than an event; callers combine handlers with +=, and it is
    /// called only when the distance really changes.
    /// </summary>
    public EventHandler SplitterMoved { get { return _SplitterMoved; } set { _SplitterMoved=  value; } }


    /// <summary>
    /// Example: with height 400 and the cursor 100 px below the panel's top, the distance becomes
    /// 0.25; a cursor above the panel gives a negative value, which is clamped to 0.
    /// </summary>
    private void tmr_Grab_Tick (object sender, EventArgs e) {
      Point ptCursorPos = Control.MousePosition;
      Point p = this.PointToScreen(new Point(0, 0));
      Point ptCursorPosOnForm = new Point(ptCursorPos.X-p.X, ptCursorPos.Y-p.Y);
      
      SplitterDistance = ((float)ptCursorPosOnForm.Y) / ((float)this.Height);
    }

    private void PanelVSplitter_SizeChanged (object sender, EventArgs e) {
      placeObjects();
    }

    private void lblGrab_MouseLeave (object sender, EventArgs e) {
      formWordinator.eCursor = enuCursors.Idle;
      lblGrab.BackColor = Color.Black;
    }

    private void lblGrab_MouseEnter (object sender, EventArgs e) {
      formWordinator.eCursor = enuCursors.VSplit;
      lblGrab.BackColor = Color.Gray;
    }

    public float SplitterDistance {
      get { return fltDistance; }
      set {
        if (value < 0) value = 0;
        if (value > 1) value = 1;
        if (fltDistance != value) {
          fltDistance = value;
          placeObjects();
          if (SplitterMoved != null) SplitterMoved(this, EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// The bar is 8 px tall and centred on the split line. With height 400 at 0.5 the line is at
    /// 200 and the bar spans 196–204, so panel1 is 196 tall and panel2 runs from 204 to 400.
    /// </summary>
    public void placeObjects () {
      intGrabHeight = 8;
      int intSplitterY = (int)(this.Height * fltDistance);
      lblGrab.Location = new Point(0, intSplitterY- (intGrabHeight/2));
      lblGrab.AutoSize = false;
      lblGrab.Text = "";
      lblGrab.Size = new Size(this.Width, intGrabHeight);
      lblGrab.BackColor = Color.Black;
      panel1.Location = new Point(0, 0);
      panel1.Height = lblGrab.Top - panel1.Top;
      panel2.Location = new Point(0, lblGrab.Bottom);
      panel2.Size = new Size(this.Width, this.Height - panel2.Top);
      panel1.Width = panel2.Width = this.Width;
    }
  }
}
