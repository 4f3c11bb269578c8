/*
 * Hosts a note tree explorer inside a group box: a header strip that climbs to the parent note, a
 * nested controls panel (search, home, path label, ordering and file buttons), and a
 * panelFileExplorer that draws the notes. Static handles (instance, both panels, a lazily built
 * inline edit box) let other code reach the parts without holding a reference. Layout runs through
 * two placeObjects methods: the outer one stacks header, controls panel and explorer top to
 * bottom, and the nested one lays out its buttons right to left and sets its own height from
 * Collapsed. Selecting a note through NoteEdit saves the path label into the old note before
 * loading the new one, and eBtnEdited picks which field of that note the inline edit box shows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ObdeRen;
using Wordinator.Properties;

namespace Wordinator
{
    /// <summary>
    /// root folder to put file explorer in
    /// </summary>
    public class groupboxFileExplorer : GroupBox
    {
        /// <summary>
        /// Set by the constructor; static members such as MouseIsOverMe and eBtnEdited read it and
        /// return false or do nothing while it is still null.
        /// </summary>
        public static groupboxFileExplorer instance = null;

        /// <summary>
        /// Created in the constructor; placeObjects and the first VisibleChanged use it with no
        /// null check, so both rely on the constructor having already run.
        /// </summary>
        private static panelSPFileExplorer_Controls pnlFileExplorer_Controls = null;

        /// <summary>
        /// Assigned once in the constructor and exposed through a getter only, so outside code can
        /// reach the explorer panel but cannot replace it.
        /// </summary>
        private static panelFileExplorer _pnlFileExplorer = null;
        public static panelFileExplorer pnlFileExplorer
        {
            get { return _pnlFileExplorer; }
        }

        /// <summary>
        /// Reads the form's focused editor on every access; nothing is cached here, so the value
        /// follows focus changes at once.
        /// </summary>
        public static panelEditor pnlEditor_Focused
        {
            get
            {
                return formWordinator.pnlEditor_Focused;
            }
        }

        /// <summary>
        /// Backing field for rtxEditNote; it is public, so a caller that assigns it directly skips
        /// the setup that the getter does on first read.
        /// </summary>
        public static RichTextBox _rtxEditNote = null;
        /// <summary>
        /// The getter builds the box on first read. It adds it to panelFileExplorer.instance and
        /// wires its events to panelFileExplorer.panelSPFileExplorer.instance, so both of those
        /// must exist before the first read. Because a null field is always rebuilt, the getter
        /// never returns null.
        /// </summary>
        public static RichTextBox rtxEditNote
        {
            get
            {
                if (_rtxEditNote == null)
                {
                    _rtxEditNote = new RichTextBox();
                    // Added to the explorer panel, not to this box, so the Location that
                    // placeObjects sets from the explorer's scrolled coordinates is measured
                    // inside that panel.
                    panelFileExplorer.instance.Controls.Add(_rtxEditNote);
                    _rtxEditNote.BringToFront();
                    // Kept hidden until eBtnEdited is set to a field other than WordCount.
                    _rtxEditNote.Hide();
                    _rtxEditNote.BackColor = Color.LightGreen;
                    _rtxEditNote.KeyPress += panelFileExplorer.panelSPFileExplorer.instance.RtxEditNote_KeyPress;
                    _rtxEditNote.KeyDown += panelFileExplorer.panelSPFileExplorer.instance.RtxEditNote_KeyDown;
                    _rtxEditNote.KeyUp += panelFileExplorer.panelSPFileExplorer.instance.RtxEditNote_KeyUp;
                    _rtxEditNote.GotFocus += panelFileExplorer.panelSPFileExplorer.instance.RtxEditNote_GotFocus;
                    _rtxEditNote.LostFocus += panelFileExplorer.panelSPFileExplorer.instance.RtxEditNote_LosttFocus;
                    _rtxEditNote.TextChanged += panelFileExplorer.panelSPFileExplorer.instance.RtxEditNote_TextChanged;
                    _rtxEditNote.VisibleChanged += panelFileExplorer.panelSPFileExplorer.instance.RtxEditNote_VisibleChanged;
                }
                return _rtxEditNote;
            }
            set
            {
                _rtxEditNote = value;
            }
        }

        /// <summary>
        /// Full-width header strip across the top; clicking it moves the explorer up one level, and
        /// Parent_Text_Draw sets its caption.
        /// </summary>
        ObdeRen.classLabelButton btnParent = new classLabelButton();

        //  CONSTRUCTOR
        //  ==============================================---
        public groupboxFileExplorer()
        {
            // Published before the child panels are created, so any static member read while they
            // are being built already sees this box.
            instance = this;
            Name = "groupboxFileExplorer";
            Text = "Data tree";

            //  button parent:
            Controls.Add(btnParent);
            // With AutoSize off, the size placeObjects gives the strip (full width, 18 px high) is
            // the size it keeps.
            btnParent.AutoSize = false;
            btnParent.Click += BtnParent_Click;

            //  main project
            _pnlFileExplorer = new panelFileExplorer("pnlFileExplorer");
            // Added after the header button; placeObjects later sets the on-top order explicitly
            // with BringToFront, so the order of these Add calls does not decide overlap.
            Controls.Add(pnlFileExplorer);


            //  panel : contains controls
            pnlFileExplorer_Controls = new panelSPFileExplorer_Controls();
            this.Controls.Add(pnlFileExplorer_Controls);


            // The box adds itself to the file-explorer tab page and fills it, so its size comes
            // from that tab page rather than from the code that constructs it.
            classTabPageManager.ck_TabPage tb = classTabPageManager.ck_TabPage.tbPg_File_Explorer;
            tb.Controls.Add(this);
            Dock = DockStyle.Fill;

            // Registers a named ticket with the form's event controller, with the value 100 and
            // TmrPlaceObjectsDelay_Tick as the handler. The SizeChanged handler only reschedules
            // this ticket, so layout after a resize runs when the controller fires the tick, not
            // inside SizeChanged itself.
            cEventTicket_PlaceObjectsDelay = cEventController.Ticket("NotesDatesTree_PlaceObjectsDelay", 100, TmrPlaceObjectsDelay_Tick);


            SizeChanged += groupboxFileExplorer_SizeChanged;
            VisibleChanged += GroupboxFileExplorer_VisibleChanged;

        }   //  END CONSTRUCTOR
            //  ________________________________________________
            //  ================================----

        private bool bolFirstAppearance = true;
        /// <summary>
        /// The flag makes the saved collapsed state (bolCollapsed_Load) be applied only once, on
        /// the first visibility change. After that the handler only lays out, and only when the box
        /// has become visible.
        /// </summary>
        private void GroupboxFileExplorer_VisibleChanged(object sender, EventArgs e)
        {
            if (bolFirstAppearance)
            {
                bolFirstAppearance = false;
                // setToLoad goes through the Collapsed setter, so a guest user is forced collapsed
                // here and shown the "not logged in" message.
                panelSPFileExplorer_Controls.setToLoad();
                pnlFileExplorer_Controls.placeObjects();
            }

            if (Visible)
                placeObjects();
        }

        /// <summary>
        /// captures mouse position - no event no bit nonsense- FAAASTTT AAAAH
        /// </summary>
        /// <returns></returns>
        public static bool MouseIsOverMe()
        {
            // Polls the cursor instead of tracking mouse events. The box's top-left corner is
            // turned into screen coordinates and tested against the screen mouse position.
            // Example: box at screen (100,50) sized 200x300 covers y 50 to 350, so a mouse at
            // (150,400) gives false. A missing or hidden box also gives false.
            if (instance == null) return false;
                else if (!instance.Visible) return false;
                else
            {
                Point ptMouse = MousePosition;
                Point ptMine = instance.PointToScreen(new Point());
                return Math3.classMath3.PointIsInsideARectangle(ptMouse, new Rectangle(ptMine,instance.Size));
            }
        }

        /// <summary>
        /// instructs panelfileExplorer to draw it's buttons
        /// </summary>
        public static void Draw()
        {
            // Returns quietly if the explorer panel has not been built yet; otherwise the
            // scrolling sub-panel redraws its note buttons.
            if (panelFileExplorer.instance == null) return;
            panelFileExplorer.panelSPFileExplorer.instance.Draw();
        }

        /// <summary>
        /// Forwards to the form's current project on each read, so a project swapped on the form is
        /// seen here at once.
        /// </summary>
        public static classProject cProject
        {
            get
            {
                return formWordinator.cProject;
            }
        }
        /// <summary>
        /// the recalled project for placement on 'home' button
        /// </summary>
        public static classNotesInfo cNoteProject_Recall
        {
            // Pure pass-through to classProject's static field. Unlike the nested class's property
            // of the same name, setting it here does not recolour the path label.
            get { return classProject.cNoteProject_Recall; }
            set { classProject.cNoteProject_Recall = value; }
        }
        
        /// <summary>
        /// The note button of the field being edited inline. While it is not null, placeObjects
        /// moves rtxEditNote over it.
        /// </summary>
        public static panelFileExplorer.panelSPFileExplorer.NotesButton btnNoteDateTree_Edited
        {
            get
            {
                return _btnNoteDateTree_Edited;
            }
            set
            {
                _btnNoteDateTree_Edited = value;
            }
        }
        private static panelFileExplorer.panelSPFileExplorer.NotesButton _btnNoteDateTree_Edited = null;

        /// <summary>
        /// Starts at WordCount, the one value that keeps the inline edit box hidden.
        /// </summary>
        private static enuNotesButtons _eBtnEdited = enuNotesButtons.WordCount;
        public static enuNotesButtons eBtnEdited
        {
            get
            {
                return _eBtnEdited;
            }
            set
            {
                // Without a constructed box the new value is thrown away, not stored.
                if (instance == null) return;

                // The getter never returns null, so this check always passes; reading the property
                // here also creates the edit box if it does not exist yet.
                if (rtxEditNote != null)
                {
                    _eBtnEdited = value;
                    
                    // Layout runs before the text is loaded, so the edit box is already placed
                    // over btnNoteDateTree_Edited when it gets its text.
                    instance.placeObjects();

                    if (NoteEdit != null)
                        switch (eBtnEdited)
                        {
                            case enuNotesButtons.ChapterNumber: rtxEditNote.Text = NoteEdit.Chapter.ToString(); break;
                            // Year and Month use "00" and Day uses " 0" (a literal space before
                            // the digit). Example: Year 24, Month 3, Day 5 gives "24/03/ 5".
                            case enuNotesButtons.Date: rtxEditNote.Text = NoteEdit.Year.ToString("00") + "/" + NoteEdit.Month.ToString("00") + "/" + NoteEdit.Day.ToString(" 0"); break;
                            // Hour 9 and Minute 5 give "09h05".
                            case enuNotesButtons.Time: rtxEditNote.Text = NoteEdit.Hour.ToString("00") + "h" + NoteEdit.Minute.ToString("00"); break;
                            // Carriage returns, tabs and line feeds are removed, so the field
                            // edits as a single line of text.
                            case enuNotesButtons.Title: rtxEditNote.Text = NoteEdit.Title.Replace("\r", "").Replace("\t", "").Replace("\n", ""); break;
                            case enuNotesButtons.POV:
                                rtxEditNote.Text = NoteEdit.POV.Replace("\r", "").Replace("\t", "").Replace("\n", "");
                                // Unlike the other fields, POV also opens the POV list box of the
                                // explorer's scrolling panel.
                                pnlFileExplorer.pnlSP.lbxPOV_Show();
                                break;
                            case enuNotesButtons.WordCount: break;

                        }

                    // WordCount hides the box and every other value shows it. When NoteEdit is
                    // null the box is shown with whatever text it last held.
                    rtxEditNote.Visible = (_eBtnEdited != enuNotesButtons.WordCount);
                }

            }
        }



        /// <summary>
        /// Forwards to the nested panel's static NoteEdit; setting it runs that setter's save,
        /// switch and reload sequence.
        /// </summary>
        public static classNotesInfo NoteEdit
        {
            get
            {
                return panelSPFileExplorer_Controls.NoteEdit;
            }
            set
            {
                panelSPFileExplorer_Controls.NoteEdit = value;
            }
        }
        public static classEventController cEventController
        {
            get
            {
                return formWordinator.cEventController;
            }
        }
        /// <summary>
        /// call this from form on shown.
        ///     change btnParent height to match that of the editor box.
        /// </summary>
        public void Parent_Text_Draw()
        {
            // Shows "<<<<  " followed by the current parent's heading only when that parent has a
            // parent of its own; at the top level, or with no parent, it shows "root". Example:
            // parent heading "Book" that has a parent gives "<<<<  Book".
            btnParent.Text = (cParent != null && cParent.cParent != null) ? "<<<<  " + cParent.Heading : "root";
        }
        
        /// <summary>
        /// Read through panelFileExplorer on every access, so it always reflects the level the
        /// explorer is showing now.
        /// </summary>
        public static classNotesInfo cParent
        {
            get
            {
                return panelFileExplorer.cParent;
            }
        }

        private classEventController.classEventTicket cEventTicket_PlaceObjectsDelay = null;

        /// <summary>
        /// Handler for the place-objects ticket; this is where a rescheduled resize actually gets
        /// laid out.
        /// </summary>
        private void TmrPlaceObjectsDelay_Tick(object sender, EventArgs e)
        {
            placeObjects();
        }

        private void tmrRightMouseHoldDelay_Tick(object sender, EventArgs e)
        {
            MouseButtons buttons = MouseButtons;
            switch (buttons)
            {
                case MouseButtons.Left:

                    break;

                case MouseButtons.Right:

                    break;

                case MouseButtons.Middle:

                    break;
            }

        }

        /// <summary>
        /// place content
        /// </summary>
        public void placeObjects()
        {
            // Does nothing until the form reports that it has finished initializing. Reading
            // rtxEditNote on the next line also creates the inline edit box on the first layout
            // after that.
            if (!formWordinator.bolInit) return;
            if (rtxEditNote == null) return;

            //---     button Parent
            btnParent.Location = new Point(0, 0);
            // Header strip: full width and 18 px high at the top, so the controls panel below
            // starts at y 18.
            btnParent.Size = new Size(Width, 18);

            //---     notes contpanel
            pnlFileExplorer_Controls.Width = Width;
            // The controls panel sits directly under the header. When it is collapsed, the
            // explorer starts 11 px below it, which is the height the nested placeObjects gives
            // szCollapsed, instead of using the panel's Height.
            pnlFileExplorer_Controls.Location = new Point(btnParent.Left, btnParent.Bottom);

            //---     project panel
            pnlFileExplorer.Location = new Point(0, (pnlFileExplorer_Controls.Top) + (pnlFileExplorer_Controls.Collapsed ? 11 : pnlFileExplorer_Controls.Height));

            //---     ensure no oversize:
            int iHeight = Height - pnlFileExplorer.Top;
            // Example: box height 300, explorer top 18 + 11 = 29, giving a height of 271. A box
            // only 25 high would give -4, which is raised to 10, so the explorer never gets a zero
            // or negative height.
            if (iHeight < 10) iHeight = 10;
            pnlFileExplorer.Size = new Size(Width, iHeight);
            

            // Each BringToFront puts its control on top, so the final order is: edit box over the
            // explorer, and explorer over the controls panel.
            pnlFileExplorer_Controls.BringToFront();
            pnlFileExplorer.BringToFront();
            rtxEditNote.BringToFront();

            //---     locate rtxEditNote
            if (btnNoteDateTree_Edited != null)
            {
                // The explorer is redrawn and repainted before the edited button's recSP is read,
                // so the position is taken from the current drawing.
                pnlFileExplorer.Draw();
                pnlFileExplorer.Repaint();
                pnlFileExplorer.Draw();

                Point ptLoc = new Point(btnNoteDateTree_Edited.Location.X, (int)(btnNoteDateTree_Edited.Location.Y * panelEditor_PopUp.instance.rtxZoomFactor));

                if (rtxEditNote != null)
                {
                    // recSP is in the scrolling panel's own space. Subtracting the top of the
                    // visible region gives the offset on screen, which is then scaled by
                    // ZoomFactor. Example: recSP.Y 400, recVisible.Y 350 and ZoomFactor 1.5 put
                    // the box at y 75.
                    Point pt = btnNoteDateTree_Edited.recSP.Location;
                    pt.Y -= pnlFileExplorer.pnlSP.recVisible.Y;
                    pt.Y = (int)(pt.Y * pnlFileExplorer.ZoomFactor);
                    rtxEditNote.Location = pt;

                    // The box stretches to the explorer's right edge. If the button starts at or
                    // beyond that edge, iW is not positive and the previous width is kept.
                    int iW = (pnlFileExplorer.Width - rtxEditNote.Left);
                    if (iW > 0) rtxEditNote.Width = iW;
                    rtxEditNote.BringToFront();
                }
            }

            Refresh();

        }   //  END placeObjects()

        private void groupboxFileExplorer_SizeChanged(object sender, EventArgs e)
        {
            // Only reschedules the ticket; the layout itself runs later, from
            // TmrPlaceObjectsDelay_Tick.
            cEventTicket_PlaceObjectsDelay.Reschedule();
        }


        private void BtnParent_Click(object sender, EventArgs e)
        {
            // Goes up one level through the scrolling panel's static Parent_Back.
            if (pnlFileExplorer != null)
                panelFileExplorer.panelSPFileExplorer.Parent_Back();
        }

        // =====================================================  NOTE PILOT - SECONDARY PANEL ==
        /// <summary>
        /// special: contains buttons and 
        /// </summary>
        public class panelSPFileExplorer_Controls : Panel
        {
            /// <summary>
            /// The last constructed controls panel. Static members here (Ready, SearchText,
            /// NoteEdit, setToLoad, btnHome_TextSet) reach the panel only through it.
            /// </summary>
            public static panelSPFileExplorer_Controls instance = null;

            public Size szCollapsed
            {
                get
                {
                    return _szCollapsed;
                }
                set
                {
                    _szCollapsed = value;
                }
            }
            public Size szExpanded
            {
                get
                {
                    return _szExpanded;
                }
                set
                {
                    _szExpanded = value;
                }
            }
            public bool RtxSearch_Focused
            {
                get
                {
                    // Reads the static instance rather than this object, so it reports the search
                    // box of the most recently built panel.
                    if (instance != null)
                    {
                        return instance.rtxSearch.Focused;
                    }
                    else return false;
                }
            }

            /// <summary>
            /// if ready, enable search
            /// </summary>
            public static bool bolReady = false;
            /// <summary>
            /// Setting the flag also enables or disables the search box and search button. It
            /// overwrites the search text with a status message, so anything typed is replaced.
            /// </summary>
            public static bool Ready
            {
                get
                {
                    return bolReady;
                }
                set
                {
                    bolReady = value;

                    if (instance != null)
                    {
                        instance.rtxSearch.Enabled = instance.btnSearch.Enabled = bolReady;

                        instance.rtxSearch.Text = (bolReady ? "ready" : "loading... please wait.");
                    }
                }
            }
            private void mnuBtnHome_SetProjectDir_Click(object sender, EventArgs e)
            {
                // Background word collation is cancelled before the home note is recorded and the
                // project saved. Without a project the save is skipped, but the recall is still
                // set.
                classNotesInfo.bckLstWordsCollator_Cancel();
                // This resolves to the nested class's cNoteProject_Recall, whose setter also
                // recolours the path label.
                cNoteProject_Recall = panelFileExplorer.panelSPFileExplorer.cParent;
                if (cProject!=null) cProject.Save();
            }

            private enum enuMouseRegion
            {
                /// <summary>
                /// The region names describe where the mouse is: collapse is the 15 px strip along
                /// the panel's top, and idle is everywhere else.
                /// </summary>
                idle = 0,
                collapse = 1
            };

            /// <summary>
            /// The setter updates the cursor only when the region actually changes, so repeated
            /// MouseMove events inside one region do not reset the cursor each time.
            /// </summary>
            private enuMouseRegion eMouseRegion
            {
                get
                {
                    return _eMouseRegion;
                }
                set
                {
                    if (_eMouseRegion == value) return;
                    _eMouseRegion = value;
                    Cursor_Set();
                }
            }
            /// <summary>
            /// A left click in the top strip toggles Collapsed and returns at once, because the
            /// Collapsed setter already lays out. A left click anywhere else only lays out again.
            /// </summary>
            private void grbNoteSearch_MouseDown(object sender, MouseEventArgs e)
            {
                switch (e.Button)
                {
                    case MouseButtons.Left:

                        switch (eMouseRegion)
                        {
                            case enuMouseRegion.collapse:
                                Collapsed = !Collapsed;
                                return;
                        }
                        placeObjects();

                        break;
                }
            }   //  END MOUSEDOWN
            /// <summary>
            /// The strip is the top 15 px across the full width. Example: on a 300 px wide panel, a
            /// mouse at (120,9) is in the collapse region and one at (120,20) is idle.
            /// </summary>
            private void groupboxNoteSearch_MouseMove(object sender, MouseEventArgs e)
            {
                ptMouse = new Point(e.X, e.Y);
                Rectangle rec = new Rectangle(0, 0, Width, 15);

                if (Math3.classMath3.PointIsInsideARectangle(ptMouse, rec))
                    eMouseRegion = enuMouseRegion.collapse;
                else eMouseRegion = enuMouseRegion.idle;
            }
            private void groupboxNoteSearch_MouseLeave(object sender, EventArgs e)
            {
                // Leaving the panel resets the region, which puts the cursor back to idle.
                eMouseRegion = enuMouseRegion.idle;
            }

            private bool bolCollapsed = false;
            /// <summary>
            /// Expanding is refused for guest users. Any accepted value lays out both panels,
            /// updates the cursor and title, and repaints the edited note's buttons so they match
            /// the new positions.
            /// </summary>
            public bool Collapsed
            {
                get
                {
                    return bolCollapsed;
                }
                set
                {
                    if (!value)
                    {
                        if (eUserType == enuUserType.guest)
                        {
                            // The recursive call passes true, which skips the guest check, so the
                            // recursion stops after one level and the panel ends up collapsed.
                            Collapsed = true;
                            Message.Send("not logged in", groupboxMessages.classMessage.enuMessageTypeNew.rtx);
                            return;
                        }
                    }

                    bolCollapsed = value;
                    placeObjects();

                    if (groupboxFileExplorer.instance != null)
                        groupboxFileExplorer.instance.placeObjects();

                    Cursor_Set();
                    bolCollapsed = value;
                    Text_Refresh();
                    Cursor_Set();

                    if (groupboxFileExplorer.instance != null)
                    {
                        // The outer box is laid out after this panel's height is final, because
                        // the outer placeObjects places the explorer below this panel's Top and
                        // Height.
                        groupboxFileExplorer.instance.placeObjects();

                        if (NoteEdit != null)
                            NoteEdit.btns_Paint();
                    }
                }
            }

            /// <summary>
            /// Starts collapsed. Mouse enter and leave on the home button flip it, so the button
            /// widens to show the project heading only while the mouse is over it.
            /// </summary>
            private bool bolHomeButton_Collapsed = true;

            public bool HomeButton_Collapsed
            {
                get
                {
                    return bolHomeButton_Collapsed;
                }
                set
                {
                    // Layout runs only when the value really changes; each keystroke in the search
                    // box sets it to true, and this check keeps those repeated sets from laying
                    // out again.
                    if (bolHomeButton_Collapsed != value)
                    {
                        bolHomeButton_Collapsed = value;
                        placeObjects();
                    }
                }
            }

            private classEventController.classEventTicket cEventTicket_TextWriteDelay = null;
            private classEventController.classEventTicket cEventTicket_Track_Delay = null;
            /// <summary>
            /// Used both as the collapsed size of the home button and as the search box's left
            /// offset. The box therefore stays put when the home button widens, and the widened
            /// button, brought to front, covers it.
            /// </summary>
            private Size szHomeButtonCollapsed = new Size(18, 18);
            /// <summary>
            /// Lays out on every size change; groupboxNotePilot_SizeChanged, also attached,
            /// additionally records szSize.
            /// </summary>
            private void groupboxNoteSearch_SizeChanged(object sender, EventArgs e)
            {
                placeObjects();
            }
            /// <summary>
            /// knows where the root notes are
            /// </summary>
            public static classNotesInfo cNoteProject_Recall
            {
                // Same storage as the outer class's property, but this setter also recolours the
                // path label.
                get { return classProject.cNoteProject_Recall; }
                set
                {
                    classProject.cNoteProject_Recall = value;
                    if (instance != null) instance.lblPath_SetColor();
                }
            }
            /// <summary>
            /// sets text of btnhome to be the heading of current project
            /// </summary>
            public static void btnHome_TextSet()
            {
                if (instance != null)
                {
                    // Shows the home note's heading only when a home note exists and the button is
                    // expanded; in every other case it shows the placeholder glyph.
                    instance.btnHome.Text = (cNoteProject_Recall != null && !instance.HomeButton_Collapsed) ? cNoteProject_Recall.Heading : "▢";
                }
            }
            private void btnHome_MouseLeave(object sender, EventArgs e)
            {
                // Hovering ends, so the button shrinks back to its 18x18 collapsed size on the
                // next layout.
                HomeButton_Collapsed = true;
            }
            private void btnHome_MouseEnter(object sender, EventArgs e)
            {
                HomeButton_Collapsed = false;
            }
            /// <summary>
            /// list of last search results from note search box
            /// </summary>
            public static List<classNotesInfo> lstSearchResults
            {
                get
                {
                    // Forwards to classNotesInfo's static list; btnHome_MouseClick clears it
                    // before it moves anywhere.
                    return classNotesInfo.lstSearchResults;
                }
                set
                {
                    classNotesInfo.lstSearchResults = value;
                }
            }

            private void btnHome_MouseClick(object sender, MouseEventArgs e)
            {
                // Earlier search results are cleared for every mouse button, including the right
                // one, which does nothing else.
                lstSearchResults.Clear();
                switch (e.Button)
                {
                    case MouseButtons.Left:
                        // A left click jumps to the home note. If the explorer already shows it,
                        // the explorer is only repainted.
                        if (panelFileExplorer.panelSPFileExplorer.cParent != cNoteProject_Recall)
                            panelFileExplorer.panelSPFileExplorer.cParent = cNoteProject_Recall;
                        else groupboxFileExplorer.pnlFileExplorer.Repaint();
                        break;


                    case MouseButtons.Right:
                        break;
                }
            }
            /// <summary>
            /// call this from form1 during pushing classNotesInfo between realms
            /// </summary>
            public static void ParentNote_Set()
            {
                if (instance != null)
                {
                    // Builds a left-click event (one click at 0,0) so this follows exactly the
                    // same path as a real click on the home button.
                    instance.btnHome_MouseClick(instance.btnHome, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                }
            }

            private void groupboxNoteSearch_Click(object sender, EventArgs e)
            {
            }


            // ----------------------------------------------------------------------------
            /// <summary>
            /// place results in here
            /// </summary>
            public static string SearchText
            {
                get
                {
                    // Returns an empty string rather than failing when no panel exists; the setter
                    // likewise does nothing in that case.
                    if (instance == null) return "";
                    else return instance.rtxSearch.Text;
                }
                set
                {
                    if (instance == null) return;
                    instance.rtxSearch.Text = value;
                }
            }
            private void BtnSearch_Click(object sender, EventArgs e)
            {
                Search(rtxSearch.Text);
            }
            private void rtxSearch_KeyDown(object sender, KeyEventArgs e)
            {
                // True only when Alt is the sole modifier, so Ctrl+Alt+H does not toggle heading
                // search.
                bool bolAlt = (e.Modifiers == Keys.Alt);

                // Any key typed in the search box collapses the home button.
                HomeButton_Collapsed = true;

                switch (e.KeyCode)
                {
                    case Keys.Return:
                        Search(rtxSearch.Text);
                        // Suppressing the key keeps Return from inserting a line break into the
                        // search box.
                        e.SuppressKeyPress = true;
                        break;
                    case Keys.Escape:

                        e.SuppressKeyPress = true;
                        break;
                    case Keys.H:
                        // Alt+H flips the heading checkbox, which decides between heading search
                        // and full-text search on the next search.
                        if (bolAlt) chxHeadingSearch.Checked = !chxHeadingSearch.Checked;
                        break;

                    case Keys.F2:
                        break;
                }
            }
            /// <summary>
            /// Keeps whichever search mode the checkbox shows right now.
            /// </summary>
            public void Search(string strSearch)
            {
                Search(strSearch, chxHeadingSearch.Checked);
            }
            /// <summary>
            /// The trimmed text and the mode are written back to the controls, so the box and
            /// checkbox always show what was last searched. Example: "  dragon " is searched and
            /// shown as "dragon".
            /// </summary>
            public void Search(string strSearch, bool bolHeading)
            {
                rtxSearch.Text = strSearch.Trim();
                chxHeadingSearch.Checked = bolHeading;

                _Search();
            }
            private void _Search()
            {
                // Heading mode splits the text with getFirstWords and passes the word list to
                // classNoteSearch. Otherwise the whole text goes to classNotesInfo.Search.
                if (chxHeadingSearch.Checked)
                {
                    List<string> lstHeadingSearch = 
                        StringLibrary.classStringLibrary.getFirstWords(rtxSearch.Text);

                    classNoteSearch.Search(lstHeadingSearch);
                }
                else
                {
                    classNotesInfo.Search(rtxSearch.Text);
                }
                    
                    // Whichever search ran, the file-explorer tab is then brought to the front.
                    classTabPageManager.ck_TabPage tbpg = classTabPageManager.ck_TabPage.tbPg_File_Explorer;
                if (tbpg != null) tbpg.BringToFront();
            }

            private void TextWrite_Delay_Event(object sender, EventArgs e)
            {
                Text_Write();
            }

            public void Text_Write()
            {
                // Restores the default title; placeObjects calls this on every layout, so a
                // temporary title also ends at the next layout.
                this.Text = "Note Search";
            }

            public void Text_Write(string strText_new)
            {
                // The ticket is created on first use with a 3000 ms condition-test delay and a
                // handler that restores the default title.
                if (cEventTicket_TextWriteDelay == null)
                {
                    classEventController cEventController = formWordinator.cEventController;
                    cEventTicket_TextWriteDelay = new classEventController.classEventTicket(ref cEventController, "groupboxNoteSearch_TextWriteDelay");
                    cEventTicket_TextWriteDelay.eventHandler = TextWrite_Delay_Event;
                    cEventTicket_TextWriteDelay.Milliseconds_ConditionTestDelay = 3000;
                }
                // The new title is shown at once, and each call reschedules the ticket that later
                // writes "Note Search" back.
                this.Text = strText_new;
                cEventTicket_TextWriteDelay.Reschedule();
            }

            public void lblPath_SetColor()
            {
                // Black when the editor has a project-recall panel, red when it has none.
                lblPath.BackColor = (panelEditor.pnlEd_ProjectRecall != null) ? Color.Black : Color.Red;
            }

            public static enuUserType eUserType
            {
                get
                {
                    return formWordinator.eUserType;
                }
            }

            /// <summary>
            /// Filled by the constructor in enuButtons order, so each button's index equals its
            /// enum value. The btnUp to btnFileToggle getters and btn_Click's IndexOf cast depend
            /// on that.
            /// </summary>
            public static List<ObdeRen.classLabelButton> lstBtn = new List<classLabelButton>();
            private ObdeRen.classLabelButton btnUp
            {
                get
                {
                    return lstBtn[(int)enuButtons.Up];
                }
            }
            private ObdeRen.classLabelButton btnDown
            {
                get
                {
                    return lstBtn[(int)enuButtons.Down];
                }
            }
            private ObdeRen.classLabelButton btnEnum
            {
                get
                {
                    return lstBtn[(int)enuButtons.Enum];
                }
            }
            private ObdeRen.classLabelButton btnLock
            {
                get
                {
                    return lstBtn[(int)enuButtons.Lock];
                }
            }
            private ObdeRen.classLabelButton btnFileToggle
            {
                get
                {
                    return lstBtn[(int)enuButtons.FileToggle];
                }
            }

            public classNotesInfo cParent
            {
                get
                {
                    // Reads and writes the scrolling panel's static parent, so changing it here
                    // changes the level the explorer shows.
                    return panelFileExplorer.panelSPFileExplorer.cParent;
                }
                set
                {
                    panelFileExplorer.panelSPFileExplorer.cParent = value;
                }
            }

            public static classProject cProject
            {
                get
                {
                    return formWordinator.cProject;
                }
            }

            /// <summary>
            /// Only a real change does anything, and the order matters. The path label is first
            /// saved into the old note, then the note is switched, inline editing is reset to
            /// WordCount (which hides the edit box), the new note's path and file state are loaded,
            /// and the explorer is repainted. The setter uses instance without a check, so the
            /// panel must already exist.
            /// </summary>
            public static classNotesInfo NoteEdit
            {
                get
                {
                    return _NoteEdit;
                }
                set
                {
                    if (_NoteEdit != value)
                    {
                        // Must run before _NoteEdit changes; after the switch, the label text
                        // would be saved into the new note instead of the old one.
                        instance.Data_setToNote();
                        _NoteEdit = value;
                        groupboxFileExplorer.eBtnEdited = enuNotesButtons.WordCount;
                        instance.Data_setFromNote();
                        groupboxFileExplorer.pnlFileExplorer.Repaint();
                        if (vScrBarWordMap != null)
                        {
                            // Tells the word map of the selected editor to draw the newly selected
                            // note.
                            vScrBarWordMap.bolDrawNoteSelected = true;
                        }
                    }
                }
            }

            public static vScrBarWordMap vScrBarWordMap
            {
                get
                {
                    if (pnlSelected != null) return pnlSelected.vScrBarWordMap;
                    else return null;
                }
            }

            public static panelEditor pnlSelected
            {
                get
                {
                    // The polish table's editor wins while it keeps focus; otherwise the form's
                    // focused editor is used.
                    panelEditor pnl = groupboxPolishTable.PolishTable_RetainsFocus ? groupboxPolishTable.pnlEditor : pnlEditor_Focused;
                    return pnl;
                }
            }

            public void cParent_Changed()
            {
            }

            private enum enuButtons
            {
                /// <summary>
                /// The order sets both creation order in the constructor and each button's index in
                /// lstBtn.
                /// </summary>
                Up,
                Down,
                Enum,
                Lock,
                FileToggle
            };

            private RichTextBox rtxSearch = new RichTextBox();
            private ObdeRen.classLabelButton btnSearch = new classLabelButton();
            private ObdeRen.classLabelButton btnHome = new classLabelButton();

            private CheckBox chxHeadingSearch = new CheckBox();
            private CheckBox chxTrackWorfUnderMouse = new CheckBox();

            /// <summary>
            /// Public backing fields; they are written on every layout of the nested placeObjects.
            /// </summary>
            public Size _szCollapsed = new Size();
            public Size _szExpanded = new Size();

            /// <summary>
            /// Starts idle, so the first move into the top strip changes the region and sets the
            /// cursor.
            /// </summary>
            private enuMouseRegion _eMouseRegion = enuMouseRegion.idle;

            private Point ptMouse = new Point();

            private Label lblPath = new Label();
            private ObdeRen.classLabelButton btnEdit = new classLabelButton();
            private ContextMenu cmnu = new ContextMenu();

            public panelSPFileExplorer_Controls()
            {
                Text = "Note Explorer";
                BackColor = Color.DarkBlue;
                ForeColor = Color.LightBlue;
                Font = new Font("arial", 8);

                // Existing note: instance is set first for controls that need it.
                instance = this;   //  do this before calling Collapsed for controls that need a handle to instance.

                string[] strNames = Enum.GetNames(typeof(enuNotesFieldTypes));
                int iLen = strNames.Length;

                string strFormat = "00";

                //---    path : 
                
                Controls.Add(lblPath);
                lblPath.Text = "Path";
                // Both mouse buttons open the folder picker in lblPath_Click; hovering widens the
                // label through PathCollapse.
                lblPath.MouseClick += lblPath_Click;
                lblPath.MouseEnter += lblPath_MouseEnter;
                lblPath.MouseLeave += lblPath_MouseLeave;

                //----    btnEdit
                Controls.Add(btnEdit);
                Size szBtnSize = new Size(23,23);
                // The edit button's images are scaled to 23x23, which becomes its width in the
                // right-to-left layout.
                btnEdit.img_Highlight = new Bitmap(Resources.NotePilot_Button_EditMain_Highlight, szBtnSize);
                btnEdit.img_Idle = new Bitmap(Resources.NotePilot_Button_EditMain, szBtnSize);
                btnEdit.MouseDown += BtnEdit_MouseDown;

                //---   btns : New array - loop
                int iLenBtns = Enum.GetNames(typeof(enuButtons)).Length;
                Size szT = new Size();
                Size szBtn = new Size(18, 18);
                // Creates one button per enuButtons name in order. Up, Down and Lock get 18x18 and
                // FileToggle gets a square as tall as the path label. Enum is not in the sizing
                // switch, so it keeps szT from the previous pass, which is Down's 18x18.
                for (int iB = 0; iB < iLenBtns; iB++)
                {
                    enuButtons eBtn = (enuButtons)iB;
                    ObdeRen.classLabelButton btn = new classLabelButton();
                    Controls.Add(btn);
                    btn.AutoSize = false;
                    switch (eBtn)
                    {
                        case enuButtons.Up:
                        case enuButtons.Down:
                            szT = szBtn;
                            break;

                        case enuButtons.FileToggle:

                            szT = new Size(lblPath.Height, lblPath.Height);
                            break;

                        case enuButtons.Lock:
                            szT = szBtn;
                            break;
                    }
                    switch (eBtn)
                    {
                        case enuButtons.Up:
                            // Each button gets an idle and a highlight image scaled to the size
                            // chosen above; the FileToggle images are rebuilt later by
                            // Data_setFromNote.
                            btn.img_Idle = new Bitmap(Resources.NotePilot_Button_Up, szT);
                            btn.img_Highlight = new Bitmap(Resources.NotePilot_Button_Up_Highlight, szT);
                            break;
                        case enuButtons.Down:
                            btn.img_Idle = new Bitmap(Resources.NotePilot_Button_Down, szT);
                            btn.img_Highlight = new Bitmap(Resources.NotePilot_Button_Down_Highlight, szT);
                            break;
                        case enuButtons.FileToggle:
                            btn.img_Idle = new Bitmap(Resources.NotePilot_Button_FileValid_True, szT);
                            btn.img_Highlight = new Bitmap(Resources.NotePilot_Button_FileValid_True_Highlight, szT);
                            break;
                        case enuButtons.Enum:
                            btn.img_Idle = new Bitmap(Resources.NotePilot_Button_Enum, szT);
                            btn.img_Highlight = new Bitmap(Resources.NotePilot_Button_Enum_Highlight, szT);
                            break;
                        case enuButtons.Lock:
                            btn.img_Idle = new Bitmap(Resources.btnNotes_Lock_open_idle, szT);
                            btn.img_Highlight = new Bitmap(Resources.btnNotes_Lock_open_highlight, szT);
                            break;
                    }

                    // One click handler serves every button; it tells them apart by their index in
                    // lstBtn.
                    btn.MouseClick += btn_Click;
                    lstBtn.Add(btn);
                }

                //---     search

                BackColor = instance.rtxSearch.BackColor = instance.btnSearch.BackColor = instance.btnHome.BackColor = Color.Yellow;
                // These colours last only until placeObjects, which paints the panel yellow on
                // black and the search box black on white.
                ForeColor = instance.rtxSearch.ForeColor = instance.btnSearch.ForeColor = instance.btnHome.ForeColor = Color.Black;

                Controls.Add(rtxSearch);
                rtxSearch.GotFocus += RtxSearch_GotFocus;
                rtxSearch.KeyDown += rtxSearch_KeyDown;
                Controls.Add(btnSearch);
                // The search button's size is later fixed at 15x12 by placeObjects.
                btnSearch.AutoSize = true;
                btnSearch.Text = "?";
                btnSearch.Click += BtnSearch_Click;

                //---     home
               
                Controls.Add(btnHome);
                // AutoSize is switched on and off in placeObjects depending on
                // HomeButton_Collapsed.
                btnHome.AutoSize = false;
                btnHome.Text = "Parent note";

                btnHome.MouseEnter += btnHome_MouseEnter;
                btnHome.MouseLeave += btnHome_MouseLeave;
                btnHome.MouseClick += btnHome_MouseClick;

                btnHome.ContextMenu = new ContextMenu();
                // Right-clicking the home button offers to make the current level the project's
                // home note.
                btnHome.ContextMenu.MenuItems.Add(new MenuItem("set project dir", mnuBtnHome_SetProjectDir_Click));

                Controls.Add(chxHeadingSearch);
                chxHeadingSearch.Text = "Heading";
                chxHeadingSearch.AutoSize = true;

                Controls.Add(chxTrackWorfUnderMouse);
                chxTrackWorfUnderMouse.Text = "track";
                chxTrackWorfUnderMouse.CheckStateChanged += chxTrackWorfUnderMouse_CheckStateChanged;

                Show();

                SizeChanged += groupboxNoteSearch_SizeChanged;
                MouseMove += groupboxNoteSearch_MouseMove;
                MouseLeave += groupboxNoteSearch_MouseLeave;
                MouseDown += grbNoteSearch_MouseDown;
                Click += groupboxNoteSearch_Click;

                //---     menu
                this.ContextMenu = cmnu;
                // The menu is empty until it opens; Cmnu_Popup rebuilds its items each time.
                cmnu.Popup += Cmnu_Popup;

                // A ticket with the value 1250 whose tick copies the word under the editor cursor
                // into the search box. TrackWordUnderMouse_Reset reschedules it only while the
                // track box is checked.
                cEventTicket_Track_Delay = formWordinator.cEventController.Ticket("pnlFileExplorer_Controls", 1250, tmrTrackWordUnderMouseDelay_Tick);


                // This second size handler also records the size in the static szSize; Move does
                // the same for the location.
                SizeChanged += groupboxNotePilot_SizeChanged;
                Move += groupboxNotePilot_Move;
                VisibleChanged += groupboxNotePilot_VisibleChanged;
            }   //  END constructor
            private void RtxSearch_GotFocus(object sender, EventArgs e)
            {
                // Makes the search box the target of panelKeyboard's input while it has focus.
                panelKeyboard.rtxUI = rtxSearch;
            }

            // --------------------------------------------------

            private void chxTrackWorfUnderMouse_CheckStateChanged(object sender, EventArgs e)
            {
            }

            private bool _bolPathCollapse = true;
            /// <summary>
            /// The setter always lays out, even when the value has not changed. Collapsed, the
            /// label is a square as wide as it is high; on hover it widens to a quarter of the
            /// panel, so a 400 px wide panel gives 100 px.
            /// </summary>
            public bool PathCollapse
            {
                get { return _bolPathCollapse; }
                set
                {
                    _bolPathCollapse = value;
                    placeObjects();
                }
            }

            private void lblPath_MouseLeave(object sender, EventArgs e)
            {
                PathCollapse = true;
            }

            private void lblPath_MouseEnter(object sender, EventArgs e)
            {
                PathCollapse = false;
            }

            private void BtnEdit_MouseDown(object sender, MouseEventArgs e)
            {
                switch (e.Button)
                {
                    case MouseButtons.Left:
                        // A left click starts editing the selected note; with no note selected
                        // nothing happens.
                        if (NoteEdit != null) NoteEdit.Edit_Start();
                        break;

                    case MouseButtons.Right:
                        break;
                }
            }

            public static void TrackWordUnderMouse_Reset()
            {
                if (instance == null) return;
                // Does nothing while tracking is switched off, so the ticket is not rescheduled.
                if (!instance.chxTrackWorfUnderMouse.Checked) return;
                instance.cEventTicket_Track_Delay.Reschedule();
            }

            /// <summary>
            /// if wordmap is loaded, track the cursor in editor
            /// </summary>
            private void tmrTrackWordUnderMouseDelay_Tick(object sender, EventArgs e)
            {
                if (pnlEditor_Focused == null) return;
                if (!chxTrackWorfUnderMouse.Checked) return;

                // The word under the cursor replaces the search text and a full-text search runs,
                // whatever the heading checkbox says.
                string str = pnlEditor_Focused.WordUnderCursor();
                rtxSearch.Text = str;

                classNotesInfo.Search(rtxSearch.Text);
            }

            public static void setToLoad()
            {
                // Uses instance unchecked and goes through the Collapsed setter, so a guest is
                // kept collapsed even if the saved state was expanded.
                instance.Collapsed = bolCollapsed_Load;
            }

            private void lblPath_Click(object sender, MouseEventArgs e)
            {
                switch (e.Button)
                {
                    case MouseButtons.Left:
                    case MouseButtons.Right:
                        // The folder picker opens only for a selected note that is in file mode.
                        if (NoteEdit != null && NoteEdit.File_Toggle)
                        {
                            bool bolTryAgain = true;
                            while (bolTryAgain)
                            {
                                bolTryAgain = false;
                                FileDialog_GUI.FileDialog_GUI fdGUI = new FileDialog_GUI.FileDialog_GUI();
                                string strRootDirectory = cProject.RootDirectory;
                                fdGUI.CurrentDirectory = cProject.RootDirectory;
                                // The dialog's layout is read from a file in the current working
                                // directory, not from the project directory.
                                fdGUI.GUI_Load(System.IO.Directory.GetCurrentDirectory() + "\\SelectFolderGUI.fdGUI");
                                FileDialog_GUI.classTreeItem cTreeItem = fdGUI.SearchFileEntry(strRootDirectory);
                                fdGUI.Title = "Select path";
                                // If the project root is found in the tree, its parent entry is
                                // expanded so the root is visible when the dialog opens.
                                if (cTreeItem != null)
                                {
                                    FileDialog_GUI.classTreeItem cTreeItemParent = cTreeItem.Parent;
                                    if (cTreeItemParent != null) cTreeItemParent.Expanded = true;
                                }

                                if (fdGUI.ShowDialog() == DialogResult.OK)
                                {
                                    string strDirectory = fdGUI.CurrentDirectory;
                                    // The chosen folder must start with the project root, compared
                                    // case-insensitively. When it does not, the user may retry;
                                    // answering No ends the loop with nothing changed.
                                    if (strDirectory.ToUpper().IndexOf(cProject.RootDirectory.ToUpper()) != 0)
                                    {
                                        bolTryAgain = (MessageBox.Show("this path selection is outside the project's working directory : \"" + cProject.RootDirectory
                                            + "\".\r\n\tfile must be located inside the project's RootDirectory.\r\n\ttry again?",
                                            "invalid directory", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation)
                                            == DialogResult.Yes);
                                    }
                                    else
                                    {
                                        // Example: root "C:\Proj" and choice "C:\Proj\Ch1" give
                                        // "\Ch1\" (the part after the root plus a separator). The
                                        // sub path is stored in the note and shown on the label.
                                        string strSubPath = strDirectory.Substring(cProject.RootDirectory.Length) + System.IO.Path.DirectorySeparatorChar;
                                        NoteEdit.SubPath = lblPath.Text = strSubPath;
                                    }
                                }
                            }
                        }
                        break;
                }
            }

            private void groupboxNotePilot_Move(object sender, EventArgs e)
            {
                // Records the location in the static ptLocation on every move.
                ptLocation = Location;
            }
            // --------------------------------------------------

            private panelFileExplorer.panelSPFileExplorer pnlFileExplorer
            {
                get
                {
                    // Read anew on each use, so it always returns the scrolling panel that exists
                    // now.
                    return panelFileExplorer.panelSPFileExplorer.instance;
                }
            }
            public void mnuNote_Add_File_Click(object sender, EventArgs e)
            {

                OpenFileDialog dlg = new OpenFileDialog();
                dlg.Title = "Add File(s)";
                dlg.Multiselect = true;

                // The dialog starts in the edited note's folder; otherwise in the first note in
                // classNotesInfo.lst that has a path; otherwise in the current working directory.
                string strPath = ((NoteEdit != null) && (NoteEdit.Path.Length>0))?
                    NoteEdit.Path : "";

                // The loop stops as soon as strPath is no longer empty, so the first note with a
                // path wins.
                for (int i = 0; i < classNotesInfo.lst.Count && strPath.Length == 0; i++)
                {
                    classNotesInfo cnote = classNotesInfo.lst[i];
                    if (cnote != null && cnote.Path.Length > 0) strPath = cnote.Path;
                }
                if (strPath.Length == 0) strPath = System.IO.Directory.GetCurrentDirectory();

                dlg.InitialDirectory = strPath;

                dlg.Filter = "rtx|*.rtf";
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    string strFileName;
                    string strExt;
                    string strFileNameNoExt;

                    string strFilePath;
                    // Only the first selected file decides whether the whole selection is treated
                    // as inside or outside the project root.
                    strFileName = dlg.FileNames[0];   //  contains the full filepath
                    strExt = System.IO.Path.GetExtension(strFileName);
                    strFileNameNoExt = System.IO.Path.GetFileName(strFileName);
                    // Removes the extension text from the file name. Example: "chapter1.rtf"
                    // becomes "chapter1", which is used as the new note's name.
                    strFileNameNoExt = strFileNameNoExt.Replace(strExt, "");
                    // Upper-cased so the root comparison below ignores case.
                    strFilePath = (System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(strFileName)) + System.IO.Path.DirectorySeparatorChar).ToUpper();

                    List<string> lstFiles = new List<string>();
                    // When the first file is outside the root, the files are added only if the
                    // user agrees to copy them. Answering No leaves lstFiles empty, and nothing is
                    // added.
                    if (strFilePath.IndexOf(cProject.RootDirectory.ToUpper()) != 0)
                    {
                        bool bolPlural = (dlg.FileNames.Length > 1);
                        if (MessageBox.Show(
                            (bolPlural? "These files are " : "This file is ") +  "are located at \r\n\t" + strFilePath
                            + "\r\n which is outside your project's directory\r\n\t" + cProject.RootDirectory
                            + "\r\n do you wish to copy them into your project directory?",
                            "file"+(bolPlural? "s" : "")+" in wrong directory", MessageBoxButtons.YesNo)
                            == DialogResult.Yes)
                        {
                            for (int i = 0; i < dlg.FileNames.Length; i++)
                            {
                                strFileName = dlg.FileNames[i];
                                strExt = System.IO.Path.GetExtension(strFileName);
                                strFileNameNoExt = System.IO.Path.GetFileName(strFileName);
                                strFileNameNoExt = strFileNameNoExt.Replace(strExt, "");
                                strFilePath = (System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(strFileName)) + System.IO.Path.DirectorySeparatorChar).ToUpper();
                                string s0 = strFileName;
                                // Every copy lands directly in the root folder, with no
                                // subfolders, under the same file name.
                                string s1 = System.IO.Path.Combine(cProject.RootDirectory, System.IO.Path.GetFileName(strFileName));
                                // An existing file with the same name is deleted first, because
                                // File.Copy without overwrite fails when the target already
                                // exists.
                                if (System.IO.File.Exists(s1)) System.IO.File.Delete(s1);
                                System.IO.File.Copy(s0, s1);
                                strFilePath = "\\";
                                groupboxMessages.Message("File \"" + System.IO.Path.GetFileName(strFileName) + "\" Copied to " + cProject.RootDirectory);
                                lstFiles.Add(s1);
                            }
                        }
                    }
                    else lstFiles.AddRange(dlg.FileNames);


                    for (int i = 0; i < lstFiles.Count; i++)
                    {
                        string strFile = lstFiles[i];
                        strExt = System.IO.Path.GetExtension(strFile);
                        strFileNameNoExt = System.IO.Path.GetFileName(strFile);
                        strFileNameNoExt = strFileNameNoExt.Replace(strExt, "");
                        strFilePath = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(strFile)) + System.IO.Path.DirectorySeparatorChar;
                        // Paths inside the root are stored relative to it. Example: root "C:\Proj"
                        // and file "C:\Proj\Ch1\a.rtf" give "\Ch1\". Files outside the root keep
                        // their full folder.
                        if (strFilePath.ToUpper().IndexOf(cProject.RootDirectory.ToUpper()) == 0)
                            strFilePath = strFilePath.Substring(cProject.RootDirectory.Length);

                        classNotesInfo cNew = new classNotesInfo(strFileNameNoExt);

                        // The new note is added as a child of the level the explorer is showing.
                        cParent.ChildNodes_Add(ref cNew);

                        cNew.SubPath = strFilePath;
                        // Each note created from a file starts in file mode.
                        cNew.File_Toggle = true;

                        // The explorer is rebuilt after each file, and the last child of the
                        // parent becomes the selected note.
                        pnlFileExplorer.Buttons_Rebuild();

                        NoteEdit = cParent.lstChildNotes.Count > 0 ? cParent.lstChildNotes[cParent.lstChildNotes.Count - 1] : null;
                    }

                }

            }   //  END mnuNote_Add_File_Click
            public static panelEditor pnlEditor_Focused
            {
                get
                {
                    return formWordinator.pnlEditor_Focused;
                }
            }
            public void mnuNote_Add_New_Click(object sender, EventArgs e)
            {
                // Without a current parent no note is created. A message appears only when the
                // scrolling panel is editing a note; otherwise nothing is shown.
                if (cParent == null)
                {
                    if (panelFileExplorer.panelSPFileExplorer.instance != null
                        && panelFileExplorer.panelSPFileExplorer.instance.cNoteBeingEdited != null)
                    {
                        Message.Send("directory not selected - change dir and try again.", groupboxMessages.classMessage.enuMessageTypeNew.RtxAndForm);
                    }
                }
                else
                {
                    string strTitle = "";
                    classNotesInfo record = cParent;
                    // The title is built by walking up the tree and stops before cRoot. Example:
                    // Book above Part, with Part as the parent, gives "Book-Part-".
                    while (record != null)
                    {
                        if (record == classNotesInfo.cRoot) break;
                        strTitle = record.Title + "-" + strTitle;
                        record = record.cParent;
                    }
                    classNotesInfo cNew = new classNotesInfo(strTitle);
                    cParent.ChildNodes_Add(ref cNew);
                    // Chapter is the child count after the add, so a parent that already had two
                    // children gives the new note 3.
                    cNew.Chapter = cParent.lstChildNotes.Count;
                    cNew.Rtf = "";

                    cNew.Path_SetNew();

                    pnlFileExplorer.Buttons_Rebuild();
                    // The explorer is rebuilt before the new note's Title button is read from
                    // lstButtons.
                    NoteEdit = cNew;
                    pnlFileExplorer.ScrollToCaret();
                    classTabPageManager.ck_TabPage.tbPg_File_Explorer.BringToFront();
                    Collapsed = false;
                    // Inline editing of the title is set after NoteEdit, because the NoteEdit
                    // setter resets eBtnEdited to WordCount.
                    groupboxFileExplorer.btnNoteDateTree_Edited = cNew.lstButtons[(int)enuNotesButtons.Title];
                    groupboxFileExplorer.eBtnEdited = enuNotesButtons.Title;
                }
            }
            public void mnuNoteDelete_Click(object sender, EventArgs e)
            {
                if (NoteEdit != null)
                {
                    if (MessageBox.Show("Delete " + NoteEdit.Title + "?", "Delete?", MessageBoxButtons.YesNo)
                        == DialogResult.Yes)
                    {
                        // The note is removed first. Errors from the rebuild or from selecting the
                        // first remaining child are caught and ignored, so the delete still
                        // stands.
                        NoteEdit.die();
                        try
                        {
                            pnlFileExplorer.Buttons_Rebuild();

                            NoteEdit = cParent.lstChildNotes.Count > 0 ? cParent.lstChildNotes[0] : null;
                        }
                        catch (Exception)
                        {
                        }

                    }
                }
                else
                {
                    Message.Send("No note selected.");
                }
            }

            private void btn_Click(object sender, MouseEventArgs e)
            {
                classLabelButton btn = (classLabelButton)sender;
                // The button's position in lstBtn is cast to enuButtons, which holds because the
                // list was filled in enum order.
                enuButtons eBtn = (enuButtons)lstBtn.IndexOf(btn);

                switch (e.Button)
                {
                    case MouseButtons.Left:

                        switch (eBtn)
                        {
                            case enuButtons.Down:
                                // Move_Down and Move_Up return true even when the note is already
                                // at the edge, so the rebuild still runs. They return false only
                                // when there is no parent or no selected note.
                                if (Move_Down())
                                {
                                    pnlFileExplorer.Buttons_Rebuild();
                                    pnlFileExplorer.Repaint();
                                }
                                break;
                            case enuButtons.Up:
                                if (Move_Up())
                                {
                                    pnlFileExplorer.Buttons_Rebuild();
                                    pnlFileExplorer.Repaint();
                                }
                                break;
                            case enuButtons.FileToggle:
                                if (NoteEdit != null)
                                {
                                    // File mode is flipped on both the note and the button.
                                    // Turning it on starts editing, and if the file does not exist
                                    // yet, the editor text is set to the note's title. Turning it
                                    // off quits editing.
                                    NoteEdit.File_Toggle = btnFileToggle.Toggled = !NoteEdit.File_Toggle;
                                    if (NoteEdit.File_Toggle)
                                    {
                                        NoteEdit.Edit_Start();
                                        if (!System.IO.File.Exists(NoteEdit.Filename)) NoteEdit.pnlEditor.rtx.Text = NoteEdit.Title;
                                    }
                                    else NoteEdit.Edit_Quit();

                                    // Reloads the label and swaps the toggle images to match the
                                    // new file state.
                                    Data_setFromNote();
                                }
                                break;
                            case enuButtons.Enum:
                                if (cParent != null)
                                {
                                    // Renumbers the children from zero in list order: the first
                                    // child gets chapter 0 and the second gets 1.
                                    for (int i = 0; i < cParent.lstChildNotes.Count; i++)
                                    {
                                        classNotesInfo record = cParent.lstChildNotes[i];
                                        record.Chapter = i;
                                    }
                                    pnlFileExplorer.Buttons_Rebuild();
                                    pnlFileExplorer.Repaint();

                                }
                                break;
                            case enuButtons.Lock:
                                break;
                        }
                        break;
                }

            }
            public void btnLock_SetImage()
            {
                // The closed-lock images are used at their own resource size, not scaled to the
                // 18x18 the constructor used.
                btnLock.img_Idle = new Bitmap(Resources.btnNotes_Lock_closed_idle);
                btnLock.img_Highlight = new Bitmap(Resources.btnNotes_Lock_closed_highlight);
                btnLock.Redraw();
            }
            public bool Move_Up()
            {
                if (cParent == null) return false;
                if (NoteEdit == null) return false;
                // An index of 0, or -1 when the note is not in the list, returns true with no
                // move. Example: A,B,C with B selected at index 1 becomes A,C after the remove and
                // B,A,C after the insert at 0.
                int i = cParent.lstChildNotes.IndexOf(NoteEdit);
                if (i <= 0) return true;
                cParent.lstChildNotes.Remove(NoteEdit);
                cParent.lstChildNotes.Insert(i - 1, NoteEdit);
                return true;
            }
            public bool Move_Down()
            {
                if (cParent == null) return false;
                if (NoteEdit == null) return false;
                // Example: A,B,C with B selected at index 1 becomes A,C after the remove and A,C,B
                // after the insert at 2; the last note returns true with no move.
                int i = cParent.lstChildNotes.IndexOf(NoteEdit);
                if (i >= cParent.lstChildNotes.Count - 1) return true;
                cParent.lstChildNotes.Remove(NoteEdit);
                cParent.lstChildNotes.Insert(i + 1, NoteEdit);
                return true;
            }

            private void Cmnu_Popup(object sender, EventArgs e)
            {
                // Items are cleared and rebuilt each time the menu opens, so they never pile up.
                cmnu.MenuItems.Clear();

                MenuItem mnuNotes = new MenuItem("Notes");
                mnuNotes.MenuItems.Add(new MenuItem("New", new EventHandler(this.mnuNote_Add_New_Click)));
                mnuNotes.MenuItems.Add(new MenuItem("NewFile", new EventHandler(this.mnuNote_Add_File_Click)));
                mnuNotes.MenuItems.Add(new MenuItem("Delete", new EventHandler(this.mnuNoteDelete_Click)));
                cmnu.MenuItems.Add(mnuNotes);

                MenuItem mnuproject = new MenuItem("Project");
                mnuproject.MenuItems.Add(new MenuItem("Save", new EventHandler(this.mnuProject_Save_Click)));
                cmnu.MenuItems.Add(mnuproject);

            }   //  END Cmnu_Popup

            private void mnuProject_Save_Click(object sender, EventArgs e)
            {
                // Saves the form's current project; with no project loaded this call fails.
                cProject.Save();
            }
            /// <summary>
            /// Loaded values for position and collapsed state; setToLoad applies bolCollapsed_Load
            /// on the outer box's first VisibleChanged.
            /// </summary>
            public static System.Drawing.Point ptLocation_Load = new Point();
            public static bool bolCollapsed_Load = false;
            private static Point _ptLocation = new Point();
            /// <summary>
            /// Updated by the Move handler, and szSize by the size handler, so they always hold the
            /// panel's last position and size.
            /// </summary>
            public static Point ptLocation
            {
                get { return _ptLocation; }
                set { _ptLocation = value; }
            }
            private static Size _szSize = new Size();
            public static Size szSize
            {
                get { return _szSize; }
                set { _szSize = value; }
            }
            /// <summary>
            /// Backing field for the static NoteEdit; it is shared by every panel instance.
            /// </summary>
            private static classNotesInfo _NoteEdit = null;

            private void groupboxNotePilot_SizeChanged(object sender, EventArgs e)
            {
                szSize = Size;
                placeObjects();
            }

            public static formWordinator frmWords
            {
                get
                {
                    return formWordinator.instance;
                }
            }

            private void Cursor_Set()
            {
                switch (_eMouseRegion)
                {
                    case enuMouseRegion.collapse:
                        // In the top strip the cursor shows VSplit while collapsed and HSplit
                        // while expanded, and it is reset to idle elsewhere.
                        formWordinator.eCursor = (bolCollapsed) ? enuCursors.VSplit : enuCursors.HSplit;
                        break;
                    case enuMouseRegion.idle:
                        formWordinator.eCursor = enuCursors.Idle;
                        break;
                }
            }

            private void pnlFileExplorer_Controls_MouseDown(object sender, MouseEventArgs e)
            {
                switch (e.Button)
                {
                    case MouseButtons.Left:

                        switch (eMouseRegion)
                        {
                            case enuMouseRegion.collapse:
                                Collapsed = !Collapsed;
                                return;
                        }
                        placeObjects();

                        break;


                }
            }


            public void Text_Refresh()
            {
                this.Text = "Note Explorer";
            }
            private void groupboxNotePilot_VisibleChanged(object sender, EventArgs e)
            {
                placeObjects();
            }
            /// <summary>
            /// temp tbbx data
            /// </summary>
            public void Data_setFromNote()
            {
                // Does nothing when no note is selected, so the label keeps its previous text.
                if (NoteEdit == null) return;

                lblPath.Text = NoteEdit.SubPath;
                // Copies the note's file mode into the button and rebuilds both images at the
                // button's current size. The path label is enabled only in file mode.
                btnFileToggle.Toggled = NoteEdit.File_Toggle;

                if (btnFileToggle.Toggled)
                {
                    btnFileToggle.img_Idle = new Bitmap(Resources.NotePilot_Button_FileValid_True, btnFileToggle.Size);
                    btnFileToggle.img_Highlight = new Bitmap(Resources.NotePilot_Button_FileValid_True_Highlight, btnFileToggle.Size);
                }
                else
                {
                    btnFileToggle.img_Idle = new Bitmap(Resources.NotePilot_Button_FileValid_False, btnFileToggle.Size);
                    btnFileToggle.img_Highlight = new Bitmap(Resources.NotePilot_Button_FileValid_False_Highlight, btnFileToggle.Size);
                }
                lblPath.Enabled = btnFileToggle.Toggled;

                btnFileToggle.Redraw();
            }
            public void Data_setToNote()
            {
                // Only SubPath is written back; everything else on the panel is display only.
                if (NoteEdit == null) return;
                NoteEdit.SubPath = lblPath.Text;
            }
            public void placeObjects()
            {
                // Does nothing until the form has finished initializing. After that it lays out
                // right to left: path label at the right edge, then edit, file toggle, lock and
                // enum buttons, then up and down stacked, then the checkboxes, with the search box
                // filling the gap back to the home button.
                if (!formWordinator.bolInit) return;


                int iSpace = 3;
                // -------- file path
                Text_Write();

                BackColor = Color.Black;
                ForeColor = Color.Yellow;

                lblPath.Width = (PathCollapse) ? lblPath.Height : Width / 4;
                // Right-aligned with a 3 px margin at y 12; widening the label moves its left
                // edge, not its right edge.
                lblPath.Location = new Point(Width - iSpace - lblPath.Width, 12);
                lblPath_SetColor();
                // Placed using lblPath.Height rather than its width, so the edit button stays put
                // when the label widens on hover, and the label, brought to front below, covers
                // it.
                btnEdit.Location = new Point(Width - lblPath.Height - btnEdit.Width - iSpace, lblPath.Top);

                btnFileToggle.Location = new Point(btnEdit.Left - btnFileToggle.Width, btnEdit.Top);
                btnLock.Location = new Point(btnFileToggle.Left - btnLock.Width, btnFileToggle.Top);
                btnEnum.Location = new Point(btnLock.Left - btnEnum.Width, btnLock.Top);
                // Up sits at y 7 and Down directly under it; Down's Bottom sets the expanded
                // height.
                btnUp.Location = new Point(btnEnum.Left - btnUp.Width, 7);
                btnDown.Location = new Point(btnUp.Left, btnUp.Bottom);

                rtxSearch.BackColor = Color.White;
                rtxSearch.ForeColor = Color.Black;
                btnHome_TextSet();

                this.BringToFront();
                // Focus moves to the search box with its text selected only when the panel already
                // holds focus, so layout never takes focus from elsewhere.
                if (ContainsFocus)
                {
                    rtxSearch.SelectAll();
                    rtxSearch.Focus();
                }
                btnSearch.Size = new Size(15, 12);
                btnHome.Location = new Point(iSpace, 12);
                btnHome.BorderStyle = BorderStyle.Fixed3D;
                // The search box starts 18 px right of the home button whether the button is
                // collapsed or not.
                rtxSearch.Location = new Point(btnHome.Left + szHomeButtonCollapsed.Width, btnHome.Top);

                if (HomeButton_Collapsed)
                {
                    btnHome.AutoSize = false;
                    btnHome.Size = szHomeButtonCollapsed;
                }
                else
                {
                    btnHome.AutoSize = true;
                }


                // Both checkboxes share one left edge: heading at y 7 and track at y 19, with the
                // same width.
                chxHeadingSearch.Location = new Point(btnUp.Left - chxHeadingSearch.Width, 7);
                chxHeadingSearch.CheckAlign = ContentAlignment.MiddleLeft;

                chxTrackWorfUnderMouse.CheckAlign = ContentAlignment.MiddleLeft;
                chxTrackWorfUnderMouse.Width = chxHeadingSearch.Width;
                chxTrackWorfUnderMouse.Location = new Point(chxHeadingSearch.Left, 19);

                // The search button sits just left of the checkboxes, centred vertically on the
                // heading checkbox's bottom edge.
                btnSearch.Location = new Point(chxHeadingSearch.Left - btnSearch.Width,
                    chxHeadingSearch.Bottom - btnSearch.Height / 2);
                // The search box fills the space from its left edge up to the search button.
                rtxSearch.Width = btnSearch.Left - rtxSearch.Left;
                rtxSearch.Height = 17;
                btnHome.BringToFront();

                btnSearch.Backcolor_Idle = Color.Black;
                btnSearch.Backcolor_Highlight = Color.White;
                btnSearch.Forecolor_Idle = Color.White;
                btnSearch.Forecolor_Highlight = Color.Black;
                btnHome.Backcolor_Idle = Color.Black;
                // The home button's colours follow its state: green text on black when collapsed,
                // yellow text on black when expanded.
                btnHome.Backcolor_Highlight = (HomeButton_Collapsed) ? Color.Yellow : Color.Green;
                btnHome.Forecolor_Idle = (HomeButton_Collapsed) ? Color.Green : Color.Yellow;
                btnHome.Forecolor_Highlight = Color.Black;

                lblPath.BringToFront();
                lblPath.ForeColor = Color.Black;
                lblPath.BackColor = Color.Yellow;

                //---     deal with collapsing

                szExpanded = new Size(Width, btnDown.Bottom);
                // Collapsed height is 11, the value the outer placeObjects also uses. Expanded
                // height is Down's bottom: 7 + 18 + 18 = 43 with the 18 px buttons.
                szCollapsed = new Size(Width, 11);

                // Setting Size raises SizeChanged, which runs this layout again. The second pass
                // computes the same size, so no further event follows.
                Size = Collapsed ? szCollapsed : szExpanded;
            }
        }
    }   //  END CLASS
}
