/*
 * Draws a narrow vertical map beside a rich text editor that marks every whole-word hit of a
 * search word. The map also shows the editor's visible region, the caret position, chapter
 * boundaries and an optional grammar-clause outline, and the control handles scrolling, dragging
 * and note switching from the mouse. Drawing is split into stages run one step per tick of an
 * event ticket: copy the text, size the bitmaps, collect hit lines in batches of 16, build
 * divisions in batches of 8, then paint one division per tick into a base bitmap. Draw composes
 * that base bitmap with the overlays into the control's image. Setting Word or changing the focus
 * window restarts the pipeline through DrawWordMap, and the mouse handlers share the grab point
 * and popup view point with their own ticket loops.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using ObdeRen;
using Math3;
using StringLibrary;
using Wordinator.Properties;

namespace Wordinator
{
    public class vScrBarWordMap : PictureBox
    {
        #region DRAW
        /// <summary>
        /// Replacing the word bitmap disposes the previous one first, so only the most recently
        /// assigned bitmap stays alive in this field.
        /// </summary>
        private Bitmap bmpDrawMap_Word
        {
            get => _bmpDrawMap_Word;
            set
            {
                if (_bmpDrawMap_Word != null) _bmpDrawMap_Word.Dispose();
                _bmpDrawMap_Word = value;
            }
        }
        private bool _bolDrawNoteSelected = false;
        public bool bolDrawNoteSelected
        {
            get => _bolDrawNoteSelected;
            // Only setting the flag to true has side effects: the map redraws if visible, and the
            // 15-second reset ticket is rescheduled when a popup instance exists. Clearing the
            // flag is left to tmrDrawNoteSelected_Reset_Tick, which then redraws.
            set
            {
                _bolDrawNoteSelected = value;
                if (bolDrawNoteSelected)
                {
                    if (this.Visible)
                    {
                        Draw();
                    }
                    if (panelEditor_PopUp.instance != null) cEventTicket_DrawNoteSelected_Reset.Reschedule();
                }
            }
        }
        #region INIT CLASS
        public class classVScrBarWordMap_DrawDelegateObject
        {
            public classNotesInfo cNote = null;

        }
        enum enuVscBarArrow
        {
            Up,
            Down,
            none,
        }
        #endregion
        public int _Width = 25;
        public static classEventController cEventController
        {
            get
            {
                return formWordinator.cEventController;
            }
        }
        Semaphore _semDrawMap = new Semaphore(1, 1);
        Size szDrawMap_LastChar = new Size();
        Size szDrawMap_Word = new Size();
        Rectangle recDrawMap_Source = new Rectangle();
        RichTextBox rtxCopy_Text = new RichTextBox();
        List<Rectangle> lstDrawMap_Divisions = new List<Rectangle>();
        classSweepAndPrune cSP = new classSweepAndPrune();
        classEventController.classEventTicket cEventTicket_DrawMap = null;
        classEventController.classEventTicket cEventTicket_Grab = null;
        classEventController.classEventTicket cEventTicket_BringToFront_Delay = null;
        classEventController.classEventTicket cEventTicket_MouseMove = null;
        classEventController.classEventTicket cEventTicket_DrawNoteSelected_Reset = null;
        Bitmap _bmpDrawMap_Word = null;
        double dblDrawMap_FactorDraw = 1;
        panelEditor _pnlEditor = null;

        bool bolGrab_Down = false;
        Point ptMouse_tmrGrab = new Point();
        #region NEED FOCUS
        public panelEditor pnlEditor
        {
            get
            {
                return _pnlEditor;
            }
        }
       
        #endregion
        /// <summary>
        /// Wires the mouse, size and dispose events, then creates five event tickets on the shared
        /// controller. The draw, grab and mouse-move tickets get 25 ms delays, bring-to-front gets
        /// 200 ms, and the note-selected reset gets 15000 ms. szPic starts from the current Size
        /// and is kept in step by vScrBar_SizeChanged.
        /// </summary>
        public vScrBarWordMap(ref panelEditor pnlEd)
        {
            _pnlEditor = pnlEd;
            this.MouseWheel += new MouseEventHandler(vScrBar_MouseWheel);
            this.MouseDown += new MouseEventHandler(vScrBar_MouseDown);
            this.MouseUp += new MouseEventHandler(vScrBar_MouseUp);
            this.MouseMove += new MouseEventHandler(vScrBar_MouseMove);
            this.MouseDoubleClick += new MouseEventHandler(vScrBar_MouseDoubleClick);
            this.MouseLeave += new EventHandler(vScrBar_MouseLeave);
            this.MouseEnter += new EventHandler(vScrBar_MouseEnter);
            this.Disposed += new EventHandler(PictureboxWordMapScrollBar_Disposed);
            this.SizeChanged += new EventHandler(vScrBar_SizeChanged);

            var eventController = cEventController;
            cEventTicket_DrawMap                              = new classEventController.classEventTicket(ref eventController, "vScrBar_DrawMap");                               cEventTicket_DrawMap.Milliseconds_ConditionTestDelay = 25; cEventTicket_DrawMap                              .eventHandler = new EventHandler(TmrDrawMap_Tick);
            cEventTicket_Grab                                 = new classEventController.classEventTicket(ref eventController, "vScrBar_Grab");                                  cEventTicket_Grab.Milliseconds_ConditionTestDelay = 25; cEventTicket_Grab.eventHandler = new EventHandler(tmrGrab_Tick);
            cEventTicket_BringToFront_Delay                   = new classEventController.classEventTicket(ref eventController, "vScrBar_BringToFrontDelay");                      cEventTicket_BringToFront_Delay.Milliseconds_ConditionTestDelay = 200; cEventTicket_BringToFront_Delay.eventHandler = new EventHandler(tmrBringToFrontDelay_Tick);
            cEventTicket_MouseMove                            = new classEventController.classEventTicket(ref eventController, "vScrBar_mouseMove");                              cEventTicket_MouseMove.Milliseconds_ConditionTestDelay = 25; cEventTicket_MouseMove.eventHandler = new EventHandler(tmrMouseMove_Tick);
            cEventTicket_DrawNoteSelected_Reset = eventController.Ticket("vScrBarWordMap_DrawNoteSelected_Reset", 15000,                                                            new EventHandler(tmrDrawNoteSelected_Reset_Tick));
             szPic = Size;
        }

        public bool PolishTable_DrawBox
        {
            get
            {
                // True only when all three hold: the polish-table editor is visible, it has a
                // loaded note, and that note is in the project recall list. Draw uses this to
                // decide whether to outline the current grammar clause.
                return pnlPolishTableEditor.Visible && groupboxPolishTable.cNoteLoaded != null && groupboxPolishTable.cNoteLoaded.IAmInProjectNoteRecallList;
            }
        }
        static panelEditor pnlPolishTableEditor
        {
            get
            {
                return groupboxPolishTable.pnlEditor;
            }
        }
        private void PictureboxWordMapScrollBar_Disposed(object sender, EventArgs e)
        {
        }
        public void _txtChanged(object sender, EventArgs e)
        {
            // Each text change raises the bring-to-front delay from the constructor's 200 ms to
            // 1000 ms before rescheduling, so the control is raised later after typing than on
            // other occasions.
            cEventTicket_BringToFront_Delay.Milliseconds_ConditionTestDelay = 1000;
            cEventTicket_BringToFront_Delay.Reschedule();
        }
        private void tmrBringToFrontDelay_Tick(object sender, EventArgs e)
        {
            this.BringToFront();
        }
        private void vScrBar_MouseEnter(object sender, EventArgs e)
        {
            // A local mouse point is built from the screen cursor minus the control's screen
            // origin and fed through the normal move handler. The hovered arrow and note preview
            // are then set before the first real MouseMove arrives.
            Point ptGlobalMouse = Control.MousePosition;
            Point ptGlobalScroll = this.PointToScreen(new Point()); //  note parameter: new Point()
            Point ptLocalMouse = new Point(ptGlobalMouse.X - ptGlobalScroll.X, ptGlobalMouse.Y - ptGlobalScroll.Y);
            vScrBar_MouseMove(sender, new MouseEventArgs(MouseButtons.None, 0, ptLocalMouse.X, ptLocalMouse.Y, 0));
            Draw();
        }
        private void vScrBar_MouseLeave(object sender, EventArgs e)
        {
            // Clearing the arrow redraws through its setter. The note preview lives on the
            // editor's rich text box, so it is cleared there as well.
            eVscBar_ArrowUnderMouse = enuVscBarArrow.none;
            Draw();
            cNoteUnderMouse = null;
        }
        /// <summary>
        /// Runs repeatedly while the left button drags the map, because each tick ends by
        /// rescheduling itself. Only vScrBar_MouseUp stops the loop, by quitting the ticket. Work
        /// is done only when the screen cursor has moved since the last tick.
        /// </summary>
        private void tmrGrab_Tick(object sender, EventArgs e)
        {
            Point ptMouseGlobal = Control.MousePosition;
            bool bolMouseHasMoved = ptMouseGlobal.X != ptMouse_tmrGrab.X || ptMouseGlobal.Y != ptMouse_tmrGrab.Y;
            if (bolMouseHasMoved)
            {
                ptMouse_tmrGrab = ptMouseGlobal;
                Point ptMap_GlobalPosition = this.PointToScreen(new Point());
                // Maps the cursor to a 0..1 fraction of the map area between the arrows, minus the
                // grab offset. Example: Height 626 with 13-pixel arrows leaves 600; cursor at
                // screen Y 413, map top at 100, grab Y 0 gives (413 - 0 - 100 - 13) / 600 = 0.5.
                float fltGrabPosition = (float)(ptMouseGlobal.Y - ptGrab.Y - ptMap_GlobalPosition.Y - szArrowEnds.Height) / (float)(Height - 2 * szArrowEnds.Height);
                if (pnlEditor.rtx != null && pnlEditor.rtx.Text.Length > 0)
                {
                    Point ptFirstChar = pnlEditor.rtx.GetPositionFromCharIndex(0);
                    Point ptLastChar = pnlEditor.rtx.GetPositionFromCharIndex(pnlEditor.rtx.Text.Length - 1);
                    int topChar = ptFirstChar.Y + (int)((ptLastChar.Y - ptFirstChar.Y) * fltGrabPosition);
                    Point pt = new Point(0, topChar);
                    int intScrollMinimum, intScrollValue, intScrollMaximum;
                    panelEditor._RichTextBox.GetVerticalScrollBarInfo(pnlEditor.rtx, out intScrollMinimum, out intScrollValue, out intScrollMaximum);
                    // The scroll value is the fraction times the pixel span from the first to the
                    // last character. A span of 4000 at fraction 0.5 gives 2000, which is raised
                    // to the bar's minimum if lower, then applied.
                    int intNewValue = (int)(fltGrabPosition * (ptLastChar.Y - ptFirstChar.Y));
                    if (intNewValue < intScrollMinimum) intNewValue = intScrollMinimum;
                    panelEditor._RichTextBox.SetVerticalScrollBarValue(pnlEditor.rtx, intNewValue);
                    pnlEditor.rtx.Focus();

                }
            }
            // the user is grabbing and dragging the scroll bar to navigate the rtb
            cEventTicket_Grab.Reschedule();
        }
        public bool MouseIsOverMe
        {
            get
            {
                // Hit-tests in screen coordinates, so it works even when no mouse event reached
                // this control.
                Point ptMouseGlobal = Control.MousePosition;
                Point ptMap_GlobalPosition = this.PointToScreen(new Point(0, 0));
                Rectangle recMap_Global = new Rectangle(ptMap_GlobalPosition, Size);
                bool bolResult = classMath3.PointIsInsideARectangle(ptMouseGlobal, recMap_Global);
                return bolResult;
            }
        }
        // positioning of mouse down 
        Point _ptGrab = new Point();
        /// <summary>
        /// Setting the grab point also starts the grab tick loop. vScrBar_MouseDown sets it only
        /// when the click lands outside both arrows.
        /// </summary>
        Point ptGrab
        {
            get
            {
                return _ptGrab;
            }
            set
            {
                _ptGrab = value;
                cEventTicket_Grab.Reschedule();
            }
        }
        Point _ptMouseMove = new Point();
        static vScrBarWordMap _vscrBarWordMap_UnderMouse = null;
        public static vScrBarWordMap vscrBarWordMap_UnderMouse
        {
            get
            {
                return _vscrBarWordMap_UnderMouse; 
            }
            set
            {
                _vscrBarWordMap_UnderMouse = value;
            }

        }

        /// <summary>
        /// Records this map as the one under the mouse for all instances. A right click opens the
        /// related-notes popup, unless this is the polish-table editor. Left clicks go on; other
        /// buttons do nothing more.
        /// </summary>
        private void vScrBar_MouseDown(object sender, MouseEventArgs e)
        {
            vscrBarWordMap_UnderMouse = this;
            switch (e.Button)
            {
                case MouseButtons.Right:
                    if (!pnlEditor.IAmPolishTable)
                    {
                        // when right clicked, menu containing search for related notes to goes visible
                        classNotesInfo cNote = pnlEditor.cNoteLoaded;
                        panelEditor_PopUp.Reset(ref cNote);
                        // The view point setter calls pnlEditor_PopUpView because X is at least 0.
                        // A right-drag then moves it through tmrMouseMove_Tick.
                        ptpnlEditor_PopUpView = new Point(e.X, e.Y);
                    }

                    return;
                case MouseButtons.Left:
                    break;
                default:
                    return;
            }

            // A left click on a chapter region loads that chapter into the focused editor and
            // returns. If no editor has focus, it falls through to the arrow and grab handling.
            if (cNoteUnderMouse != null)
            {
                if (pnlFocused != null)
                {
                    if (pnlFocused.cNoteLoaded != cNoteUnderMouse) pnlFocused.cNoteLoaded = cNoteUnderMouse;
                    return;
                }
            }

            switch (eVscBar_ArrowUnderMouse)
            {
                case enuVscBarArrow.Up:
                    scroll_Up();
                    break;
                case enuVscBarArrow.Down:
                    scroll_Down();
                    break;
                case enuVscBarArrow.none:
                    Point ptGlobalMouse = Control.MousePosition;
                    Point ptGlobalScroll = this.PointToScreen(new Point()); //  note parameter: new Point()
                    Point ptLocalMouse = new Point(ptGlobalMouse.X - ptGlobalScroll.X, ptGlobalMouse.Y - ptGlobalScroll.Y);
                    // The grab offset is the click position relative to the yellow visible box, so
                    // dragging keeps the box under the same spot of the cursor. X is measured from
                    // recVisible_Source.Left and Y from recVisible_DRAW.Top. Offsets below zero
                    // become 0; offsets past the box size have the size subtracted.
                    Point ptVisibleMouse = new Point(ptLocalMouse.X - recVisible_Source.Left, ptLocalMouse.Y - recVisible_DRAW.Top);
                    if (ptVisibleMouse.X < 0) ptVisibleMouse.X = 0; else if (ptVisibleMouse.X > recVisible_DRAW.Width) ptVisibleMouse.X -= recVisible_DRAW.Width;
                    if (ptVisibleMouse.Y < 0) ptVisibleMouse.Y = 0; else if (ptVisibleMouse.Y > recVisible_DRAW.Height) ptVisibleMouse.Y -= recVisible_DRAW.Height;
                    ptGrab = ptVisibleMouse;
                    break;
            }
        }


        private void vScrBar_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            Zoom_Reset();
        }
        private void tmrMouseMove_Tick(object sender, EventArgs e)
        {
            // Runs after the mouse has moved more than 4 pixels. It picks which arrow, if any, is
            // under the pointer, and the setter redraws only when that changes.
            if (classMath3.PointIsInsideARectangle(ptMouseMove, recScrollBar_Arrow_Up)) eVscBar_ArrowUnderMouse = enuVscBarArrow.Up;
            else if (classMath3.PointIsInsideARectangle(ptMouseMove, recScrollBar_Arrow_Down)) eVscBar_ArrowUnderMouse = enuVscBarArrow.Down;
            else
            {
                eVscBar_ArrowUnderMouse = enuVscBarArrow.none;
            }
            // Masks the pressed buttons with the right button only. While the right button is
            // down, the popup follows the pointer.
            long pressed_mouse_buttons = (int)MouseButtons;
            long yesIWantMiddleMouseButtonTooPlease = (long)(MouseButtons.Right);
            if ((pressed_mouse_buttons & yesIWantMiddleMouseButtonTooPlease) != 0)
            {
                // user is dragging with the right mouse button pressed
                ptpnlEditor_PopUpView = ptMouseMove;
            }
        }
        private Point ptMouseMove
        {
            get
            {
                return _ptMouseMove;
            }
            set
            {
                _ptMouseMove = value;
                #region SP
                // Finds the chapter element whose rectangle holds the pointer, from the elements
                // Draw placed in cSP. That note becomes the preview; no hit clears it.
                var sp = cSP.Search(ptMouseMove);
                if (sp != null)
                {
                    cNoteUnderMouse = (classNotesInfo)sp.obj;
                }
                else
                {
                    cNoteUnderMouse = null;
                }
                #endregion
                cEventTicket_MouseMove.Reschedule();
            }
        }
        classNotesInfo cNoteUnderMouse
        {
            get
            {
                // The preview note is stored on the editor's rich text box, not in this control.
                // It is lost or unavailable whenever the editor has no rich text box.
                if (pnlEditor.rtx != null) return pnlEditor.rtx.vScrBarWordMap_NotePreview;
                return null;
            }
            set
            {
                if (pnlEditor.rtx != null)
                {
                    pnlEditor.rtx.vScrBarWordMap_NotePreview = value;
                }
            }
        }
        private void vScrBar_MouseMove(object sender, MouseEventArgs e)
        {
            // Uses Manhattan distance. A move from (10,10) to (12,11) changes 3 and is ignored;
            // one to (13,12) changes 5 and is taken.
            int intChange = Math.Abs(ptMouseMove.X - e.X) + Math.Abs(ptMouseMove.Y - e.Y);

            if (intChange > 4)
                // ignore small changes
                ptMouseMove = new Point(e.X, e.Y);
        }

        Point _ptpnlEditor_PopUpView = new Point();
        public Point ptpnlEditor_PopUpView
        {
            get => _ptpnlEditor_PopUpView;
            set
            {
                // Repeated equal points do nothing. A new point with X at least 0 reopens the
                // popup at that height, while (-1,-1) from MouseUp just parks it.
                if (_ptpnlEditor_PopUpView.X != value.X || _ptpnlEditor_PopUpView.Y != value.Y)
                {
                    _ptpnlEditor_PopUpView = value;
                    if (_ptpnlEditor_PopUpView.X >= 0) pnlEditor_PopUpView();
                }
            }
        }
        public static panelEditor _pnlFocused = null;
        public static panelEditor pnlFocused
        {
            get
            {
                // Caches the form's focused editor in the static field each time it differs, and
                // returns the form's value.
                if (_pnlFocused != formWordinator.pnlEditor_Focused)
                {
                    _pnlFocused = formWordinator.pnlEditor_Focused;
                }
                return formWordinator.pnlEditor_Focused;
            }
        }
        public static panelEditor_PopUp pnlEd_PopUp
        {
            get
            {
                return panelEditor_PopUp.instance;
            }
        }
        private void pnlEditor_PopUpView()
        {
            // Resets the popup for the loaded note with zeroed counters and the map's word as
            // highlight, then jumps the popup to the height the view point marks on the map.
            classNotesInfo cNote = pnlEditor.cNoteLoaded;
            panelEditor_PopUp.Reset(ref cNote);
            panelEditor_PopUp.classPopUpText_Data.Highlight_Word = pnlEditor.vScrBarWordMap.Word.ToUpper();

            int intCounter = 0;
            panelEditor_PopUp.classPopUpText_Data.Results_Counter = intCounter;
            panelEditor_PopUp.classPopUpText_Data.Results_Total = intCounter;
            recDrawMap_RtxAbsolute_Calculate();
            float fltWidth = (float)(ptpnlEditor_PopUpView.X / (float)recMapOutline.Width);
            // Same fraction as the grab drag, but clamped to 0..1. With Height 626 and 13-pixel
            // arrows, Y 313 gives (313 - 13) / 600 = 0.5, and Y 5 gives a negative value that
            // becomes 0.
            float fltHeight = (float)(ptpnlEditor_PopUpView.Y - szArrowEnds.Height) / (float)(Height - szArrowEnds.Height * 2);
            if (fltHeight < 0) fltHeight = 0; else if (fltHeight > 1) fltHeight = 1;
            panelEditor_PopUp.JumpTo(fltHeight);
        }
        private void vScrBar_MouseUp(object sender, MouseEventArgs e)
        {
            // Ends both the popup and the grab tick loop. The (-1,-1) view point keeps the next
            // real point from comparing equal.
            panelEditor_PopUp.quit();
            cEventTicket_Grab.quit();
            ptpnlEditor_PopUpView = new Point(-1, -1);
        }
        #endregion
        #region SIZE
        private Size _szPic = new Size();
        public Size szPic
        {
            get => _szPic;
            set => _szPic = value;
        }
        #endregion
        #region WORD
        #region WORD
        private string strWord_Previous = "";
        private string strWord = "";

        #endregion


        public string Word
        {
            get
            {
                return strWord;
            }
            set
            {
                // The word is uppercased and trimmed of non-letters at both ends, matching the
                // uppercased text copy it is searched in. Single-character results are ignored, so
                // the previous word stays.
                value = classStringLibrary.clean_nonAlpha_Ends(value.ToUpper());
                if (value.Length > 1)
                {
                    int intCompare = string.Compare(strWord, value);
                    strWord = value;
                    if (this.Visible)
                    {
                        // A redraw starts only when the word really changed and the control is
                        // visible. Zoom_Reset then reaches DrawWordMap through the focus setters.
                        if (intCompare != 0)
                        {
                            bmp_NotDrawn_Reset();
                            Zoom_Reset();   // the map spans the text as it is now (it grows as the user types), then is drawn
                        }
                    }
                }


            }
        }

        public void DrawWordMap()
        {
            // Restarts the pipeline from its first stage. The stage setter reschedules the draw
            // ticket only on an actual change to CopyRTX, so calls made while already copying do
            // not reschedule again.
            if (eDrawMap_Stage != enuDrawMap_Stages.CopyRTX) eDrawMap_Stage = enuDrawMap_Stages.CopyRTX;
        }


        #endregion
        int intFocus_Scroll_VerticalCenter = -1;
        public int Focus_Scroll_VerticalCenter
        {
            // Every new center recomputes the focus top and bottom and restarts the map drawing.
            get => intFocus_Scroll_VerticalCenter; set
            {
                intFocus_Scroll_VerticalCenter = value;
                focusAbsolute_SetToUI();
            }
        }
        int intFocus_Height = -1;
        public int Focus_Height
        {
            get
            {

                return intFocus_Height;
            }
            set
            {
                // The absolute text rectangle is refreshed first, because the clamps below depend
                // on its height.
                recDrawMap_RtxAbsolute_Calculate();

                intFocus_Height = value;
                int intReference = pnlEditor.rtx.Height;
                // The focus window is clamped to at least one editor height and at most the whole
                // text height; the upper limit wins if the text is shorter. Example: text 3000,
                // editor 400, request 200 gives 400.
                if (intFocus_Height < intReference) intFocus_Height = intReference;
                if (intFocus_Height > recDrawMapAbsolute_RTX.Height) intFocus_Height = recDrawMapAbsolute_RTX.Height;
                // The center is moved so the window stays inside 0..text height. With height 400
                // and center -1 (the initial value), -1 - 200 < 0, so the center becomes 200. Each
                // center assignment redraws through its setter.
                if ((Focus_Scroll_VerticalCenter - intFocus_Height / 2) < 0) Focus_Scroll_VerticalCenter = Focus_Height / 2;
                if ((Focus_Scroll_VerticalCenter + Focus_Height / 2) > recDrawMapAbsolute_RTX.Height) Focus_Scroll_VerticalCenter = recDrawMapAbsolute_RTX.Height - Focus_Height / 2;
                focusAbsolute_SetToUI();
            }
        }
        private void focusAbsolute_SetToUI()
        {
            // Top and bottom are the center plus and minus half the height. Center 1500 with
            // height 1000 gives 1000 and 2000, before the Top and Bottom properties apply their
            // own clamps.
            FocusAbsolute_Top = Focus_Scroll_VerticalCenter - Focus_Height / 2;
            FocusAbsolute_Bottom = Focus_Scroll_VerticalCenter + Focus_Height / 2;
            DrawWordMap();
        }
        public void Zoom_Reset()
        {
            // Spans the whole text. The center assignment comes last so it uses the already
            // clamped height.
            recDrawMap_RtxAbsolute_Calculate();
            Focus_Height = recDrawMapAbsolute_RTX.Height;
            Focus_Scroll_VerticalCenter = Focus_Height / 2;
        }
        public void Zoom_In()
        {
            // Shrinks the window by 10 percent, e.g. 1000 becomes 900, then goes through the same
            // clamps, so it never drops below the editor height. Zoom_Out grows it by 10 percent
            // up to the text height.
            Focus_Height =(int) ((float)Focus_Height * 0.9f);
        }
        public void Zoom_Out()
        {
            Focus_Height = (int)((float)Focus_Height * 1.1f);
        }
        public void Focus_ScrollUp()
        {
            // Moves the focus window by one editor height; the setter does not clamp the center.
            Focus_Scroll_VerticalCenter -= pnlEditor.rtx.Height;
        }
        public void Focus_ScrollDown()
        {
            Focus_Scroll_VerticalCenter += pnlEditor.rtx.Height;
        }

        #region RECTANGLES

        private Rectangle recScrollBar = new Rectangle(0, 0, 10, 10);
        private Rectangle recScrollBar_Grabber = new Rectangle(0, 0, 10, 10);
        private Rectangle recScrollBar_Arrow_Up = new Rectangle(0, 0, 10, 10);
        private Rectangle recScrollBar_Arrow_Down = new Rectangle(0, 0, 10, 10);
        private Rectangle recDrawMap_RTX = new Rectangle();
        private Rectangle _recDrawMapAbsolute_RTX = new Rectangle();
        public Rectangle recDrawMapAbsolute_RTX
        {
            get => _recDrawMapAbsolute_RTX;
        }

        private Point ptDrawMap_TopChar
        {
            get
            {
                return new Point(recDrawMap_RTX.Location.X, recDrawMap_RTX.Location.Y);    // the map bitmap starts below the arrow by itself
            }
        }
        private Point ptDrawMap_LastChar
        {
            get
            {
                return new Point(recDrawMap_RTX.Right, recDrawMap_RTX.Bottom);
            }
        }

        public static Size szArrowEnds = new Size(16, 13);
        public Rectangle recMapOutline = new Rectangle(0, 0, 10, 10);

        Point ptMouseDown = new Point();
        #endregion
        #region DRAW PARAMETERS
        private void recDrawMap_RtxAbsolute_Calculate()
        {
            if (pnlEditor.rtx == null || pnlEditor.rtx.IsDisposed) return;
            // Character positions are in the editor's client coordinates, so TopChar.Y is negative
            // once the editor is scrolled down. The absolute rectangle always starts at (0,0) and
            // is as tall as the span from the first to the last character's line.
            Point TopChar = pnlEditor.rtx.GetPositionFromCharIndex(0);
            Point LastChar = pnlEditor.rtx.GetPositionFromCharIndex(pnlEditor.rtx.Text.Length - 1);
            Point LocalPosition = new Point(0, 0);
            Size LocalSize = new Size(pnlEditor.rtx.Width, LastChar.Y - TopChar.Y);
            _recDrawMapAbsolute_RTX = new Rectangle(LocalPosition, LocalSize);

            // recDrawMap_RTX is the focus window converted back to client coordinates. With the
            // text scrolled up 500 pixels (TopChar.Y = -500) and focus top 1000, it starts at Y
            // 500.
            recDrawMap_RTX.Location = new Point(0, TopChar.Y + FocusAbsolute_Top);
            recDrawMap_RTX.Width = recDrawMapAbsolute_RTX.Width;
            recDrawMap_RTX.Height = FocusAbsolute_Bottom - FocusAbsolute_Top;
        }

        private Rectangle recVisible_SOURCE_Calculate()
        {
            // Returns the editor's visible lines as a rectangle measured from the focus start. Its
            // top is the first visible line's Y minus the focus start Y, and its height spans to
            // the last visible line.
            Point ptFocusStart = pnlEditor.rtx.GetPositionFromCharIndex(Focus_IndexStart);
            int intVisible_FirstChar = pnlEditor.rtx.GetCharIndexFromPosition(new Point(0, 0));
            int intVisible_LastChar = pnlEditor.rtx.GetCharIndexFromPosition(new Point(pnlEditor.rtx.Width, pnlEditor.rtx.Height));
            Point ptVisible_FirstChar = pnlEditor.rtx.GetPositionFromCharIndex(intVisible_FirstChar);
            Point ptVisible_LastChar = pnlEditor.rtx.GetPositionFromCharIndex(intVisible_LastChar);
            Rectangle recVisible = new Rectangle(0, ptVisible_FirstChar.Y - ptFocusStart.Y, pnlEditor.rtx.Width, ptVisible_LastChar.Y - ptVisible_FirstChar.Y);
            return recVisible;
        }

        int _intFocusAbsolute_Top = 0;
        public int FocusAbsolute_Top
        {
            get => _intFocusAbsolute_Top;
            set
            {
                _intFocusAbsolute_Top = value;
                // The top is never allowed above the absolute rectangle's top, which
                // recDrawMap_RtxAbsolute_Calculate always sets to 0.
                if (_intFocusAbsolute_Top < recDrawMapAbsolute_RTX.Top) _intFocusAbsolute_Top = recDrawMapAbsolute_RTX.Top;

            }
        }
        int _intFocusAbsolute_Bottom = -1;
        public int FocusAbsolute_Bottom
        {
            get
            {
                // An unset (-1), inverted or too-large bottom falls back to the full text height.
                // The getter writes that fallback into the field.
                if (_intFocusAbsolute_Bottom <= FocusAbsolute_Top || _intFocusAbsolute_Bottom > recDrawMapAbsolute_RTX.Height)
                {
                    _intFocusAbsolute_Bottom = recDrawMapAbsolute_RTX.Height;
                }
                return _intFocusAbsolute_Bottom;
            }
            set => _intFocusAbsolute_Bottom = value;
        }
        public int Focus_Top
        {
            get
            {
                int ans = recDrawMap_RTX.Top;
                return ans;

            }

        }
        public int Focus_Bottom
        {
            get
            {
                // Focus_Top is already in client coordinates, so the bottom adds only the absolute
                // window height.
                int ans = Focus_Top + FocusAbsolute_Bottom - FocusAbsolute_Top;
                return ans;
            }
        }
        public int Focus_IndexStart
        {
            get
            {
                // Maps the window edges to character indexes by hit-testing the left edge of the
                // editor. FindListPoints and DrawDivisions limit their searches to this range.
                int ans = pnlEditor.rtx.GetCharIndexFromPosition(new Point(0, Focus_Top));
                return ans;
            }
        }
        public int Focus_IndexEnd
        {
            get
            {
                int ans = pnlEditor.rtx.GetCharIndexFromPosition(new Point(0, Focus_Bottom));
                return ans;
            }
        }
        #region STAGES OF DRAWING

        public enum enuDrawMap_Stages
        {
            Idle,
            CopyRTX,
            CalculateSize,
            FindListPoints,
            CreateDivisions,
            DrawDivisions,
            _numDrawMap_Stages,
        }
        enuDrawMap_Stages _eDrawMap_Stage = enuDrawMap_Stages.Idle;
        public enuDrawMap_Stages eDrawMap_Stage
        {
            get => _eDrawMap_Stage;
            set
            {
                // Assigning the current stage again has no effect. Only Idle and CopyRTX trigger
                // anything; the other stages are just stored for the tick handler to read.
                if (_eDrawMap_Stage != value)
                {
                    try
                    {
                        _eDrawMap_Stage = value;
                        switch (_eDrawMap_Stage)
                        {
                            // Reaching Idle means a pass finished or was abandoned. The map and
                            // the focused editor's picUI are raised, and the final image is drawn.
                            case enuDrawMap_Stages.Idle:
                                this.BringToFront();
                                if (pnlFocused != null)
                                {
                                    if (pnlFocused.picUI != null)
                                    {
                                        pnlFocused.picUI.BringToFront();
                                    }

                                }
                                Draw();
                                break;
                            case enuDrawMap_Stages.CopyRTX:
                                cEventTicket_DrawMap.Reschedule();
                                break;
                        }

                    }
                    catch (Exception e) { }
                }
            }
        }

        #endregion

        #region DRAW THREAD - TMR
        int intDrawMap_FindListPoints_IndexFind = 0;
        List<Point> lstDrawMap_Points = new List<Point>();
        Rectangle recVisible_Source = new Rectangle();
        int intDrawMap_CreateDivision_Counter = 0;
        private void TmrDrawMap_Tick(object sender, EventArgs e)
        {
            // With no text, no word or a hidden control, the pipeline goes to Idle and keeps
            // rescheduling itself, so it polls until there is something to draw.
            if (pnlEditor.rtx == null || pnlEditor.rtx.Text.Length == 0 || strWord.Length <= 0 || !this.Visible)
            {
                try
                {
                    eDrawMap_Stage = enuDrawMap_Stages.Idle;
                    cEventTicket_DrawMap.Reschedule();
                    return;
                }
                catch (Exception ex) { }
                return;
            }

            try
            {
                switch (eDrawMap_Stage)
                {
                    // Idle breaks out of the switch and reaches the reschedule at the end, so the
                    // loop keeps polling while idle.
                    case enuDrawMap_Stages.Idle:
                        break;
                    // Each stage does one bounded piece of work, sets the next stage, and
                    // reschedules. This spreads a long text over many ticks instead of blocking
                    // the UI thread.
                    case enuDrawMap_Stages.CopyRTX:
                        DrawMap_CopyRTX();
                        eDrawMap_Stage = enuDrawMap_Stages.CalculateSize;
                        cEventTicket_DrawMap.Reschedule();
                        return;
                    case enuDrawMap_Stages.CalculateSize:

                        DrawMap_CalculateSize();
                        // bolNeedsZoomReset is public and is consumed here once, after the sizes
                        // for the new text are known.
                        if (bolNeedsZoomReset)
                        {
                            Zoom_Reset();
                            bolNeedsZoomReset = false;
                        }
                        eDrawMap_Stage = enuDrawMap_Stages.FindListPoints;
                        cEventTicket_DrawMap.Reschedule();
                        return;
                    // This stage does not advance the stage itself; DrawMap_FindListPoints
                    // switches to CreateDivisions or Idle once the last hit has been read.
                    case enuDrawMap_Stages.FindListPoints:
                        try
                        {
                            DrawMap_FindListPoints();
                        }
                        catch (Exception er)
                        {
                        }
                        cEventTicket_DrawMap.Reschedule();
                        return;
                    // Divisions are built at most 8 per tick until the counter reaches the last
                    // point, then painting starts.
                    case enuDrawMap_Stages.CreateDivisions:
                        DrawMap_CreateDivisions();
                        if (intDrawMap_CreateDivision_Counter >= lstDrawMap_Points.Count - 1) eDrawMap_Stage = enuDrawMap_Stages.DrawDivisions;
                        cEventTicket_DrawMap.Reschedule();
                        return;
                    // One division is painted per tick, and the map is recomposed after each, so
                    // hits appear progressively. When the list is empty, the stage goes to Idle
                    // and the loop ends without rescheduling.
                    case enuDrawMap_Stages.DrawDivisions:
                        DrawMap_DrawDivisions();
                        Draw();
                        if (lstDrawMap_Divisions.Count > 0)
                        {
                            cEventTicket_DrawMap.Reschedule();

                            return;
                        }
                        eDrawMap_Stage = enuDrawMap_Stages.Idle;

                        return;
                }
            }
            catch (Exception er) { }
            try
            {
                cEventTicket_DrawMap.Reschedule();
            }
            catch (Exception er) { }
        }

        #region THREAD CALCULATION

        private void DrawMap_CalculateSize()
        {
            try
            {
                recDrawMap_RtxAbsolute_Calculate();
            }
            catch (Exception e)
            {
                return;
            }
            // The drawn-hit count restarts for each new pass and is only incremented in
            // DrawMap_DrawDivisions.
            intDrawMap_NumDrawn = 0;

            // The source height is the focus window plus one line of the last focused character,
            // so hits on the bottom line still fit in the map.
            string strLastChar = pnlEditor.rtx.Text[Focus_IndexEnd].ToString();
            szDrawMap_LastChar = TextRenderer.MeasureText(strLastChar, pnlEditor.rtx.Font);
            recDrawMap_Source = new Rectangle(0, 0, pnlEditor.rtx.Width, recDrawMap_RTX.Height + szDrawMap_LastChar.Height);
            // Vertical scale from text pixels to map pixels. With a 626-pixel control, 13-pixel
            // arrows and a 1200-pixel source, (626 - 26) / 1200 = 0.5.
            dblDrawMap_FactorDraw = (double)(szPic.Height - 2 * szArrowEnds.Height) / recDrawMap_Source.Height;


            Size szWord = TextRenderer.MeasureText(strWord, pnlEditor.rtx.Font);
            // The word is rendered in red on white, and white is then made transparent.
            bmpDrawMap_Word = new Bitmap(szWord.Width, szWord.Height);
            SolidBrush br = new SolidBrush(Color.White);
            using (Graphics g = Graphics.FromImage(bmpDrawMap_Word))
            {
                g.FillRectangle(br, new RectangleF(0, 0, szWord.Width, szWord.Height));
                g.DrawString(strWord, pnlEditor.rtx.Font, Brushes.Red, new Point(0, 0));

            }
            bmpDrawMap_Word.MakeTransparent(br.Color);

            // Hit marks are scaled by the map-to-editor width ratio and then kept at least 4 by 3.
            // Width 25 over editor 500 gives 0.05, so an 80 by 20 word becomes 4 by 1 and then 4
            // by 3.
            double dblWidth = (double)Width / (double)recDrawMapAbsolute_RTX.Width;
            szDrawMap_Word = new Size((int)(szWord.Width * dblWidth), (int)(szWord.Height * dblWidth));
            Size szMin = new Size(4, 3);
            if (szDrawMap_Word.Width < szMin.Width) szDrawMap_Word.Width = szMin.Width;
            if (szDrawMap_Word.Height < szMin.Height) szDrawMap_Word.Height = szMin.Height;



            // The base bitmap fills the area between the arrows, at least 10 pixels high and 3
            // wide. It starts fully transparent, and DrawMap_DrawDivisions paints hit marks onto
            // it.
            int intHeight = (this.Height - 2 * szArrowEnds.Height);
            if (intHeight < 10) intHeight = 10;
            Size szFit = new Size(this.Width, intHeight);
            if (szFit.Width < 3) szFit.Width = 3;
            if (szFit.Height < 3) szFit.Height = 3;
            bmpMapBase = new Bitmap(szFit.Width, szFit.Height);
            using (Graphics g = Graphics.FromImage(bmpMapBase))
            {
                g.FillRectangle(Brushes.White, new RectangleF(0, 0, bmpMapBase.Width, bmpMapBase.Height));
                bmpMapBase.MakeTransparent(Color.White);
            }
        }

        #endregion

        #region THREAD COPY RTB

        private void DrawMap_CopyRTX()
        {
            // The editor's content, size, selection and margin are mirrored into a private
            // RichTextBox, and that copy is what the word search reads.
            rtxCopy_Text.Size = pnlEditor.rtx.Size;
            rtxCopy_Text.Rtf = pnlEditor.rtx.Rtf;
            rtxCopy_Text.SelectionStart = pnlEditor.rtx.SelectionStart;
            rtxCopy_Text.SelectionLength = pnlEditor.rtx.SelectionLength;
            rtxCopy_Text.RightMargin = pnlEditor.rtx.RightMargin;
            rtxCopy_Text.Select(pnlEditor.rtx.SelectionStart, 0);
            rtxCopy_Text.ScrollToCaret();
            // Uppercasing the copy makes IndexOf match the uppercased Word. Indexes found in the
            // copy are used directly on the editor for positions.
            rtxCopy_Text.Text = rtxCopy_Text.Text.ToUpper();
            // Searching resumes from the first character of the focus window, and the hit-line
            // list is restarted.
            intDrawMap_FindListPoints_IndexFind = Focus_IndexStart;
            lstDrawMap_Points.Clear();

        }

        #endregion



        #endregion
        private void DrawMap_FindListPoints()
        {
            // for the points method, we need to ensure that there are no double points as that causes a rendering error (on the second of the double set)
            bool first = intDrawMap_FindListPoints_IndexFind > 0;
            int IndexNext = intDrawMap_FindListPoints_IndexFind;
            // The list always starts with a point at the top of the focus window, so the first
            // division begins there even when the first hit is lower.
            Point pt = ptDrawMap_TopChar;
            pt.X = 0;
            if (lstDrawMap_Points.Count == 0) lstDrawMap_Points.Add(pt);
            // Stops when the list reaches a multiple of 16 points, ending this tick's batch. first
            // is true whenever the saved index is above zero, which forces at least one pass when
            // resuming a batch that stopped exactly on such a multiple.
            while (first || (intDrawMap_FindListPoints_IndexFind >= Focus_IndexStart && intDrawMap_FindListPoints_IndexFind < Focus_IndexEnd && ((lstDrawMap_Points.Count % 16 != 0) || lstDrawMap_Points.Count == 0)))
            {


                Point ptFind = pnlEditor.rtx.GetPositionFromCharIndex(intDrawMap_FindListPoints_IndexFind);
                // Only a hit on a lower line than the last stored point is added. Hits at Y -80,
                // -80 and 20 store -80 once, then 20.
                if (lstDrawMap_Points.Count == 0 || ptFind.Y > lstDrawMap_Points[lstDrawMap_Points.Count - 1].Y)
                {
                    lstDrawMap_Points.Add(ptFind);
                    first = false;
                }

                IndexNext = intDrawMap_FindListPoints_IndexFind;
                // Searches the uppercased copy for the next occurrence after the current one. When
                // none is left, IndexOf returns -1, which is below the previous index and ends the
                // loop.
                intDrawMap_FindListPoints_IndexFind = rtxCopy_Text.Text.IndexOf(strWord, intDrawMap_FindListPoints_IndexFind + 1);

                if (intDrawMap_FindListPoints_IndexFind < IndexNext)
                {
                    break;
                }


            }

            // add the endpoint
            Point ptEnd = ptDrawMap_LastChar;
            ptEnd.X = 0;
            // Finishing requires that the search ran out, not just that the batch of 16 filled.
            // The end point at the bottom of the focus window is added, and the division state is
            // reset.
            if (intDrawMap_FindListPoints_IndexFind <= 0 || intDrawMap_FindListPoints_IndexFind < IndexNext)
            {
                lstDrawMap_Points.Add(ptEnd);
                lstDrawMap_Divisions.Clear();
                recVisible_Source = recVisible_SOURCE_Calculate();
                intDrawMap_CreateDivision_Counter = 0;

                // When the visible area is under 3 pixels tall, the divisions stage is skipped and
                // the pipeline returns to Idle.
                if (recVisible_Source.Height < 3)
                {
                    eDrawMap_Stage = enuDrawMap_Stages.Idle;
                }
                else eDrawMap_Stage = enuDrawMap_Stages.CreateDivisions;


            }
        }
        private void DrawMap_CreateDivisions()
        {
            // Each call starts from the stored point at the counter. It adds rectangles spanning
            // from the current top point to the point at counter + 1, stopping when the counter
            // reaches a multiple of 8 or the last point.
            Point Top_Position = lstDrawMap_Points[intDrawMap_CreateDivision_Counter++];

            while (intDrawMap_CreateDivision_Counter % 8 != 0 && intDrawMap_CreateDivision_Counter < lstDrawMap_Points.Count - 1)
            {
                Point Last_Position = lstDrawMap_Points[intDrawMap_CreateDivision_Counter + 1];
                Rectangle rec = new Rectangle(0, Top_Position.Y, recVisible_Source.Width, Last_Position.Y - Top_Position.Y);
                lstDrawMap_Divisions.Add(rec);
                Top_Position = Last_Position;
                intDrawMap_CreateDivision_Counter++;
            }
            if (intDrawMap_CreateDivision_Counter >= lstDrawMap_Points.Count - 1)     // the last division also when no hit lies below the first line
            {

                Rectangle recLast = new Rectangle(0, Top_Position.Y, recVisible_Source.Width, recDrawMap_Source.Bottom);
                lstDrawMap_Divisions.Add(recLast);
            }
        }


        private int _intDrawMap_NumDrawn = 0;
        public int intDrawMap_NumDrawn
        {
            get => _intDrawMap_NumDrawn; set => _intDrawMap_NumDrawn = value;
        }

        private void DrawMap_DrawDivisions()
        {
            // Takes and removes the oldest division, so the list shrinks by one per tick until
            // empty.
            if (lstDrawMap_Divisions.Count == 0) return;
            Rectangle rec = lstDrawMap_Divisions[0];
            lstDrawMap_Divisions.RemoveAt(0);

            // Horizontal scale from editor pixels to control pixels.
            float flt = (float)Width / (float)recDrawMap_Source.Width;


            // Division tops are stored relative to the focus window top, so the window's client Y
            // is added back before hit-testing the editor.
            Point ptPositionTop = new Point(rec.Left, ptDrawMap_TopChar.Y + rec.Top);
            int intSearchStart = pnlEditor.rtx.GetCharIndexFromPosition(ptPositionTop);
            int intSearchFinish = pnlEditor.rtx.GetCharIndexFromPosition(new Point(pnlEditor.rtx.Width, rec.Bottom + 12));// arbitrary 12
            if (intSearchStart < rtxCopy_Text.Text.Length)
                if (intSearchStart >= 0)
                {
                    using (Graphics g = Graphics.FromImage(bmpMapBase))
                    {
                        // Walks every occurrence from the division's first character, while the
                        // index stays inside the focus start and the division's end.
                        int intPositionAt = rtxCopy_Text.Text.IndexOf(strWord, intSearchStart);
                        Rectangle recDraw_Word = new Rectangle(0, 0, bmpDrawMap_Word.Width, bmpDrawMap_Word.Height);
                        while ((intPositionAt >= Focus_IndexStart && intPositionAt < intSearchFinish))
                        {
                            // Outside the text, a space is used as the neighbour, so the ends of
                            // the text count as word boundaries. The after-character also falls
                            // back to a space when the hit ends within the last two characters.
                            char chrBefore = intPositionAt > 0 ? rtxCopy_Text.Text[intPositionAt - 1] : ' ';
                            char chrAfter = intPositionAt + strWord.Length < rtxCopy_Text.Text.Length - 2 ? rtxCopy_Text.Text[intPositionAt + strWord.Length] : ' ';
                            // Only whole words are marked: "CAT" inside "CATS" is skipped because
                            // 'S' is a letter, while "CAT," is drawn. Hits that the editor reports
                            // as inside image information are skipped too.
                            if ((!char.IsLetter(chrBefore) && !char.IsLetter(chrAfter)) && !pnlEditor.rtx.IndexIsInsideImageInfo(intPositionAt))
                            {
                                Point ptDrawMap_PositionAt = pnlEditor.rtx.GetPositionFromCharIndex(intPositionAt);
                                // Map Y is the hit's distance below the window top times the
                                // vertical factor. With factor 0.5, a hit at Y 300 and window top
                                // at -100 is drawn at 200.
                                Point DrawAt = new Point((int)(flt * ptDrawMap_PositionAt.X),
                                                   (int)(dblDrawMap_FactorDraw * (ptDrawMap_PositionAt.Y - ptDrawMap_TopChar.Y)));
                                // The mark's colour follows the word analyzer's validity flag:
                                // blue when valid, red otherwise.
                                g.FillRectangle(groupboxWordAnalyzer.SearchResult_Valid ? Brushes.Blue : Brushes.Red, new Rectangle(DrawAt, szDrawMap_Word));
                                intDrawMap_NumDrawn++;
                            }
                            try
                            {
                                intPositionAt = rtxCopy_Text.Text.IndexOf(strWord, intPositionAt + 1);
                            }
                            catch (Exception e)
                            {
                                intPositionAt = -1;
                            }

                        }
                    }
                }

        }

        #endregion

        #region BMP MAP BASE
        Bitmap _bmpMapBase = null;
        Bitmap bmpMapBase
        {
            get => _bmpMapBase;
            set
            {
                if (_bmpMapBase != null) _bmpMapBase.Dispose();
                _bmpMapBase = value;
            }
        }
        #endregion

        private void vScrBar_SizeChanged(object sender, EventArgs e)
        {
            szPic = this.Size;
        }
        Semaphore semMouseClick = new Semaphore(1, 1);

        public void vScrBar_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Nothing happens before the main form reports initialization. The semaphore lets only
            // one wheel event run this body at a time.
            if (!formWordinator.bolInit) return;
            #region OverSend
            semMouseWheel.WaitOne();
            #endregion

            if (panelEditor_PopUp.instance != null && panelEditor_PopUp.instance.Visible)
            {
                int intChangeAmount = 1;
                // With the popup open, each wheel notch moves the popup's view point by one map
                // pixel, down for negative Delta, and the setter re-jumps the popup.
                if (e.Delta < 0)
                {
                    //down
                    ptpnlEditor_PopUpView = new Point(ptpnlEditor_PopUpView.X, ptpnlEditor_PopUpView.Y + intChangeAmount);
                }
                else
                {
                    //up
                    ptpnlEditor_PopUpView = new Point(ptpnlEditor_PopUpView.X, ptpnlEditor_PopUpView.Y - intChangeAmount);
                }
            }
            else
            {
                if (pnlEditor.rtx != null)
                {
                    // Delta is scaled by the system's lines-per-notch over the standard 120 per
                    // notch. With 3 lines, Delta 120 gives 3 line-ups, and Delta -240 gives -6, so
                    // six line-downs.
                    int intChange = (int)((float)e.Delta * (float)System.Windows.Forms.SystemInformation.MouseWheelScrollLines / (float)120);

                    if (intChange > 0)
                    {
                        for (int i = 0; i < intChange; i++) scroll_Up();
                    }
                    else
                    {
                        for (int i = intChange; i < 0; i++) scroll_Down();
                    }
                }
            }



            semMouseWheel.Release();

        }

        Semaphore semMouseWheel = new Semaphore(1, 1);


        public void scroll_Up()
        {
            // Scrolls the editor by sending the Win32 WM_VSCROLL message with the line-up or
            // line-down code in the low word, as a click on the editor's own scroll arrows would.
            formWordinator.SendMessage(pnlEditor.rtx.Handle, WM_VSCROLL,
                   (int)MakeWord(SB_LINEUP, 0), IntPtr.Zero);
        }
        public void scroll_Down()
        {
            formWordinator.SendMessage(pnlEditor.rtx.Handle, WM_VSCROLL,
                    (int)MakeWord(SB_LINEDOWN, 0), IntPtr.Zero);
        }


        public const int WM_VSCROLL = 277;
        public const int SB_LINEUP = 0;
        public const int SB_LINEDOWN = 1;
        /// <summary>
        /// Packs two bytes into a 16-bit value with the high byte shifted left 8. MakeWord(1, 0) is
        /// 1 and MakeWord(0, 1) is 256.
        /// </summary>
        public static uint MakeWord(byte low, byte high)
        {
            return ((uint)high << 8) | low;
        }



        enuVscBarArrow _evsc_ArrowUnderMouse = enuVscBarArrow.none;
        private enuVscBarArrow eVscBar_ArrowUnderMouse
        {
            get => _evsc_ArrowUnderMouse; set
            {
                // Redraws only on a real change, so repeated mouse-move ticks over the same arrow
                // do not repaint.
                if (_evsc_ArrowUnderMouse != value)
                {
                    _evsc_ArrowUnderMouse = value;
                    Draw();
                }
            }
        }

        public static classNotesInfo cNoteProject_Recall { get => classProject.cNoteProject_Recall; set => classProject.cNoteProject_Recall = value; }
        public static classNotesInfo cParent => groupboxFileExplorer.cParent;
        public static classProject cProject => formWordinator.cProject;


        private List<int> lstChapter_ScrollTops()
        {
            List<int> ans = new List<int>();
            bool bolRetry = true;
            // Collects each child note's ScrollTop by following Next from the parent's first
            // child. When a negative ScrollTop is met, the first child's ScrollTop is set to 0 and
            // the whole walk starts again with a fresh list.
            while (bolRetry)
            {
                bolRetry = false;
                ans = new List<int>();
                if (cParent != null && cParent.lstChildNotes.Count > 0)
                {
                    for (classNotesInfo c0 = cParent.lstChildNotes[0]; c0 != null; c0 = c0.Next)
                    {
                        if (c0.ScrollTop < 0)
                        {
                            cParent.lstChildNotes[0].ScrollTop = 0;
                            bolRetry = true;
                            break;
                        }
                        ans.Add(c0.ScrollTop);
                    }
                }
            }
            return ans;
        }





        #region DRAW

        public bool bolNeedsZoomReset = false;
        private Bitmap _bmp_NotDrawn = null;
        public bool bolIgnoreDraw = false;
        private Rectangle recVisible_DRAW = new Rectangle();

        public void Draw()
        {
            // Drawing needs a live rich text box and a base bitmap, so nothing is shown until
            // CalculateSize has run once.
            if (!(pnlEditor.rtx != null && !(pnlEditor.rtx.IsDisposed))) return;
            if (bmpMapBase == null) return;
            try
            {
                if (bolIgnoreDraw) return;
                recDrawMap_RtxAbsolute_Calculate();
                #region SP
                // Chapter hit regions are rebuilt on every draw, so the mouse lookup always
                // matches what was last painted.
                cSP.Reset();
                #endregion

                Point ptMouseGlobal = Control.MousePosition;
                int intSelector = 5;
                try
                {
                    Point ptMap_GlobalPosition = this.PointToScreen(new Point(0, 0));
                    // The up and down arrows are only painted while this test finds the cursor
                    // over the control.
                    bool bolUserIsMousingOverMyMap = classMath3.PointIsInsideARectangle(ptMouseGlobal, new Rectangle(ptMap_GlobalPosition, this.Size));
                    Point ptMouse_Local = new Point(ptMouseGlobal.X - ptMap_GlobalPosition.X, ptMouseGlobal.Y - ptMap_GlobalPosition.Y);

                    // The arrow rectangles are recomputed each draw from the current height, and
                    // tmrMouseMove_Tick hit-tests against them.
                    recScrollBar_Arrow_Up = new Rectangle(0, 0, szArrowEnds.Width, szArrowEnds.Height);
                    recScrollBar_Arrow_Down = new Rectangle(0, this.Height - szArrowEnds.Height, szArrowEnds.Width, szArrowEnds.Height);
                    // The composed image is as wide as the control and as tall as the base bitmap
                    // plus both arrow bands. The map region sits at the base bitmap's size just
                    // below the up arrow.
                    Bitmap bmp = new Bitmap(Width, bmpMapBase.Height + 2 * szArrowEnds.Height);

                    recMapOutline.Location = new Point(0, szArrowEnds.Height);
                    recMapOutline.Size = bmpMapBase.Size;
                    Graphics gDst = Graphics.FromImage(bmp);
                    var rtbBackColor = Color.FromArgb(240, 240, 240);

                    gDst.FillRectangle(new SolidBrush(rtbBackColor), recMapOutline); // for backcolor match, not a border of any sort
                    Point ptHighlightEnd = pnlEditor.rtx.GetPositionFromCharIndex(Focus_IndexEnd);
                    int intlastPosition_Y = ptHighlightEnd.Y - recDrawMapAbsolute_RTX.Top + 17;
                    Rectangle recHighlightWindow = new Rectangle(0, 0, pnlEditor.rtx.Width, intlastPosition_Y);
                    // KEY maps editor pixels to base-bitmap pixels for the overlays; it uses a
                    // different height than dblDrawMap_FactorDraw, which places the hits.
                    double KEY = (double)bmpMapBase.Height / (double)recHighlightWindow.Height;
                    #region DRAW THE VSCRBAR VISIBLE AREA 

                    // The pink band runs from the character the editor keeps as its reference
                    // index down to the end of the text, shifted below the up arrow.
                    int intCenterOfRTXText = pnlEditor.rtx.KeepTextIndex;
                    Point ptInCenter = pnlEditor.rtx.GetPositionFromCharIndex(intCenterOfRTXText);
                    Point ptSearchEnd_ABS = pnlEditor.rtx.GetPositionFromCharIndex(pnlEditor.rtx.Text.Length - 1);



                    #region
                    try
                    {
                        //get the exact 0,0 corner of the map
                        Rectangle recHighlight_ABS = new Rectangle(0, ptInCenter.Y - recDrawMapAbsolute_RTX.Top, pnlEditor.rtx.Width, ptSearchEnd_ABS.Y - ptInCenter.Y);

                        Rectangle recDraw_BrightArea = new Rectangle(0, (int)(recHighlight_ABS.Top * KEY) + szArrowEnds.Height, bmpMapBase.Width, (int)(recHighlight_ABS.Height * KEY));
                        // Overlay boxes are 20 pixels wider than the base bitmap and centred in
                        // the width left after the 12-pixel strip.
                        Rectangle recDraw_Draw = new Rectangle(new Point((Width - recDraw_BrightArea.Width - intScrollBarWidth) / 2, recDraw_BrightArea.Top), new Size(recDraw_BrightArea.Width + 4 * intSelector, recDraw_BrightArea.Height));
                        SolidBrush sldDraw_LightPink = new SolidBrush(Color.LightPink);
                        if (!pnlEditor.IAmPolishTable) gDst.FillRectangle(sldDraw_LightPink, recDraw_Draw);

                        Rectangle recVisible = recVisible_SOURCE_Calculate();

                        // The yellow box marks the editor's visible lines at the same scale. It
                        // keeps a minimum of 3 by 2 pixels so it never disappears, and
                        // vScrBar_MouseDown uses its final rectangle to compute the grab offset.
                        recDraw_BrightArea = new Rectangle(0, (int)(recVisible.Top * KEY) + szArrowEnds.Height, bmpMapBase.Width, (int)(recVisible.Height * KEY));
                        recVisible_DRAW.Size = new Size(recDraw_BrightArea.Width + 4 * intSelector, recDraw_BrightArea.Height);
                        recVisible_DRAW.Location = new Point((Width - recVisible_DRAW.Width - intScrollBarWidth) / 2, recDraw_BrightArea.Top);
                        if (recVisible_DRAW.Width < 3) recVisible_DRAW.Width = 3;
                        if (recVisible_DRAW.Height < 2) recVisible_DRAW.Height = 2;
                        SolidBrush sldDraw_Yellow = new SolidBrush(Color.Yellow);
                        gDst.FillRectangle(sldDraw_Yellow, recVisible_DRAW);

                        Point ptDrawLine = recDraw_Draw.Location;
                        // A red line is drawn across at the top of the pink band, except in the
                        // polish-table editor.
                        if (!pnlEditor.IAmPolishTable) gDst.DrawLine(Pens.Red, ptDrawLine, new Point(bmp.Width, ptDrawLine.Y));
                    }
                    catch (Exception ex) { }

                    #endregion

                    #endregion
                    #region DRAW THE SP AREA
                    cSP.lstElements.Clear();
                    if (!pnlEditor.IAmPolishTable)
                    {
                        // Chapter markers are drawn only when the focused editor holds one of the
                        // project recall notes' children.
                        if (pnlFocused != null && cNoteProject_Recall.lstChildNotes.Contains(pnlFocused.cNoteLoaded))
                        {
                            List<int> lstScrollTops = lstChapter_ScrollTops();
                            int intHeight = 8;
                            Point ptLocalPosition = new Point(this.Width - intHeight, 0);
                            if (lstScrollTops.Count > 0)
                            {
                                // Total height is the last child's ScrollTop plus its
                                // ScrollHeight. With tops 0, 500, 1500 and a last height of 500,
                                // the total is 2000.
                                float fltTotalHeight = lstScrollTops.Count > 0 ? lstScrollTops[lstScrollTops.Count - 1] : 0;
                                if (cParent.lstChildNotes.Count > 0) fltTotalHeight += cParent.lstChildNotes[cParent.lstChildNotes.Count - 1].ScrollHeight;
                                for (int intChapter = 1; intChapter < lstScrollTops.Count && intChapter < cNoteProject_Recall.lstChildNotes.Count; intChapter++)
                                {
                                    int scrollTop = lstScrollTops[intChapter];
                                    // Each chapter's line sits at its share of the total height.
                                    // With a 626-pixel image and a top of 500 out of 2000, the
                                    // line is at 156.
                                    float flt = scrollTop / (fltTotalHeight != 0f ? fltTotalHeight : 1f);

                                    int y = (int)(bmp.Height * flt);
                                    Point ptLocalDraw = new Point(ptLocalPosition.X, y);
                                    Point ptLocalDraw2 = new Point(this.Width, y);
                                    gDst.DrawLine(Pens.Green, ptLocalDraw, ptLocalDraw2);
                                    #region SEARCH AND PRUNE
                                    // The right 8-pixel strip between the previous line and this
                                    // one becomes a hit region for the previous chapter. The first
                                    // chapter spans 0 to 156 in the example, and the area below
                                    // the final line gets no region.
                                    classSweepAndPrune.classElement el = new classSweepAndPrune.classElement(ref cSP);
                                    el.rec = new Rectangle(ptLocalPosition, new Size(intHeight, y - ptLocalPosition.Y));
                                    classNotesInfo c = cNoteProject_Recall.lstChildNotes[intChapter - 1];
                                    el.obj = c;
                                    cSP.Add(ref el);
                                    #endregion

                                    // The region of the note open in the focused editor gets a
                                    // black triangle, pointing left from the right edge. A
                                    // zero-height region is widened by 2 pixels each way so the
                                    // triangle stays visible.
                                    if (c == pnlFocused.cNoteLoaded)
                                    {//locate child
                                        int selected = intHeight;
                                        if (ptLocalPosition.Y == ptLocalDraw2.Y)
                                        {
                                            ptLocalPosition.Y -= 2;
                                            ptLocalDraw2.Y +=  2;
                                        }
                                        Point ptLocalH = new Point(this.Width, ptLocalPosition.Y);
                                        Point ptLocalH2 = new Point(this.Width, ptLocalDraw2.Y);
                                        Point ptLocalH3 = new Point(ptLocalDraw.X, (ptLocalPosition.Y + (ptLocalDraw2.Y - ptLocalPosition.Y) / 2));
                                        Point[] arr = new Point[3]
                                        {
                                            ptLocalH, ptLocalH2,ptLocalH3
                                        };
                                      gDst.FillPolygon(Brushes.Black, arr);
                                    }
                                    else if ((c == groupboxFileExplorer.panelSPFileExplorer_Controls.NoteEdit) && bolDrawNoteSelected)
                                    {// the user has scrolled somewhere via the assemble tree, so we draw another indicator for it
                                        // The circle's radius is half the region height, replaced
                                        // by 3 when that exceeds 4, centred across the control's
                                        // width.
                                        int radius = ptLocalDraw2.Y - ptLocalPosition.Y;
                                        int intRadiusDiv = radius / 2;
                                         if (intRadiusDiv > 4) intRadiusDiv = 3;
                                        Point ptCenter = new Point((Width) / 2, ptLocalPosition.Y + intRadiusDiv);
                                        Pen pen = new Pen(Brushes.Green, 2);
                                        gDst.DrawEllipse(pen, new RectangleF(ptCenter.X - intRadiusDiv, ptCenter.Y - intRadiusDiv, 2 * intRadiusDiv, 2 * intRadiusDiv));
                                    }



                                    ptLocalPosition = ptLocalDraw;
                                }
                            }
                        }
                    }
                    #endregion




                    // The transparent base bitmap with the hit marks is laid over the bands so the
                    // marks stay on top.
                    gDst.DrawImage(bmpMapBase, recMapOutline.Location);

                    #region DRAW THE COLORED WORD LOCATION WITHIN THE VSCRBAR
                    // The caret gets a green square whose side is the hit-mark height, placed with
                    // the same scales as the hits.
                    Point ptChar = pnlEditor.rtx.GetPositionFromCharIndex(pnlEditor.rtx.SelectionStart);
                    float fltW = (float)Width / (float)recDrawMap_Source.Width;
                    Point ptDstDraw = new Point(recMapOutline.X + (int)(fltW * ptChar.X), (int)recScrollBar_Arrow_Up.Bottom + (int)(dblDrawMap_FactorDraw * (ptChar.Y - ptDrawMap_TopChar.Y)));
                    gDst.FillRectangle(Brushes.Green, new Rectangle(ptDstDraw, new Size((int)(szDrawMap_Word.Height), (int)(szDrawMap_Word.Height))));
                    #endregion


                    #region HEIGHT ARROWS
                    if (bolUserIsMousingOverMyMap)
                    {
                        gDst.DrawImage((eVscBar_ArrowUnderMouse == enuVscBarArrow.Up) ? Resources.vScrBar_Arrow_Up_Highlight : Resources.vScrBar_Arrow_Up, recScrollBar_Arrow_Up.Location);
                        gDst.DrawImage((eVscBar_ArrowUnderMouse == enuVscBarArrow.Down) ? Resources.vScrBar_Arrow_Down_Highlight : Resources.vScrBar_Arrow_Down, recScrollBar_Arrow_Down.Location);
                    }
                    #endregion

                    #region PolishTable_DrawBox
                    // The clause outline is built in editor pixels, then scaled by KEY and shifted
                    // below the up arrow.
                    if (PolishTable_DrawBox)
                    {// draw language clause outline
                        var cEntry = groupboxPolishTable.cEntryLoaded;
                        if (cEntry != null)
                        {
                            if (formWordinator.pnlEditor_Focused != null)
                            {
                                var pnl = formWordinator.pnlEditor_Focused;
                                var cClause = pnl.cGrammar.cClauseByType(pnl.cGrammar.eType);
                                if (cClause.Valid)
                                {
                                    Pen penActive = Pens.Green;

                                    List<Point> lstLocal = new List<Point>();
                                    Point ptClauseStart = formWordinator.pnlEditor_Focused.rtx.GetPositionFromCharIndex(cClause.Start);
                                    Point ptClauseEnd = formWordinator.pnlEditor_Focused.rtx.GetPositionFromCharIndex(cClause.End);
                                    int intYDiff = ptClauseEnd.Y - ptClauseStart.Y;
                                    // Subtracting the absolute rectangle's Y changes nothing here,
                                    // because recDrawMap_RtxAbsolute_Calculate always puts that
                                    // rectangle at 0.
                                    ptClauseStart.Y -= recDrawMapAbsolute_RTX.Y;
                                    ptClauseEnd.Y -= recDrawMapAbsolute_RTX.Y;
                                    // A clause within one line becomes a two-point polygon, i.e. a
                                    // line. Otherwise an eight-point outline follows the ragged
                                    // first and last lines of the clause, one line height deep.
                                    if (intYDiff < 1)
                                    {
                                        lstLocal.Add(ptClauseStart);
                                        lstLocal.Add(ptClauseEnd);
                                    }
                                    else
                                    {
                                        Size szWord = TextRenderer.MeasureText("myMkYY", formWordinator.pnlEditor_Focused.rtx.SelectionFont);
                                        int intWordHeight = szWord.Height;
                                        // The line height comes from measuring a sample text in
                                        // the selection font. If that height is taller than the
                                        // clause's vertical span, a height of 1 is used instead.
                                        if (intWordHeight > intYDiff ) intWordHeight = 1;
                                        //top left
                                        lstLocal.Add(ptClauseStart);
                                        //top right
                                        Point ptRight = new Point(formWordinator.pnlEditor_Focused.rtx.Width, ptClauseStart.Y);
                                        lstLocal.Add(ptRight);
                                        Point ptRightDown = new Point(ptRight.X, ptRight.Y + intWordHeight);
                                        lstLocal.Add(ptRightDown);
                                        //Botom left
                                        lstLocal.Add(ptClauseEnd);
                                        Point ptBottomRight = new Point(ptClauseEnd.X, ptClauseEnd.Y + intWordHeight);
                                        lstLocal.Add(ptBottomRight);
                                        Point ptBottomLeft = new Point(0, ptBottomRight.Y);
                                        lstLocal.Add(ptBottomLeft);



                                        Point ptUpLeftDown =new Point(0, ptClauseStart.Y + intWordHeight);
                                        lstLocal.Add(ptUpLeftDown);
                                        Point ptUpLeft = new Point(ptClauseStart.X, ptUpLeftDown.Y);
                                        lstLocal.Add(ptUpLeft);
                                    }




                                    List<Point> lstDraw = new List<Point>();
                                    foreach (Point step in lstLocal)
                                    {
                                        Point pt = new Point((int)(step.X * KEY), (int)(step.Y * KEY) + recScrollBar_Arrow_Up.Height);
                                        lstDraw.Add(pt);
                                    }

                                    gDst.DrawPolygon(penActive, lstDraw.ToArray());
                                }

                            }
                        }


                    }
                    #endregion
                    gDst.Dispose();
                    #region MOVE ON
                    // The composed bitmap is stretched to the control, so the arrow rows and map
                    // scale with it.
                    SizeMode = PictureBoxSizeMode.StretchImage;

                    Image = bmp;

                    this.Refresh();
                    #endregion

                }
                catch (Exception er)
                {
                }

            }
            catch (Exception er) { }
        }


        #endregion




        private void tmrDrawNoteSelected_Reset_Tick(object sender, EventArgs e)
        {
            // Runs when the 15-second ticket fires, removing the file-explorer circle from the
            // map.
            bolDrawNoteSelected = false;
            Draw();
        }

        private double ScaleFactor
        {
            get
            {
                // Ratio of control height to full text height. Height 600 over text 3000 gives
                // 0.2, so 1000 editor pixels map to 200 and back.
                return ((double)Height / (double)recDrawMapAbsolute_RTX.Height);

            }
        }
        private int Scale_RTX_to_ScrollBar(int intPixels_RTX)
        {
            int ans = (int)((double)intPixels_RTX * ScaleFactor);
            return ans;

        }
        private int Scale_ScrollBar_to_RTX(int intPixels_ScrBr)
        {
            int ans = (int)(intPixels_ScrBr / ScaleFactor);
            return ans;
        }
        private void Draw_ScrollBar(ref Graphics g)
        {
            // Lays out a 12-pixel strip at the right edge with a gray grabber from the scaled
            // focus top to the scaled focus bottom. It also stores both rectangles in recScrollBar
            // and recScrollBar_Grabber.
            Point ptLocation = new Point(this.Width - intScrollBarWidth, 0);
            Size szSize = new Size(intScrollBarWidth, this.Height);
            recScrollBar = new Rectangle(ptLocation, szSize);

            int TopInOverlay = Scale_RTX_to_ScrollBar(FocusAbsolute_Top);
            int BottomInOverlay = Scale_RTX_to_ScrollBar(FocusAbsolute_Bottom);

            Point ptLocationOverlay = new Point(recScrollBar.Left, TopInOverlay);
            Size szSizeOverlay = new Size(recScrollBar.Width, BottomInOverlay - TopInOverlay);
            recScrollBar_Grabber = new Rectangle(ptLocationOverlay, szSizeOverlay);
            g.FillRectangle(Brushes.LightGray, recScrollBar);
            g.FillRectangle(Brushes.Gray, recScrollBar_Grabber);
        }

        private int intScrollBarWidth = 12;
        #region bmp PLUGINS;
        private void bmp_NotDrawn_Reset()
        {
        }
        public Bitmap bmp_NotDrawn
        {
            get
            {
                // The 300 by 600 bitmap is created once and repainted on every read. It shows the
                // quoted word and "not drawn" centred on gray, with the current Word used only
                // while a popup instance exists.
                if (_bmp_NotDrawn == null) _bmp_NotDrawn = new Bitmap(300, 600);
                using (Graphics g = Graphics.FromImage(_bmp_NotDrawn))
                {
                    g.FillRectangle(Brushes.Gray, new Rectangle(0, 0, _bmp_NotDrawn.Width, _bmp_NotDrawn.Height));
                    string strWord = panelEditor_PopUp.instance != null ? Word : "words";
                    string str = "\"" + strWord + "\"\r\n not drawn";
                    Font f = new Font("Arial", 12, FontStyle.Bold);
                    Size sz = TextRenderer.MeasureText(str, f);
                    g.DrawString(str, f, Brushes.Black, new Point((_bmp_NotDrawn.Width - sz.Width) / 2, (_bmp_NotDrawn.Height - sz.Height) / 2));
                }
                return _bmp_NotDrawn;
            }
        }

        #endregion
    }
}
