/*
 * Main window, built once, whose statics give the rest of the program shared access to the window,
 * the focused editor, the project and the options box. The constructor creates the feature panels
 * in a fixed order and then runs the start-up load. It fits the remembered window bounds to the
 * primary screen and runs the start-up hooks. Only after all of this does it subscribe its own
 * events. Move and Resize remember the bounds only while the window is in the Normal state, and
 * closing saves the project, memory cells, edit recall and form settings in turn.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Wordinator
{
    public class formWordinator : Form
    {
        #region statics
        public static formWordinator instance = null;
        public static classEventController cEventController = null;
        public static bool bolInit = false;
        public static bool bolClosing = false;
        public static bool Debug { get; } = false;
        public static enuUserType eUserType { get; set; } = enuUserType.guest;
        public static FormWindowState LoadData_WindowState = FormWindowState.Normal;
        public static groupboxOptions grbOptions = null;
        public static classProject cProject { get; set; }
        public static panelEditor pnlEditor_Focused { get; set; }
        /// <summary>
        /// Null when no editor has focus.
        /// </summary>
        public static panelEditor._RichTextBox RTX_Focused => pnlEditor_Focused?.rtx;
        /// <summary>
        /// While the polish table keeps focus, its editor takes precedence over the editor that
        /// last had focus.
        /// </summary>
        public static panelEditor pnlSelected => groupboxPolishTable.PolishTable_RetainsFocus ? groupboxPolishTable.pnlEditor : pnlEditor_Focused;
        public static classNotesInfo cNoteFocused => pnlEditor_Focused?.cNoteLoaded;
        public static classNotesInfo cParent => panelFileExplorer.panelSPFileExplorer.cParent;
        public static panelFileExplorer.panelSPFileExplorer pnlFileExplorer => panelFileExplorer.panelSPFileExplorer.instance;
        public static List<groupboxColumn> lstColumns => groupboxColumn.lstColumns;

        /// <summary>
        /// Set-only: writes straight to instance.Cursor, so it needs the window to exist. Several
        /// states share one system cursor, such as the three mouse-wheel states, and any state not
        /// listed falls back to the default cursor.
        /// </summary>
        public static enuCursors eCursor
        {
            set
            {
                switch (value)
                {
                    case enuCursors.Hand: instance.Cursor = Cursors.Hand; break;
                    case enuCursors.HSplit: instance.Cursor = Cursors.HSplit; break;
                    case enuCursors.VSplit: instance.Cursor = Cursors.VSplit; break;
                    case enuCursors.MagnifyingGlass: instance.Cursor = Cursors.Cross; break;
                    case enuCursors.MouseWheel:
                    case enuCursors.MouseWheel_MultiPanelSearch_SetSequential:
                    case enuCursors.MouseWheel_MultiPanelSearch_SetSingle: instance.Cursor = Cursors.NoMove2D; break;
                    case enuCursors.OrderOfMagnitude_1:
                    case enuCursors.OrderOfMagnitude_10:
                    case enuCursors.OrderOfMagnitude_100: instance.Cursor = Cursors.SizeNS; break;
                    default: instance.Cursor = Cursors.Default; break;
                }
            }
        }
        #endregion

        #region instance data
        public Panel pnlContainer = new Panel();
        public string PathAndFilename { get; set; } = "";
        public string Forms_Filename => PathAndFilename;
        /// <summary>
        /// Last position and size in the Normal state, clamped to the screen at start-up.
        /// </summary>
        public Point loc { get; set; } = new Point(0, 0);
        public Size sz { get; set; } = new Size(1024, 768);
        public int intPanelDefinitionPort_Height { get; set; } = 50;
        public string Title => "Wordinator";
        #endregion

        public formWordinator()
        {
            // Set first, so instance and cEventController are already non-null while every
            // constructor below runs.
            instance = this;
            cEventController = new classEventController();

            // The flash window is hidden again in FormWordinator_Shown through
            // formWordinator_Flash.instance.
            new formWordinator_Flash();

            Text = Title;
            // Manual placement makes the window honour the Location assigned from loc further
            // down.
            StartPosition = FormStartPosition.Manual;

            Controls.Add(pnlContainer);
            pnlContainer.Dock = DockStyle.Fill;

            Controls.Add(picturebox_TrashBin.instance);

            groupboxUserLogin grbLogin = new groupboxUserLogin();
            Controls.Add(grbLogin);
            // Kept hidden here; the options box opens it modally through
            // groupboxUserLogin.instance.
            grbLogin.Hide();

            // Kept in a static because ProcessCmdKey toggles it on F1.
            grbOptions = new groupboxOptions();
            Controls.Add(grbOptions);

            #region feature panels (each adds itself to its tab page)
            panelEditor_PopUp.Init();
            new groupboxMessages();
            new groupboxFileExplorer();
            new groupboxWordsNeverSearched();
            new groupboxDefinitionPortsList();
            new groupboxDefinitionTracker();
            new panelDefPort_PopUp();
            new panelFindReplace();
            new panelKeyboard();
            new SPC_AnimationEditor("Animation Editor");
            new panelCapitalizedWordsList();
            new panelDebugger();
            new panelMap();
            new groupboxWordAnalyzer();
            new classPDFMaker();
            new classBT_EditRecall();
            new groupboxEditRecall();
            new groupboxMemoryRestore();
            new groupboxNovelFormatter();
            #endregion

            classStartUp.instance.Forms_Load();
            // PathAndFilename starts as an empty string, so this receives whatever value it holds
            // once Forms_Load has run.
            classProject.Load(PathAndFilename);

            // these read values Forms_Load has set in their constructors
            new groupboxDefinitionContentSearch();
            new groupboxPolishTable();
            new classBackUp_KeepText();

            #region window size, place and state
            Rectangle recScreen = Screen.PrimaryScreen.WorkingArea;
            // The size is shrunk to the working area first, so the upper bound used for loc below
            // is never left of or above the area's origin.
            sz = new Size(Math.Min(sz.Width, recScreen.Width), Math.Min(sz.Height, recScreen.Height));
            // Example: a 1920x1040 area at (0,0), a size of 1024x768 and a loc of (1500,-20) give
            // X = max(0, min(1500, 896)) = 896 and Y = max(0, min(-20, 272)) = 0.
            loc = new Point(Math.Max(recScreen.Left, Math.Min(loc.X, recScreen.Right - sz.Width)), Math.Max(recScreen.Top, Math.Min(loc.Y, recScreen.Bottom - sz.Height)));
            Location = loc;
            Size = sz;
            // Applied after the bounds, so the clamped bounds are the ones the window returns to
            // when it is restored.
            WindowState = LoadData_WindowState;
            #endregion

            groupboxColumn.refitColumns();
            classTabPageManager.StartUp_SetSelectedTabs();

            // Set before the start-up hooks below run.
            bolInit = true;

            #region start-up hooks
            groupboxDefinitionPortsList.LoadData_UserPreferenceDictionariesLists();
            groupboxDefinitionPortsList.LoadInitDictionaries();
            groupboxDefinitionTracker.instance.Init();
            groupboxDefinitionTracker.instance.DictionarySelection_Init();
            // The index is clamped into the list. Example: DefaultDictionaryIndex 7 with three
            // dictionaries picks index 2, and a negative index picks 0.
            if (classDictionary.lstDictionaries.Exists(d => d.bolCompleted))
                groupboxDefinitionTracker.instance.cDictionary = classDictionary.lstDictionaries[Math.Max(0, Math.Min(groupboxDefinitionTracker.DefaultDictionaryIndex, classDictionary.lstDictionaries.Count - 1))];
            // The memory cells file is the project name plus FileExtension in the project's root
            // directory; cProject must be set by now or this line throws.
            groupboxMemoryRestore.FileLoaded = System.IO.Path.Combine(cProject.RootDirectory, cProject.Name + groupboxMemoryRestore.FileExtension);
            if (groupboxMemoryRestore.lstMemoryCells.Count == 0) { System.Xml.XmlNode xnNone = null; groupboxMemoryRestore.xml_Load(ref xnNone); } // no file yet : the 10 default cells
            groupboxMemoryRestore.Init();
            groupboxMemoryRestore.instance.LoadStartUp();
            #endregion

            // Subscribed last, so setting Location and Size during construction neither overwrites
            // loc and sz nor refits the columns early.
            Move += FormWordinator_Move;
            Resize += FormWordinator_Resize;
            Shown += FormWordinator_Shown;
            FormClosing += FormWordinator_FormClosing;
        }

        #region event handlers
        private void FormWordinator_Shown(object sender, EventArgs e)
        {
            formWordinator_Flash.instance.Hide();
            // Refit once the window is on screen at its final size.
            groupboxColumn.refitColumns();
        }

        private void FormWordinator_Move(object sender, EventArgs e)
        {
            // Maximized or minimized bounds are not recorded, so the Normal bounds survive for the
            // next start.
            if (WindowState == FormWindowState.Normal) loc = Location;
        }

        private void FormWordinator_Resize(object sender, EventArgs e)
        {
            if (WindowState == FormWindowState.Normal) sz = Size;
            groupboxColumn.refitColumns();
        }

        /// <summary>
        /// Nothing sets e.Cancel, so closing always goes ahead once the saves return; bolClosing is
        /// raised before them.
        /// </summary>
        private void FormWordinator_FormClosing(object sender, FormClosingEventArgs e)
        {
            bolClosing = true;
            cProject.Save();
            groupboxMemoryRestore.FileSave();
            classEditRecall_FileSystem.xDoc_Save();
            classStartUp.instance.Forms_Save();
        }

        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
        {
            // keyData includes modifier keys, so only a plain F1 matches; returning true keeps the
            // key from reaching the focused control.
            if (keyData == Keys.F1)
            {
                grbOptions.Toggle();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
        #endregion

        /// <summary>
        /// lays out the columns of the workspace : full height, shown
        /// </summary>
        public void placeObjects()
        {
            // Every column spans the container's full height from its top; each column then lays
            // out its own contents.
            for (int intColumn = 0; intColumn < lstColumns.Count; intColumn++)
            {
                groupboxColumn grbColumn = lstColumns[intColumn];
                grbColumn.Top = 0;
                grbColumn.Height = pnlContainer.Height;
                grbColumn.Show();
                grbColumn.placeObjects();
            }
            // Keeps the trash bin 20 pixels inside the right edge and 30 from the top; at a client
            // width of 1024 and a bin 40 wide, x is 964.
            picturebox_TrashBin.instance.Location = new Point(ClientSize.Width - picturebox_TrashBin.instance.Width - 20, 30);
        }

        /// <summary>
        /// search results of the dictionaries go to the definition ports list
        /// </summary>
        public void DictionaryOutput(List<classSearchResult> lst, string strTitle)
        {
            groupboxDefinitionPortsList.instance.lstSearchResults_Main = lst;
        }

        #region SendMessage (managed : scrolls an editor by one line)
        const int WM_VSCROLL = 0x115;
        const int SB_LINEUP = 0;
        const int SB_LINEDOWN = 1;

        /// <summary>
        /// Carries out only a one-line vertical scroll of a RichTextBox and returns 0 in every
        /// case. Any other handle, message or command is ignored.
        /// </summary>
        public static int SendMessage(IntPtr hWnd, int msg, int wParam, IntPtr lParam)
        {
            RichTextBox rtx = Control.FromHandle(hWnd) as RichTextBox;
            // The scroll command is the low word of wParam.
            int intCommand = wParam & 0xFFFF;
            if (rtx == null || msg != WM_VSCROLL || (intCommand != SB_LINEUP && intCommand != SB_LINEDOWN)) return 0;

            // Mono's TextBoxBase keeps its vertical scroll bar (in pixels) in the field "vscroll"
            ScrollBar vsb = typeof(TextBoxBase).GetField("vscroll", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(rtx) as ScrollBar;
            if (vsb == null) return 0;

            // The top visible line is the line holding the character at client point (1,1).
            int intLineTop = rtx.GetLineFromCharIndex(rtx.GetCharIndexFromPosition(new Point(1, 1)));
            int intLineHeight = rtx.Font.Height;
            // The line height is the pixel gap between the first characters of the top line and
            // the next line, for example 19 - 2 = 17. On the last line it falls back to
            // Font.Height.
            if (intLineTop + 1 < rtx.Lines.Length)
                intLineHeight = rtx.GetPositionFromCharIndex(rtx.GetFirstCharIndexFromLine(intLineTop + 1)).Y - rtx.GetPositionFromCharIndex(rtx.GetFirstCharIndexFromLine(intLineTop)).Y;

            int intValue = vsb.Value + (intCommand == SB_LINEUP ? -intLineHeight : intLineHeight);
            // Clamps to the largest value a user can reach by scrolling, Maximum - LargeChange +
            // 1. With a Maximum of 1000 and a LargeChange of 200 that is 801.
            vsb.Value = Math.Max(vsb.Minimum, Math.Min(intValue, vsb.Maximum - vsb.LargeChange + 1));
            return 0;
        }
        #endregion
    }
}
