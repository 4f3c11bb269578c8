/*
 * Lays out a left-to-right row of resizable columns. Each column is a group box holding two tab
 * controls, one above the other, separated by a panelVSplitter. All columns live in the static
 * lstColumns, and its order is their on-screen order: refitColumns places each column against its
 * left neighbour's Right and stretches the last one to fill the container. A thin grab strip on
 * each column's right edge starts a drag. While Grab is true, an event-controller ticket keeps
 * calling tmrGrab_Tick, which trades width between the column and its right neighbour. Right-click
 * and the mouse wheel on the strip reorder columns by swapping list entries and laying out the
 * form again.
 */
using Math3;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using static Math3.classMath3;
using static Wordinator.classTabPageManager;
using System.Drawing;
using System;

namespace Wordinator {
  public class groupboxColumn:GroupBox {
    /// <summary>
    /// Shared list of every constructed column; its order decides left-to-right placement and which
    /// column counts as last.
    /// </summary>
    private static List<groupboxColumn> _lstColumns = new List<groupboxColumn>();
    private static int _intColumns_Count = 3;
    public static List<groupboxColumn> lstColumns {
      get { return _lstColumns; }
      set { _lstColumns=  value; }
    }
    public static formWordinator frmWordinator { get { return formWordinator.instance; } }
    public static int Columns_Count {
      get { return _intColumns_Count; }
      set { _intColumns_Count=  value; }
    }
    /// <summary>
    /// Width in pixels of the drag strip at each column's right edge, and also the band in which a
    /// mouse press on the column starts a grab.
    /// </summary>
    public const int intGrabWidth = 5;
    /// <summary>
    /// True when at least one of the two tab controls holds a tab; any exception while reading
    /// them, such as a missing or differently typed child, yields false.
    /// </summary>
    public bool IAmValid () {
      try {
        ck_TabControl tb1 = (ck_TabControl)spl.panel1.Controls[ 0 ];
        ck_TabControl tb2 = (ck_TabControl)spl.panel2.Controls[ 0 ];
        bool bolValid= tb1.Controls.Count != 0 || tb2.Controls.Count != 0;
        return  bolValid;
      } catch (Exception ) {
        return false;
      }
    }
   private classEventController.classEventTicket cEventTicket_Grab = null; 
    /// <summary>
    /// Splitter fraction (0 top, 1 bottom) last reported by the inner splitter after a user move.
    /// </summary>
    private float fltSpl_Distance = 0.5f;
    public float spl_Distance {
      get { return fltSpl_Distance; }
      set { fltSpl_Distance = value; }
    }
    private bool bolFirstAppearance = true;
    public panelVSplitter spl = new panelVSplitter();
    /// <summary>
    /// Smallest width, in pixels, that dragging or refitting may leave a column.
    /// </summary>
    public static int intWidth_Min = 30; 
    Label lblGrab=new Label();
    /// <summary>
    /// Splitter fraction given to the constructor, applied on the first VisibleChanged after the
    /// splitter has been given the column's height.
    /// </summary>
    float _fltSplitterDistance_Load = 200;
    float fltSplitterDistance_Load { get { return _fltSplitterDistance_Load;  }
    set {_fltSplitterDistance_Load=  value; } }

