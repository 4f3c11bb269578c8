/*
 * Draws an on-screen keyboard in a tab page and turns mouse actions on it into commands for the
 * selected editor panel. buildKeyList scans a marker bitmap for key rectangles, pairs them in
 * order with ArrayKeys, and files each key in the shared sweep-and-prune index cSP and in a tree
 * keyed by Keys. The modifier combination in eKeyCombo picks a list of key meanings that Display
 * paints, in color with labels, onto a fresh keyboard image. Mouse moves find the key under the
 * cursor for highlight and heading; clicks toggle modifiers or send keystrokes; the wheel scrolls.
 * Static members reach the panel through instance, set in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;
using Wordinator.Properties;
using ObdeRen;
using Math3;
using StringLibrary;
using Wordinator;
using enuUserType = Wordinator.enuUserType;



namespace Wordinator
{
    /// <summary>
    /// Works as a single on-screen keyboard: the constructor stores itself in the static instance
    /// field, and the static properties, the eState and eKeyCombo setters and the nested selector
    /// all reach the panel through it, so a second panel would take over every one of those paths.
    /// </summary>
    public class panelKeyboard : Panel
    {
        /// <summary>
        /// Read on each click; when it equals viewer, clicked keys still change the display but no
        /// keystroke is sent to the editor.
        /// </summary>
        public static enuUserType eUserType => formWordinator.eUserType;
        /// <summary>
        /// Used only when the mouse is over no key, to reset that editor's click action; the other
        /// cursor paths act on pnlSelected instead.
        /// </summary>
        public static panelEditor pnlFocused { get { return formWordinator.pnlEditor_Focused; } }
        /// <summary>
        /// Written by the constructor; static members that redraw or lay out the panel either
        /// null-check it or assume a panel already exists.
        /// </summary>
        public static panelKeyboard instance = null;
        /// <summary>
        /// Pop-out list of the eight modifier combinations; null until the constructor assigns it,
        /// which placeobjects checks before laying it out.
        /// </summary>
        public pictureboxModKeySelector picModKeySelector = null;
        /// <summary>
        /// One-slot semaphore, so only one mouse-move handler at a time maps the cursor and changes
        /// cKeyUnderMouse.
        /// </summary>
        private static Semaphore semPicMouseMove = new Semaphore(1, 1);
        /// <summary>
        /// One-slot semaphore held while Display swaps bmpMyImage and the picture box image and
        /// disposes the old ones.
        /// </summary>
        private static Semaphore semDraw = new Semaphore(1, 1);
        /// <summary>
        /// Color painted over the inside of a key's frame bitmap and then made transparent in
        /// classKey.bmpTransparentFrame; any dull-bitmap pixel of the same color turns transparent
        /// as well.
        /// </summary>
        private static Color clrTransparent = Color.White;
        /// <summary>
        /// Hit-test index holding one element per key rectangle, in keyboard-bitmap pixels;
        /// classKey.insert adds to it, buildKeyList clears it, mouse moves search it and Display
        /// walks it to reset every key's Valid flag.
        /// </summary>
        public static classSweepAndPrune cSP = new classSweepAndPrune();
        /// <summary>
        /// Shows the rendered keyboard stretched to its own size, so mouse positions on it must be
        /// scaled back to bitmap pixels before a hit test.
        /// </summary>
        private PictureBox pic = new PictureBox();
        /// <summary>
        /// Its height sets where the keyboard picture starts and how large the collapsed selector
        /// is; its text comes from Heading_Set.
        /// </summary>
        private Label lblHeading = new Label();
        private static RichTextBox _rtxUI = null;
        public static RichTextBox rtxUI
        {
            get { return _rtxUI; }
            set
            {
                // Assigns only on a change of reference; nothing else happens when the value is
                // set.
                if (_rtxUI != value)
                {

                    _rtxUI = value;
                }
            }
        }
        /// <summary>
        /// Combination shown before eState left idle, restored when eState returns to idle.
        /// </summary>
        private static enuKeyCombo eKeyCombo_StateIdle = enuKeyCombo.Idle;
        private static enuKeyboard_States _eState = enuKeyboard_States.idle;

        /// <summary>
        /// On a real change the setter redraws at once. Entering WordColumnTab or KeyboardAction
        /// saves the current combination and forces the Idle combination, whose key list Idle_Keys
        /// fills per state; returning to idle redraws the saved one. Example: with A_Alt shown,
        /// setting WordColumnTab saves A_Alt and shows the column move keys, and setting idle again
        /// calls Display(true, A_Alt). The new value is stored before the switch, so Idle_Keys
        /// already sees it.
        /// </summary>
        public static enuKeyboard_States eState
        {
            get { return _eState; }
            set
            {
                if (_eState != value)
                {
                    _eState = value;

                    switch (eState)
                    {
                        case enuKeyboard_States.idle:
                            // Goes through pnlKeyboard, so the panel must have been constructed
                            // before eState changes.
                            pnlKeyboard.Display(true, eKeyCombo_StateIdle);
                            break;

                        case enuKeyboard_States.KeyboardAction:
                            // Redisplaying with Idle also clears all three modifier flags through
                            // the eKeyCombo setter, so the saved value is the only record of them.
                            eKeyCombo_StateIdle = eKeyCombo;
                            pnlKeyboard.Display(true, enuKeyCombo.Idle);
                            break;

                        case enuKeyboard_States.WordColumnTab:
                            eKeyCombo_StateIdle = eKeyCombo;
                            pnlKeyboard.Display(true, enuKeyCombo.Idle);
                            break;
                    }
                }
            }
        }

        public enum enuKeyboard_States
        {
            idle,
            WordColumnTab,
            KeyboardAction
        }

        /// <summary>
        /// Same value as ModKeyPanel_Left under a read-only name.
        /// </summary>
        public static bool PositionLeft => ModKeyPanel_Left;
        public static panelKeyboard pnlKeyboard => instance;
        private static classEventController cEventController => formWordinator.cEventController;

        private static Bitmap _bmpKeyBoard_Highlight = null;
        /// <summary>
        /// Each color bitmap is created from its resource on the first read and then reused for the
        /// life of the process; Display copies key rectangles out of these at the same pixel
        /// positions they have on the main image.
        /// </summary>
        public static Bitmap bmpKeyboard_Highlight
        {
            get
            {
                // The null check means the bitmap is built on the first read only; later reads
                // return the same object.
                if (_bmpKeyBoard_Highlight == null) _bmpKeyBoard_Highlight = new Bitmap(Resources.Keyboard_SOURCE);
                return _bmpKeyBoard_Highlight;
            }
        }

        private static Bitmap _bmpKeyBoard_Blue = null;
        /// <summary>
        /// Besides coloring keys, its width and height give the aspect ratio in
        /// ResizeToFitContainer and the scale stored in fltSize.
        /// </summary>
        public static Bitmap bmpKeyboard_Blue
        {
            get
            {
                if (_bmpKeyBoard_Blue == null) _bmpKeyBoard_Blue = new Bitmap(Resources.Keyboard_BLUE);
                return _bmpKeyBoard_Blue;
            }
        }

        private static Bitmap _bmpKeyBoard_Turquoise = null;
        public static Bitmap bmpKeyboard_Turquoise
        {
            get
            {
                if (_bmpKeyBoard_Turquoise == null) _bmpKeyBoard_Turquoise = new Bitmap(Resources.Keyboard_Turquoise);
                return _bmpKeyBoard_Turquoise;
            }
        }

        private static Bitmap _bmpKeyBoard_Pink = null;
        public static Bitmap bmpKeyboard_Pink
        {
            get
            {
                if (_bmpKeyBoard_Pink == null) _bmpKeyBoard_Pink = new Bitmap(Resources.Keyboard_PINK);
                return _bmpKeyBoard_Pink;
            }
        }

        private static Bitmap _bmpKeyBoard_Green = null;
        /// <summary>
        /// Its proportions also set the picture box height in placeobjects.
        /// </summary>
        public static Bitmap bmpKeyboard_Green
        {
            get
            {
                if (_bmpKeyBoard_Green == null) _bmpKeyBoard_Green = new Bitmap(Resources.Keyboard_GREEN);
                return _bmpKeyBoard_Green;
            }
        }

        private static Bitmap _bmpKeyBoard_Bright_Green = null;
        public static Bitmap bmpKeyboard_Bright_Green
        {
            get
            {
                if (_bmpKeyBoard_Bright_Green == null) _bmpKeyBoard_Bright_Green = new Bitmap(Resources.Keyboard_Bright_GREEN);
                return _bmpKeyBoard_Bright_Green;
            }
        }

        private static Bitmap _bmpKeyBoard_Yellow = null;
        public static Bitmap bmpKeyboard_Yellow
        {
            get
            {
                if (_bmpKeyBoard_Yellow == null) _bmpKeyBoard_Yellow = new Bitmap(Resources.Keyboard_YELLOW);
                return _bmpKeyBoard_Yellow;
            }
        }

        private static Bitmap _bmpKeyBoard_Orange = null;
        public static Bitmap bmpKeyboard_Orange
        {
            get
            {
                if (_bmpKeyBoard_Orange == null) _bmpKeyBoard_Orange = new Bitmap(Resources.Keyboard_Orange);
                return _bmpKeyBoard_Orange;
            }
        }

        private static Bitmap _bmpKeyBoard_Red = null;
        public static Bitmap bmpKeyboard_Red
        {
            get
            {
                if (_bmpKeyBoard_Red == null) _bmpKeyBoard_Red = new Bitmap(Resources.Keyboard_Red);
                return _bmpKeyBoard_Red;
            }
        }

        private static Bitmap _bmpMyImage = null;
        /// <summary>
        /// The keyboard image Display last rendered, in bitmap pixels; Highlight_Key copies it
        /// before drawing, mouse moves scale against its size, and Display disposes the previous
        /// one when it assigns a new one.
        /// </summary>
        public static Bitmap bmpMyImage
        {
            get { return _bmpMyImage; }
            set { _bmpMyImage = value; }
        }

        private static Point _ptLoad_Location = new Point();
        /// <summary>
        /// Applied as the panel's Location when the constructor runs.
        /// </summary>
        public static Point ptLoad_Location
        {
            get { return _ptLoad_Location; }
            set { _ptLoad_Location = value; }
        }

        /// <summary>
        /// Toggled one at a time by clicks on modifier keys and overwritten together by the
        /// eKeyCombo setter; KeyCombo reads them back into a combination.
        /// </summary>
        private static bool bolModifier_Ctrl = false;
        private static bool bolModifier_Atl = false;
        private static bool bolModifier_Shift = false;
        /// <summary>
        /// Starts true; a double click on the panel or heading flips it through ModKeyPanel_Left.
        /// </summary>
        private static bool bolModKeyPanel_Left = true;
        /// <summary>
        /// Static, so the key scan runs once per process; it is set only after a scan that found
        /// the edge marker.
        /// </summary>
        private static bool bolInit = false;

        /// <summary>
        /// Order must match the order in which buildKeyList finds key rectangles: rows top to
        /// bottom and keys left to right within a row. The nth rectangle found receives the nth
        /// entry, and scanning stops once all entries are used. Example: the first rectangle of the
        /// top row becomes Escape and the next one F1.
        /// </summary>
        private static Keys[] ArrayKeys = new Keys[]
        {
            Keys.Escape, Keys.F1, Keys.F2, Keys.F3, Keys.F4, Keys.F5, Keys.F6, Keys.F7, Keys.F8, Keys.F9, Keys.F10, Keys.F11, Keys.F12, Keys.Snapshot, Keys.Scroll, Keys.Pause,
            Keys.Oemtilde, Keys.D1, Keys.D2, Keys.D3, Keys.D4, Keys.D5, Keys.D6, Keys.D7, Keys.D8, Keys.D9, Keys.D0, Keys.OemMinus, Keys.Oemplus, Keys.Back, Keys.Insert, Keys.Home, Keys.Prior,
            Keys.Tab, Keys.Q, Keys.W, Keys.E, Keys.R, Keys.T, Keys.Y, Keys.U, Keys.I, Keys.O, Keys.P, Keys.OemOpenBrackets, Keys.OemCloseBrackets, Keys.OemPipe, Keys.Delete, Keys.End, Keys.Next,
            Keys.Capital, Keys.A, Keys.S, Keys.D, Keys.F, Keys.G, Keys.H, Keys.J, Keys.K, Keys.L, Keys.OemSemicolon, Keys.OemQuotes, Keys.Return,
            Keys.LShiftKey, Keys.Z, Keys.X, Keys.C, Keys.V, Keys.B, Keys.N, Keys.M, Keys.Oemcomma, Keys.OemPeriod, Keys.OemQuestion, Keys.ShiftKey, Keys.Up,
            Keys.Control, Keys.LWin, Keys.Alt, Keys.Space, Keys.Cancel, Keys.Apps, Keys.ControlKey, Keys.Left, Keys.Down, Keys.Right
        };

        /// <summary>
        /// Order matters: instance is set first because the selector's constructor reads this
        /// panel's heading label, and the key scan runs before any mouse handler can search cSP.
        /// </summary>
        public panelKeyboard()
        {

            instance = this;
            this.BackColor = Color.White;
            // The panel lives on the keyboard tab page, and resizing that page rescales the panel
            // through ResizeToFitContainer.
            tbPgKeyboard.Controls.Add(this);
            tbPgKeyboard.SizeChanged += tbPgKeyboard_Sizechanged;

            buildKeyList();
            Controls.Add(lblHeading);
            lblHeading.Font = new Font("Arial", 10);
            lblHeading.Text = "";
            lblHeading.BorderStyle = BorderStyle.Fixed3D;
            lblHeading.DoubleClick += _doubleClick;

            Controls.Add(pic);
            pic.SizeMode = PictureBoxSizeMode.StretchImage;
            pic.MouseClick += picKeyboard_MouseClick;
            pic.MouseMove += picKeyboard_MouseMove;
            pic.MouseLeave += picKeyboard_MouseLeave;
            pic.MouseWheel += picKeyboard_MouseWheel;

            picModKeySelector = new pictureboxModKeySelector();
            Controls.Add(picModKeySelector);
            // Setting Collapsed calls instance.placeobjects, which works here because instance was
            // set above.
            picModKeySelector.Collapsed = true;

            var a = cEventController;
            // Obtains a ticket from the shared event controller that calls TmrDisplay_Tick;
            // Display_Reset reschedules it while the panel is hidden instead of drawing.
            cEventTicket_Display = a.Ticket("pnlKeyboard_Display", 500, TmrDisplay_Tick);

            this.VisibleChanged += panelKeyboard_VisibleChanged;
            this.SizeChanged += panelKeyboard_SizeChanged;
            this.Location = ptLoad_Location;
            DoubleClick += _doubleClick;
        }
        /// <summary>
        /// Ratio of displayed keyboard width to bitmap width, set by placeobjects; an 800-pixel
        /// picture of a 1600-pixel bitmap gives 0.5.
        /// </summary>
        public float fltSize
        {
            get { return _fltSize; }
            set { _fltSize = value; }
        }

        private float _fltSize = 1;
        private void tbPgKeyboard_Sizechanged(object sender, EventArgs e)
        {
            ResizeToFitContainer();
        }
        /// <summary>
        /// Forces the same fit that a tab page resize triggers, when a panel exists.
        /// </summary>
        public static void debug()
        {
            if (instance != null)
            {
                instance.ResizeToFitContainer();
            }
        }
        /// <summary>
        /// Fits the panel inside the tab page while keeping the keyboard bitmap's proportions. If
        /// the bitmap is taller relative to its width than the free area below the heading, height
        /// is the limit and width follows; otherwise width is the limit. Example: bitmap 1000 by
        /// 400 (ratio 0.4), page 800 by 500, heading bottom 20: the free ratio 480/800 is 0.6, so
        /// width 800 and keyboard height 320, and the panel gets 800 by 320 plus the heading
        /// height.
        /// </summary>
        public void ResizeToFitContainer()
        {
            float hwRatio_Key = (float)bmpKeyboard_Blue.Height / (float)bmpKeyboard_Blue.Width;
            float hwRatio_Container = (float)(tbPgKeyboard.Height - lblHeading.Bottom) / (float)tbPgKeyboard.Width;

            Size newSize = new Size();

            if (hwRatio_Key > hwRatio_Container)
            {
                newSize.Height = tbPgKeyboard.Height - lblHeading.Height;
                newSize.Width = (int)((float)newSize.Height / hwRatio_Key);
            }
            else
            {
                newSize.Width = tbPgKeyboard.Width;
                newSize.Height = (int)((float)newSize.Width * hwRatio_Key);
            }
            // Heading height is added back because the heading sits above the keyboard picture
            // inside the panel.
            Size = new Size(newSize.Width, newSize.Height + lblHeading.Height);
        }
        /// <summary>
        /// Shared by the panel and heading double clicks.
        /// </summary>
        private void _doubleClick(object sender, EventArgs e)
        {
            ModKeyPanel_Left = !ModKeyPanel_Left;
        }
        /// <summary>
        /// In the idle state the heading starts with the hovered key name minus any Oem prefix and
        /// a colon, then the meaning text, or the key's own text if it has none, with line breaks
        /// turned into spaces. Example: OemQuestion with meaning Toggle Punctuation becomes
        /// Question:Toggle Punctuation. With no hovered key it shows the combination name. In other
        /// states there is no key-name prefix and the fallback is the state name.
        /// </summary>
        public void Heading_Set()
        {
            string s = "";
            switch (eState)
            {
                case enuKeyboard_States.idle:
                    s = cKeyUnderMouse != null ? cKeyUnderMouse.key.ToString().Replace("Oem", "") + ":" : "";

                    if (cKeyUnderMouse != null)
                    {
                        // The newline becomes a space and the carriage return is dropped, so a
                        // two-line label reads as two words with one space between them.
                        if (cKeyUnderMouse.cMeaning != null) s += cKeyUnderMouse.cMeaning.Text.Replace("\n", " ").Replace("\r", "");
                        else s += cKeyUnderMouse.Text.Replace("\n", " ").Replace("\r", "");
                    }
                    else s += eKeyCombo.ToString();
                    break;

                default:
                    if (cKeyUnderMouse != null)
                    {
                        if (cKeyUnderMouse.cMeaning != null) s += cKeyUnderMouse.cMeaning.Text.Replace("\n", " ").Replace("\r", "");
                        else s += cKeyUnderMouse.Text.Replace("\n", " ").Replace("\r", "");
                    }
                    else s += eState.ToString();
                    break;
            }
            lblHeading.Text = s;
        }
        #region  Modifiers



        /// <summary>
        /// Setting a modifier only stores the flag; the click handler then rebuilds eKeyCombo from
        /// all three flags and redraws.
        /// </summary>
        public static bool Modifier_Ctrl
        {
            get { return bolModifier_Ctrl; }
            set
            {
                if (bolModifier_Ctrl != value)
                {
                    bolModifier_Ctrl = value;

                }
            }
        }
        public static bool Modifier_Atl
        {
            get { return bolModifier_Atl; }
            set
            {
                if (bolModifier_Atl != value)
                {
                    bolModifier_Atl = value;

                }
            }
        }
        public static bool Modifier_Shift
        {
            get { return bolModifier_Shift; }
            set
            {
                if (bolModifier_Shift != value)
                {
                    bolModifier_Shift = value;

                }
            }
        }

        #endregion

        #region  picKeyBoard

        private classKey _cKeyUnderMouse = null;
        /// <summary>
        /// A real change triggers, in this order, the yellow outline, the heading and the cursor
        /// choice, each reading the new value. Moving within the same key sets the same object and
        /// does nothing, so redraws happen only when the mouse crosses into another key or off all
        /// keys.
        /// </summary>
        public classKey cKeyUnderMouse
        {
            get { return _cKeyUnderMouse; }
            set
            {
                if (_cKeyUnderMouse != value)
                {
                    _cKeyUnderMouse = value;

                    Highlight_Key(ref _cKeyUnderMouse);
                    Heading_Set();
                    MouseCursorAppearance_Set();
                }
            }
        }

        /// <summary>
        /// Picks the mouse cursor and, for some modifier and key pairs, the selected editor's click
        /// action, matching keys the wheel handler acts on. Example: Alt and Shift on, over H,
        /// gives the wheel cursor and MoveCursor_UpDown. Pairs that match no case fall through to
        /// the hand cursor with the editor's action set to Idle.
        /// </summary>
        private void MouseCursorAppearance_Set()
        {
            // With no key under the mouse, pnlFocused rather than pnlSelected is reset, and the
            // cursor goes back to Idle.
            if (cKeyUnderMouse == null)
            {
                formWordinator.eCursor = enuCursors.Idle;
                if (pnlFocused != null)
                {
                    pnlFocused.eMouseClickAction = enuMouseClickAction.Idle;
                }
                return;
            }
            // Checked first so the two-modifier and one-modifier branches below see fewer flags;
            // for the listed keys only the cursor changes and the editor's click action is left as
            // it was.
            if (Modifier_Atl && Modifier_Shift && Modifier_Ctrl)
            {
                switch (cKeyUnderMouse.key)
                {

                    //HighlightControlShiftAltKeyCombos:
                    case Keys.Z: case Keys.X: case Keys.C: case Keys.V://verse,par,sentence,clause
                    case Keys.A:
                    case Keys.S:
                    case Keys.D:
                    case Keys.F:

                    case Keys.B:
                    case Keys.G:
                        formWordinator.eCursor = enuCursors.MouseWheel;
                        return;
                }
            }
            else if (Modifier_Atl && Modifier_Shift)
            {
                switch (cKeyUnderMouse.key)
                {
                    //scroll leading space chars:
                    case Keys.B:
                    case Keys.G:

                        formWordinator.eCursor = enuCursors.MouseWheel;
                        if (pnlSelected != null)
                        {
                            pnlSelected.eMouseClickAction = enuMouseClickAction.MoveLine_LeftRight;
                        }
                        return;

                    case Keys.H:
                    case Keys.N:
                        formWordinator.eCursor = enuCursors.MouseWheel;

                        if (pnlSelected != null)
                        {
                            pnlSelected.eMouseClickAction = enuMouseClickAction.MoveCursor_UpDown;
                        }
                        return;
                    case Keys.Up:
                    case Keys.Down:
                        formWordinator.eCursor = enuCursors.MouseWheel;
                        if (pnlSelected != null)
                        {
                            pnlSelected.eMouseClickAction = enuMouseClickAction.MoveLine_UpDown;
                        }
                        return;
                    case Keys.Left:
                    case Keys.Right:
                        formWordinator.eCursor = enuCursors.MouseWheel;
                        if (pnlSelected != null)
                        {
                            pnlSelected.eMouseClickAction = enuMouseClickAction.MoveWord_LeftRight;
                        }
                        return;
                    // These word keys change only the cursor; the editor's click action keeps its
                    // previous value.
                    case Keys.C: case Keys.D: case Keys.F:
                    case Keys.V://word

                        formWordinator.eCursor = enuCursors.MouseWheel;

                        return;
                }
            }
            else if (Modifier_Shift && Modifier_Ctrl)
            {

            }
            else
            if (Modifier_Ctrl && Modifier_Atl)
            {

            }
            else
            if (Modifier_Atl)
            {
                // Reached only with Alt alone, since every pair containing Alt was tested before.
                switch (cKeyUnderMouse.key)
                {



                    case Keys.Z:


                        formWordinator.eCursor = enuCursors.MouseWheel;
                        if (pnlSelected != null)
                        {
                            pnlSelected.eMouseClickAction = enuMouseClickAction.MoveLine_LeftRight;
                        }
                        return;
                    case Keys.X:

                        formWordinator.eCursor = enuCursors.MouseWheel;

                        if (pnlSelected != null)
                        {
                            pnlSelected.eMouseClickAction = enuMouseClickAction.MoveCursor_UpDown;
                        }
                        return;
                }
            }





            // Reached by every combination and key not returned above, including Shift with
            // Control and Control with Alt, whose branches are empty.
            if (pnlSelected != null)
            {
                pnlSelected.eMouseClickAction = enuMouseClickAction.Idle;
            }
            formWordinator.eCursor = enuCursors.Hand;
        }
        /// <summary>
        /// Shows the current keyboard image with a 2-pixel yellow outline around the given key's
        /// rectangle, or with no outline when the key is null. The outline goes on a copy so
        /// bmpMyImage stays unmarked for the next key; the previous picture box image is disposed
        /// unless it is bmpMyImage itself. The parameter is passed by reference but not changed.
        /// </summary>
        public void Highlight_Key(ref classKey cKey)
        {
            Bitmap bmp = new Bitmap(bmpMyImage);
            if (cKey == null)
            {
            }
            else
            {
                using (Graphics g = Graphics.FromImage(bmp))
                using (Pen pen = new Pen(Color.Yellow, 2))
                {
                    // cKey.rec is in bitmap pixels and the picture box stretches the whole bitmap,
                    // so the outline lands on the key at any panel size.
                    g.DrawRectangle(pen, cKey.rec);
                }
            }
            Image imgOld = pic.Image;
            pic.Image = bmp;
            if (imgOld != null && imgOld != bmpMyImage) imgOld.Dispose();
        }
        public static panelEditor pnlSelected => formWordinator.pnlSelected;

        /// <summary>
        /// Runs scroll and move actions in the selected editor when the wheel turns over certain
        /// keys under certain modifier combinations. A positive Delta, wheel turned away from the
        /// user, counts as up. Keys with no action in the active combination pass the wheel event
        /// to the editor's rich text box, so the text scrolls as if the wheel were over it.
        /// Example: Control, Shift and Alt on, over S, wheel up calls Highlight_Scroll(Paragraph,
        /// true).
        /// </summary>
        private void picKeyboard_MouseWheel(object sender, MouseEventArgs e)
        {
            // Without a selected editor there is nothing to act on, so even the word-column reset
            // at the end is skipped.
            if (pnlSelected == null) return;
            if (cKeyUnderMouse != null)
            {
                //Control_Shift_Atl  Keys___________________________________________________________________________________________________
                if (Modifier_Atl && Modifier_Shift && Modifier_Ctrl)
                {
                    switch (cKeyUnderMouse.key)
                    {
                        #region HighlightControlShiftAltKeyCombos
                        // Each key pair shares one clause level; the direction comes from the
                        // wheel alone, whichever key of the pair is under the mouse.
                        case Keys.A:
                        case Keys.Z://verses
                            pnlSelected.Highlight_Scroll(enuClause_Types.Verse, e.Delta > 0);
                            break;

                        case Keys.S:
                        case Keys.X://pars
                            pnlSelected.Highlight_Scroll(enuClause_Types.Paragraph, e.Delta > 0);
                            break;

                        case Keys.C:
                        case Keys.D://sentence
                            pnlSelected.Highlight_Scroll(enuClause_Types.Sentence, e.Delta > 0);
                            break;

                        case Keys.F:
                        case Keys.V://clause
                            pnlSelected.Highlight_Scroll(enuClause_Types.subClause, e.Delta > 0);
                            break;

                        case Keys.B:
                        case Keys.G://word
                            pnlSelected.Highlight_Scroll(enuClause_Types.Word, e.Delta > 0);
                            break;

                        #endregion

                        default:
                            // Returning here skips the word-column reset at the end, unlike the
                            // handled keys that break.
                            pnlSelected.rtx._MouseWheel(pnlSelected.rtx, e);
                            return;
                    }
                }
                else
                if (Modifier_Atl && Modifier_Shift)
                {
                    switch (cKeyUnderMouse.key)
                    {
                        //scroll leading space chars:
                        case Keys.B:
                        case Keys.G:
                            // Wheel up removes leading space characters and wheel down adds them,
                            // on either key of the pair.
                            if (e.Delta > 0) pnlSelected.rtx.LeadingSpaceChars_Remove();
                            else pnlSelected.rtx.LeadingSpaceChars_Add();
                            break;

                        case Keys.C:
                        case Keys.D:
                            if (e.Delta > 0) pnlSelected.rtx.WordHighlightScroll_Exact(true);
                            else pnlSelected.rtx.WordHighlightScroll_Exact(false);
                            break;

                        case Keys.F:
                        case Keys.V:
                            if (e.Delta > 0) pnlSelected.rtx.WordHighlightScroll_NotExact(true);
                            else pnlSelected.rtx.WordHighlightScroll_NotExact(false);
                            break;

                        case Keys.H:
                        case Keys.N:
                            // Here the test is on a negative Delta: wheel toward the user moves
                            // the cursor down, away moves it up.
                            if (e.Delta < 0) pnlSelected.rtx.Cursor_MoveDown();
                            else pnlSelected.rtx.Cursor_MoveUp();
                            break;
                        case Keys.Left:
                        case Keys.Right:
                            if (e.Delta < 0) pnlSelected.rtx.WordUnderCursor_MoveRight();
                            else pnlSelected.rtx.WordUnderCursor_MoveLeft();
                            break;

                        case Keys.Up:
                        case Keys.Down:
                            if (e.Delta > 0) pnlSelected.rtx.WordUnderCursor_MoveUp();
                            else pnlSelected.rtx.WordUnderCursor_MoveDown();
                            break;

                        default:
                            pnlSelected.rtx._MouseWheel(pnlSelected.rtx, e);
                            return;
                    }
                }
                else
                if (Modifier_Shift && Modifier_Ctrl)
                {
                    // Shift with Control, Control with Alt, Shift alone, Control alone and no
                    // modifier have no wheel actions, so each one only forwards the event.
                    pnlSelected.rtx._MouseWheel(pnlSelected.rtx, e);
                    return;
                }
                else
                if (Modifier_Ctrl && Modifier_Atl)
                {
                    pnlSelected.rtx._MouseWheel(pnlSelected.rtx, e);
                    return;
                }
                else
                if (Modifier_Atl)
                {
                    // Alt alone: Z and C adjust leading spaces, X moves the cursor, and all other
                    // keys forward the event.
                    switch (cKeyUnderMouse.key)
                    {
                        case Keys.C:
                        case Keys.Z:
                            if (e.Delta > 0) pnlSelected.rtx.LeadingSpaceChars_Remove();
                            else pnlSelected.rtx.LeadingSpaceChars_Add();
                            break;
                        case Keys.X:
                            if (e.Delta < 0) pnlSelected.rtx.Cursor_MoveDown();
                            else pnlSelected.rtx.Cursor_MoveUp();
                            break;

                        default:
                            pnlSelected.rtx._MouseWheel(pnlSelected.rtx, e);
                            return;
                    }
                }
                else
                if (Modifier_Shift)
                {
                    pnlSelected.rtx._MouseWheel(pnlSelected.rtx, e);
                    return;
                }
                else if (Modifier_Ctrl)
                {
                    pnlSelected.rtx._MouseWheel(pnlSelected.rtx, e);
                    return;
                }
                else
                {
                    pnlSelected.rtx._MouseWheel(pnlSelected.rtx, e);
                    return;
                }
            }
            // Reached after a handled wheel action or when no key is under the mouse; a
            // word-column drag held by the mouse is then returned to Idle.
            if (pnlSelected != null && pnlSelected.cWordTab.eFSM_WordColumnTab == classWordColumn_Tab.enuFSM_WordColumnTab.mseHold)
            {
                pnlSelected.cWordTab.eFSM_WordColumnTab = classWordColumn_Tab.enuFSM_WordColumnTab.Idle;
            }
        }

        private void picKeyboard_MouseLeave(object sender, EventArgs e)
        {
            // Clearing the key removes the outline and resets heading and cursor through the
            // cKeyUnderMouse setter.
            cKeyUnderMouse = null;
        }

        /// <summary>
        /// Maps the mouse position on the stretched picture to a pixel of bmpMyImage and looks up
        /// the key rectangle there. Example: picture 800 by 320, bitmap 1600 by 640, mouse at (400,
        /// 160): ratios 0.5 and 0.5 give pixel (800, 320), which cSP.Search checks against the key
        /// rectangles. A hit sets that key; a miss sets null.
        /// </summary>
        private void picKeyboard_MouseMove(object sender, MouseEventArgs e)
        {
            semPicMouseMove.WaitOne();

            // The local pic shadows the field; it is the sender, the keyboard picture box this
            // handler is attached to.
            PictureBox pic = (PictureBox)sender;
            float ratioX = (float)e.X / (float)pic.Width;
            float ratioY = (float)e.Y / (float)pic.Height;

            // Before the first render there is no bitmap to scale against, so the hovered key
            // stays as it was.
            if (bmpMyImage != null)
            {
                Point pt = new Point((int)(ratioX * bmpMyImage.Width), (int)(ratioY * bmpMyImage.Height));

                classSweepAndPrune.classElement cEle = cSP.Search(pt);
                if (cEle != null)
                    cKeyUnderMouse = (classKey)cEle.obj;
                else cKeyUnderMouse = null;
            }
            semPicMouseMove.Release();
        }



        #endregion

        private void panelKeyboard_SizeChanged(object sender, EventArgs e)
        {
            // Redraws first so the image exists, then lays out heading, picture and selector for
            // the new size.
            Display_Reset();

            placeobjects();
        }
        /// <summary>
        /// Stacks the keyboard picture under the heading at full panel width, with a height from
        /// the green bitmap's proportions. When the selector exists it sits at the top-left corner
        /// and the heading fills the rest of the top row to its right, so expanding or collapsing
        /// the selector moves the heading. Example: panel 800 wide, bitmap 1600 by 640: picture 800
        /// by 320 and fltSize 0.5.
        /// </summary>
        public void placeobjects()
        {

            pic.Location = new Point(0, lblHeading.Bottom);
            pic.Dock = DockStyle.None;
            pic.Width = this.Width;
            pic.Height = (int)((float)(this.Width) * bmpKeyboard_Green.Height / (bmpKeyboard_Green.Width));
            if (picModKeySelector != null)
            {
                fltSize = (float)pic.Width / (float)bmpKeyboard_Blue.Width;
                picModKeySelector.Location = new Point(0, 0);
                lblHeading.Location = new Point(picModKeySelector.Right, 0);
                lblHeading.Width = this.Width - lblHeading.Left;


                // Selector and heading are brought to the front so the picture, which starts at
                // the heading's bottom, does not cover them.
                picModKeySelector.BringToFront();
                picModKeySelector.placeObjects();
                lblHeading.BringToFront();
            }
        }

        /// <summary>
        /// Clicking a modifier key toggles its flag; the three flags then fix the combination, with
        /// all three checked before pairs and pairs before singles. Clicking any other key, with an
        /// editor selected and a user who is not a viewer, sends that key with the current flags.
        /// The keyboard is redrawn for the resulting combination in every case, including a click
        /// on no key. Example: Alt already on, click LShiftKey: combination SA_WordAnalyzer, flags
        /// Alt and Shift, Word Analyzer colors.
        /// </summary>
        private void picKeyboard_MouseClick(object sender, MouseEventArgs e)
        {


            if (cKeyUnderMouse != null)
            {
                Keys keys = Keys.Escape;
                if (cKeyUnderMouse != null)
                {
                    switch (cKeyUnderMouse.key)
                    {
                        case Keys.Cancel:
                        case Keys.Alt:
                            // Cancel toggles Alt as well; A_Mods colors both keys as the Alt pair.
                            Modifier_Atl = !Modifier_Atl;
                            break;

                        case Keys.ShiftKey:
                        case Keys.LShiftKey:
                        case Keys.Shift:
                            Modifier_Shift = !Modifier_Shift;
                            break;

                        case Keys.ControlKey:
                        case Keys.LControlKey:
                        case Keys.RControlKey:
                        case Keys.Control:
                            Modifier_Ctrl = !Modifier_Ctrl;
                            break;
                    }
                }
                bool bolAtl = Modifier_Atl;
                bool bolShift = Modifier_Shift;
                bool bolCtrl = Modifier_Ctrl;

                if (bolCtrl & bolShift & bolAtl)
                {
                    // Assigning eKeyCombo also rewrites the three flags to match and recolors the
                    // panel and heading.
                    eKeyCombo = enuKeyCombo.CSA_Highlights;
                }
                else if (bolCtrl & bolShift)
                {
                    eKeyCombo = enuKeyCombo.SC_SearchResults;
                }
                else if (bolCtrl & bolAtl)
                {
                    eKeyCombo = enuKeyCombo.CA_DefinitionTracker;
                }
                else if (bolAtl & bolShift)
                {
                    eKeyCombo = enuKeyCombo.SA_WordAnalyzer;
                }
                else if (bolCtrl)
                {
                    eKeyCombo = enuKeyCombo.C_Control;
                }
                else if (bolAtl)
                {
                    eKeyCombo = enuKeyCombo.A_Alt;
                }
                else if (bolShift)
                {
                    eKeyCombo = enuKeyCombo.S_Shift;
                }
                else eKeyCombo = enuKeyCombo.Idle;

                switch (eKeyCombo)
                {
                    case enuKeyCombo.CSA_Highlights:
                        keys = Keys.Shift | Keys.Control | Keys.Alt;
                        break;

                    case enuKeyCombo.CA_DefinitionTracker:
                        keys = Keys.Control | Keys.Alt;
                        break;

                    case enuKeyCombo.SA_WordAnalyzer:
                        keys = Keys.Shift | Keys.Alt;
                        break;

                    case enuKeyCombo.SC_SearchResults:
                        keys = Keys.Shift | Keys.Control;
                        break;

                    case enuKeyCombo.C_Control:
                        keys = Keys.Control;
                        break;

                    case enuKeyCombo.A_Alt:
                        keys = Keys.Alt;
                        break;

                    case enuKeyCombo.S_Shift:
                        keys = Keys.Shift;
                        break;

                    case enuKeyCombo.Idle:
                        keys = Keys.None;
                        break;

                    default:
                        keys = Keys.Escape;
                        Display(true, eKeyCombo);
                        return;
                }

                if (pnlSelected != null)
                {
                    // Modifier keys listed here are not sent; every other key is passed on with
                    // the flags read after this click.
                    switch (cKeyUnderMouse.key)
                    {
                        case Keys.Cancel:
                        case Keys.LShiftKey:
                        case Keys.RShiftKey:
                        case Keys.LControlKey:
                        case Keys.RControlKey:
                        case Keys.Shift:
                        case Keys.Control:
                        case Keys.Alt:
                            break;
                        default:
                            if (eUserType != enuUserType.viewer)
                            {
                                pnlSelected.KeyStroke_Send(cKeyUnderMouse, bolShift, bolAtl, bolCtrl);
                            }
                            break;
                    }
                }
            }
            // Forced, so the image is rebuilt even if the combination did not change, which
            // refreshes labels that depend on the flags, such as Shift glyphs.
            Display(true, eKeyCombo);
        }
        private static panelEditor pnlPolishTableEditor => groupboxPolishTable.pnlEditor;


        /// <summary>
        /// Flips on a double click; on a real change, when a panel exists, it lays the panel out
        /// again.
        /// </summary>
        public static bool ModKeyPanel_Left
        {
            get { return bolModKeyPanel_Left; }
            set
            {
                if (bolModKeyPanel_Left != value)
                {
                    bolModKeyPanel_Left = value;
                    if (instance != null)
                    {
                        instance.placeobjects();
                        pnlKeyboard.picModKeySelector.placeObjects();
                    }
                }
            }
        }
        /// <summary>
        /// Lets the first visibility change set up the initial display once.
        /// </summary>
        private bool bolFirstAppearance = true;
        private void panelKeyboard_VisibleChanged(object sender, EventArgs e)
        {
            if (bolFirstAppearance)
            {
                // Starts in the Alt combination, which also sets only the Alt flag.
                eKeyCombo = enuKeyCombo.A_Alt;



                // Draws now if visible, otherwise hands the draw to the display ticket; either way
                // the combination is A_Alt, which TmrDisplay_Tick does not skip.
                Display_Reset();
                bolFirstAppearance = false;
            }



            // Every visibility change lays the panel out again and raises it above its siblings.
            placeobjects();
            this.BringToFront();
        }
        #region keyboard keys


        /// <summary>
        /// Finds every key rectangle in the blank keyboard bitmap from colored marker pixels.
        /// Pixels (0,0), (1,0) and (2,0) give three reference colors: empty, edge and next-row. The
        /// first edge-colored pixel on row 0 from x=3 fixes column x, walked downward to find each
        /// keyboard row: its top is the next empty-colored pixel, its bottom the following next-row
        /// pixel. Along the top line of that row each empty pixel starts a key, ended by a next-row
        /// pixel on the bottom line, and the key gets the next ArrayKeys entry.
        /// </summary>
        private void buildKeyList()
        {
            // Runs once per process; bolInit stays false if no edge pixel is found, so a later
            // call would scan again.
            if (bolInit) return;
            Bitmap _bmpBlank = new Bitmap(Resources.Keyboard_BLANK);
            // Both indexes are emptied before scanning so keys are not doubled.
            classKey.ResetTree();
            cSP.lstElements.Clear();



            Color EmptyColore;


            Color EdgeColor;
            Color NextRowClr;

            EmptyColore = _bmpBlank.GetPixel(0, 0);
            EdgeColor = _bmpBlank.GetPixel(1, 0);
            NextRowClr = _bmpBlank.GetPixel(2, 0);



            int x = 3, y = 0, yEnd = 0;


            // Searching starts at x=3 because the first three pixels of row 0 are the reference
            // colors themselves.
            while (x < _bmpBlank.Width)
            {
                Color clr = _bmpBlank.GetPixel(x, 0);
                if (ColorCompare(clr, EdgeColor))
                {
                    break;
                }
                x++;
            }

            // Without an edge marker there is no column to walk, so no keys are built.
            if (x >= _bmpBlank.Width) return;

            y = 0;
            yEnd = 0;
            int iKey = 0;
            // The first row's horizontal scan starts one pixel left of the marker column; later
            // rows start at the column itself.
            int xStart = x - 1;
            while (true)
            {
                // Walks down column x from the current y to the first empty-colored pixel, the top
                // of the next row of keys.
                while (y < _bmpBlank.Height)
                {
                    Color clr = _bmpBlank.GetPixel(x, y);
                    if (ColorCompare(clr, EmptyColore))
                    {
                        break;
                    }
                    y++;
                }
                // From just below the top, walks down to the next-row pixel that marks this row's
                // bottom.
                yEnd = y + 1;
                while (yEnd < _bmpBlank.Height)
                {
                    Color clr = _bmpBlank.GetPixel(x, yEnd);
                    if (ColorCompare(clr, NextRowClr))
                    {
                        break;
                    }
                    yEnd++;
                }

                // A row is built only when both marks were found inside the bitmap in the right
                // order; otherwise scanning ends.
                if (yEnd < _bmpBlank.Height && y < yEnd)
                {
                    // Stops when every ArrayKeys entry is used or the scan passes the right edge.
                    while (iKey < ArrayKeys.Length && xStart < _bmpBlank.Width)
                    {
                        Color clr = _bmpBlank.GetPixel(xStart, y);
                        // An empty-colored pixel on the row's top line starts a key; other pixels
                        // are stepped over.
                        if (ColorCompare(clr, EmptyColore))
                        {
                            int xEnd = xStart + 1;
                            while (xEnd < _bmpBlank.Width)
                            {
                                // The key's right edge is the first next-row pixel on the row's
                                // bottom line to the right of its start. Example: start (5, 10),
                                // bottom 50, next-row pixel found at x=60: rectangle from (5, 10)
                                // to (60, 50), 55 by 40.
                                clr = _bmpBlank.GetPixel(xEnd, yEnd);
                                if (ColorCompare(clr, NextRowClr))
                                {
                                    Point ptTL = new Point(xStart, y);
                                    Point ptBr = new Point(xEnd, yEnd);
                                    Keys key = ArrayKeys[iKey++];

                                    classKey.insert(key, ptTL, ptBr);

                                    // The next key's search resumes just past this key's right
                                    // edge.
                                    xStart = xEnd + 1;
                                    break;
                                }
                                xEnd++;
                            }
                        }
                        else xStart++;
                    }
                    // After a row, the downward search resumes one pixel lower from column x.
                    y++;
                    xStart = x;
                }
                else
                {
                    break;
                }
            }
            bolInit = true;
        }

        /// <summary>
        /// Compares red, green and blue only, so marker pixels match whatever their alpha.
        /// </summary>
        private bool ColorCompare(Color clr1, Color clr2)
        {
            return clr1.R == clr2.R && clr1.G == clr2.G && clr1.B == clr2.B;
        }


        /// <summary>
        /// Renders the given meanings onto a fresh main keyboard image. Meanings are cleared first,
        /// then each listed key found in the tree is marked Valid, gets the meaning, has its
        /// rectangle repainted from the bitmap of the meaning's color and gets up to three label
        /// lines, yellow with a black copy 2 pixels lower right. A key listed twice ends with the
        /// later meaning, whose paint covers the earlier label. The new image then replaces the
        /// shown one and the heading is refreshed.
        /// </summary>
        private void Display(List<classKey_Meaning> lstKeyMeanings)
        {
            Bitmap bmp = Resources.Keyboard_Main;
            using (Graphics g = Graphics.FromImage(bmp))
            {
                Font fntKeyboard = new Font("Courier", 8);
                classKey.ClearMeanings();
                for (int i = 0; i < lstKeyMeanings.Count; i++)
                {
                    classKey_Meaning cKeyMeaning = lstKeyMeanings[i];
                    // Search returns null for Keys values that have no rectangle, such as
                    // RShiftKey, so those meanings are dropped.
                    classKey cKey = classKey.Search(cKeyMeaning.key);
                    if (cKey != null)
                    {
                        cKey.Valid = true;
                        cKey.cMeaning = cKeyMeaning;

                        if (cKey != null)
                        {
                            Bitmap bmpKey = null;

                            switch (cKeyMeaning.eColor)
                            {
                                case classKey_Meaning.enuColor.Blue:
                                    bmpKey = bmpKeyboard_Blue;
                                    break;

                                case classKey_Meaning.enuColor.Pink:
                                    bmpKey = bmpKeyboard_Pink;
                                    break;

                                case classKey_Meaning.enuColor.Green:
                                    bmpKey = bmpKeyboard_Green;
                                    break;

                                case classKey_Meaning.enuColor.Yellow:
                                    bmpKey = bmpKeyboard_Yellow;
                                    break;

                                case classKey_Meaning.enuColor.Turquoise:
                                    bmpKey = bmpKeyboard_Turquoise;
                                    break;

                                case classKey_Meaning.enuColor.Bright_Green:
                                    bmpKey = bmpKeyboard_Bright_Green;
                                    break;

                                case classKey_Meaning.enuColor.Red:
                                    bmpKey = bmpKeyboard_Red;
                                    break;

                                case classKey_Meaning.enuColor.Orange:
                                    bmpKey = bmpKeyboard_Orange;
                                    break;

                                default:
                                    bmpKey = bmpKeyboard_Highlight;
                                    break;
                            }

                            // Source and destination rectangles are the same, so the color bitmap
                            // must have each key at the same pixel position as the main image.
                            g.DrawImage(bmpKey, cKey.rec, cKey.rec, GraphicsUnit.Pixel);

                            // Label text comes from cKey.Text, which for punctuation and a few
                            // special keys is a fixed glyph rather than the meaning text.
                            string s = cKey.Text;
                            // Only the first one, two or three entries from getFirstWords are
                            // kept, each on its own line; with a null or empty result the whole
                            // text is drawn.
                            List<string> lstStr = classStringLibrary.getFirstWords(s);
                            if (lstStr != null)
                            {
                                if (lstStr.Count > 2) s = lstStr[0] + "\r\n" + lstStr[1] + "\r\n" + lstStr[2];
                                else if (lstStr.Count > 1) s = lstStr[0] + "\r\n" + lstStr[1];
                                else if (lstStr.Count > 0) s = lstStr[0];
                            }

                            g.DrawString(s, fntKeyboard, Brushes.Yellow, cKey.rec.Location);
                            g.DrawString(s, fntKeyboard, Brushes.Black, new Point(cKey.rec.Location.X + 2, cKey.rec.Location.Y + 2));

                            // The old dull bitmap is disposed before replacement; the bmpDull
                            // setter also drops the cached transparent frame.
                            if (cKey.bmpDull != null) cKey.bmpDull.Dispose();
                            cKey.bmpDull = new Bitmap(cKey.rec.Width, cKey.rec.Height);
                            using (Graphics gKeyDull = Graphics.FromImage(cKey.bmpDull))
                            {
                                gKeyDull.DrawImage(bmpKey, cKey.rec, new Rectangle(0, 0, cKey.rec.Width, cKey.rec.Height), GraphicsUnit.Pixel);
                            }
                        }
                    }
                }
                fntKeyboard.Dispose();
            }
            // The heading is rebuilt for the new meanings and saved as Heading_Default.
            Heading_Set();
            Heading_Default = lblHeading.Text;

            // The swap runs under semDraw; the previous picture image is disposed only when it is
            // not the previous keyboard image, which is disposed next, so each old bitmap is
            // disposed once.
            semDraw.WaitOne();
            Bitmap bmpOld = bmpMyImage;
            Image imgOld = pic.Image;
            bmpMyImage = bmp;
            pic.Image = bmp;
            if (imgOld != null && imgOld != bmpOld) imgOld.Dispose();
            if (bmpOld != null) bmpOld.Dispose();
            pic.BackColor = Color.Orange;
            pic.Refresh();
            semDraw.Release();
            placeobjects();
            pnlKeyboard_Place();
            Show();
        }

        /// <summary>
        /// Heading text as it stood right after the last render.
        /// </summary>
        public string Heading_Default
        {
            get { return strHeading_Default; }
            set { strHeading_Default = value; }
        }

        private string strHeading_Default = "";
        #endregion

        #region helper functions
        /// <summary>
        /// Maps only the capital letters A to Z to their letter keys; lower-case letters and all
        /// other characters give Escape.
        /// </summary>
        private Keys keyFromChar(char chr)
        {
            switch (chr)
            {
                case 'A':
                    return Keys.A;

                case 'B':
                    return Keys.B;

                case 'C':
                    return Keys.C;

                case 'D':
                    return Keys.D;

                case 'E':
                    return Keys.E;

                case 'F':
                    return Keys.F;

                case 'G':
                    return Keys.G;

                case 'H':
                    return Keys.H;

                case 'I':
                    return Keys.I;

                case 'J':
                    return Keys.J;

                case 'K':
                    return Keys.K;

                case 'L':
                    return Keys.L;

                case 'M':
                    return Keys.M;

                case 'N':
                    return Keys.N;

                case 'O':
                    return Keys.O;

                case 'P':
                    return Keys.P;

                case 'Q':
                    return Keys.Q;

                case 'R':
                    return Keys.R;

                case 'S':
                    return Keys.S;

                case 'T':
                    return Keys.T;

                case 'U':
                    return Keys.U;

                case 'V':
                    return Keys.V;

                case 'W':
                    return Keys.W;

                case 'X':
                    return Keys.X;

                case 'Y':
                    return Keys.Y;

                case 'Z':
                    return Keys.Z;

                default:
                    return Keys.Escape;
            }
        }
        /// <summary>
        /// Only raises the panel above its siblings.
        /// </summary>
        public void pnlKeyboard_Place()
        {


            this.BringToFront();
        }
        #endregion
        /// <summary>
        /// Combination from the panel's own flags: all three first, then Control with Alt, Control
        /// with Shift, Shift with Alt, then single flags, else Idle. The pair order cannot change
        /// the result, since two pairs can both hold only when all three flags are on.
        /// </summary>
        public static enuKeyCombo KeyCombo_pnlKeyboard()
        {
            if (Modifier_Ctrl && Modifier_Shift && Modifier_Atl) return enuKeyCombo.CSA_Highlights;
            else if (Modifier_Ctrl && Modifier_Atl) return enuKeyCombo.CA_DefinitionTracker;
            else if (Modifier_Ctrl && Modifier_Shift) return enuKeyCombo.SC_SearchResults;
            else if (Modifier_Shift && Modifier_Atl) return enuKeyCombo.SA_WordAnalyzer;
            else if (Modifier_Ctrl) return enuKeyCombo.C_Control;
            else if (Modifier_Atl) return enuKeyCombo.A_Alt;
            else if (Modifier_Shift) return enuKeyCombo.S_Shift;
            else return enuKeyCombo.Idle;
        }
        /// <summary>
        /// Combination from the physical modifier keys, matched exactly. Unlike the panel version
        /// there is no Shift-only result, so Shift alone gives Idle.
        /// </summary>
        public static enuKeyCombo KeyCombo_ModifierKeys()
        {
            if (Control.ModifierKeys == (Keys.Shift | Keys.Control | Keys.Alt)) return enuKeyCombo.CSA_Highlights;
            else if (Control.ModifierKeys == (Keys.Control | Keys.Alt)) return enuKeyCombo.CA_DefinitionTracker;
            else if (Control.ModifierKeys == (Keys.Shift | Keys.Control)) return enuKeyCombo.SC_SearchResults;
            else if (Control.ModifierKeys == (Keys.Shift | Keys.Alt)) return enuKeyCombo.SA_WordAnalyzer;
            else if (Control.ModifierKeys == (Keys.Control)) return enuKeyCombo.C_Control;
            else if (Control.ModifierKeys == (Keys.Alt)) return enuKeyCombo.A_Alt;
            else return enuKeyCombo.Idle;
        }
        /// <summary>
        /// Every display path uses the panel flags, not the physical keys.
        /// </summary>
        public static enuKeyCombo KeyCombo()
        {
            return KeyCombo_pnlKeyboard();
        }
        private static enuKeyCombo _eKeyCombo = enuKeyCombo.Idle;
        /// <summary>
        /// Has no change check: each assignment rewrites all three modifier flags to the
        /// combination's set and recolors. Example: SC_SearchResults sets Shift and Control on and
        /// Alt off. A value outside the eight cases leaves the flags as they were.
        /// </summary>
        public static enuKeyCombo eKeyCombo
        {
            get { return _eKeyCombo; }
            set
            {
                _eKeyCombo = value;
                switch (eKeyCombo)
                {
                    case enuKeyCombo.Idle:
                        bolModifier_Atl = false;
                        bolModifier_Shift = false;
                        bolModifier_Ctrl = false;
                        break;

                    case enuKeyCombo.C_Control:
                        bolModifier_Atl = false;
                        bolModifier_Shift = false;
                        bolModifier_Ctrl = true;
                        break;

                    case enuKeyCombo.S_Shift:
                        bolModifier_Atl = false;
                        bolModifier_Shift = true;
                        bolModifier_Ctrl = false;
                        break;

                    case enuKeyCombo.A_Alt:
                        bolModifier_Atl = true;
                        bolModifier_Shift = false;
                        bolModifier_Ctrl = false;
                        break;

                    case enuKeyCombo.CA_DefinitionTracker:
                        bolModifier_Atl = true;
                        bolModifier_Shift = false;
                        bolModifier_Ctrl = true;
                        break;

                    case enuKeyCombo.SC_SearchResults:
                        bolModifier_Atl = false;
                        bolModifier_Shift = true;
                        bolModifier_Ctrl = true;
                        break;

                    case enuKeyCombo.SA_WordAnalyzer:
                        bolModifier_Atl = true;
                        bolModifier_Shift = true;
                        bolModifier_Ctrl = false;
                        break;

                    case enuKeyCombo.CSA_Highlights:
                        bolModifier_Atl = true;
                        bolModifier_Shift = true;
                        bolModifier_Ctrl = true;
                        break;
                }
                KeyCombo_ColorSet();
            }
        }
        /// <summary>
        /// Word Analyzer colors serve both SA and SC; Definition Tracker colors serve CA; every
        /// other combination is white on black. Without a panel nothing changes.
        /// </summary>
        private static void KeyCombo_ColorSet()
        {
            if (instance == null) return;

            switch (eKeyCombo)
            {
                case enuKeyCombo.SA_WordAnalyzer:
                    instance.BackColor = instance.lblHeading.BackColor = groupboxWordAnalyzer.cKeyboardClr.BackColor;
                    instance.ForeColor = instance.lblHeading.ForeColor = groupboxWordAnalyzer.cKeyboardClr.ForeColor;
                    break;

                case enuKeyCombo.CA_DefinitionTracker:
                    instance.BackColor = instance.lblHeading.BackColor = groupboxDefinitionTracker.cKeyboard.BackColor;
                    instance.ForeColor = instance.lblHeading.ForeColor = groupboxDefinitionTracker.cKeyboard.ForeColor;
                    break;

                case enuKeyCombo.SC_SearchResults:
                    instance.BackColor = instance.lblHeading.BackColor = groupboxWordAnalyzer.cKeyboardClr.BackColor;
                    instance.ForeColor = instance.lblHeading.ForeColor = groupboxWordAnalyzer.cKeyboardClr.ForeColor;
                    break;

                default:
                    instance.BackColor = instance.lblHeading.BackColor = Color.Black;
                    instance.ForeColor = instance.lblHeading.ForeColor = Color.White;
                    break;
            }
        }
        /// <summary>
        /// Periodic refresh: skipped for Idle, otherwise redraws the current combination when
        /// visible, which picks up labels that come from other panels such as memory cell headings
        /// or the selected word.
        /// </summary>
        private void TmrDisplay_Tick(object sender, EventArgs e)
        {
            enuKeyCombo eTheying = KeyCombo();

            switch (eTheying)
            {
                case enuKeyCombo.Idle:
                    return;

                default:
                    break;
            }
            if (Visible)
                Display(true);
        }
        private classEventController.classEventTicket cEventTicket_Display = null;
        public static classTabPageManager.ck_TabPage tbPgKeyboard => classTabPageManager.ck_TabPage.tbPgKeyboard;

        /// <summary>
        /// Draws at once when visible; when hidden it only reschedules the display ticket.
        /// </summary>
        public void Display_Reset()
        {
            if (Visible)
            {
                TmrDisplay_Tick(this, new EventArgs());
            }
            else cEventTicket_Display.Reschedule();
        }
        /// <summary>
        /// Unforced: redraws only if the combination differs from the one shown or the panel is
        /// hidden.
        /// </summary>
        public void Display()
        {
            Display(false);
        }
        /// <summary>
        /// Displays the combination read from the panel flags.
        /// </summary>
        public void Display(bool bolForce)
        {
            enuKeyCombo eTheying = KeyCombo();
            Display(bolForce, eTheying);
        }
        /// <summary>
        /// An unforced call for the combination already shown on a visible panel does nothing;
        /// forced calls and hidden panels always rebuild. The combination is stored, which also
        /// sets the flags, every key is marked invalid, and a list is built with the modifier keys
        /// first and the action keys after, so an action on the same key would override a modifier
        /// color.
        /// </summary>
        public void Display(bool bolForce, enuKeyCombo eKeyCombo_Requested)
        {
            if (!bolForce)
            {
                if (Visible)
                    if (eKeyCombo == eKeyCombo_Requested) return;
            }
            eKeyCombo = eKeyCombo_Requested;
            for (int i = 0; i < cSP.lstElements.Count; i++)
            {
                classSweepAndPrune.classElement cEle = cSP.lstElements[i];
                classKey cKey = (classKey)cEle.obj;
                cKey.Valid = false;
            }
            switch (eKeyCombo)
            {
                //Control_Atl  Keys______________________________________________________________________________________________________
                case enuKeyCombo.CA_DefinitionTracker:
                    // Each case builds new lists from scratch, so labels reflect the state of
                    // other panels at this moment.
                    List<classKey_Meaning> lstArg2 = AC_Mod();
                    lstArg2.AddRange(AC_Keys());
                    Display(lstArg2);
                    break;

                //Atl_Shift  Keys_______________________________________________________________________________________________________
                case enuKeyCombo.SA_WordAnalyzer:
                    List<classKey_Meaning> lstArg4 = SA_Mod();
                    lstArg4.AddRange(SA_Keys());
                    Display(lstArg4);
                    break;

                //Shift_Control   Keys_______________________________________________________________________________________________________
                case enuKeyCombo.SC_SearchResults:
                    List<classKey_Meaning> lstArg1 = SC_Mod();
                    lstArg1.AddRange(SC_Keys());
                    // Dictionary entries come last and override any SC key on the same letter; an
                    // entry whose fast key maps to Escape replaces the Escape label.
                    lstArg1.AddRange(SC_SearchDefinitions());
                    Display(lstArg1);
                    break;

                //Control_Shift_Atl  Keys___________________________________________________________________________________________________
                case enuKeyCombo.CSA_Highlights:
                    List<classKey_Meaning> lstArg3 = CSA_Mod();
                    lstArg3.AddRange(CSA_Keys());
                    Display(lstArg3);
                    break;

                //Control  Keys___________________________________________________________________________________________________
                case enuKeyCombo.C_Control:
                    List<classKey_Meaning> lArg_C = C_Mods();
                    lArg_C.AddRange(C_Keys());
                    Display(lArg_C);
                    break;

                //Atl   Keys_______________________________________________________________________________________________________
                case enuKeyCombo.A_Alt:
                    List<classKey_Meaning> lArg_A = A_Mods();
                    lArg_A.AddRange(A_Keys());
                    Display(lArg_A);
                    break;

                //Shift  Keys___________________________________________________________________________________________________
                case enuKeyCombo.S_Shift:
                    List<classKey_Meaning> lArg_S = S_Mods();
                    lArg_S.AddRange(S_Keys());
                    Display(lArg_S);
                    break;

                //idle keeys  Keys______________________________________________________________________________________________________
                case enuKeyCombo.Idle:
                    // Idle shows no modifier keys; its list depends only on eState.
                    List<classKey_Meaning> lst2 = new List<classKey_Meaning>();
                    lst2.AddRange(Idle_Keys());
                    Display(lst2);
                    break;
            }
        }
        #region /____________________________________________________________________Control
        /// <summary>
        /// Control and ControlKey are both key rectangles in ArrayKeys, so both Control keys turn
        /// turquoise.
        /// </summary>
        private List<classKey_Meaning> C_Mods()
        {
            List<classKey_Meaning> lst = new List<classKey_Meaning>();
            lst.Add(new classKey_Meaning("", Keys.Control, classKey_Meaning.enuColor.Turquoise));
            lst.Add(new classKey_Meaning("", Keys.ControlKey, classKey_Meaning.enuColor.Turquoise));
            return lst;
        }
        /// <summary>
        /// Control combination labels. Meanings created without a color take Green, the field
        /// default.
        /// </summary>
        private List<classKey_Meaning> C_Keys()
        {
            List<classKey_Meaning> lst = new List<classKey_Meaning>();
            #region keys


            lst.Add(new classKey_Meaning("Select\r\nAll", Keys.A, classKey_Meaning.enuColor.Yellow));

            lst.Add(new classKey_Meaning("Bold", Keys.B, classKey_Meaning.enuColor.Yellow));
            lst.Add(new classKey_Meaning("copy", Keys.C, classKey_Meaning.enuColor.Yellow));

            lst.Add(new classKey_Meaning("Align\r\nCenter", Keys.E, classKey_Meaning.enuColor.Yellow));

            lst.Add(new classKey_Meaning("find", Keys.F, classKey_Meaning.enuColor.Yellow));

            lst.Add(new classKey_Meaning("find\r\nreplace", Keys.H, classKey_Meaning.enuColor.Yellow));

            lst.Add(new classKey_Meaning("Italic", Keys.I, classKey_Meaning.enuColor.Yellow));
            lst.Add(new classKey_Meaning("Strike\r\nout", Keys.K, classKey_Meaning.enuColor.Yellow));

            lst.Add(new classKey_Meaning("Align\r\nLeft", Keys.L, classKey_Meaning.enuColor.Yellow));

            lst.Add(new classKey_Meaning("Align\r\nRight", Keys.R, classKey_Meaning.enuColor.Yellow));
            lst.Add(new classKey_Meaning("save", Keys.S, classKey_Meaning.enuColor.Yellow));
            lst.Add(new classKey_Meaning("Under\r\nLine", Keys.U, classKey_Meaning.enuColor.Yellow));
            lst.Add(new classKey_Meaning("paste", Keys.V, classKey_Meaning.enuColor.Yellow));
            lst.Add(new classKey_Meaning("cut", Keys.X, classKey_Meaning.enuColor.Yellow));
            lst.Add(new classKey_Meaning("undo", Keys.Z, classKey_Meaning.enuColor.Yellow));
            lst.Add(new classKey_Meaning("redo", Keys.Y, classKey_Meaning.enuColor.Yellow));
            lst.Add(new classKey_Meaning("move\r\nMouse\r\ntoCol", Keys.Q, classKey_Meaning.enuColor.Blue));
            lst.Add(new classKey_Meaning("Single\r\nLine", Keys.D1, classKey_Meaning.enuColor.Yellow));
            lst.Add(new classKey_Meaning("Double\r\nLine", Keys.D2, classKey_Meaning.enuColor.Yellow));
            lst.Add(new classKey_Meaning("1.5\r\nLine", Keys.D5, classKey_Meaning.enuColor.Yellow));
            lst.Add(new classKey_Meaning("Subscript", Keys.Oemplus, classKey_Meaning.enuColor.Yellow));

            // These three have no color argument and so use the default Green.
            lst.Add(new classKey_Meaning("Delete\r\nword", Keys.Delete));
            lst.Add(new classKey_Meaning("new\r\nline\r\nspace count", Keys.Return));
            lst.Add(new classKey_Meaning("Search\r\nnote\r\nheading", Keys.F1));

            lst.Add(new classKey_Meaning("Prev\r\nWord", Keys.Left, classKey_Meaning.enuColor.Yellow));
            lst.Add(new classKey_Meaning("Next\r\nWord", Keys.Right, classKey_Meaning.enuColor.Yellow));
            lst.Add(new classKey_Meaning("Prev\r\nPara", Keys.Up, classKey_Meaning.enuColor.Yellow));
            lst.Add(new classKey_Meaning("Next\r\nPara", Keys.Down, classKey_Meaning.enuColor.Yellow));
            lst.Add(new classKey_Meaning("Top\r\nDocu", Keys.Home, classKey_Meaning.enuColor.Yellow));
            lst.Add(new classKey_Meaning("Bottom\r\nDocu", Keys.End, classKey_Meaning.enuColor.Yellow));
            lst.Add(new classKey_Meaning("Zoom\r\nOut", Keys.OemMinus, classKey_Meaning.enuColor.Blue));
            #endregion

            return lst;
        }
        #endregion
        #region /____________________________________________________________________Atl
        /// <summary>
        /// Alt and Cancel are the two keys a click toggles as Alt, and both are colored here.
        /// </summary>
        private List<classKey_Meaning> A_Mods()
        {
            List<classKey_Meaning> lst = new List<classKey_Meaning>();
            lst.Add(new classKey_Meaning("", Keys.Alt, classKey_Meaning.enuColor.Turquoise));
            lst.Add(new classKey_Meaning("", Keys.Cancel, classKey_Meaning.enuColor.Turquoise));
            return lst;
        }
        /// <summary>
        /// One green key per memory cell on the digit row, then fixed Alt actions. Cell i gets key
        /// code 49 + i (D1, D2, and on), except the last cell, which gets 48 (D0). Example: four
        /// cells map to D1, D2, D3 and D0.
        /// </summary>
        private List<classKey_Meaning> A_Keys()
        {
            List<classKey_Meaning> lst = new List<classKey_Meaning>();
            for (int i = 0; i < groupboxMemoryRestore.lstMemoryCells.Count; i++)
            {
                Keys key = (Keys)(i < groupboxMemoryRestore.lstMemoryCells.Count - 1 ? 49 + i : 48);
                classMemoryCell cCell = groupboxMemoryRestore.lstMemoryCells[i];
                string strNickname = cCell.Heading;
                // An empty heading is replaced by the cell's one-based number, cut to six
                // characters.
                if (strNickname.Length == 0)
                {
                    strNickname = (i + 1).ToString();
                    if (strNickname.Length > 6) strNickname = strNickname.Substring(0, 6);
                }
                // Uses the constructor that takes a details string, here Mem: followed by the
                // nickname.
                lst.Add(new classKey_Meaning("Mem\r\n" + strNickname + "\r\nSave", "Mem:" + strNickname, key, classKey_Meaning.enuColor.Green));
            }
            lst.Add(new classKey_Meaning("Keyboard\r\nAction\r\nset", Keys.Oemtilde, classKey_Meaning.enuColor.Blue));
            lst.Add(new classKey_Meaning("Lead\r\nSpace\r\nAdd", Keys.X, classKey_Meaning.enuColor.Bright_Green));
            lst.Add(new classKey_Meaning("Lead\r\nSpace\r\nRemove", Keys.Z, classKey_Meaning.enuColor.Bright_Green));
            lst.Add(new classKey_Meaning("Alphabetize\r\nSelected\r\nText", Keys.A, classKey_Meaning.enuColor.Blue));
            lst.Add(new classKey_Meaning("Word\r\nDump", Keys.Prior));
            lst.Add(new classKey_Meaning("Verse\r\nExpand", Keys.Next));
            lst.Add(new classKey_Meaning("next\r\nclause", Keys.End));
            lst.Add(new classKey_Meaning("prev\r\nclause", Keys.Home));
            lst.Add(new classKey_Meaning("Remove\r\nsel_Text\r\ndbl_Space", Keys.Insert));

            lst.Add(new classKey_Meaning("Words_Never_Searched\r\nSelect\r\nDown", Keys.Down));
            lst.Add(new classKey_Meaning("Words_Never_Searched\r\nSelect\r\nUp", Keys.Up));
            lst.Add(new classKey_Meaning("Words_Never_Searched\r\nInsert\r\nSelected", Keys.Left));
            return lst;
        }


        #endregion
        #region /____________________________________________________________________Shift
        /// <summary>
        /// LShiftKey and ShiftKey are the two Shift rectangles; S_Keys adds nothing, so Shift alone
        /// only colors them.
        /// </summary>
        private List<classKey_Meaning> S_Mods()
        {
            List<classKey_Meaning> lst = new List<classKey_Meaning>();
            lst.Add(new classKey_Meaning("", Keys.LShiftKey, classKey_Meaning.enuColor.Turquoise));
            lst.Add(new classKey_Meaning("", Keys.ShiftKey, classKey_Meaning.enuColor.Turquoise));
            return lst;
        }
        private List<classKey_Meaning> S_Keys()
        {
            List<classKey_Meaning> lst = new List<classKey_Meaning>();
            return lst;
        }


        #endregion

        /// <summary>
        /// Key list shown for the Idle combination, which the eState setter forces whenever eState
        /// is not idle: function keys in idle, column moves in WordColumnTab, and swap, overwrite
        /// and delete in KeyboardAction.
        /// </summary>
        private List<classKey_Meaning> Idle_Keys()
        {
            List<classKey_Meaning> lst = new List<classKey_Meaning>();
            #region keys



            switch (eState)
            {
                case enuKeyboard_States.idle:
                    lst.Add(new classKey_Meaning("Options", Keys.F1));
                    lst.Add(new classKey_Meaning("Find\r\nWord", Keys.F2));
                    lst.Add(new classKey_Meaning("Word\r\nColumn", Keys.F3));
                    lst.Add(new classKey_Meaning("Ecap\r\nText", Keys.F4));
                    lst.Add(new classKey_Meaning("Defined\r\nWords", Keys.F5));
                    lst.Add(new classKey_Meaning("Copy\r\nCutter", Keys.F6));
                    lst.Add(new classKey_Meaning("Polish\r\nTable\r\nSave", Keys.F9));
                    lst.Add(new classKey_Meaning("Polish\r\nTable\r\nReload", Keys.F10));
                    lst.Add(new classKey_Meaning("Polish\r\nTable\r\nToggle", Keys.F11));
                    break;

                case enuKeyboard_States.WordColumnTab:
                    lst.Add(new classKey_Meaning("Move\r\nColumn\r\nLeft", Keys.Left, classKey_Meaning.enuColor.Bright_Green));
                    lst.Add(new classKey_Meaning("Move\r\nColumn\r\nRight", Keys.Right, classKey_Meaning.enuColor.Bright_Green));
                    lst.Add(new classKey_Meaning("set\r\nColumn", Keys.Return, classKey_Meaning.enuColor.Bright_Green));
                    break;

                case enuKeyboard_States.KeyboardAction:
                    lst.Add(new classKey_Meaning("Keyboard\r\nAction\r\nswap Word", Keys.W, classKey_Meaning.enuColor.Green));
                    lst.Add(new classKey_Meaning("Keyboard\r\nAction\r\nswap Ending", Keys.E, classKey_Meaning.enuColor.Yellow));
                    lst.Add(new classKey_Meaning("Keyboard\r\nAction\r\nOverwrite", Keys.O, classKey_Meaning.enuColor.Blue));
                    lst.Add(new classKey_Meaning("Keyboard\r\nAction\r\nDelete", Keys.X, classKey_Meaning.enuColor.Red));
                    break;
            }

            #endregion

            return lst;
        }

        /// <summary>
        /// Shift with Alt labels. Several keys appear more than once, such as Return; Display keeps
        /// the last one.
        /// </summary>
        private List<classKey_Meaning> SA_Keys()
        {
            List<classKey_Meaning> lst = new List<classKey_Meaning>();
            #region keys
            {

                lst.Add(new classKey_Meaning("Underline\r\nSelected\r\nText", Keys.E, classKey_Meaning.enuColor.Blue));
                lst.Add(new classKey_Meaning("Scroll\r\nUp", Keys.A));
                lst.Add(new classKey_Meaning("Scroll\r\nDown", Keys.Z));

                lst.Add(new classKey_Meaning("Find\r\nNext", Keys.Q));
                lst.Add(new classKey_Meaning("Lock", Keys.W));
                lst.Add(new classKey_Meaning("Circle\r\nword", Keys.S));
                lst.Add(new classKey_Meaning("Toggle\r\nList\r\nType", Keys.X));


                lst.Add(new classKey_Meaning("Insert", Keys.Return));


                lst.Add(new classKey_Meaning("Move\r\nWord\r\nLeft", Keys.Left, classKey_Meaning.enuColor.Bright_Green));
                lst.Add(new classKey_Meaning("Move\r\nWord\r\nRight", Keys.Right, classKey_Meaning.enuColor.Bright_Green));
                lst.Add(new classKey_Meaning("Move\r\nLine\r\nUp", Keys.Up, classKey_Meaning.enuColor.Bright_Green));
                lst.Add(new classKey_Meaning("Move\r\nLine\r\nDown", Keys.Down, classKey_Meaning.enuColor.Bright_Green));


                lst.Add(new classKey_Meaning("Verse\r\nCollapse", Keys.Prior));
                lst.Add(new classKey_Meaning("Verse\r\nexpand", Keys.Next));


                lst.Add(new classKey_Meaning("Toggle\r\nWord\r\nCapitalizations", Keys.Home));
                lst.Add(new classKey_Meaning("Toggle\r\nWord\r\nPossessive", Keys.Scroll));
                lst.Add(new classKey_Meaning("Toggle\r\nDouble\r\nQuotes", Keys.OemQuotes));
                lst.Add(new classKey_Meaning("Toggle\r\nPunctuation", Keys.Oemtilde));

                lst.Add(new classKey_Meaning("Toggle\r\nWord\r\nPossessive", Keys.D1));
                lst.Add(new classKey_Meaning("Toggle\r\nWord\r\nCapitalizations", Keys.D2));
                lst.Add(new classKey_Meaning("Toggle\r\nDouble\r\nQuotes", Keys.D3));


                lst.Add(new classKey_Meaning("Scroll\r\nExactWord\r\nUp", Keys.D, classKey_Meaning.enuColor.Blue));
                lst.Add(new classKey_Meaning("Scroll\r\nExactWord\r\nDown", Keys.C, classKey_Meaning.enuColor.Blue));
                lst.Add(new classKey_Meaning("Lead\r\nSpace\r\nAdd", Keys.B, classKey_Meaning.enuColor.Bright_Green));
                lst.Add(new classKey_Meaning("Lead\r\nSpace\r\nRemove", Keys.G, classKey_Meaning.enuColor.Bright_Green));
                lst.Add(new classKey_Meaning("Scroll\r\nWord\r\nUp", Keys.F, classKey_Meaning.enuColor.Blue));
                lst.Add(new classKey_Meaning("Scroll\r\nWord\r\nDown", Keys.V, classKey_Meaning.enuColor.Blue));
                lst.Add(new classKey_Meaning("Start\r\nAbove\r\nLeft", Keys.J, classKey_Meaning.enuColor.Blue));
                lst.Add(new classKey_Meaning("Start\r\nAbove\r\nRight", Keys.K, classKey_Meaning.enuColor.Blue));
                lst.Add(new classKey_Meaning("End\r\nAbove\r\nLeft", Keys.L, classKey_Meaning.enuColor.Blue));
                lst.Add(new classKey_Meaning("End\r\nAbove\r\nRight", Keys.OemSemicolon, classKey_Meaning.enuColor.Blue));
                lst.Add(new classKey_Meaning("End\r\nAbove\r\nLeft", Keys.Delete, classKey_Meaning.enuColor.Blue));
                lst.Add(new classKey_Meaning("End\r\nAbove\r\nRight", Keys.End, classKey_Meaning.enuColor.Blue));
                lst.Add(new classKey_Meaning("Start\r\nBelow\r\nLeft", Keys.M, classKey_Meaning.enuColor.Blue));
                lst.Add(new classKey_Meaning("Start\r\nBelow\r\nRight", Keys.Oemcomma, classKey_Meaning.enuColor.Blue));
                lst.Add(new classKey_Meaning("End\r\nBelow\r\nLeft", Keys.OemPeriod, classKey_Meaning.enuColor.Blue));
                lst.Add(new classKey_Meaning("End\r\nBelow\r\nRight", Keys.OemQuestion, classKey_Meaning.enuColor.Blue));

                lst.Add(new classKey_Meaning("Move\r\nCursor\r\nUp", Keys.H, classKey_Meaning.enuColor.Yellow));
                lst.Add(new classKey_Meaning("Move\r\nCursor\r\nDown", Keys.N, classKey_Meaning.enuColor.Yellow));

                // With a word selected in the word analyzer, Return is relabeled to insert that
                // word, lower-cased and trimmed of non-letter ends, overriding the plain Insert
                // label above.
                if (groupboxWordAnalyzer.cWordSelected != null)
                {
                    string strWord = classStringLibrary.clean_nonAlpha_Ends(groupboxWordAnalyzer.cWordSelected.Word).ToLower();
                    lst.Add(new classKey_Meaning("Insert\r\n" + strWord, Keys.Return));
                }
            }
            #endregion
            return lst;
        }
        private List<classKey_Meaning> SA_Mod()
        {
            List<classKey_Meaning> lst = new List<classKey_Meaning>();
            lst.Add(new classKey_Meaning("", Keys.LShiftKey, classKey_Meaning.enuColor.Turquoise));
            lst.Add(new classKey_Meaning("", Keys.ShiftKey, classKey_Meaning.enuColor.Turquoise));
            lst.Add(new classKey_Meaning("", Keys.Alt, classKey_Meaning.enuColor.Turquoise));
            lst.Add(new classKey_Meaning("", Keys.Cancel, classKey_Meaning.enuColor.Turquoise));
            return lst;
        }
        /// <summary>
        /// Control with Alt labels; the insert, order and scroll keys appear only while the
        /// definition tracker has a selection, whose trimmed heading labels Q, Return and X.
        /// </summary>
        private List<classKey_Meaning> AC_Keys()
        {
            List<classKey_Meaning> lst = new List<classKey_Meaning>();
            #region keys
            {

                lst.Add(new classKey_Meaning("Rtf\r\nToggle\r\nRtf", Keys.R));


                lst.Add(new classKey_Meaning("AltSpell\r\nSelect\r\nDown", Keys.Down));
                lst.Add(new classKey_Meaning("AltSpell\r\nSelect\r\nUp", Keys.Up));
                lst.Add(new classKey_Meaning("AltSpell\r\nInsert\r\nSelected", Keys.Left));
                lst.Add(new classKey_Meaning("Rtf\r\nToggle\r\nText", Keys.T));

                // Reads groupboxDefinitionTracker.instance, so that instance must exist whenever
                // this combination is drawn.
                if (groupboxDefinitionTracker.instance.cSelected != null)
                {
                    string str_Heading = classStringLibrary.clean_nonAlpha_Ends(groupboxDefinitionTracker.instance.cSelected.strHeading);
                    lst.Add(new classKey_Meaning("Insert\r\n" + str_Heading, Keys.Q));
                    lst.Add(new classKey_Meaning("DefTracker\r\nToggle\r\nOrderDir", Keys.D));
                    lst.Add(new classKey_Meaning("Scroll\r\nUp", Keys.A));
                    lst.Add(new classKey_Meaning("Scroll\r\nDown", Keys.Z));
                    lst.Add(new classKey_Meaning("Insert\r\n" + str_Heading, Keys.Return));
                    lst.Add(new classKey_Meaning("Insert\r\n" + str_Heading, Keys.X));
                }
            }
            #endregion
            return lst;
        }
        private List<classKey_Meaning> AC_Mod()
        {
            List<classKey_Meaning> lst = new List<classKey_Meaning>();
            lst.Add(new classKey_Meaning("", Keys.Control, classKey_Meaning.enuColor.Turquoise));
            lst.Add(new classKey_Meaning("", Keys.ControlKey, classKey_Meaning.enuColor.Turquoise));
            lst.Add(new classKey_Meaning("", Keys.Alt, classKey_Meaning.enuColor.Turquoise));
            lst.Add(new classKey_Meaning("", Keys.Cancel, classKey_Meaning.enuColor.Turquoise));
            return lst;
        }
        /// <summary>
        /// One blue key per dictionary selector, on the letter from its FastKey. The label joins,
        /// for every toggle whose search type is the enum default, the dictionary heading with a
        /// fixed list of substrings cut out, split by getFirstWords one entry per line, and the
        /// search type name. Example: heading Oxford Dictionary loses Dictionary, leaving Oxford
        /// and a space, before the split.
        /// </summary>
        private List<classKey_Meaning> SC_SearchDefinitions()
        {
            List<classKey_Meaning> lst = new List<classKey_Meaning>();

            for (int i = 0; i < groupboxDictionarySelection.instance.lstPnlSelector.Count; i++)
            {
                string strHeading = "";
                panelDictionarySelector pnlSelector = groupboxDictionarySelection.instance.lstPnlSelector[i];
                Keys key = keyFromChar(pnlSelector.FastKey);
                for (int p = 0; p < pnlSelector.lstToggles.Count; p++)
                {
                    panelDictionarySelector.classButtonArray cSelectorToggle = pnlSelector.lstToggles[p];
                    switch (cSelectorToggle.eSearchType)
                    {
                        case default(enuSearchType):
                            string s = cSelectorToggle.cDictionary.Heading.Trim();
                            string s2 = s.ToUpper();
                            string[] arrayRemoveString = new string[] { "Dictionary", "Dictionnaire", "aurus", "MW", "Merriam", "Webster" };
                            List<string> lstRemoveString = arrayRemoveString.ToList();

                            while (lstRemoveString.Count > 0)
                            {
                                // Each removal string is searched in an upper-case copy, so
                                // matching ignores case; the same cut is made to the original and
                                // the copy at the found index.
                                string strRemoveString = lstRemoveString[0].ToUpper();
                                lstRemoveString.RemoveAt(0);
                                int ip = s2.IndexOf(strRemoveString);
                                while (ip >= 0)
                                {

                                    string s3 = s.Substring(0, ip);
                                    string s4 = s.Substring(ip + strRemoveString.Length);
                                    s = s3 + s4;


                                    s3 = s2.Substring(0, ip);
                                    s4 = s2.Substring(ip + strRemoveString.Length);
                                    s2 = s3 + s4;
                                    if (ip < s2.Length - 1)
                                        ip = s2.IndexOf(s, ip + 1);
                                    else ip = -1;
                                }
                            }






                            List<string> lstStr = classStringLibrary.getFirstWords(s);
                            // Entries from all default-type toggles of one selector accumulate in
                            // the same label, separated by line breaks.
                            for (int ii = 0; ii < lstStr.Count; ii++) strHeading += (strHeading.Length > 0 ? "\r\n" : "") + lstStr[ii];
                            strHeading += (strHeading.Length > 0 ? "\r\n" : "") + cSelectorToggle.eSearchType.ToString();
                            break;
                    }
                }
                strHeading = classStringLibrary.clean_nonAlpha_Ends(strHeading);
                lst.Add(new classKey_Meaning(strHeading, key, classKey_Meaning.enuColor.Blue));
            }
            return lst;
        }
        /// <summary>
        /// Shift with Control labels; Superscript also carries a send-keys string.
        /// </summary>
        private List<classKey_Meaning> SC_Keys()
        {
            List<classKey_Meaning> lst = new List<classKey_Meaning>();
            #region keys
            {
                lst.Add(new classKey_Meaning("Note\r\nSearch\r\nWord", Keys.F1));
                lst.Add(new classKey_Meaning("Scroll\r\nSearch\r\nUp", Keys.A));
                lst.Add(new classKey_Meaning("Scroll\r\nSearch\r\nDown", Keys.Z));

                lst.Add(new classKey_Meaning("Bullet\r\nList", Keys.L, classKey_Meaning.enuColor.Yellow));


                lst.Add(new classKey_Meaning("Multi\r\nSearch\r\nSequential", Keys.Q));
                lst.Add(new classKey_Meaning("Multi\r\nSearch\r\nSingle", Keys.W));
                lst.Add(new classKey_Meaning("Delete\r\nWord\r\nclipboard", Keys.Delete));
                lst.Add(new classKey_Meaning("Superscript", Keys.Oemplus, classKey_Meaning.enuColor.Yellow, "+^{=}"));

                lst.Add(new classKey_Meaning("Win OS\r\nTask\r\nManager", Keys.Escape));
                lst.Add(new classKey_Meaning("Zoom\r\nIn", Keys.OemMinus, classKey_Meaning.enuColor.Blue));
                // Codes 49 through 57 are D1 through D9, labelled one to nine.
                for (int i = 0; i < 9; i++)
                {
                    Keys key = (Keys)(49 + i);
                    lst.Add(new classKey_Meaning("Number \r\nof Ports\r\n  " + (1 + i), key, classKey_Meaning.enuColor.Turquoise));
                }
            }
            #endregion

            return lst;
        }
        /// <summary>
        /// Control and Shift pairs colored for the SC combination.
        /// </summary>
        private List<classKey_Meaning> SC_Mod()
        {
            List<classKey_Meaning> lst = new List<classKey_Meaning>();
            lst.Add(new classKey_Meaning("", Keys.Control, classKey_Meaning.enuColor.Turquoise));
            lst.Add(new classKey_Meaning("", Keys.ControlKey, classKey_Meaning.enuColor.Turquoise));
            lst.Add(new classKey_Meaning("", Keys.LShiftKey, classKey_Meaning.enuColor.Turquoise));
            lst.Add(new classKey_Meaning("", Keys.ShiftKey, classKey_Meaning.enuColor.Turquoise));
            return lst;
        }
        /// <summary>
        /// Control, Shift and Alt labels. The scroll pairs match the wheel handler's levels: A/Z
        /// verse, S/X paragraph, D/C sentence, F/V clause, G/B word.
        /// </summary>
        private List<classKey_Meaning> CSA_Keys()
        {
            List<classKey_Meaning> lst = new List<classKey_Meaning>();
            #region keys
            {
                #region scroll
                lst.Add(new classKey_Meaning("Scroll\r\nUp\r\nWord", Keys.G, classKey_Meaning.enuColor.Blue));
                lst.Add(new classKey_Meaning("Scroll\r\nUp\r\nclause", Keys.F, classKey_Meaning.enuColor.Blue));
                lst.Add(new classKey_Meaning("Scroll\r\nUp\r\nSentence", Keys.D, classKey_Meaning.enuColor.Blue));
                lst.Add(new classKey_Meaning("Scroll\r\nUp\r\nParagraph", Keys.S, classKey_Meaning.enuColor.Blue));
                lst.Add(new classKey_Meaning("Scroll\r\nUp\r\nVerse", Keys.A, classKey_Meaning.enuColor.Blue));
                lst.Add(new classKey_Meaning("Scroll\r\nDown\r\nWord", Keys.B, classKey_Meaning.enuColor.Blue));
                lst.Add(new classKey_Meaning("Scroll\r\nDown\r\nclause", Keys.V, classKey_Meaning.enuColor.Blue));
                lst.Add(new classKey_Meaning("Scroll\r\nDown\r\nSentence", Keys.C, classKey_Meaning.enuColor.Blue));
                lst.Add(new classKey_Meaning("Scroll\r\nDown\r\nParagraph", Keys.X, classKey_Meaning.enuColor.Blue));
                lst.Add(new classKey_Meaning("Scroll\r\nDown\r\nVerse", Keys.Z, classKey_Meaning.enuColor.Blue));
                #endregion
                #region select
                lst.Add(new classKey_Meaning("Select\r\nWord", Keys.T, classKey_Meaning.enuColor.Green));

                lst.Add(new classKey_Meaning("Select\r\nSubClse", Keys.R, classKey_Meaning.enuColor.Green));
                lst.Add(new classKey_Meaning("Select\r\nSentence", Keys.E, classKey_Meaning.enuColor.Green));
                lst.Add(new classKey_Meaning("Select\r\nParagrph", Keys.W, classKey_Meaning.enuColor.Green));
                lst.Add(new classKey_Meaning("Select\r\nVerse", Keys.Q, classKey_Meaning.enuColor.Green));
                #endregion
                lst.Add(new classKey_Meaning("Clause\r\nType\r\nUp", Keys.Up, classKey_Meaning.enuColor.Green));
                lst.Add(new classKey_Meaning("Clause\r\nType\r\nDown", Keys.Down, classKey_Meaning.enuColor.Green));

                lst.Add(new classKey_Meaning("goto\r\nStart\r\nclause", Keys.Home, classKey_Meaning.enuColor.Green));
                lst.Add(new classKey_Meaning("goto\r\nEnd\r\nclause", Keys.End, classKey_Meaning.enuColor.Green));

                lst.Add(new classKey_Meaning("Sel\r\nclause", Keys.Return, classKey_Meaning.enuColor.Green));


                lst.Add(new classKey_Meaning("Word\r\nNever\r\nAdd", Keys.Delete, classKey_Meaning.enuColor.Green));
                lst.Add(new classKey_Meaning("Toggle\r\nPunctuation", Keys.OemQuestion, classKey_Meaning.enuColor.Green));
                lst.Add(new classKey_Meaning("Insert\r\nNote", Keys.Insert));


                for (int i = 0; i < groupboxMemoryRestore.lstMemoryCells.Count; i++)
                {
                    // Memory cells map straight to 49 + i, from D1 upward, without the D0
                    // placement used in A_Keys.
                    Keys key = (Keys)(49 + i);
                    classMemoryCell cCell = groupboxMemoryRestore.lstMemoryCells[i];
                    string strNickname = cCell.Heading;
                    if (strNickname.Length == 0)
                    {
                        strNickname = (i + 1).ToString();
                        if (strNickname.Length > 6) strNickname = strNickname.Substring(0, 6);
                    }
                    // No color argument, so these keys use the default Green.
                    lst.Add(new classKey_Meaning("Mem\r\n" + strNickname + "\r\nDel/Sve", key));
                }
            }
            #endregion
            return lst;
        }
        /// <summary>
        /// All six modifier rectangles are colored for the three-key combination.
        /// </summary>
        private List<classKey_Meaning> CSA_Mod()
        {
            List<classKey_Meaning> lst = new List<classKey_Meaning>();
            lst.Add(new classKey_Meaning("", Keys.Control, classKey_Meaning.enuColor.Turquoise));
            lst.Add(new classKey_Meaning("", Keys.ControlKey, classKey_Meaning.enuColor.Turquoise));
            lst.Add(new classKey_Meaning("", Keys.LShiftKey, classKey_Meaning.enuColor.Turquoise));
            lst.Add(new classKey_Meaning("", Keys.ShiftKey, classKey_Meaning.enuColor.Turquoise));
            lst.Add(new classKey_Meaning("", Keys.Alt, classKey_Meaning.enuColor.Turquoise));
            lst.Add(new classKey_Meaning("", Keys.Cancel, classKey_Meaning.enuColor.Turquoise));
            return lst;
        }


        /// <summary>
        /// Plain holder for a back and fore color pair; KeyCombo_ColorSet reads such pairs from
        /// other panels. Both default to black.
        /// </summary>
        public class classKeyboardColor
        {
            public classKeyboardColor()
            {
            }

            public Color BackColor
            {
                get { return _clrBackColor; }
                set { _clrBackColor = value; }
            }

            public Color ForeColor
            {
                get { return _clrForeColor; }
                set { _clrForeColor = value; }
            }

            private Color _clrBackColor = Color.Black;
            private Color _clrForeColor = Color.Black;
        }
        #region ///////////////////////////////////////////////////////////pictureboxModKeySelector
        /// <summary>
        /// Pop-out list of the eight modifier combinations at the keyboard's top-left. Hovering the
        /// small trigger button expands it; hovering row i forces the keyboard to display
        /// combination i; clicking or leaving collapses it, and a repeating hide ticket collapses
        /// it once the mouse is outside. Row order is the enuKeyCombo values 0 to 7 cast from
        /// indexes.
        /// </summary>
        public class pictureboxModKeySelector : PictureBox
        {

            /// <summary>
            /// Static, and overwritten by each constructor to a square the size of the heading's
            /// height.
            /// </summary>
            public static Size szCollapse = new Size(7, 7);
            /// <summary>
            /// Eight hit-test elements created on first read, one per row; a hit becomes a row
            /// index by its position in this list.
            /// </summary>
            private List<classSweepAndPrune.classElement> lstSPEle
            {
                get
                {
                    if (_lstSPEle.Count == 0)
                    {
                        for (int i = 0; i < 8; i++)
                        {
                            _lstSPEle.Add(new classSweepAndPrune.classElement());
                        }
                    }
                    return _lstSPEle;
                }
            }
            private classEventController.classEventTicket cEventTicket_ModKeySelector_Hide = null;
            private classEventController.classEventTicket cEventTicket_Initialize = null;
            private Button btnTrigger = new Button();
            /// <summary>
            /// Separate from panelKeyboard.cSP and in this control's own pixels.
            /// </summary>
            private classSweepAndPrune cSP = new classSweepAndPrune();
            private List<classSweepAndPrune.classElement> _lstSPEle = new List<classSweepAndPrune.classElement>();

            private Point _ptMouse = new Point();
            private classSweepAndPrune.classElement _cEleUnderMouse = null;
            private Bitmap _Bmp = null;
            public Size szExpanded = new Size(0, 0);
            private bool bolCollapsed = false;
            /// <summary>
            /// Needs panelKeyboard.instance with its heading already created, since the collapsed
            /// size is taken from the heading height.
            /// </summary>
            public pictureboxModKeySelector()
            {
                this.BackColor = Color.White;
                this.ForeColor = Color.Black;
                szCollapse = new Size(panelKeyboard.pnlKeyboard.lblHeading.Height, panelKeyboard.pnlKeyboard.lblHeading.Height);
                Controls.Add(btnTrigger);
                btnTrigger.Text = "";
                btnTrigger.Size = szCollapse;
                btnTrigger.Location = new Point(0, 0);
                btnTrigger.MouseEnter += BtnTrigger_MouseEnter;
                btnTrigger.ForeColor = Color.Yellow;
                btnTrigger.BackColor = Color.Green;
                MouseMove += pictureboxModKeySelector_MouseMove;
                MouseClick += pictureboxModKeySelector_MouseClick;
                MouseLeave += PictureboxModKeySelector_MouseLeave;

                var a = formWordinator.cEventController;
                // Hide ticket on the shared controller with a 300 delay value; the Collapsed
                // setter turns its AutoRepeat on only while expanded.
                cEventTicket_ModKeySelector_Hide = new classEventController.classEventTicket(ref a, "pnlKeyboard_ModKeySelector_Hide");
                cEventTicket_ModKeySelector_Hide.Milliseconds_ConditionTestDelay = 300;
                cEventTicket_ModKeySelector_Hide.eventHandler = tmrModKeySelectorHide_Tick;

                // At this point the outer panel's picModKeySelector field is still null, so the
                // placeobjects call inside the setter skips the selector layout.
                Collapsed = true;
                VisibleChanged += pictureboxModKeySelector_VisibleChanged;
                SendToBack();
            }

            private void PictureboxModKeySelector_MouseLeave(object sender, EventArgs e)
            {
                Collapsed = true;
            }

            private void pictureboxModKeySelector_VisibleChanged(object sender, EventArgs e)
            {
                // Redraws only when shown expanded; a collapsed selector shows just its trigger.
                if (Visible && !Collapsed)
                {
                    Redraw();
                }
            }

            private void pictureboxModKeySelector_MouseClick(object sender, MouseEventArgs e)
            {
                Collapsed = true;
            }

            private void pictureboxModKeySelector_MouseMove(object sender, MouseEventArgs e)
            {
                ptMouse = new Point(e.X, e.Y);
            }
            /// <summary>
            /// Setting the position immediately re-runs the hit test.
            /// </summary>
            private Point ptMouse
            {
                get { return _ptMouse; }
                set
                {
                    _ptMouse = value;
                    cEleUnderMouse = cSP.Search(ptMouse);
                }
            }
            /// <summary>
            /// On a change, the hovered row's index is cast to a combination and the keyboard is
            /// forced to show it, then the rows are redrawn to mark it. Leaving all rows gives
            /// index 0, so combination 0 is displayed. Example: hovering the fourth row displays
            /// (enuKeyCombo)3.
            /// </summary>
            private classSweepAndPrune.classElement cEleUnderMouse
            {
                get { return _cEleUnderMouse; }
                set
                {
                    if (_cEleUnderMouse != value)
                    {
                        _cEleUnderMouse = value;
                        int ip = _cEleUnderMouse != null ? lstSPEle.IndexOf(cEleUnderMouse) : 0;
                        instance.Display(true, (enuKeyCombo)ip);
                        Redraw();
                    }
                }
            }
            /// <summary>
            /// Backing bitmap kept at the control size: a size change disposes and recreates it,
            /// with at least 3 by 3 pixels.
            /// </summary>
            private Bitmap Bmp
            {
                get
                {
                    if (_Bmp != null)
                    {
                        if (_Bmp.Width != Width || _Bmp.Height != Height)
                        {
                            _Bmp.Dispose();
                            _Bmp = null;
                        }
                    }
                    if (_Bmp == null)
                    {
                        Size szBmp = new Size(this.Width, this.Height);
                        int iMinSize = 3;
                        if (szBmp.Width < iMinSize) szBmp.Width = iMinSize;
                        if (szBmp.Height < iMinSize) szBmp.Height = iMinSize;

                        _Bmp = new Bitmap(szBmp.Width, szBmp.Height);
                    }

                    return _Bmp;
                }
            }
            /// <summary>
            /// Sizes the control to the widest combination name in a 10-point font plus 15 pixels,
            /// and to the heading height plus 5 and eight rows of 15 pixels. Each row shows small
            /// squares for its modifiers and the name, inverted for the hovered row, and gets a
            /// full-width hit rectangle. Modifiers come from the capitals A, S and C before the
            /// first underscore: CSA_Highlights gets all three, SA_WordAnalyzer Shift and Alt, Idle
            /// none since it has no underscore.
            /// </summary>
            public void Redraw()
            {
                Size szFontMax = new Size();
                Font fntCollapsed = new Font("ms sans-serif", 10);

                for (int i = 0; i < 8; i++)
                {
                    enuKeyCombo mKeys = (enuKeyCombo)i;
                    string s = mKeys.ToString();
                    Size dimStr_Requested = TextRenderer.MeasureText(s, fntCollapsed);
                    if (szFontMax.Width < dimStr_Requested.Width) szFontMax.Width = dimStr_Requested.Width;
                    if (szFontMax.Height < dimStr_Requested.Height) szFontMax.Height = dimStr_Requested.Height;
                }

                int ihLblHeading = panelKeyboard.instance.lblHeading.Height + 5;
                int iMinSide = 15;
                this.Size = new Size(szFontMax.Width + iMinSide, ihLblHeading + iMinSide * 8);
                // Half of 15 in integer division is 7, so each modifier square is 7 by 7: Shift
                // top-left, Control below it, Alt bottom-right.
                Size szSub = new Size((int)(iMinSide / 2), (int)(iMinSide / 2));
                using (Graphics g = Graphics.FromImage(Bmp))
                {
                    Color clrDisabled = Color.White;
                    Color clrEnabled = Color.Black;
                    SolidBrush brEnabled = new SolidBrush(clrEnabled);
                    SolidBrush brDisabled = new SolidBrush(clrDisabled);

                    int iSelected = cEleUnderMouse != null ? lstSPEle.IndexOf(cEleUnderMouse) : -1;

                    g.FillRectangle(Brushes.White, new RectangleF(0, 0, Bmp.Width, Bmp.Height));
                    for (int i = 0; i < 8; i++)
                    {
                        enuKeyCombo mKeys = (enuKeyCombo)i;

                        bool bolSelected = i == iSelected;

                        string s = mKeys.ToString();
                        int iUnderline = s.IndexOf("_");
                        int iAlt = s.IndexOf("A");
                        int iShift = s.IndexOf("S");
                        int iControl = s.IndexOf("C");

                        bool bolAlt = iAlt >= 0 && iAlt < iUnderline;
                        bool bolShift = iShift >= 0 && iShift < iUnderline;
                        bool bolCtrl = iControl >= 0 && iControl < iUnderline;

                        int y = ihLblHeading + iMinSide * i;

                        if (bolShift) g.FillRectangle(Brushes.Black, new RectangleF(0, y, szSub.Width, szSub.Height));
                        if (bolAlt) g.FillRectangle(Brushes.Black, new RectangleF(szSub.Width, y + szSub.Height, szSub.Width, szSub.Height));
                        if (bolCtrl) g.FillRectangle(Brushes.Black, new RectangleF(0, y + szSub.Height, szSub.Width, szSub.Height));


                        Size dimStr_Requested = TextRenderer.MeasureText(s, fntCollapsed);
                        // The name is drawn onto a strip as wide as the control and then stretched
                        // into the 15-pixel row, starting after the two squares at x = 14.
                        Bitmap bmp = new Bitmap(this.Width, dimStr_Requested.Height);
                        using (Graphics gStr = Graphics.FromImage(bmp))
                        {
                            gStr.FillRectangle(bolSelected ? brEnabled : brDisabled, new Rectangle(0, 0, bmp.Width, bmp.Height));
                            gStr.DrawString(s, fntCollapsed, bolSelected ? brDisabled : brEnabled, new Point(0, 0));
                        }

                        Rectangle recSrcRect = new Rectangle(0, 0, bmp.Width, bmp.Height);
                        Rectangle recDstRect = new Rectangle(szSub.Width * 2, y, bmp.Width, iMinSide);
                        g.DrawImage(bmp, recDstRect, recSrcRect, GraphicsUnit.Pixel);
                    }

                    // Hit rectangles are rebuilt on every redraw so they follow the new size.
                    cSP.lstElements.Clear();
                    for (int i = 0; i < lstSPEle.Count; i++)
                    {
                        classSweepAndPrune.classElement cEle = lstSPEle[i];

                        cEle.rec = new Rectangle(0, ihLblHeading + iMinSide * i, this.Width, iMinSide);
                        cSP.Add(ref cEle);
                    }
                }
                this.Image = Bmp;
            }

            /// <summary>
            /// Polled while expanded: collapses when the mouse is outside the control on screen,
            /// otherwise keeps repeating.
            /// </summary>
            private void tmrModKeySelectorHide_Tick(object sender, EventArgs e)
            {
                cEventTicket_ModKeySelector_Hide.AutoRepeat = false;

                Point ptMousePosition = Control.MousePosition;
                Point ptPanel2 = this.PointToScreen(new Point(0, 0));
                Rectangle recPnlKeyboard = new Rectangle(ptPanel2, this.Size);
                if (!classMath3.PointIsInsideARectangle(ptMousePosition, recPnlKeyboard))
                {
                    Collapsed = true;
                }
                else cEventTicket_ModKeySelector_Hide.AutoRepeat = true;
            }

            public void placeObjects()
            {
            }

            private void BtnTrigger_MouseEnter(object sender, EventArgs e)
            {
                // Hovering the trigger is the only way shown to expand the selector.
                Collapsed = false;
            }
            /// <summary>
            /// Collapsing shrinks the control to the trigger square; expanding shows and redraws it
            /// at full size. Either way the parent panel is laid out again and the hide polling
            /// runs only while expanded.
            /// </summary>
            public bool Collapsed
            {
                get { return bolCollapsed; }
                set
                {
                    bolCollapsed = value;
                    if (Collapsed) Size = szCollapse;
                    else
                    {
                        Show();
                        Redraw();
                    }
                    instance.placeobjects();
                    cEventTicket_ModKeySelector_Hide.AutoRepeat = !Collapsed;
                }
            }
        }
        #endregion ////////////////////////////////////////////////////////pictureboxModKeySelector

        #region ///////////////////////////////////////////////////////////classKey_Meaning
        /// <summary>
        /// One label assignment for a key: text, key, color, and optional send-keys and details
        /// strings.
        /// </summary>
        public class classKey_Meaning
        {
            public enum enuColor
            {
                Yellow,
                Blue,
                Pink,
                Green,
                Bright_Green,
                Orange,
                Turquoise,
                Red
            }
            public Keys key;
            public string Text
            {
                get { return _Text; }
                set
                {
                    _Text = value;
                }
            }
            private string _Text = "";
            public string SendKeysParameter = "";
            public string Details = "";
            public enuColor eColor = enuColor.Green;
            /// <summary>
            /// Constructors forward their own parameters and, for ones they lack, the current field
            /// values, so omitted text fields are empty and the omitted color is Green. Parameter
            /// names shadow the fields, so Init receives the passed values.
            /// </summary>
            public classKey_Meaning(string Text, Keys key)
            {
                Init(Text, Details, key, eColor, SendKeysParameter);
            }
            public classKey_Meaning(string Text, Keys key, string SendKeysParameter)
            {
                Init(Text, Details, key, eColor, SendKeysParameter);
            }
            public classKey_Meaning(string Text, string Details, Keys key)
            {
                Init(Text, Details, key, eColor, SendKeysParameter);
            }
            public classKey_Meaning(string Text, Keys key, enuColor eColor)
            {
                Init(Text, Details, key, eColor, SendKeysParameter);
            }
            public classKey_Meaning(string Text, Keys key, enuColor eColor, string SendKeysParameter)
            {
                Init(Text, Details, key, eColor, SendKeysParameter);
            }
            public classKey_Meaning(string Text, string Details, Keys key, enuColor eColor)
            {
                Init(Text, Details, key, eColor, SendKeysParameter);
            }
            private void Init(string Text, string Details, Keys key, enuColor eColor, string SendKeysParameter)
            {
                this.Details = Details;
                this.key = key;
                this.eColor = eColor;
                this.Text = Text;
                this.SendKeysParameter = SendKeysParameter;
            }
        }
        #endregion ////////////////////////////////////////////////////////classKey_Meaning





        #region ///////////////////////////////////////////////////////////classKey
        /// <summary>
        /// One key rectangle of the keyboard bitmap. Every key is added to panelKeyboard.cSP for
        /// hit testing and to an unbalanced binary tree under cRoot, ordered by the numeric Keys
        /// value, for lookup by key.
        /// </summary>
        public class classKey
        {
            public const int MaxWiggle = 8;
            private static classKey cRoot;
            /// <summary>
            /// Punctuation and a few special keys return a fixed glyph, chosen by the panel's Shift
            /// flag, before any meaning is consulted. Example: Oemplus gives + with Shift on and =
            /// without. For those keys the drawn label ignores cMeaning; other keys use the meaning
            /// text or the key name.
            /// </summary>
            public string Text
            {
                get
                {

                    bool bol = panelKeyboard.bolModifier_Shift;
                    switch (key)
                    {
                        case Keys.Oemplus: return bol ? "+" : "=";
                        case Keys.Oemtilde: return bol ? "~" : "`";
                        case Keys.OemMinus:
                        case Keys.Subtract: return bol ? "_" : "-";
                        case Keys.OemSemicolon: return bol ? ":" : ";";
                        case Keys.OemOpenBrackets: return bol ? "{" : "[";
                        case Keys.OemPipe: return bol ? "|" : "\\";
                        case Keys.OemCloseBrackets: return bol ? "}" : "]";
                        case Keys.OemQuotes: return bol ? "\"" : "'";
                        case Keys.Oemcomma: return bol ? "<" : ",";
                        case Keys.OemPeriod: return bol ? ">" : ".";
                        case Keys.OemQuestion: return bol ? "?" : "/";


                        case Keys.Snapshot: return bol ? "Sys\r\nReq" : "Prt\r\nScrn";
                        case Keys.Scroll: return "Scroll\r\nLock";
                        case Keys.Pause: return bol ? "Pause" : "Break";
                        case Keys.Prior: return "PgUp";
                        case Keys.Next: return "PgDn";
                    }
                    if (cMeaning == null) return key.ToString();
                    else return cMeaning.Text;


                }
            }
            /// <summary>
            /// In keyboard-bitmap pixels, as found by buildKeyList.
            /// </summary>
            public Rectangle rec = new Rectangle();
            public Keys key = Keys.Escape;
            public classKey Left = null;
            public classKey Right = null;
            public classKey_Meaning cMeaning = null;
            private Bitmap _bmpDull = null;
            /// <summary>
            /// Frame thickness, filled in when the transparent frame is built.
            /// </summary>
            private Size szWriggleFrame = new Size();
            private Bitmap _bmpTransparentFrame = null;
            private bool bolValid = false;
            /// <summary>
            /// Private: keys are made only through insert, which also files them in both indexes.
            /// </summary>
            private classKey(Keys key, Rectangle rec)
            {
                this.key = key;
                this.rec = rec;
            }
            /// <summary>
            /// Replacing the dull bitmap disposes the cached transparent frame so it is rebuilt
            /// from the new image; the old dull bitmap is not disposed here.
            /// </summary>
            public Bitmap bmpDull
            {
                get { return _bmpDull; }
                set
                {
                    _bmpDull = value;
                    if (_bmpTransparentFrame != null)
                    {
                        _bmpTransparentFrame.Dispose();
                        _bmpTransparentFrame = null;
                    }
                }
            }
            /// <summary>
            /// Built on first read from a copy of bmpDull: the inside is filled with clrTransparent
            /// and made transparent, leaving a border. Horizontal thickness is height/16 and
            /// vertical thickness width/16. Example: a 64 by 48 dull bitmap gives 3 and 4, an inner
            /// rectangle at (3, 4) sized 58 by 40.
            /// </summary>
            public Bitmap bmpTransparentFrame
            {

                get
                {
                    if (_bmpTransparentFrame == null)
                    {
                        _bmpTransparentFrame = new Bitmap(bmpDull);
                        using (Graphics g = Graphics.FromImage(_bmpTransparentFrame))
                        {
                            szWriggleFrame.Width = (int)bmpTransparentFrame.Height / 16;
                            szWriggleFrame.Height = bmpTransparentFrame.Width / 16;
                            Rectangle recWriggles = new Rectangle(szWriggleFrame.Width, szWriggleFrame.Height, bmpTransparentFrame.Width - 2 * szWriggleFrame.Width, bmpTransparentFrame.Height - 2 * szWriggleFrame.Height);
                            g.FillRectangle(new SolidBrush(clrTransparent), recWriggles);

                        }
                        _bmpTransparentFrame.MakeTransparent(clrTransparent);
                    }
                    return _bmpTransparentFrame;
                }
            }
            /// <summary>
            /// Set true by Display for keys in the current list and reset to false for all keys
            /// before each list.
            /// </summary>
            public bool Valid
            {
                get { return bolValid; }
                set
                { bolValid = value; }
            }
            /// <summary>
            /// Corner points become a rectangle: (5, 10) and (60, 50) give size 55 by 40.
            /// </summary>
            public static void insert(Keys key, Point ptTL, Point ptBr)
            {
                classKey key1 = new classKey(key, new Rectangle(ptTL, new Size(ptBr.X - ptTL.X, ptBr.Y - ptTL.Y)));
                insert(ref key1);
            }




            public static void insert(Keys key, Rectangle rec)
            {
                classKey key1 = new classKey(key, rec);
                insert(ref key1);
            }
            /// <summary>
            /// Adds the key to the hit-test index first, then walks the tree by Keys value and
            /// links it as a leaf. A key whose value is already in the tree stays in the hit-test
            /// index but is not linked, so Search keeps returning the first one.
            /// </summary>
            public static void insert(ref classKey cKeyNew)
            {
                classSweepAndPrune.classElement cEle = new classSweepAndPrune.classElement(ref panelKeyboard.cSP);
                cEle.obj = cKeyNew;
                cEle.rec = cKeyNew.rec;
                panelKeyboard.cSP.Add(ref cEle);

                if (cRoot == null)
                {
                    cRoot = cKeyNew;
                }
                else
                {
                    classKey p = cRoot;
                    while (true)
                    {
                        // Keys values subtract as integers; positive goes right, negative left.
                        int i = cKeyNew.key - p.key;
                        if (i > 0)//right
                        {
                            if (p.Right != null) p = p.Right;
                            else
                            {
                                p.Right = cKeyNew;
                                break;
                            }
                        }
                        else if (i < 0)//left
                        {
                            if (p.Left != null) p = p.Left;
                            else
                            {
                                p.Left = cKeyNew;
                                break;
                            }
                        }
                        else break;
                    }
                }
            }
            /// <summary>
            /// Visits every tree node in order, so every key's meaning is cleared; Display relies
            /// on this before assigning new ones.
            /// </summary>
            public static void ClearMeanings()
            {
                _ClearMeanings(ref cRoot);
            }
            private static void _ClearMeanings(ref classKey cKey)
            {
                if (cKey == null) return;
                _ClearMeanings(ref cKey.Left);
                cKey.cMeaning = null;
                _ClearMeanings(ref cKey.Right);
            }
            public static void ResetTree()
            {
                // Drops the whole tree; the hit-test elements are cleared separately by
                // buildKeyList.
                cRoot = null;
            }
            /// <summary>
            /// Walks from the root by comparing Keys values; returns the node with an equal value
            /// or null when none exists.
            /// </summary>
            public static classKey Search(Keys keySearch)
            {
                classKey p = cRoot;
                while (p != null)
                {
                    int i = keySearch - p.key;
                    if (i > 0)//right
                    {
                        if (p.Right != null) p = p.Right;
                        else
                        {
                            return null;
                        }
                    }
                    else if (i < 0)//left
                    {
                        if (p.Left != null) p = p.Left;
                        else
                        {
                            return null;
                        }
                    }
                    else return p;
                }
                return null;
            }
        }
        #endregion ////////////////////////////////////////////////////////classKey
    }
}
