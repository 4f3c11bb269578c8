/*
 * Manages a stack of up to nine definition ports in a groupbox on the search-results tab, and
 * routes dictionary search results and word picks between those ports and the editors. All ports
 * are built once into a static spare list, and lstDefPorts_Visible moves panels between the spare
 * and visible lists whenever its count differs from DefPorts_Visible, which is saved to a text
 * file in the working directory. A main search moves the bottom port to the top and loads the
 * results there. Clicks inside a port return through lstSearchResults_Main with a DefinitionPort
 * requestor and either jump that port or chain a heading search from one port to the next. The top
 * strip of the groupbox is a control zone: hovering picks Sequential (left half) or Single (right
 * half), a click saves the visible ports' dictionaries as that preference, and the wheel cycles
 * the visible count. Most state is static, so the class works with the single instance the
 * constructor records in instance.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;
using System.IO;

namespace Wordinator
{
    public class groupboxDefinitionPortsList : GroupBox
    {
        /// <summary>
        /// Set by the constructor; the static members that reach the groupbox itself (colors,
        /// layout, ptMouseActionFocus, LoadInitDictionaries) go through this reference.
        /// </summary>
        public static groupboxDefinitionPortsList instance = null;

        /// <summary>
        /// Holds every port, visible or spare, and is laid out inside the groupbox at offset (5,
        /// 12) by _placeObjects.
        /// </summary>
        static Panel pnlContainer = new Panel();
        /// <summary>
        /// Upper bound on ports: CreateDefPorts builds this many, and the wheel handler cycles the
        /// visible count within 1..9.
        /// </summary>
        public const int DefPorts_Max = 9;
        /// <summary>
        /// Static, so wheel-driven resizes are serialized across the class, unlike semMouseMove,
        /// which belongs to the instance.
        /// </summary>
        static Semaphore semMouseWheel = new Semaphore(1, 1);

        /// <summary>
        /// Falls back to classBT_Dictionaries.cDictionary_MW when no port is visible or the top
        /// port has no dictionary assigned.
        /// </summary>
        public static classDictionary cDictionary_Default
        {
            get
            {
                return (_lstDefPorts_Visible.Count > 0 && _lstDefPorts_Visible[0].cDictionary != null) ?
                        _lstDefPorts_Visible[0].cDictionary : classBT_Dictionaries.cDictionary_MW;
            }
        }

        /// <summary>
        /// Reading this property has side effects: it reconciles the visible list with
        /// DefPorts_Visible before returning it, so every caller that indexes it sees the expected
        /// count.
        /// </summary>
        public static List<panelDefinitionPort> lstDefPorts_Visible
        {
            get
            {
                if (_lstDefPorts_Visible.Count != DefPorts_Visible)
                {
                    // Adds or removes one port per pass until the counts agree, so going from 3 to
                    // 5 takes two ports from the front of the spare list and going from 5 to 3
                    // returns the last two visible ports to the spare list.
                    while (_lstDefPorts_Visible.Count != DefPorts_Visible)
                    {
                        if (_lstDefPorts_Visible.Count < DefPorts_Visible)
                        {
                            panelDefinitionPort pnlNew = lstDefPorts_Spare[0];
                            // A recycled port can carry an alternate-spelling button from its
                            // earlier use, so it is hidden before the port is shown again.
                            pnlNew.btnAltSpelling_Hide();
                            lstDefPorts_Spare.Remove(pnlNew);
                            _lstDefPorts_Visible.Add(pnlNew);
                            pnlNew.Show();
                            // A newly shown port is seeded with the top port's dictionary and
                            // current search result, so it opens on the same word instead of on
                            // stale content.
                            if (instance != null)
                            {
                                pnlNew.cDictionary = instance.pnlDefPort.cDictionary;
                                List<classSearchResult> lstResults = new List<classSearchResult>();
                                lstResults.Add(instance.pnlDefPort.cSearchResult);
                                pnlNew.Reset(lstResults);
                            }
                        }
                        else
                        {
                            int intIndexLast = _lstDefPorts_Visible.Count - 1;
                            panelDefinitionPort pnlOld = _lstDefPorts_Visible[intIndexLast];
                            _lstDefPorts_Visible.Remove(pnlOld);
                            lstDefPorts_Spare.Add(pnlOld);
                            pnlOld.Hide();
                        }
                    }
                    // Runs only when the count actually changed, after the lists are balanced.
                    panelEditor.classAnimation.VelocityRadian_Reset();
                }
                return _lstDefPorts_Visible;
            }
        }

        /// <summary>
        /// The setter only repaints when the value changes. Highlighted means white background with
        /// blue text, and dull is the reverse.
        /// </summary>
        public static bool Highlight
        {
            get
            {
                return bolHighlight;
            }
            set
            {
                if (bolHighlight != value)
                {
                    bolHighlight = value;
                    highlight_SetColors();
                }
            }
        }

        private static void highlight_SetColors()
        {
            // The flag can be set before the groupbox exists; the colors are then simply not
            // applied until a later change.
            if (instance != null)
            {
                instance.BackColor = Highlight ? clrBackcolor_Highlight : clrBackcolor_Dull;
                instance.ForeColor = Highlight ? clrForecolor_Highlight : clrForecolor_Dull;
            }
        }


        /// <summary>
        /// Describes one word span for sequential-search drawing: a start and end index, the pen to
        /// draw it with, and whether the word was found valid.
        /// </summary>
        public class classSequentialSearchItem
        {
            public int intIndexStart = 0;
            public int intIndexEnd = 0;
            public Pen p = Pens.Black;
            public bool bolWordValid = true;
        }

        /// <summary>
        /// Selects which saved dictionary list eMultiPanelSearchType loads into the ports when a
        /// multi-panel search starts.
        /// </summary>
        public enum enuMultPanelSearchTypes { SingleWord, SequentialWords, idle };

        /// <summary>
        /// Records which half of the heading strip the mouse is over, so a click knows which
        /// preference list to overwrite.
        /// </summary>
        public enum enuMultiDefPortSearchSet_Types { idle, Sequential, Single };

        int _intSequentialSearch_IndexFirstWord = 0;
        classEventController.classEventTicket cEventTicket_SequentialSearchAnimation_erase = null;
        enuMultiDefPortSearchSet_Types _eMultiDefPortSearchSet_Type = enuMultiDefPortSearchSet_Types.idle;
        /// <summary>
        /// Height in pixels of the heading strip at the top of the groupbox that acts as the
        /// control zone for mouse move.
        /// </summary>
        int intMouseWheelToleranceHeight = 15;
        Semaphore semMouseMove = new Semaphore(1, 1);
        string strDirectoryAndFileName = "";
        private List<classSearchResult> _lstHoverSearchResults = null;
        enuFileExtensions eFileExtension = enuFileExtensions._num;
        int intRtxOutput_Index = -1;
        /// <summary>
        /// Pool of hidden ports. Together with _lstDefPorts_Visible it holds all DefPorts_Max
        /// panels, and ports only move between the two lists.
        /// </summary>
        public static List<panelDefinitionPort> lstDefPorts_Spare = new List<panelDefinitionPort>();
        /// <summary>
        /// Backing list for lstDefPorts_Visible. Code that edits it directly (DefPorts_ScrollDown)
        /// reorders panels but does not change the count.
        /// </summary>
        public static List<panelDefinitionPort> _lstDefPorts_Visible = new List<panelDefinitionPort>();
        private static bool bolHighlight = false;
        private static Color clrForecolor_Highlight = Color.Blue;
        private static Color clrBackcolor_Highlight = Color.White;
        private static Color clrForecolor_Dull = Color.White;
        private static Color clrBackcolor_Dull = Color.Blue;
        List<classSearchResult> _lstSearchResults_ = new List<classSearchResult>();
        List<string> lstHeadings = new List<string>();

        List<classRTXInfo> _lstRTX = new List<classRTXInfo>();
        static classEventController.classEventTicket cEventTicket_LoadInitDictionaries = null;
        static classEventController.classEventTicket cEventTicket_MultiDefPort_EraseHeadingMessage = null;
        /// <summary>
        /// Static backing value for eMultiPanelSearchType; idle means no multi-panel search is in
        /// progress.
        /// </summary>
        public static enuMultPanelSearchTypes _eMultiPanelSearchType = enuMultPanelSearchTypes.idle;

        /// <summary>
        /// Dictionary names loaded from settings. LoadData_UserPreferenceDictionariesLists turns
        /// them into the classDictionary lists below.
        /// </summary>
        public static List<string> _LoadData_MultiwordSearch_Sequential = new List<string>();
        public static List<string> _LoadData_MultiwordSearch_Single = new List<string>();
        public static List<classDictionary> _lstUserPreference_MultiWordSearch_Sequential = new List<classDictionary>();
        public static List<classDictionary> _lstUserPreference_MultiWordSearch_Single = new List<classDictionary>();
        /// <summary>
        /// -1 means "not read yet": the DefPorts_Visible getter loads the saved count from disk on
        /// first use.
        /// </summary>
        static int intDefPorts_Visible = -1;

        public static classEventController cEventController
        {
            get
            {
                return formWordinator.cEventController;
            }
        }

        public static groupboxOptions grbOptions
        {
            get
            {
                return formWordinator.grbOptions;
            }
        }

        /// <summary>
        /// Rebuilds both preference lists from the saved names. Any name that classDictionary.get
        /// cannot resolve is dropped, so a list can end up shorter than its saved names.
        /// </summary>
        public static void LoadData_UserPreferenceDictionariesLists()
        {
            lstUserPreference_MultiWordSearch_Single.Clear();
            lstUserPreference_MultiWordSearch_Sequential.Clear();

            for (int i = 0; i < LoadData_MultiwordSearch_Single.Count; i++)
            {
                classDictionary c = classDictionary.get(LoadData_MultiwordSearch_Single[i]);
                if (c != null)
                    lstUserPreference_MultiWordSearch_Single.Add(c);
            }
            for (int i = 0; i < LoadData_MultiwordSearch_Sequential.Count; i++)
            {
                classDictionary c = classDictionary.get(LoadData_MultiwordSearch_Sequential[i]);
                if (c != null)
                    lstUserPreference_MultiWordSearch_Sequential.Add(c);
            }
        }

        /// <summary>
        /// Setting a search type loads the matching saved dictionaries into the visible ports and
        /// then starts the search in the target editor at its caret.
        /// </summary>
        public static enuMultPanelSearchTypes eMultiPanelSearchType
        {
            get
            {
                return _eMultiPanelSearchType;
            }
            set
            {
                // The Polish table editor takes priority over the focused main editor whenever the
                // table is keeping focus.
                panelEditor pnl = (groupboxPolishTable.PolishTable_RetainsFocus) ? pnlPolishTableEditor : pnlEditor_Focused;
                _eMultiPanelSearchType = value;

                if (pnl != null)
                {
                    switch (eMultiPanelSearchType)
                    {
                        case enuMultPanelSearchTypes.SequentialWords:
                            UserPreference_MultiWordSearch_LoadPanels(lstUserPreference_MultiWordSearch_Sequential);
                            // The sign of MultiSearchCommand carries the mode: the caret position
                            // is passed negated for a sequential search and as is for a
                            // single-word search. For example, caret 42 gives -42 or 42.
                            pnl.MultiSearchCommand = pnl.SelectionStart * -1;
                            break;
                        case enuMultPanelSearchTypes.SingleWord:
                            UserPreference_MultiWordSearch_LoadPanels(lstUserPreference_MultiWordSearch_Single);
                            pnl.MultiSearchCommand = pnl.SelectionStart;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Resizes the stack to the number of saved dictionaries, then assigns them top to bottom.
        /// An empty list sets the count to zero, which _placeObjects replaces with three when the
        /// groupbox is visible.
        /// </summary>
        private static void UserPreference_MultiWordSearch_LoadPanels(List<classDictionary> lstDictionariesNew)
        {
            if (lstDictionariesNew == null) return;
            // will expand the panel below as needed.  IOW, it's visible panels count will be as least as big as number of visible panels.
            DefPorts_Visible = lstDictionariesNew.Count;

            // Both bounds are checked because reading lstDefPorts_Visible resizes it to
            // DefPorts_Visible, and that can differ from the dictionary count.
            for (int i = 0; i < lstDictionariesNew.Count && i < lstDefPorts_Visible.Count; i++)
            {
                panelDefinitionPort p = lstDefPorts_Visible[i];
                p.cDictionary = lstDictionariesNew[i];
            }
            
        }

        public static List<string> LoadData_MultiwordSearch_Sequential
        {
            get { return _LoadData_MultiwordSearch_Sequential; }
            set
            { _LoadData_MultiwordSearch_Sequential = value; }
        }

        public static List<string> LoadData_MultiwordSearch_Single
        {
            get { return _LoadData_MultiwordSearch_Single; }
            set
            { _LoadData_MultiwordSearch_Single = value; }
        }

        public static List<classDictionary> lstUserPreference_MultiWordSearch_Sequential
        {
            get { return _lstUserPreference_MultiWordSearch_Sequential; }
            set
            { _lstUserPreference_MultiWordSearch_Sequential = value; }
        }

        public static List<classDictionary> lstUserPreference_MultiWordSearch_Single
        {
            get { return _lstUserPreference_MultiWordSearch_Single; }
            set
            { _lstUserPreference_MultiWordSearch_Single = value; }
        }


        public int SequentialSearch_IndexFirstWord {
            get
            {
                return _intSequentialSearch_IndexFirstWord;
            }
            set
            {
                _intSequentialSearch_IndexFirstWord = value;
            }
        }

        /// <summary>
        /// Screen point at the horizontal centre of the groupbox, five pixels below its top edge,
        /// inside the heading strip. It requires instance to be set.
        /// </summary>
        public static Point ptMouseActionFocus
        {
            get
            {
                Point ptRtn = instance.PointToScreen(new Point(instance.Width / 2, 5));
                return ptRtn;
            }
        }

        /// <summary>
        /// The visible-port count is read lazily from grbSearch_NumDefPorts.txt, with a default of
        /// 3 when the file is missing or its text does not convert to an integer. Setting it writes
        /// the file right away and relays out the ports.
        /// </summary>
        public static int DefPorts_Visible
        {
            get
            {
                // Checking for a negative value means the file is read at most once per run,
                // unless a later write stores a negative number.
                if (intDefPorts_Visible < 0)
                {
                    if (File.Exists(NumDefPortsFilename))
                        try
                        {
                            string strNumDefPorts = File.ReadAllText(NumDefPortsFilename);
                            intDefPorts_Visible = Convert.ToInt32(strNumDefPorts);
                        }
                        catch (Exception)
                        {
                            intDefPorts_Visible = 3;
                        }
                    else
                        intDefPorts_Visible = 3;
                }
                return intDefPorts_Visible;
            }
            set
            {
                intDefPorts_Visible = value;
                File.WriteAllText(NumDefPortsFilename, intDefPorts_Visible.ToString());
                // The layout only runs when the groupbox is visible; otherwise the new count takes
                // effect on the next resize or visibility change.
                placeObjects();
            }
        }

        static bool bolInitDictionariesLoaded = false;
        /// <summary>
        /// Resolved against the current working directory on every access, so a changed working
        /// directory points to a different file.
        /// </summary>
        private static string NumDefPortsFilename
        {
            get
            {
                return Path.Combine(Directory.GetCurrentDirectory(), "grbSearch_NumDefPorts.txt");
            }
        }


        /// <summary>
        /// Builds the groupbox into the search-results tab page, creates the pooled ports,
        /// registers two timed event tickets and hooks the layout and mouse handlers. It must run
        /// before the static members that use instance.
        /// </summary>
        public groupboxDefinitionPortsList()
        {
            instance = this;
            Text = "groupboxSearchResults";
            ForeColor = Color.White;
            BackColor = Color.Blue;
            classTabPageManager.ck_TabPage tbPg = classTabPageManager.ck_TabPage.tbPg_Search_Results;
            tbPg.Controls.Add(this);

            Dock = DockStyle.Fill;
            Controls.Add(pnlContainer);
            CreateDefPorts();

            classEventController cEvtController = cEventController;

            // This ticket clears sequential-search drawings from the editors;
            // SequentialSearch_EraseAnimation_TimerReset reschedules it, with a condition test
            // delay of 3000 ms.
            cEventTicket_SequentialSearchAnimation_erase = new classEventController.classEventTicket(ref cEvtController, "groupboxSearchResults - SequentialSearch animation eraser");
            cEventTicket_SequentialSearchAnimation_erase.eventHandler = new EventHandler(tmrSequentialSearch_EraseAnimations_Tick);
            cEventTicket_SequentialSearchAnimation_erase.Milliseconds_ConditionTestDelay = 3000;

            // Restores the plain heading 5000 ms after MouseDown announces a new preference,
            // because each MouseDown reschedules this ticket.
            cEventTicket_MultiDefPort_EraseHeadingMessage = cEvtController.Ticket("grbDefPortsList_MultiDefPortSearch_EraseMsg", 5000, new EventHandler(tmrMultiDefPortSearch_EraseMsg_Tick));

            SizeChanged += groupboxSearchResults_SizeChanged;
            VisibleChanged += groupboxSearchResults_VisibleChanged;

            MouseMove += GroupboxSearchResults_MouseMove;
            MouseLeave += groupboxSearchResults_MouseLeave;
            MouseWheel += GroupboxSearchResults_MouseWheel;
            MouseDown += GroupboxDefinitionPortsList_MouseDown;

        }

        private void tmrMultiDefPortSearch_EraseMsg_Tick(object sender, EventArgs e)
        {
            Heading_Set();
        }

        /// <summary>
        /// A click in the heading strip saves the dictionaries of the ports now visible as the
        /// Single or Sequential preference, depending on which half the mouse is over. An idle
        /// click still posts a message, with a count of 0.
        /// </summary>
        private void GroupboxDefinitionPortsList_MouseDown(object sender, MouseEventArgs e)
        {
            int intNumDictionaries = 0;
            switch (eMultiDefPortSearchSet_Type)
            {
                case enuMultiDefPortSearchSet_Types.idle:
                    break;
                case enuMultiDefPortSearchSet_Types.Single:
                    lstUserPreference_MultiWordSearch_Single = MultiPanelSearch_DetectDictionaryPreference();
                    intNumDictionaries = lstUserPreference_MultiWordSearch_Single.Count;
                    break;
                case enuMultiDefPortSearchSet_Types.Sequential:
                    lstUserPreference_MultiWordSearch_Sequential = MultiPanelSearch_DetectDictionaryPreference();
                    intNumDictionaries = lstUserPreference_MultiWordSearch_Sequential.Count;
                    break;
            }
            string strMessage = "MultiDefPort Search " + eMultiDefPortSearchSet_Type.ToString() + " set to " + intNumDictionaries.ToString() + ".";
            Message.Send(strMessage, groupboxMessages.classMessage.enuMessageTypeNew.RtxAndForm);
            cEventTicket_MultiDefPort_EraseHeadingMessage.Reschedule();
        }

        /// <summary>
        /// Returns the visible ports' dictionaries in top-to-bottom order, including null entries
        /// for ports with no dictionary, so the list length always equals the visible count.
        /// </summary>
        private List<classDictionary> MultiPanelSearch_DetectDictionaryPreference()
        {
            List<classDictionary> lstDictionariesRtn = new List<classDictionary>();
            for (int i = 0; i < lstDefPorts_Visible.Count; i++)
            {
                panelDefinitionPort p = lstDefPorts_Visible[i];
                lstDictionariesRtn.Add(p.cDictionary);
            }
            return lstDictionariesRtn;
        }

        private void mnuMultPanelSearch_Single_Click(object sender, EventArgs e)
        {
            lstUserPreference_MultiWordSearch_Single = MultiPanelSearch_DetectDictionaryPreference();
        }

        private void mnuMultPanelSearch_Sequential_Click(object sender, EventArgs e)
        {
            lstUserPreference_MultiWordSearch_Sequential = MultiPanelSearch_DetectDictionaryPreference();
        }

        /// <summary>
        /// Runs at most once and only after the main form reports it is initialised. The flag is
        /// set before scheduling, so repeated calls during start-up do not queue more tickets. It
        /// requires instance to exist.
        /// </summary>
        public static void LoadInitDictionaries()
        {
            if (bolInitDictionariesLoaded) return;

            if (!formWordinator.bolInit) return;
            
            bolInitDictionariesLoaded = true;

            cEventTicket_LoadInitDictionaries = cEventController.Ticket("pnlDefPort_LoadInitDictionaries_Delay", 1000, new EventHandler(instance.tmrLoadInitDictionaryDelay_Tick));
            cEventTicket_LoadInitDictionaries.Reschedule();
        }
        /// <summary>
        /// After the 1-second delay, the stack is resized to the number of saved sequential
        /// dictionary names, if any were saved.
        /// </summary>
        private void tmrLoadInitDictionaryDelay_Tick(object sender, EventArgs e)
        {
            if (LoadData_MultiwordSearch_Sequential.Count > 0) DefPorts_Visible = LoadData_MultiwordSearch_Sequential.Count;
        }

        /// <summary>
        /// The setter acts only on a change: it switches the cursor to match the mode and writes
        /// the mode into the heading, so repeated MouseMove events do not redraw.
        /// </summary>
        public enuMultiDefPortSearchSet_Types eMultiDefPortSearchSet_Type
        {
            get
            {
                return _eMultiDefPortSearchSet_Type;
            }
            set
            {
                if (_eMultiDefPortSearchSet_Type != value)
                {

                    _eMultiDefPortSearchSet_Type = value;
                    switch (eMultiDefPortSearchSet_Type)
                    {
                        case enuMultiDefPortSearchSet_Types.Single:
                            formWordinator.eCursor = enuCursors.MouseWheel_MultiPanelSearch_SetSingle;
                            break;

                        case enuMultiDefPortSearchSet_Types.Sequential:
                            formWordinator.eCursor = enuCursors.MouseWheel_MultiPanelSearch_SetSequential;
                            break;

                        case enuMultiDefPortSearchSet_Types.idle:
                            formWordinator.eCursor = enuCursors.Idle;
                            break;
                    }
                    Heading_Set_MultiDefPortType(eMultiDefPortSearchSet_Type);

                }


            }
        }

        /// <summary>
        /// Maps the mouse position to a set mode: inside the top strip, the right half selects
        /// Single and the left half selects Sequential; anywhere below resets to idle and restores
        /// the plain heading.
        /// </summary>
        private void GroupboxSearchResults_MouseMove(object sender, MouseEventArgs e)
        {
            // Moves are serialized by a semaphore, and any exception is swallowed so the release
            // after the try always runs.
            semMouseMove.WaitOne();
            try
            {
                if (e.Y >= 0 && e.Y < intMouseWheelToleranceHeight)
                {
                    if (e.X > Width / 2)
                        eMultiDefPortSearchSet_Type = enuMultiDefPortSearchSet_Types.Single;
                    else
                        eMultiDefPortSearchSet_Type = enuMultiDefPortSearchSet_Types.Sequential;
                }
                else
                {
                    eMultiDefPortSearchSet_Type = enuMultiDefPortSearchSet_Types.idle;
                    Text = Heading_Set_Base;
                }
            }
            catch (Exception)
            { }
            semMouseMove.Release();
        }
        /// <summary>
        /// Only wheel turns within the top 15 pixels resize the stack; turns elsewhere fall through
        /// to the ports.
        /// </summary>
        private void GroupboxSearchResults_MouseWheel(object sender, MouseEventArgs e)
        {
            if (e.Y > 15)
                return;
            semMouseWheel.WaitOne();

            // Adding DefPorts_Max keeps the sum positive before the modulo, and 0 maps to 9, so
            // the count wraps within 1..9. For example, 3 up gives 13 % 9 = 4, 9 up gives 19 % 9 =
            // 1, and 1 down gives 9 % 9 = 0, which becomes 9.
            int intNew = (DefPorts_Visible + DefPorts_Max + ((e.Delta > 0) ? 1 : -1)) % DefPorts_Max;
            if (intNew <= 0)
                intNew = DefPorts_Max ;

            DefPorts_Visible = intNew;

            placeObjects();

            semMouseWheel.Release();
        }

        /// <summary>
        /// Fills the static spare pool up to DefPorts_Max hidden ports inside the container.
        /// lstDefPorts_Visible draws its panels from this pool, so it must run before any port is
        /// shown.
        /// </summary>
        private void CreateDefPorts()
        {
            while (lstDefPorts_Spare.Count < DefPorts_Max)
            {
                panelDefinitionPort pnl = new panelDefinitionPort();
                pnlContainer.Controls.Add(pnl);
                pnl.Hide();
                lstDefPorts_Spare.Add(pnl);
            }
        }

        /// <summary>
        /// Reading this resizes the visible list first, and it indexes element 0 without a check,
        /// so it expects at least one visible port.
        /// </summary>
        public static panelDefinitionPort pnlDefPort_Top
        {
            get
            {
                return lstDefPorts_Visible[0];
            }
        }
        /// <summary>
        /// Fired by the erase ticket; it clears the queued sequential-search graphics in the
        /// focused editor and, when shown, in the Polish table editor.
        /// </summary>
        private void tmrSequentialSearch_EraseAnimations_Tick(object sender, EventArgs e)
        {
            if (pnlEditor_Focused != null)
            {
                pnlEditor_Focused.rtx.lstSequentialSearch_DrawGraphics.Clear();
            }
            if (pnlPolishTableEditor != null)
            {
                if (pnlPolishTableEditor.Visible)
                {
                    pnlPolishTableEditor.rtx.lstSequentialSearch_DrawGraphics.Clear();
                }
            }
        }

        /// <summary>
        /// Rotates the stack so the bottom port moves to the top, pushing the others down one slot.
        /// For example, visible A, B, C becomes C, A, B. lstSearchResults_Main calls this so each
        /// new search reuses the oldest port.
        /// </summary>
        public static void DefPorts_ScrollDown()
        {
            panelDefinitionPort pnlDefPortOld = lstDefPorts_Visible[lstDefPorts_Visible.Count - 1];
            _lstDefPorts_Visible.Remove(pnlDefPortOld);
            _lstDefPorts_Visible.Insert(0, pnlDefPortOld);

            // The moved port is marked as under the mouse, so the wheel-driven heading scrolling
            // targets the port that holds the newest results.
            panelDefinitionPort.pnlDefPort_UnderMouse = pnlDefPortOld;

            classTabPageManager.ck_TabPage tbPage = classTabPageManager.ck_TabPage.getByType(enuTabPages.DefPorts);
            if (tbPage != null)
                tbPage.BringToFront();

        }

        /// <summary>
        /// Skips layout while the groupbox is hidden or not yet built; VisibleChanged calls it
        /// again once the groupbox shows.
        /// </summary>
        public static void placeObjects()
        {
            if (instance == null || !instance.Visible)
                return;
            instance._placeObjects();
        }

        private void _placeObjects()
        {
            pnlContainer.Location = new Point(5, 12);
            // The container fills the groupbox minus 5 pixels at the sides and bottom and 12 at
            // the top, leaving the heading strip clear.
            pnlContainer.Size = new Size(instance.Width - 2 * pnlContainer.Left, instance.Height - pnlContainer.Top - 5);

            // A zero count would divide by zero below, so it is forced back to 3. This also writes
            // 3 to the settings file.
            if (DefPorts_Visible == 0)
                DefPorts_Visible = 3;

            // Ports share the container height equally. For example, a container 600 pixels high
            // with 4 ports gives each port 150 pixels, with any remainder left empty at the
            // bottom.
            int intHeight = pnlContainer.Height / DefPorts_Visible;
            for (int i = 0; i < lstDefPorts_Visible.Count; i++)
            {
                panelDefinitionPort p = lstDefPorts_Visible[i];
                pnlContainer.Controls.Add(p);
                p.Left = 0;
                p.Width = pnlContainer.Width;
                p.Height = intHeight;
                // Each port is placed under its Previous neighbour, so the loop must go top to
                // bottom for Previous.Bottom to be up to date.
                p.Top = (i == 0) ? 0 : p.Previous.Bottom;
                p.Show();
                // A port with no dictionary falls back to a zoom factor of 1.
                p.ZoomFactor_New = (p.cDictionary != null) ? p.cDictionary.ZoomFactor : 1;
                p.rtx.Refresh();
            }
            for (int i = 0; i < lstDefPorts_Spare.Count; i++)
            {
                panelDefinitionPort p = lstDefPorts_Spare[i];
                p.Hide();
            }
        }

        /// <summary>
        /// Top visible port, or null when none is visible. Unlike pnlDefPort_Top, it is safe to
        /// read on an empty stack.
        /// </summary>
        public panelDefinitionPort pnlDefPort
        {
            get
            {
                if (lstDefPorts_Visible.Count > 0)
                    return lstDefPorts_Visible[0];
                else
                    return null;
            }
        }

        /// <summary>
        /// Exceptions while reaching the top port's text box are swallowed and null is returned, so
        /// callers must handle null.
        /// </summary>
        public RichTextBox rtxOutput
        {
            get
            {
                try
                {
                    return (pnlDefPort != null) ? pnlDefPort.rtx : null;
                }
                catch (Exception)
                { }
                return null;
            }
        }
        public static panelEditor pnlEditor_Focused
        {
            get
            {
                return formWordinator.pnlEditor_Focused;
            }
        }
        public static RichTextBox rtxUnderMouse
        {
            get
            {
                return _rtxUnderMouse;
            }
            set
            {
                _rtxUnderMouse = value;
            }

        }

        public static RichTextBox rtxCalling
        {
            get
            {
                return _rtx_Calling;
            }
            set
            {
                _rtx_Calling = value;
            }
        }

        private void groupboxSearchResults_MouseLeave(object sender, EventArgs e)
        {
            formWordinator.eCursor = enuCursors.Arrow;
            Text = Heading_Set_Base;
        }

        /// <summary>
        /// Copies the word under the mouse in a port's text box into the target editor, replacing
        /// the word there. The sender must be a RichTextBox whose Parent is a panelDefinitionPort,
        /// or the casts throw.
        /// </summary>
        public static void WordUnderMouse_Replace(object sender, Point ptMouse, bool bolAddPrefixSuffix)
        {
            RichTextBox rtx = (RichTextBox)sender;
            panelDefinitionPort pnlDefPort = (panelDefinitionPort)rtx.Parent;

            int intIndexSelectionStart = rtx.GetCharIndexFromPosition(ptMouse);

            // Scans left from the character before the mouse position while panelEditor.CharValid
            // accepts it, then steps forward one place if the scan stopped on a rejected
            // character, so intIndexStart lands on the word's first character.
            int intIndexStart = intIndexSelectionStart > 0 ? intIndexSelectionStart - 1 : 0;
            char c = rtx.Text[intIndexStart];

            while (intIndexStart > 0 &&
                   panelEditor.CharValid(c))
                c = rtx.Text[--intIndexStart];

            if (!panelEditor.CharValid(c))
                c = rtx.Text[++intIndexStart];


            if (intIndexStart < 0)
                intIndexStart = 0;

            // Scans right from the mouse position to the first rejected character, which becomes
            // an exclusive end. For example, in "the cat sat" with the mouse at index 5, if
            // CharValid accepts letters and rejects spaces, the start is 4 and the end is 7,
            // giving "cat".
            int intIndexEnd = intIndexSelectionStart;
            c = rtx.Text[intIndexEnd];
            for (; intIndexEnd < rtx.Text.Length - 1 && panelEditor.CharValid(c);
                 c = rtx.Text[intIndexEnd])
            {
                intIndexEnd++;
            }
            bool bolCarriage = false;
            // When the scan reaches the final character, the end is clamped to the last index and
            // bolCarriage adds one to the length, so the last character is kept.
            if (!(intIndexEnd < rtx.Text.Length - 1))
            {
                intIndexEnd = rtx.Text.Length - 1;
                bolCarriage = true;
            }

            // The span must exceed one character, so single-character words are ignored.
            if (intIndexEnd > intIndexStart + 1 && intIndexStart >= 0)
            {
                string strWord = rtx.Text.Substring(intIndexStart, intIndexEnd - intIndexStart + (bolCarriage ? 1 : 0)).Trim();

                if (pnlDefPort != null)
                {
                    // Optionally wraps the word in the prefix and suffix of the port's current
                    // search result, so the inflected form goes into the editor.
                    if (bolAddPrefixSuffix)
                    {
                        classSearchResult cSearchResult = pnlDefPort.cSearchResult;
                        if (cSearchResult != null)
                        {
                            strWord = pnlDefPort.cSearchResult.Prefix + strWord + pnlDefPort.cSearchResult.Suffix;
                        }
                    }
                }

                // Nothing is replaced unless a main editor has focus. The Polish table editor
                // takes the word instead when the table keeps focus.
                if (pnlEditor_Focused != null)
                {
                    if (groupboxPolishTable.PolishTable_RetainsFocus)
                    {
                        pnlPolishTableEditor.rtx.Word_Replace(strWord);
                    }
                    else
                    {
                        pnlEditor_Focused.rtx.Word_Replace(strWord);

                    }
                }
            }
        }
        /// <summary>
        /// Uses the same word extraction as WordUnderMouse_Replace, but inserts the word into
        /// formWordinator.pnlSelected at its caret instead of replacing a word there.
        /// </summary>
        public static void WordUnderMouse_Insert(object sender, Point ptMouse, bool bolPrefixSuffix_Keep)
        {
            RichTextBox rtx = (RichTextBox)sender;
            panelDefinitionPort pnlDefPort = (panelDefinitionPort)rtx.Parent;

            int intIndexSelectionStart = rtx.GetCharIndexFromPosition(ptMouse);

            int intIndexStart = intIndexSelectionStart > 0 ? intIndexSelectionStart - 1 : 0;
            char c = rtx.Text[intIndexStart];

            while (intIndexStart > 0 &&
                   panelEditor.CharValid(c))
                c = rtx.Text[--intIndexStart];

            if (!panelEditor.CharValid(c))
                c = rtx.Text[++intIndexStart];


            if (intIndexStart < 0)
                intIndexStart = 0;

            int intIndexEnd = intIndexSelectionStart;
            c = rtx.Text[intIndexEnd];
            for (; intIndexEnd < rtx.Text.Length - 1 && panelEditor.CharValid(c);
                 c = rtx.Text[intIndexEnd])
            {
                intIndexEnd++;
            }
            bool bolCarriage = false;
            if (!(intIndexEnd < rtx.Text.Length - 1))
            {
                intIndexEnd = rtx.Text.Length - 1;
                bolCarriage = true;
            }

            if (intIndexEnd > intIndexStart + 1 && intIndexStart >= 0)
            {
                string strWord = rtx.Text.Substring(intIndexStart, intIndexEnd - intIndexStart + (bolCarriage ? 1 : 0)).Trim();

                if (pnlDefPort != null && pnlDefPort.cSearchResult != null)
                {
                    if (bolPrefixSuffix_Keep)
                        strWord = pnlDefPort.cSearchResult.Prefix + strWord + pnlDefPort.cSearchResult.Suffix;
                }

                if (pnlEditor_Focused != null)
                {
                    panelEditor pnlTarget = formWordinator.pnlSelected;
                    // When the character at the target caret is a newline, a space is passed as
                    // left padding, so the inserted word does not join the text before it.
                    char cChar = (pnlTarget != null && pnlTarget.rtx.SelectionStart >= 0 && pnlTarget.rtx.SelectionStart < pnlTarget.rtx.Text.Length) ? pnlTarget.rtx.Text[pnlTarget.rtx.SelectionStart] : ' ';
                    string strLeft_EnsureSpace = cChar == '\n' ? " " : "";
                    pnlTarget.rtx.Word_Insert(strWord, strLeft_EnsureSpace);
                }
            }
        }
        private static panelEditor pnlPolishTableEditor
        {
            get
            {
                return groupboxPolishTable.pnlEditor;
            }
        }
        /// <summary>
        /// Starts a heading search for the clicked word in the dictionary of the port that was
        /// clicked. The clicked text box is stored in rtxDefinitionPort_Click for the
        /// DefinitionPort_Click branch of lstSearchResults_Main, which reads that box's Tag to find
        /// the port to jump.
        /// </summary>
        public static void WordUnderMouse_Search(object sender, Point ptMouse)
        {
            RichTextBox rtx = (RichTextBox)sender;

            strHeading = StringLibrary.classStringLibrary.getWordUnderMouse(ref rtx, ptMouse);
            SearchText = strHeading;

            if (SearchText != null && SearchText.Length > 0)
            {
                List<string> lstWordsReal = new List<string>();
                lstWordsReal.Add(SearchText);

                classDictionary cDictionary = null;

                enuSearchRequestor eSearchRequestor = enuSearchRequestor.DefinitionPort_Click;

                // Any failure, such as a parent that is not a definition port, is swallowed and no
                // search is made.
                try
                {
                    panelDefinitionPort pnl = (panelDefinitionPort)rtx.Parent;
                    cDictionary = pnl.cDictionary;
                    if (cDictionary != null)
                    {
                        List<classSearchParameters> lstSearchParameters = new List<classSearchParameters>();
                        lstSearchParameters.Add(new classSearchParameters(ref cDictionary, ref lstWordsReal, enuSearchType.Heading));
                        panelEditor.strClickedWord = SearchText;
                        rtxDefinitionPort_Click = rtx;
                        classDictionarySearchEngine.Search(ref lstSearchParameters, eSearchRequestor);

                    }

                }
                catch (Exception)
                { }
            }

        }
        /// <summary>
        /// The setter reorders the incoming results against the first word of the current search
        /// parameters and then sorts them by file name, holding semHoverWord for the whole update.
        /// </summary>
        public List<classSearchResult> lstHoverSearchResults
        {
            get
            {
                return _lstHoverSearchResults;
            }
            set
            {
                semHoverWord.WaitOne();
                
                classDictionarySearchEngine.ReorderList( ref value, classDictionarySearchEngine.lstSearchParameters[0].lstWords[0]);

                _lstHoverSearchResults = value;

                // The input order from ReorderList is used only for the null check; the stored
                // list is the file-name-sorted copy.
                if (lstHoverSearchResults != null && lstHoverSearchResults.Count > 0)
                {
                    var lstFileName = from SearchResult in lstHoverSearchResults
                                      orderby SearchResult.strFileName
                                      select SearchResult;

                    _lstHoverSearchResults = lstFileName.ToList();

                    if (SearchText.Length > 0)
                    {
                        string strSearchText_Clean = StringLibrary.classStringLibrary.cleanFront_nonAlpha(SearchText.ToLower());
                        bool bolMatch = false;
                        for (int j = -1, intMaxSubString = 0, i = 0; i < lstHoverSearchResults.Count; i++)
                        {
                            classSearchResult cSearchResult = lstHoverSearchResults[i];
                            if (cSearchResult.strFileName != null && cSearchResult.strFileName.Length > 0)
                            {
                                string strFind_Clean = cSearchResult.Find.ToLower().Trim();
                                if (strFind_Clean.Length >= intMaxSubString)
                                {
                                    for (int k = intMaxSubString; k <= strFind_Clean.Length && k <= strSearchText_Clean.Length; k++)
                                    {
                                        if (string.Compare(strFind_Clean.Substring(0, k), strSearchText_Clean.Substring(0, k)) == 0)
                                        {
                                            j = i;
                                            intMaxSubString = k;
                                            if (strFind_Clean.Length == strSearchText_Clean.Length)
                                            {
                                                bolMatch = true;
                                                break;
                                            }
                                        }
                                        else
                                            break;
                                    }
                                }

                            }
                            else
                                break;
                        }
                    }
                }
                semHoverWord.Release();
            }
        }


        /// <summary>
        /// Moves the headings combo of the port under the mouse one entry down, stopping at the
        /// last entry; the scroll-up method below mirrors this, stopping at index 0.
        /// </summary>
        public static void pnlDefPort_SearchResults_ScrollDown()
        {
            panelDefinitionPort pnl = panelDefinitionPort.pnlDefPort_UnderMouse;
            if (pnl != null)
            {
                if (pnl.cmbHeadings.SelectedIndex < pnl.cmbHeadings.Items.Count - 1)
                    pnl.cmbHeadings.SelectedIndex++;
            }
        }
        public static void pnlDefPort_SearchResults_ScrollUp()
        {
            panelDefinitionPort pnl = panelDefinitionPort.pnlDefPort_UnderMouse;
            if (pnl != null)
            {
                if (pnl.cmbHeadings.SelectedIndex > 0)
                    pnl.cmbHeadings.SelectedIndex--;
            }
        }

        public static string SearchText
        {
            get
            {
                return _strSearchText;
            }
            set
            {
                _strSearchText = value;
            }
        }

        public static List<string> lstRTFDictionaries = new List<string>();
        public static RichTextBox _rtxUnderMouse = null;
        static Semaphore semHoverWord = new Semaphore(1, 1);
        static RichTextBox _rtx_Calling = null;
        static string _strSearchText = "";
        /// <summary>
        /// Main-list heading prefix: the first result's searched word followed by " : ", or an
        /// empty string when there are no results.
        /// </summary>
        private string Heading_Set_Base
        {
            get
            {
                if (lstSearchResults_Main.Count > 0)
                {
                    classSearchResult cSearchResult = lstSearchResults_Main[0];
                    string strRtn = cSearchResult.WordSearched + " : ";
                    return strRtn;
                }
                else
                    return "";
            }
        }

        static string strHeading
        {
            get { return _strHeading; }
            set { _strHeading = value; }
        }
        static string _strHeading = "";

        public void Heading_Set()
        {
            Text = Heading_Set_Base;
        }

        /// <summary>
        /// Appends the set mode in upper case, so hovering the right half of the strip shows the
        /// heading with "set -&gt; SINGLE &lt;-".
        /// </summary>
        public void Heading_Set_MultiDefPortType(enuMultiDefPortSearchSet_Types eSearchType)
        {
            Text = Heading_Set_Base + " :  set -> " + eSearchType.ToString().ToUpper() + " <- ";
        }

        /// <summary>
        /// The setter routes search results by requestor. Main, Polish table, content and
        /// definition-click searches replace the main list and load the top port. Clicks inside a
        /// port either jump that port or continue a heading search down the chain of ports.
        /// </summary>
        public List<classSearchResult> lstSearchResults_Main
        {
            get
            {
                return _lstSearchResults_;
            }
            set
            {
                // Results are dropped when the words-never-searched groupbox has no instance yet.
                if (grbQBtns == null) return;

                classDictionarySearchEngine.ReorderList(ref value, classDictionarySearchEngine.lstSearchParameters[0].lstWords[0]);

                switch (classDictionarySearchEngine.eSearchRequestor)
                {
                    case enuSearchRequestor.main:
                    case enuSearchRequestor.PolishTable:
                    case enuSearchRequestor.DefinitionContentSearch:
                    case enuSearchRequestor.definition_Click:
                        // _lstSearchResults_ and value are now the same list, so the
                        // de-duplication below also changes what the content-search groupbox
                        // receives.
                        _lstSearchResults_ = value;

                        Heading_Set();
                        panelKeyboard.instance.Display_Reset();

                        // Keeps only the first result from each dictionary file. The index moves
                        // only when an entry is kept, because Remove shifts the later items down.
                        // For example, files A, B, A, C become A, B, C.
                        if (lstSearchResults_Main.Count > 0)
                        {
                            int i = 0;
                            List<string> lstFileNames = new List<string>();
                            while (i < lstSearchResults_Main.Count)
                            {
                                classSearchResult c = lstSearchResults_Main[i];
                                if (lstFileNames.Contains(c.strFileName))
                                {
                                    lstSearchResults_Main.Remove(c);
                                }
                                else
                                {
                                    lstFileNames.Add(c.strFileName);
                                    lstHeadings.Add(c.Find);

                                    if (classDictionarySearchEngine.eSearchRequestor == enuSearchRequestor.DefinitionContentSearch)
                                    {
                                        string strSearchTypeIndicator = (classDictionarySearchEngine.lstSearchParameters.Count > 0) ? "(" + classDictionarySearchEngine.lstSearchParameters[0].eSearchType.ToString()[0].ToString() + ")" : "";

                                        string strHeading = c.cDictionary.Heading.Trim();
                                        strHeading = strHeading.Replace("Dictionary", "D");
                                        strHeading = strHeading.Replace("Dictionnaire", "D");
                                        strHeading = strHeading.Replace("Thesaurus", "D");

                                        strHeading += strSearchTypeIndicator;
                                    }

                                    i++;
                                }
                            }
                            if (classDictionarySearchEngine.eSearchRequestor == enuSearchRequestor.DefinitionContentSearch)
                            {
                                groupboxDefinitionContentSearch.lstSearchResults = value;
                            }
                            else
                            {
                                // The bottom port is moved to the top and loaded with the
                                // de-duplicated results, then given the search type, words and
                                // dictionary of the first search parameters.
                                DefPorts_ScrollDown();

                                pnlDefPort.Reset(lstSearchResults_Main);
                                pnlDefPort.eSearchType = classDictionarySearchEngine.lstSearchParameters[0].eSearchType;
                                pnlDefPort.lstSearchWords = classDictionarySearchEngine.lstSearchParameters[0].lstWords;
                                pnlDefPort.cDictionary = classDictionarySearchEngine.lstSearchParameters[0].cDictionary;

                                placeObjects();
                            }
                        }

                        switch (classDictionarySearchEngine.eSearchRequestor)
                        {
                            case enuSearchRequestor.main:
                                formWordinator.RTX_Focused.Focus();
                                break;
                            case enuSearchRequestor.PolishTable:
                                pnlPolishTableEditor.rtx.Focus();
                                break;
                        }

                        break;

                    case enuSearchRequestor.DefinitionPort_Heading_Click:
                    case enuSearchRequestor.DefinitionPort_Click:


                        List<classSearchResult> lstSearchResults_Test = value;
                        List<classSearchResult> lstInput = new List<classSearchResult>();

                        // Exact-match filter: only results whose trimmed, upper-cased Find, after
                        // cleanFront_nonAlpha and cleanBack_nonAlpha, equals the upper-cased
                        // SearchText are kept. At most the first 1024 results are examined.
                        string strSearchText = SearchText.ToUpper();
                        for (int i = 0; i < lstSearchResults_Test.Count && i < 1024; i++)
                        {
                            classSearchResult cTest = lstSearchResults_Test[i];
                            string strTest = cTest.Find.Trim();
                            strTest = strTest.ToUpper();
                            strTest = StringLibrary.classStringLibrary.cleanFront_nonAlpha(strTest);
                            strTest = StringLibrary.classStringLibrary.cleanBack_nonAlpha(strTest);
                            if (string.Compare(strTest, strSearchText) == 0)
                                lstInput.Add(cTest);
                        }

                        // For a click inside a port, the port is taken from the Tag of the clicked
                        // text box, and it jumps to the exact matches.
                        if (classDictionarySearchEngine.eSearchRequestor == enuSearchRequestor.DefinitionPort_Click && rtxDefinitionPort_Click != null && rtxDefinitionPort_Click.Tag != null)
                        {
                            panelDefinitionPort p = (panelDefinitionPort)rtxDefinitionPort_Click.Tag;
                            p.Jump(lstInput);
                        }
                        else if (classDictionarySearchEngine.eSearchRequestor == enuSearchRequestor.DefinitionPort_Heading_Click)
                        {
                            // For a heading click, the calling port is reset with every result.
                            // With no results, it is pointed at the searched dictionary and its
                            // headings combo is searched with fixed text.
                            if (panelDefinitionPort.pnlDefPort_Caller != null)
                            {
                                if (lstSearchResults_Test.Count > 0)
                                {
                                    panelDefinitionPort.pnlDefPort_Caller.Reset(lstSearchResults_Test);
                                }
                                else
                                {
                                    if (classDictionarySearchEngine.lstSearchParameters.Count > 0)
                                    {
                                        classSearchParameters cSearchParameters = classDictionarySearchEngine.lstSearchParameters[0];
                                        panelDefinitionPort.pnlDefPort_Caller.cDictionary = cSearchParameters.cDictionary;
                                        panelDefinitionPort.pnlDefPort_Caller.cmbHeadings.Text = "the";
                                        panelDefinitionPort.pnlDefPort_Caller.cmbHeadings_SearchText();
                                    }
                                }
                            }
                        }
                        // The calling port's Next is read before anything else changes, because it
                        // drives the chain: each port that receives results hands the heading
                        // search to the port below it.
                        panelDefinitionPort pnlDefPort_Caller_Next = (panelDefinitionPort.pnlDefPort_Caller != null) ? panelDefinitionPort.pnlDefPort_Caller.Next : null;
                        _lstSearchResults_ = value;
                        Heading_Set();
                        if (pnlDefPort_Caller_Next != null)
                        {
                            // The chain stops when it wraps back to the top port. At that point,
                            // unless the multi-word search found nothing, the caller is cleared,
                            // multi-word mode ends and the top port highlights the sequence.
                            if (pnlDefPort_Caller_Next != pnlDefPort_Top)
                            {
                                panelDefinitionPort.pnlDefPort_Caller = pnlDefPort_Caller_Next;
                                panelDefinitionPort.pnlDefPort_Caller.cmbHeadings_SearchText();
                            }
                            else
                            {
                                if (panelDefinitionPort.eMultiWordSearchResult != panelDefinitionPort.enuSearchResult.Found_None)
                                {
                                    panelDefinitionPort.pnlDefPort_Caller = null;
                                    panelEditor.bolMultiWordSearch = false;
                                    pnlDefPort_Top.SequentialSearch_WordHighlight();
                                }
                            }

                        }
                        else
                        {
                            // Without a chain to continue, focus returns to the Polish table
                            // editor or to the focused main editor.
                            panelEditor pnl = (groupboxPolishTable.PolishTable_RetainsFocus) ? groupboxPolishTable.pnlEditor : pnlEditor_Focused;
                            if (pnl != null)
                            {
                                pnl.rtx.rtxRefocus_Because_WFT();
                            }
                        }
                        if (panelEditor.bolMultiWordSearch)
                        {
                            if (groupboxPolishTable.PolishTable_RetainsFocus)
                            {
                                pnlPolishTableEditor.rtx.Focus();
                            }
                            else
                            {
                                formWordinator.RTX_Focused.Focus();
                            }
                        }
                        break;
                }
            }
        }
        static RichTextBox rtxDefinitionPort_Click
        {
            get { return rtx; }
            set { rtx = value; }
        }
        static RichTextBox rtx = null;

        public void SequentialSearch_EraseAnimation_TimerReset()
        {
            cEventTicket_SequentialSearchAnimation_erase.Reschedule();
        }

        /// <summary>
        /// The setter applies each span's colour and font to the top port's text box. The stop
        /// value is exclusive, so start 4 and stop 7 styles three characters.
        /// </summary>
        public List<classRTXInfo> lstRTX
        {
            get
            {
                return _lstRTX;
            }
            set
            {
                _lstRTX = value;

                for (int i = 0; i < lstRTX.Count; i++)
                {
                    classRTXInfo cInfo = lstRTX[i];
                    rtxOutput.SelectionStart = cInfo.start;
                    rtxOutput.SelectionLength = cInfo.stop - cInfo.start;
                    rtxOutput.SelectionColor = cInfo.clr;
                    rtxOutput.SelectionFont = cInfo.fnt;
                }
            }
        }

        public static groupboxWordsNeverSearched grbQBtns
        {
            get { return groupboxWordsNeverSearched.instance; }
        }

        private void groupboxSearchResults_SizeChanged(object sender, EventArgs e)
        {
            placeObjects();
        }

        /// <summary>
        /// Layout is skipped while hidden, so it is redone when the groupbox becomes visible and
        /// picks up any count change made in the meantime.
        /// </summary>
        private void groupboxSearchResults_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
                placeObjects();
        }
    }
}