    private bool bolGrab = false;
    private bool bolGrabArea_Paint = false;
    /// <summary>
    /// The argument is clamped to 0..1, so 1.4 becomes 1. The column starts hidden and is appended
    /// to the container and to the end of lstColumns, which makes it the rightmost column.
    /// </summary>
    public groupboxColumn(float fltSplitterDistance) {
      this.Hide();
      if (fltSplitterDistance < 0) fltSplitterDistance = 0;
      if (fltSplitterDistance > 1) fltSplitterDistance = 1;
      
      fltSplitterDistance_Load = fltSplitterDistance;
      this.Controls.Add(lblGrab);
      lblGrab.AutoSize = false;
      lblGrab.Text = "";
      lblGrab.MouseMove += LblGrab_MouseMove;
      lblGrab.MouseDown += LblGrab_MouseDown;
      lblGrab.MouseUp += LblGrab_MouseUp;
      lblGrab.MouseWheel += LblGrab_MouseWheel;
      lblGrab.MouseEnter += LblGrab_MouseEnter;
      lblGrab.MouseLeave += LblGrab_MouseLeave;
      frmWordinator.pnlContainer.Controls.Add(this);
      lstColumns.Add(this);
      classEventController cec = formWordinator.cEventController;
      // The ticket runs tmrGrab_Tick and repeats only while the Grab setter has AutoRepeat
      // switched on.
      cEventTicket_Grab = new classEventController.classEventTicket(ref cec, "grbCol_grab");
      cEventTicket_Grab.eventHandler = tmrGrab_Tick;
      cEventTicket_Grab.Milliseconds_ConditionTestDelay = 200;

      // Each tab control's Tag points back to its owning column.
      ck_TabControl tab1 = new ck_TabControl(); tab1.Tag = this;
      ck_TabControl tab2 = new ck_TabControl(); tab2.Tag = this;
      spl.panel1.Controls.Add(tab1); tab1.Dock = DockStyle.Fill;
      tab2.Dock = DockStyle.Fill;
      spl.panel2.Controls.Add(tab2);
      this.Controls.Add(spl);
      spl.SplitterDistance = spl_Distance;
      // Subscribed after the initial SplitterDistance assignment, so that assignment does not
      // reach spt_SplitterMoved.
      spl.SplitterMoved+= spt_SplitterMoved;
      MouseDown += GroupboxColumn_MouseDown;
      MouseUp += GroupboxColumn_MouseUp;
      MouseLeave += GroupboxColumn_MouseLeave;
      MouseMove += GroupboxColumn_MouseMove;
      VisibleChanged += GroupboxColumn_VisibleChanged;
      SizeChanged += GroupboxColumn_SizeChanged;
      TextChanged+= GroupboxColumn_TextChanged;
    }
    private void LblGrab_MouseLeave (object sender, EventArgs e) {
      lblGrab.BackColor = Color.Black;
    }
    private void LblGrab_MouseEnter (object sender, EventArgs e) {
      lblGrab.BackColor = Color.Gray;
    }
    private void LblGrab_MouseWheel (object sender, MouseEventArgs e) {
      // Wheel up moves this column one place left; wheel down moves it one place right.
      if (e.Delta > 0) MoveTab_Left();else MoveTab_Right();
    }
    /// <summary>
    /// Swaps this column with its right neighbour in lstColumns: with [A,B,C] and B calling, the
    /// result is [A,C,B]. The last column is left as is. The list is rebuilt from an array, so
    /// lstColumns becomes a new list object. The cursor then goes 2 px left of this column's Left
    /// as it stands after placeObjects.
    /// </summary>
    public void SwapAdjacentTabs () {
      if (Index < lstColumns.Count - 1) {
        var a = lstColumns.ToArray();
        groupboxColumn newRight = a[ Index + 1 ];
        int indxCurrent = Index;
        int indxNewRight = newRight.Index;
        a[ indxNewRight ] = this;
        a[ indxCurrent ] = newRight;
        lstColumns = a.ToList();
        formWordinator.instance.placeObjects();
        Cursor.Position = new Point(this.Left - 2, Cursor.Position.Y);
      }
    }
    private void LblGrab_MouseUp (object sender, MouseEventArgs e) {
      switch (e.Button) {
        case MouseButtons.Left:
        Grab = false;
        break;
      }
    }

    private void LblGrab_MouseDown (object sender, MouseEventArgs e) {
      // The last column has no right neighbour to resize or swap with, so presses on its strip are
      // ignored.
      if (Index < lstColumns.Count - 1) {
        switch (e.Button) {
          case MouseButtons.Left:
          // Baseline cursor position for the drag that starts here.
          ptCursorPosition_Grab = Cursor.Position;
          Grab = true;
          break;
          case MouseButtons.Right:
          SwapAdjacentTabs();
          break;
        }
      }
    }

    private void LblGrab_MouseMove (object sender, MouseEventArgs e) {
      formWordinator.eCursor=enuCursors.Hand;
    }

    private void GroupboxColumn_MouseLeave (object sender, EventArgs e) {
      formWordinator.eCursor=enuCursors.Arrow;
    }
    public bool MyPanelsAreEmpty () {
      int intCtrlCount1 = tbCtrl_Panel1.Controls.Count;
      int intCtrlCount2 = tbCtrl_Panel2.Controls.Count;
      return intCtrlCount1 + intCtrlCount2 == 0;
    }

    private void GroupboxColumn_MouseMove (object sender, MouseEventArgs e) {
      // Shows the splitter cursor only over the rightmost intGrabWidth pixels.
      formWordinator.eCursor=e.X > this.Width - intGrabWidth ? enuCursors.VSplit : enuCursors.Arrow;
    }
    /// <summary>
    /// Setting Grab switches the ticket's AutoRepeat, so tmrGrab_Tick keeps running exactly while a
    /// drag is active. Setting the same value again does nothing.
    /// </summary>
    public bool Grab {
      get { return bolGrab; }
      set {
        if (bolGrab != value) {
          bolGrab = value;
          cEventTicket_Grab.AutoRepeat = bolGrab;
        }
      }
    }
    public ck_TabControl tbCtrl_Panel1 {
      // Throws if the panel has no child; tbCtrlByRow returns null in that case instead.
      get { return (ck_TabControl)spl.panel1.Controls[ 0 ]; }
    }
    public ck_TabControl tbCtrl_Panel2 {
      get { return (ck_TabControl)spl.panel2.Controls[ 0 ]; }
    }
    public bool GrabArea_Paint{
      get { return bolGrabArea_Paint; }
      set {
        if (bolGrabArea_Paint != value) {
          bolGrabArea_Paint = value;
          GrabBar_SetColor();
        } } }
    /// <summary>
    /// The last column's strip takes the column's own back colour, since it cannot be dragged;
    /// every other strip is black.
    /// </summary>
    public void GrabBar_SetColor () {
      if (lstColumns.IndexOf(this) == lstColumns.Count - 1) {
        lblGrab.BackColor = this.BackColor;
      } else {
        lblGrab.BackColor = Color.Black;
      }
    }
    /// <summary>
    /// Screen-coordinate rectangle covering the rightmost intGrabWidth pixels over the full height,
    /// so it can be compared with screen mouse positions.
    /// </summary>
    private Rectangle recGrabArea {
      get {
        Point p = this.PointToScreen(new Point(this.Width - intGrabWidth, 0));
        Size sz = new Size(intGrabWidth, this.Height);
        Rectangle r = new Rectangle(p, sz);
        return r;
      } }
    public bool MouseOverEdge () {
      Point ptMouse = Control.MousePosition;
      return MouseOverEdge(ptMouse);
    }
    /// <summary>
    /// Also sets GrabArea_Paint, so the hit test recolours the strip as a side effect.
    /// </summary>
    public bool MouseOverEdge (Point ptMouse) {
      bool bolOverEdge = PointIsInsideARectangle(ptMouse, recGrabArea);
      GrabArea_Paint = bolOverEdge;
      return bolOverEdge;
    }
    /// <summary>
    /// Clears the hover state of every column in lstColumns.
    /// </summary>
    public static void GrabArea_UnPaint () {
      for (int i = 0; i < lstColumns.Count; i++) {
        lstColumns[ i ].GrabArea_Paint = false;
      }
    }

    private Point _ptCursorPosition_Grab = new Point();
    private bool bolPtCursorPosition_Initialized = false;
    /// <summary>
    /// If read before any assignment, it captures the current cursor position once and keeps it.
    /// </summary>
    private Point ptCursorPosition_Grab {
      get {
        if (!bolPtCursorPosition_Initialized) {
          _ptCursorPosition_Grab = Cursor.Position;
          bolPtCursorPosition_Initialized = true;
        }
        return _ptCursorPosition_Grab;
      }
      set { _ptCursorPosition_Grab = value;
        bolPtCursorPosition_Initialized = true; } }

    /// <summary>
    /// Moving left is done by the left neighbour swapping with this column. The cursor is then put
    /// at the horizontal centre of this column's grab strip and becomes the new grab baseline, so a
    /// drag in progress continues from there.
    /// </summary>
    public void MoveTab_Left () {
      if (grbCol_LeftNeighbour != null) {
        grbCol_LeftNeighbour.SwapAdjacentTabs();
        Cursor.Position = new Point(lblGrab.PointToScreen(new Point(lblGrab.Width / 2, 0)).X, Cursor.Position.Y);
        ptCursorPosition_Grab = Cursor.Position;
      }
    }
    /// <summary>
    /// For the last column the swap does nothing, but the cursor is still centred on its strip and
    /// rebaselined.
    /// </summary>
    public void MoveTab_Right () {
      SwapAdjacentTabs();
      Cursor.Position = new Point(lblGrab.PointToScreen(new Point(lblGrab.Width / 2, 0)).X, Cursor.Position.Y);
      ptCursorPosition_Grab = Cursor.Position;
      
    }

    private void tmrGrab_Tick (object sender, EventArgs e) {
      Point ptCurrent = Control.MousePosition;
      int intMovementThreshold = 25;
      Point ptDifference=new Point(ptCurrent.X - ptCursorPosition_Grab.X, ptCurrent.Y - ptCursorPosition_Grab.Y);
      if (Math.Abs(ptDifference.X) < intMovementThreshold) ptDifference.X = 0;
      if (Math.Abs(ptDifference.Y) < intMovementThreshold) ptDifference.Y = 0;
      
      // The last column has no neighbour to trade width with.
      if (grbCol_RightNeighbour == null) {
        return;
      }
      {
        // Example: width 200, neighbour 100, and the cursor 300 px right of this column's left
        // edge give a difference of 100. The neighbour would drop to 0, below 30, so the
        // difference is capped at 70, giving widths 270 and 30.
        Point p = this.PointToScreen(new Point(0, 0));
        int intCursorPosX = ptCurrent.X - p.X;
        // The cursor's distance from the column's left edge is the wanted width, floored at
        // intWidth_Min.
        if (intCursorPosX < intWidth_Min) intCursorPosX = intWidth_Min;
        int intDifference = intCursorPosX - this.Width;
        if (grbCol_RightNeighbour.Width - intDifference < intWidth_Min) {
          intDifference = grbCol_RightNeighbour.Width - intWidth_Min;
          intCursorPosX = this.Width + intDifference;
        }
        this.Width = intCursorPosX;
        // The pair's total width stays the same; refitColumns then moves the columns to their new
        // positions.
        grbCol_RightNeighbour.Width = grbCol_RightNeighbour.Width - intDifference;
      }
      refitColumns();
    }

    /// <summary>
    /// Each Left reads the previous column's Right, which the loop has just set, so the
    /// left-to-right order matters. The last column takes what remains of the container, at least
    /// intWidth_Min: a container of 600 with the last Left at 450 gives width 150.
    /// </summary>
    public static void refitColumns () {
      if (lstColumns.Count == 0) return;
      for (int i = 0; i < lstColumns.Count; i++) {
        groupboxColumn grb = lstColumns[ i ];
        grb.Top = 0;
        grb.Left = (i == 0 ? 0 : grb.grbCol_LeftNeighbour.Right);
      }
      groupboxColumn grbLast =lstColumns[ lstColumns.Count-1 ];
      int intWidthLast = frmWordinator.pnlContainer.Width - grbLast.Left;
      if (intWidthLast < intWidth_Min) intWidthLast = intWidth_Min;
      grbLast.Width = intWidthLast;
      formWordinator.instance.placeObjects();
    }

    private void GroupboxColumn_MouseUp (object sender, MouseEventArgs e) {
      Grab = false;
    }

    private void GroupboxColumn_MouseDown (object sender, MouseEventArgs e) {
      if (Index < lstColumns.Count - 1) {
        // A press starts a grab only inside the right-edge band, and never on the last column.
        Grab = e.X > this.Width - intGrabWidth;
      }
      else Grab = false;
    }
    private void GroupboxColumn_SizeChanged (object sender, EventArgs e) {
      placeObjects();
    }
    public groupboxColumn grbCol_RightNeighbour {
      get {
        if (Index < lstColumns.Count - 1) {
          return lstColumns[ Index + 1 ];
        }else  return null;
      } }
    public groupboxColumn grbCol_LeftNeighbour {
      get {
        if (Index > 0) {
          return lstColumns[ Index - 1 ];
        } else return null;
      }
    }
    /// <summary>
    /// Position in lstColumns found by search, or -1 if absent; both neighbour properties derive
    /// from it.
    /// </summary>
    public int Index {
      get {
        return lstColumns.IndexOf(this);
      }
    }
    /// <summary>
    /// Row 0 is the upper tab control and row 1 the lower; any other row, or an empty panel, gives
    /// null.
    /// </summary>
    public ck_TabControl tbCtrlByRow (int intRow) {
      ck_TabControl tb = null;
      if (intRow >= 0 && intRow < 2)
        switch (intRow) {
          case 0:
          if (spl.panel1.Controls.Count > 0) {
            tb= (ck_TabControl)spl.panel1.Controls[ 0 ];
          }break;
          case 1:
          if (spl.panel2.Controls.Count > 0) {
            tb= (ck_TabControl)spl.panel2.Controls[ 0 ];
          }
          break;
        }
      return tb;
    }
    private void GroupboxColumn_TextChanged (object sender, EventArgs e) {
    }

    private void GroupboxColumn_VisibleChanged (object sender, EventArgs e) {
      // Runs only on the first visibility change, so the stored load fraction is applied once the
      // splitter has the column's height.
      if (bolFirstAppearance) {
        spl.Height = this.Height;
        if (fltSplitterDistance_Load < 0) fltSplitterDistance_Load = 0;
        if (fltSplitterDistance_Load > 1) fltSplitterDistance_Load = 1;
        spl.SplitterDistance = fltSplitterDistance_Load;
        bolFirstAppearance = false;
      }
    }

    private void spt_SplitterMoved (object sender, EventArgs e) {
      // Ignored while hidden or before formWordinator.bolInit, so layout during setup does not
      // overwrite spl_Distance.
      if (!Visible||!formWordinator.bolInit) return;
      placeObjects();

      spl_Distance= spl.SplitterDistance;
    }
    private void BtnHide_Click (object sender, EventArgs e) {
      this.Hide();
    }
    public void placeObjects () {
      // The splitter fills all but the right intGrabWidth pixels and the grab label fills the
      // rest. The label is brought to the front so it takes mouse input over the edge.
      if (!Visible) return;
      spl.Location = new Point(0, 0);
      spl.Width = this.Width-intGrabWidth;
      spl.Height = this.Height;

      lblGrab.Location = new Point(spl.Right, spl.Top);
      lblGrab.Size = new Size((this.Width- lblGrab.Left), this.Height);
      lblGrab.BringToFront();
    }
  }
}
