/*
 * Saves the application's user settings between runs as a set of small text files, one file per
 * settings group, named from a common prefix in the current working directory. Forms_Load calls
 * every formsLoad_ method in turn. Each one reads its file, or a built-in default string in the
 * same layout when the file is missing, splits it on fixed separator strings, and writes the
 * values into static fields and properties of the form and panel classes. Forms_Save calls the
 * matching FormsSave_ methods, which join the current values with the same separators and
 * overwrite each file. Most loaders parse inside a catch that swallows the exception, so malformed
 * content leaves earlier values in place, and many apply a group only when the split gives an
 * exact piece count.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Wordinator
{
    /// <summary>
    /// Holds the separator strings and the per-group file names. Callers use Forms_Load and
    /// Forms_Save through the shared instance.
    /// </summary>
    public class classStartUp
    {
        public classStartUp() { }

        #region Load/Save All
        /// <summary>
        /// Loads the tab page manager before any settings file, then each group in a fixed order.
        /// Order matters for the dictionaries root: it must be read before the words-never-searched
        /// list, because that list's file path is built from the root. The file explorer's tab
        /// widths are set only after every group has been loaded.
        /// </summary>
        public void Forms_Load()
        {
            classTabPageManager.Load();

            formsLoad_PathAndFilename();
            formsLoad_SizeLoc();
            formsLoad_NotePilotCollapsed();
            formsLoad_CopyCutter();
            formsLoad_FileExplorer();
            formsLoad_panelEditorHighlighterColors();
            // Must run before formsLoad_WordsNeverSearched, whose file path is built from the
            // directory loaded here.
            formsLoad_DictionariesRoot();
            formsLoad_DefaultDictionary();

            formsLoad_DefPorts();

            formsLoad_WordMapToggleCollapsed();
            formsLoad_MotivationalQuoteToggle();
            formsLoad_DictionaryZoomFactors();
            formsLoad_FontSizess();
            formsLoad_pnlEditor_PopUp();
            formsLoad_BackupTabWidths();
            formsLoad_SearchTabWidths();

            formsLoad_MemoryRestore();
            formsLoad_NovelFormatter();
            formsLoad_Map();
            formsLoad_EditRecallViewer();

            formsLoad_PolishTable();
            formsLoad_PolishTable_Backup();

            formsLoad_WordsNeverSearched();

            formsLoad_PanelEd_Toggles();

            formsLoad_RtxTrashBin();

            formsLoad_CapitalizedWords();
            
            // Runs last, once all loaded values are in place.
            formWordinator.pnlFileExplorer.setTabs_byWidths();
        }
        /// <summary>
        /// Writes each group back in nearly the same order it is loaded, except that the tab page
        /// manager is saved near the end rather than first. Nothing here catches exceptions, so a
        /// step that throws skips every later save. Each writer replaces its whole file with
        /// File.WriteAllText.
        /// </summary>
        public void Forms_Save()
        {
            FormsSave_PathAndFilename();
            FormsSave_SizeLoc();
            FormsSave_NotePilotCollapsed();
            FormsSave_CopyCutter();
            FormsSave_FileExplorer();
            FormsSave_panelEditorHighlighterColors();
            // Saved before the words-never-searched list, whose file is placed under this
            // directory.
            FormsSave_DictionariesRoot();
            FormsSave_DefaultDictionary();

            FormsSave_DefPorts();

            FormsSave_WordMapToggleCollapsed();
            FormsSave_MotivationalQuoteToggle();
            FormsSave_DictionaryZoomFactors();
            FormsSave_FontSizess();
            FormsSave_pnlEditor_PopUp();
            FormsSave_BackupTabWidths();
            FormsSave_SearchTabWidths();

            FormsSave_MemoryRestore();
            FormsSave_NovelFormatter();
            FormsSave_Map();
            FormsSave_EditRecallViewer();

            FormsSave_PolishTable();
            FormsSave_PolishTable_Backup();

            FormsSave_WordsNeverSearched();

            FormsSave_PanelEd_Toggles();

            // Saved after the editor toggles and before the trash-bin dialog settings.
            classTabPageManager.Save();

            FormsSave_RtxTrashBin();
            FormsSave_CapitalizedWords();
        }
        #endregion

        #region Load/Save Helpers
        /// <summary>
        /// Created on the first read and returned on every later read, so all callers share one
        /// object.
        /// </summary>
        public static classStartUp instance
        {
            get
            {
                if (_instance == null)
                    _instance = new classStartUp();
                return _instance;
            }
        }
        static classStartUp _instance = null;
        /// <summary>
        /// Matches only the exact text that bool.ToString gives for true ("True"), and is
        /// case-sensitive. "true", "False", an empty string and null all return false. Every saved
        /// bool read through this helper therefore needs the capitalised form written by ToString.
        /// </summary>
        static bool StringIsTrue(string strTest)
        {
            return string.Compare(strTest, true.ToString()) == 0;
        }

        string _strDictionaryOuput_mpbWordList = "";
        /// <summary>
        /// Single-character separators used by the numeric and short-text groups below: tilde,
        /// backtick, pipe and newline. A value containing its group's separator splits into extra
        /// pieces when reloaded.
        /// </summary>
        string strFD_Numeral1 = "~";
        string strFD_Numeral2 = "`";
        string strFD_Numeral3 = "|";
        string strFD_NumeralNL = "\n";
        /// <summary>
        /// The same four single-character separators, gathered into one public string.
        /// </summary>
        public static string FieldSeparators = "~`|\n";

        /// <summary>
        /// Multi-character separators for groups whose fields hold free text, such as font names,
        /// headings and copy-cutter text. Letter1 separates fields. Letter2 separates larger
        /// sections or records.
        /// </summary>
        string strFD_Letter1 = "<[{+}]>";
        string strFD_Letter2 = "}]>-<[{";

        private string strDictionaryOuput_mpbWordList { get => _strDictionaryOuput_mpbWordList; set => _strDictionaryOuput_mpbWordList = value; }

        /// <summary>
        /// Writes a font as a length-prefixed UTF-8 name, a 4-byte float size, then Italic, Bold,
        /// Underline and Strikeout as one-byte bools. The writer is created with leaveOpen set to
        /// true. Disposing it therefore flushes but leaves the caller's stream open, positioned
        /// just after the font and ready for the next value.
        /// </summary>
        private static void font_FS_To(ref FileStream fs, Font fnt)
        {
            using (BinaryWriter writer = new BinaryWriter(fs, Encoding.UTF8, true))
            {
                writer.Write(fnt.Name);
                writer.Write((float)fnt.Size);
                writer.Write(fnt.Italic);
                writer.Write(fnt.Bold);
                writer.Write(fnt.Underline);
                writer.Write(fnt.Strikeout);
            }
        }
        /// <summary>
        /// Reads the fields in exactly the order font_FS_To writes them, so the stream must be
        /// positioned at the start of such a record. The first bool is italic and the second is
        /// bold, matching the writer. The flags are OR-ed together, so four false values give
        /// FontStyle.Regular (0). The stream is left open for the caller.
        /// </summary>
        private static Font font_FS_From(ref FileStream fs)
        {
            using (BinaryReader reader = new BinaryReader(fs, Encoding.UTF8, true))
            {
                string strFntName = reader.ReadString();
                float fntSize = reader.ReadSingle();
                bool bolFontA = reader.ReadBoolean();
                bool bolFontB = reader.ReadBoolean();
                bool bolFontU = reader.ReadBoolean();
                bool bolFontS = reader.ReadBoolean();
                FontStyle style = (bolFontB ? FontStyle.Bold : 0) |
                                    (bolFontA ? FontStyle.Italic : 0) |
                                    (bolFontU ? FontStyle.Underline : 0) |
                                    (bolFontS ? FontStyle.Strikeout : 0);
                Font fnt = new Font(strFntName, fntSize, style);
                return fnt;
            }
        }


        #region NewFile/OpenFile
        /// <summary>
        /// Resolved from formWordinator.instance on every access.
        /// </summary>
        public static formWordinator frmWordinator { get { return formWordinator.instance; } }
        /// <summary>
        /// A file-name prefix, not a folder. For a working directory C:\App it yields
        /// C:\App\formSave_, and each group appends its own suffix, giving for example
        /// C:\App\formSave_SzLoc.txt. It is recomputed on every read, so the files follow whatever
        /// the current directory is at the moment of the call.
        /// </summary>
        string FormSaveFilename_Dir => Path.Combine(Directory.GetCurrentDirectory(), "formSave_");
        public string Forms_Filename => frmWordinator.Forms_Filename;

        #endregion

        #region Size/Loc
        string FormsSave_SizeLocFilename => FormSaveFilename_Dir + "SzLoc.txt";
        /// <summary>
        /// DataFile:
        /// User Variable(s)	-> X, Y, Width, Height, WindowState(Normal;Minimized|Maximized)
        /// So    Variable(s)	-> public static Point loc; Size sz; Form WindowState;
        /// Purpose` Sizing/Location/Maximization
        /// </summary>
        void FormsSave_SizeLoc()
        {
            // Five backtick-separated fields: X, Y, width and height from the form's loc and sz
            // fields, then the window state's enum name. The default below shows the same layout.
            string content = frmWordinator.loc.X.ToString() + strFD_Numeral2
                + frmWordinator.loc.Y.ToString() + strFD_Numeral2
                + frmWordinator.sz.Width.ToString() + strFD_Numeral2
                + frmWordinator.sz.Height.ToString() + strFD_Numeral2
                + frmWordinator.WindowState.ToString();
            Debug.Print("FS_SizeLoc:" + content);
            File.WriteAllText(this.FormsSave_SizeLocFilename, content);
        }
        void formsLoad_SizeLoc()
        {
            string fn = this.FormsSave_SizeLocFilename;
            string content = "";

            // Without a saved file, the default string is parsed by the same path as real file
            // content.
            if (File.Exists(fn))
                content = File.ReadAllText(fn);
            else
                content = "-8`-8`1936`1048`Maximized";

            char[] arrSep2 = new char[] { Convert.ToChar(strFD_Numeral2) };
            string[] arrAboutButton = content.Split(arrSep2);
            // Any piece count other than five, for example an empty file that splits into one
            // piece, sets location, size and state directly on the form instead of parsing.
            if (arrAboutButton.Length != 5)
            {
                frmWordinator.loc = new Point(0,0);
                frmWordinator.sz = new Size(1926,997);
                frmWordinator.WindowState = FormWindowState.Maximized;
            }
            else
            {
                try
                {
                    // All four integers are converted before anything is assigned. A non-numeric
                    // field therefore throws into the empty catch and leaves loc and sz as they
                    // were.
                    int L = Convert.ToInt32(arrAboutButton[0]);
                    int T = Convert.ToInt32(arrAboutButton[1]);
                    int W = Convert.ToInt32(arrAboutButton[2]);
                    int H = Convert.ToInt32(arrAboutButton[3]);
                    frmWordinator.loc = new Point(L, T);
                    frmWordinator.sz = new Size(W, H);
                    string strWindowState = arrAboutButton[4];
                    // Walks the enum by integer value from 0 to count minus 1 and compares names.
                    // This reaches every member because FormWindowState's values are consecutive
                    // from zero (Normal, Minimized, Maximized). A name matching none of them
                    // leaves LoadData_WindowState unchanged. A match goes to the static
                    // LoadData_WindowState, not to the form's WindowState.
                    int iNumberWindowState = Enum.GetNames(typeof(FormWindowState)).Length;
                    for (int iWindowState = 0; iWindowState < iNumberWindowState; iWindowState++)
                    {
                        FormWindowState fwsCurrent = (FormWindowState)iWindowState;
                        string strWindowState_Enum = fwsCurrent.ToString();
                        if (string.Compare(strWindowState_Enum, strWindowState) == 0)
                        {
                            formWordinator.LoadData_WindowState = fwsCurrent;
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion

        #region NotePilotCollapsed
        string FormsSave_NotePilotCollapsedFilename
        {
            get
            {
                return FormSaveFilename_Dir + "NotePilotCollapsed.txt";
            }
        }
        /// <summary>
        /// DataFile:
		/// User Variable(s)	-> Bit
		/// So    Variable(s)	-> public static Boolean 
		/// Purpose` Collapsed Folder toggle
        /// </summary>
        void FormsSave_NotePilotCollapsed()
        {
            // Stores the explorer's current Collapsed value as the text True or False.
            string content = groupboxFileExplorer.panelSPFileExplorer_Controls.instance.Collapsed.ToString();
            File.WriteAllText(FormsSave_NotePilotCollapsedFilename, content);
        }
        void formsLoad_NotePilotCollapsed()
        {
            string fn = this.FormsSave_NotePilotCollapsedFilename;
            string content = "";

            if (File.Exists(fn))
                content = File.ReadAllText(fn);
            else
                content = false.ToString();
            // A missing file reads as False, and only the exact text True sets the flag. The value
            // goes to the static bolCollapsed_Load, not to the instance's Collapsed property.
            groupboxFileExplorer.panelSPFileExplorer_Controls.bolCollapsed_Load = StringIsTrue(content);
        }
        #endregion

        #region PathAndFilename
        string FormsSave_PathAndFilenameFilename
        {
            get
            {
                return FormSaveFilename_Dir + "PathAndFilename.txt";
            }
        }
        /// <summary>
        /// DataFile:
        /// User Variable(s)	-> String
        /// So    Variable(s)	-> public static string
        /// Purpose` Saving path to filename to formSave
        /// </summary>
        void FormsSave_PathAndFilename()
        {
            // Writes the path as raw text, with no separator or terminator.
            File.WriteAllText(this.FormsSave_PathAndFilenameFilename, frmWordinator.PathAndFilename);
        }
        void formsLoad_PathAndFilename()
        {
            string fn = this.FormsSave_PathAndFilenameFilename;
            if (File.Exists(fn))
            {
                // The whole file becomes the path, since nothing is trimmed; any trailing newline
                // would be kept.
                frmWordinator.PathAndFilename = File.ReadAllText(fn);
            }
            else
            {
                // Without a saved file, the path points to a project file in the current working
                // directory.
                frmWordinator.PathAndFilename = Path.Combine(Directory.GetCurrentDirectory(), "Short Stories.WordinatorProject");
            }
        }
        #endregion

        #region CopyCUtter
        string FormsSave_CopyCutterFilename
        {
            get
            {
                return FormSaveFilename_Dir + "CopyCutter.txt";
            }
        }
        /// <summary>
        /// DataFile:
        /// User Variable(s)	-> two strings
        /// So    Variable(s)	-> public static string prefix, postfix;
        /// Purpose` Copy Cutters beginning of selection and end
        /// </summary>
        void FormsSave_CopyCutter()
        {
            // Prefix and postfix joined by Letter1; for example, prefix ab and postfix cd are
            // saved as ab<[{+}]>cd.
            string contents = classCopyCutter.Prefix + strFD_Letter1 + classCopyCutter.Postfix;
            File.WriteAllText(FormsSave_CopyCutterFilename, contents);
        }
        void formsLoad_CopyCutter()
        {
            string fn = this.FormsSave_CopyCutterFilename;
            string content = "";
            if (File.Exists(fn))
                content = File.ReadAllText(fn);
            else
                content = "" + "\r\n" + "-<[{+}]>";

            // Splits at the first separator only. A separator inside the postfix stays part of the
            // postfix, while one inside the prefix would move text into the postfix on reload. The
            // content must contain the separator for the Substring calls to succeed.
            int iPos = content.IndexOf(strFD_Letter1);
            classCopyCutter.Prefix = content.Substring(0, iPos);
            // The postfix starts right after the separator, at the prefix length plus the 7
            // characters of Letter1.
            classCopyCutter.Postfix = content.Substring(classCopyCutter.Prefix.Length + strFD_Letter1.Length);
        }
        #endregion

        #region FileExplorer
        string FormsSave_FileExplorerFilename
        {
            get
            {
                return FormSaveFilename_Dir + "FileExplorer.txt";
            }
        }
        /// <summary>
        /// DataFile:
        /// User Variable(s)	-> Bit+String+String
        /// So    Variable(s)	-> BOOL+FONT
        /// Purpose` File Explorer panelemnts
        /// </summary>
        void FormsSave_FileExplorer()
        {
            // Three Letter1-separated fields: POV_Highlight, the notes font's name and the notes
            // font's size. Style is not stored, so the font reloads with the regular style.
            Font fnt = panelFileExplorer.panelSPFileExplorer.fntNotes;
            string content = formWordinator.pnlFileExplorer.POV_Highlight.ToString() + strFD_Letter1
                + fnt.Name + strFD_Letter1
                + fnt.Size.ToString();
            File.WriteAllText(FormsSave_FileExplorerFilename, content);
        }
        void formsLoad_FileExplorer()
        {
            string fn = this.FormsSave_FileExplorerFilename;
            string content = "";

            if (File.Exists(fn))
                content = File.ReadAllText(fn);
            else
            {
                Font fnt = new Font("Arial", 10);
                content = false.ToString() + strFD_Letter1
                    + fnt.Name + strFD_Letter1
                    + fnt.Size.ToString();
            }

            string[] arrSep2 = new string[] { strFD_Letter1 };
            // Empty pieces are dropped. A blank font name therefore leaves two pieces, and the
            // whole group is skipped.
            string[] arrContent = content.Split(arrSep2, StringSplitOptions.RemoveEmptyEntries);
            if (arrContent.Length == 3)
            {
                // Applied before the try, so the highlight flag still loads when the font name or
                // size fails.
                formWordinator.pnlFileExplorer.POV_Highlight = StringIsTrue(arrContent[0]);
                try
                {
                    string strFntName = arrContent[1];
                    string strFntSize = arrContent[2];
                    float fntSize = (float)Convert.ToDouble(strFntSize);
                    Font fnt = new Font(strFntName, fntSize);
                    panelFileExplorer.panelSPFileExplorer.fntNotes = fnt;
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion

        #region panelEditorHighlighterColors
        string FormsSave_panelEditorHighlighterColorsFilename
        {
            get
            {
                return FormSaveFilename_Dir + "panelEditorHighlighterColors.txt";
            }
        }
        /// <summary>
        /// DataFile:
        /// User Variable(s)	-> ARGB+ARGB+Bit+String
        /// So    Variable(s)	-> COLOR+COLOR+BOOL+STRING
        /// Purpose` Saves highlighter colors for panel Editor
        /// </summary>
        void FormsSave_panelEditorHighlighterColors()
        {
            // Each highlighter item becomes one line of ten backtick-separated fields: back A, R,
            // G, B, fore A, R, G, B, the valid flag, and the text.
            string content = "";
            // Pads each channel to three digits. For example, 5 is written as 005, and
            // Convert.ToInt16 reads it back as 5.
            string fmt = "000";

            int iCount = panelEditor.lstHighlighterItems.Count;
            for (int iIndex = 0; iIndex < iCount; iIndex++)
            {
                panelEditor.classHighlighterColorItem itm = panelEditor.lstHighlighterItems[iIndex];
                string contentHelper =
                      itm.clrBack.A.ToString(fmt) + strFD_Numeral2
                    + itm.clrBack.R.ToString(fmt) + strFD_Numeral2
                    + itm.clrBack.G.ToString(fmt) + strFD_Numeral2
                    + itm.clrBack.B.ToString(fmt) + strFD_Numeral2
                    + itm.clrFore.A.ToString(fmt) + strFD_Numeral2
                    + itm.clrFore.R.ToString(fmt) + strFD_Numeral2
                    + itm.clrFore.G.ToString(fmt) + strFD_Numeral2
                    + itm.clrFore.B.ToString(fmt) + strFD_Numeral2
                    + itm.valid.ToString() + strFD_Numeral2
                    + itm.Text;
                // Lines are joined rather than terminated. Splitting on newline when loading
                // therefore returns exactly one piece per saved item.
                content += contentHelper + ((iIndex < iCount - 1) ? strFD_NumeralNL : ""); //don't put new line after last record in FormSave
            }
            File.WriteAllText(FormsSave_panelEditorHighlighterColorsFilename, content);
        }
        void formsLoad_panelEditorHighlighterColors()
        {
            // Fills the item list with its initial entries if it is still empty, so the loop below
            // has items to overwrite. Saved lines only update existing items and never add new
            // ones.
            if (panelEditor.lstHighlighterItems.Count == 0)
                panelEditor.lstHighlighterItems_Init();
            string content = "";

            if (File.Exists(this.FormsSave_panelEditorHighlighterColorsFilename))
            {
                content = File.ReadAllText(this.FormsSave_panelEditorHighlighterColorsFilename);
            }
            else
            {
                // With no file, the initial items keep their values.
                return;
            }

            char[] charSep = new char[] { Convert.ToChar(strFD_NumeralNL) };
            char[] charSep2 = new char[] { Convert.ToChar(strFD_Numeral2) };
            string[] strLines = content.Split(charSep);
            int iLines = strLines.Length;
            // Pairs line n with item n and stops at whichever list is shorter. Extra saved lines
            // are ignored, and extra items keep their current colors.
            for (int iLine = 0; iLine < iLines && iLine < panelEditor.lstHighlighterItems.Count; iLine++)
            {
                string str = strLines[iLine];
                panelEditor.classHighlighterColorItem itm = panelEditor.lstHighlighterItems[iLine];

                string[] strWords = str.Split(charSep2);
                // The text is the last field. Text containing a backtick gives more than ten
                // pieces, and that line is skipped, leaving its item unchanged.
                if (strWords.Length == 10)
                {
                    // The back color is assigned before the fore fields are parsed. A bad fore
                    // value therefore leaves the new back color together with the old fore color,
                    // valid flag and text.
                    try
                    {
                        Int16 iaBack = Convert.ToInt16(strWords[0]);
                        Int16 irBack = Convert.ToInt16(strWords[1]);
                        Int16 igBack = Convert.ToInt16(strWords[2]);
                        Int16 ibBack = Convert.ToInt16(strWords[3]);
                        // Color.FromArgb throws for a channel outside 0 to 255, and that exception
                        // also ends in the empty catch.
                        itm.clrBack = Color.FromArgb(iaBack, irBack, igBack, ibBack);
                        Int16 iaFore = Convert.ToInt16(strWords[4]);
                        Int16 irFore = Convert.ToInt16(strWords[5]);
                        Int16 igFore = Convert.ToInt16(strWords[6]);
                        Int16 ibFore = Convert.ToInt16(strWords[7]);
                        itm.clrFore = Color.FromArgb(iaFore, irFore, igFore, ibFore);
                        itm.valid = StringIsTrue(strWords[8]);
                        itm.Text = (strWords[9]);
                    }
                    catch (Exception)
                    {
                    }
                }

            }
        }
        #endregion

        #region DefaultDictionary
        string FormsSave_DefaultDictionaryFilename
        {
            get
            {
                return FormSaveFilename_Dir + "DefaultDictionary.txt";
            }
        }
        /// <summary>
        /// DataFile:
		/// User Variable(s)	-> Int16
		/// So    Variable(s)	-> public static Int16
		/// Purpose` Default Dictionary lookup
        /// </summary>
        void FormsSave_DefaultDictionary()
        {
            // Stores the index as decimal text.
            File.WriteAllText(FormsSave_DefaultDictionaryFilename, groupboxDefinitionTracker.DefaultDictionaryIndex.ToString());
        }
        void formsLoad_DefaultDictionary()
        {
            string fn = this.FormsSave_DefaultDictionaryFilename;
            string content = "";

            if (File.Exists(fn))
                content = File.ReadAllText(fn);
            else
                content = 10.ToString();

            try
            {
                // Convert.ToInt16 throws on text that is not an integer within the Int16 range.
                // The catch then keeps the current index.
                groupboxDefinitionTracker.DefaultDictionaryIndex = Convert.ToInt16(content);
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region DictionariesRoot
        string FormsSave_DictionariesRootFilename => FormSaveFilename_Dir + "DictionariesRoot.txt";
        /// <summary>
        /// DataFile:
        /// User Variable(s)	-> String
        /// So    Variable(s)	-> classBT_Dictionaries.strDictionaries_SourceDirectory
        /// Purpose` folder holding one sub-folder per dictionary
        /// </summary>
        void FormsSave_DictionariesRoot()
        {
            // Written as raw text, exactly as the loader reads it back.
            File.WriteAllText(FormsSave_DictionariesRootFilename, classBT_Dictionaries.strDictionaries_SourceDirectory);
        }
        void formsLoad_DictionariesRoot()
        {
            // There is no default: without a saved file, strDictionaries_SourceDirectory keeps its
            // existing value.
            if (File.Exists(FormsSave_DictionariesRootFilename))
                classBT_Dictionaries.strDictionaries_SourceDirectory = File.ReadAllText(FormsSave_DictionariesRootFilename);
        }
        #endregion

        #region DefPorts
        string FormsSave_DefPortsFilename
        {
            get
            {
                return FormSaveFilename_Dir + "DefPorts.txt";
            }
        }
        /// <summary>
        /// DataFile:
        /// User Variable(s)	-> Int+String
        /// So    Variable(s)	-> Int32+List<string>+List<string>
        /// Purpose` Saves length of given Flat Button groups; what terms are in each group
        /// </summary>
        void FormsSave_DefPorts()
        {
            // Layout: the height, then Letter2, then each sequential heading followed by Letter1,
            // then Letter2, then each single heading followed by Letter1. Headings are trimmed
            // before saving.
            string content = panelDefinitionPort.Height_Default.ToString();
            content += strFD_Letter2;
            for (int i = 0; i < groupboxDefinitionPortsList.lstUserPreference_MultiWordSearch_Sequential.Count; i++)
            {
                content += (groupboxDefinitionPortsList.lstUserPreference_MultiWordSearch_Sequential[i].Heading.Trim() + strFD_Letter1);
            }
            content += strFD_Letter2;
            for (int i = 0; i < groupboxDefinitionPortsList.lstUserPreference_MultiWordSearch_Single.Count; i++)
            {
                content += (groupboxDefinitionPortsList.lstUserPreference_MultiWordSearch_Single[i].Heading.Trim() + strFD_Letter1);
            }

            File.WriteAllText(FormsSave_DefPortsFilename, content);
        }
        void formsLoad_DefPorts()
        {
            string fn = this.FormsSave_DefPortsFilename;
            string content = "";

            // The default follows the saved layout: height 50, three sequential headings and three
            // single headings.
            if (File.Exists(fn))
                content = File.ReadAllText(fn);
            else
                content = 50.ToString() + strFD_Letter2
                    + "Thesaurus : Thesaurus.Com" + strFD_Letter1
                    + "Thesaurus : Thesaurus.Com" + strFD_Letter1
                    + "Thesaurus : Thesaurus.Com" + strFD_Letter1
                    + strFD_Letter2
                    + "Thesaurus : English" + strFD_Letter1
                    + "Thesaurus : MW English" + strFD_Letter1
                    + "Thesaurus : Thesaurus.Com" + strFD_Letter1;
            try
            {
                string[] strHeadLines = { strFD_Letter2 };
                // Splits on Letter2 with empty pieces removed. An empty heading list leaves no
                // piece of its own, so the count drops to 2 and nothing in this group is loaded.
                List<string> lstHeadLines = content.Split(strHeadLines, StringSplitOptions.RemoveEmptyEntries).ToList();
                if (lstHeadLines.Count == 3)
                {
                    string strDefPortHeight = lstHeadLines[0];
                    // Height_Default comes from the file. The separate form field
                    // intPanelDefinitionPort_Height is then raised to 25 if it is below 25.
                    panelDefinitionPort.Height_Default = Convert.ToInt32(strDefPortHeight);
                    if (frmWordinator.intPanelDefinitionPort_Height < 25)
                        frmWordinator.intPanelDefinitionPort_Height = 25;
                    string strMultiSeq = lstHeadLines[1];
                    string strMuliSingle = lstHeadLines[2];

                    string[] strLines = { strFD_Letter1 };
                    // Empty headings are dropped here. A heading that contains Letter1 becomes two
                    // entries.
                    List<string> lstLoadSequential = strMultiSeq.Split(strLines, StringSplitOptions.RemoveEmptyEntries).ToList();
                    List<string> lstLoadSinel = strMuliSingle.Split(strLines, StringSplitOptions.RemoveEmptyEntries).ToList();
                    // Both load lists are cleared before filling, so loading replaces their
                    // contents rather than appending.
                    groupboxDefinitionPortsList.LoadData_MultiwordSearch_Sequential.Clear();
                    groupboxDefinitionPortsList.LoadData_MultiwordSearch_Sequential.AddRange(lstLoadSequential);
                    groupboxDefinitionPortsList.LoadData_MultiwordSearch_Single.Clear();
                    groupboxDefinitionPortsList.LoadData_MultiwordSearch_Single.AddRange(lstLoadSinel);
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region WordMapToggleCollapsed
        string FormsSave_WordMapToggleCollapsedFilename
        {
            get
            {
                return FormSaveFilename_Dir + "WordMapToggleCollapsed.txt";
            }
        }
        /// <summary>
        /// DataFile:
        /// User Variable(s)	-> Bool
        /// So    Variable(s)	-> public static Boolean
        /// Purpose` open/close WordMap portion of groupboxWordAnalyzer
        /// </summary>
        void FormsSave_WordMapToggleCollapsed()
        {
            // Saves the WordMap flag as True or False.
            string content = groupboxWordAnalyzer.WordMap.ToString();
            File.WriteAllText(FormsSave_WordMapToggleCollapsedFilename, content);
        }
        void formsLoad_WordMapToggleCollapsed()
        {
            string fn = this.FormsSave_WordMapToggleCollapsedFilename;
            string content = "";

            // Without a file, WordMap keeps its current value; there is no default for this group.
            if (File.Exists(fn))
            {
                content = File.ReadAllText(fn);
                groupboxWordAnalyzer.WordMap = StringIsTrue(content);
            }
        }
        #endregion

        #region MotivationalQuoteToggle
        string FormsSave_MotivationalQuoteToggleFilename
        {
            get
            {
                return FormSaveFilename_Dir + "MotivationalQuoteToggle.txt";
            }
        }
        void FormsSave_MotivationalQuoteToggle()
        {
            string content = groupboxMotivationalQuote.AppearAtLaunch.ToString();
            File.WriteAllText(FormsSave_MotivationalQuoteToggleFilename, content);
        }
        void formsLoad_MotivationalQuoteToggle()
        {
            string fn = this.FormsSave_MotivationalQuoteToggleFilename;
            string content = "";

            if (File.Exists(fn))
                content = File.ReadAllText(fn);
            else
                content = false.ToString();
            // A missing file sets AppearAtLaunch to false.
            groupboxMotivationalQuote.AppearAtLaunch = StringIsTrue(content);
        }
        #endregion

        #region DictionaryZoomFactors
        string FormsSave_DictionaryZoomFactorsFilename
        {
            get
            {
                return FormSaveFilename_Dir + "DictionaryZoomFactors.txt";
            }
        }
        /// <summary>
        /// DataFile:
        /// User Variable(s)	-> size of all dictionary buttons
        /// So    Variable(s)	-> public static classDictionary.lstZoomFactors
        /// Purpose` Dictionary Scaleability Maintenance
        /// </summary>
        void FormsSave_DictionaryZoomFactors()
        {
            // Each dictionary adds its trimmed heading and then its zoom factor, each followed by
            // Letter1. All dictionaries together form one flat list of name and value pairs.
            string content = "";

            List<classDictionary> lstDict = classDictionary.lstDictionaries;
            for (int iIndex = 0; iIndex < lstDict.Count; iIndex++)
            {
                classDictionary dct = lstDict[iIndex];
                // Null slots are skipped entirely, so the pairs stay aligned.
                if (dct != null)
                {
                    content += (dct.Heading.Trim() + strFD_Letter1);
                    content += (dct.ZoomFactor.ToString() + strFD_Letter1);
                }
            }
            File.WriteAllText(FormsSave_DictionaryZoomFactorsFilename, content);
        }
        void formsLoad_DictionaryZoomFactors()
        {
            string fn = this.FormsSave_DictionaryZoomFactorsFilename;
            string content = "";

            if (File.Exists(fn))
                content = File.ReadAllText(fn);
            else
                return;
            try
            {
                string[] strHeadLines = { strFD_Letter1 };
                List<string> lstHeadLines = content.Split(strHeadLines, StringSplitOptions.RemoveEmptyEntries).ToList();

                // Consumes two pieces per entry and ignores a trailing odd piece. For example,
                // A<[{+}]>1.5<[{+}]>B<[{+}]>2<[{+}]> splits into A, 1.5, B and 2, and adds (A,
                // 1.5) and then (B, 2).
                while (lstHeadLines.Count >= 2)
                {
                    string strID = lstHeadLines[0];
                    // A non-numeric factor throws into the catch. Pairs added before it stay in
                    // the load list.
                    float fltFactor = (float)Convert.ToDouble(lstHeadLines[1]);
                    // Appends without clearing the load list first, so loading twice puts each
                    // entry in the list twice.
                    classDictionary.lstZoomFactors_Load.Add(new classDictionary.classDictionaryZoomFactor_Load(strID, fltFactor));

                    lstHeadLines.RemoveRange(0, 2);
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region FontSizes
        string FormsSave_FontSizessFilename
        {
            get
            {
                return FormSaveFilename_Dir + "FontSizess.txt";
            }
        }
        /// <summary>
        /// DataFile:
        /// User Variable(s)	-> Font Sizes
        /// So    Variable(s)	-> public static float
        /// Purpose` Stores font sizes for standard application use
        /// </summary>
        void FormsSave_FontSizess()
        {
            // Five sizes, each followed by a tilde. The text always ends in a tilde and splits
            // into six pieces, the last one empty.
            string content = 
                  MultiButtonPic_WordAnalyzer.flatFontStandardSize.ToString() + strFD_Numeral1
                + MultiButtonPic_DefinitionTracker.fntDefinitionTracker.Size.ToString() + strFD_Numeral1
                + groupboxDefinitionContentSearch.fntSP.Size.ToString() + strFD_Numeral1
                + groupboxMessages.fntStandard.Size.ToString() + strFD_Numeral1
                + groupboxNovelFormatter.panelSP_FormatDetails.fntButtons.Size.ToString() + strFD_Numeral1
                ;
            File.WriteAllText(FormsSave_FontSizessFilename, content);
        }
        void formsLoad_FontSizess()
        {
            string fn = this.FormsSave_FontSizessFilename;
            string content = "";

            if (File.Exists(fn))
            {
                content = File.ReadAllText(fn);
            }
            else
            {
                content = "8" + "~" + "10" + "~" + "10" + "~" + "10" + "~" + "10" + "-";
            }

            try
            {
                char[] charSep = new char[] { Convert.ToChar(strFD_Numeral1) };
                string[] strWords = content.Split(charSep);
                // Requires six pieces, matching the trailing tilde of the saved form. Only the
                // first five are used.
                if (strWords.Length == 6)
                {

                    // Sizes are applied one at a time. A bad value part way through leaves the
                    // sizes before it applied and the rest unchanged.
                    MultiButtonPic_WordAnalyzer.fntsSetSize((float)Convert.ToDouble(strWords[0]));
                    MultiButtonPic_DefinitionTracker.fntsSetSize((float)Convert.ToDouble(strWords[1]));
                    groupboxDefinitionContentSearch.fntsSetSize((float)Convert.ToDouble(strWords[2]));
                    groupboxMessages.fntsSetSize((float)Convert.ToDouble(strWords[3]));
                    groupboxNovelFormatter.panelSP_FormatDetails.fntsSetSize((float)Convert.ToDouble(strWords[4]));
                }

            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region pnlEditor_PopUp
        string FormsSave_pnlEditor_PopUpFilename
        {
            get
            {
                return FormSaveFilename_Dir + "pnlEditor_PopUp.txt";
            }
        }
        void FormsSave_pnlEditor_PopUp()
        {
            // Stores the popup editor's zoom factor as text.
            File.WriteAllText(FormsSave_pnlEditor_PopUpFilename, panelEditor_PopUp.instance.rtxZoomFactor.ToString());
        }
        void formsLoad_pnlEditor_PopUp()
        {
            string fn = this.FormsSave_pnlEditor_PopUpFilename;
            string content = "";

            if (File.Exists(fn))
                content = File.ReadAllText(fn);
            else
                content = 10.ToString();

            try
            {
                // Applies the value only when the popup instance already exists; otherwise the
                // parsed value is discarded.
                if (panelEditor_PopUp.instance != null)
                    panelEditor_PopUp.instance.rtxZoomFactor = (float)Convert.ToDouble(content);
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region BackupTabWidths
        string FormsSave_BackupTabWidthsFilename
        {
            get
            {
                return FormSaveFilename_Dir + "BackupTabWidths.txt";
            }
        }

        void FormsSave_BackupTabWidths()
        {
            string content = "";
            // Each width is followed by a tilde, so N widths are saved as N+1 pieces with an empty
            // last piece.
            for (int i = 0; i < classBackUp.arrWidths.Length; i++)
            {
                content += classBackUp.arrWidths[i].ToString() + strFD_Numeral1;
            }
            File.WriteAllText(FormsSave_BackupTabWidthsFilename, content);
        }

        void formsLoad_BackupTabWidths()
        {
            string fn = FormsSave_BackupTabWidthsFilename;
            string content;

            if (File.Exists(fn))
            {
                content = File.ReadAllText(fn);
            }
            else
                content = "20" + "~"
                    + "200" + "~"
                    + "90" + "~"
                    + "90" + "~"
                    + "200" + "~"
                    + "300" + "~"
                    + "400" + "~"
                    + "500" + "~"
                    + "600" + "~"
                    ;
            try
            {
                char[] charSep = new char[]{ Convert.ToChar(strFD_Numeral1) };
                string[] contentChunks = content.Split(charSep);
                int iExpectedLength = 9;
                // Accepts nine or more pieces and uses the first nine, so the trailing empty piece
                // and any extras are ignored. Fewer than nine pieces leaves the widths unchanged.
                if (contentChunks.Length >= iExpectedLength)
                {
                    // The array is replaced before any conversion. A non-numeric width therefore
                    // leaves that slot and every slot after it at zero.
                    classBackUp.arrWidths = new int[iExpectedLength];
                    for (int ii = 0; ii < classBackUp.arrWidths.Length; ii++)
                        classBackUp.arrWidths[ii] = Convert.ToInt32(contentChunks[ii]);
                }
            }
            catch(Exception)
            {

            }
        }
        #endregion

        #region SearchTabWidths
        string FormsSave_SearchTabWidthsFilename
        {
            get
            {
                return FormSaveFilename_Dir + "SearchTabWidths.txt";
            }
        }

       void FormsSave_SearchTabWidths()
        {
            string content = "";
            // Same layout as the backup tab widths, taken from NoteInfo.TabWidths.
            for (int i = 0; i < classNoteSearch.NoteInfo.TabWidths.Length; i++)
            {
                content += classNoteSearch.NoteInfo.TabWidths[i].ToString() + strFD_Numeral1;
            }
            File.WriteAllText(FormsSave_SearchTabWidthsFilename, content);
        }

        void formsLoad_SearchTabWidths()
        {
            string fn = FormsSave_SearchTabWidthsFilename;
            string content;

            if (File.Exists(fn))
            {
                content = File.ReadAllText(fn);
            }
            else
                content = "20" + "~"
                    + "200" + "~"
                    + "90" + "~"
                    + "90" + "~"
                    + "200" + "~"
                    + "300" + "~"
                    + "400" + "~"
                    + "500" + "~"
                    + "600" + "~"
                    ;
            try
            {
                char[] charSep = new char[]{ Convert.ToChar(strFD_Numeral1) };
                string[] contentChunks = content.Split(charSep);
                int iExpectedLength = 9;
                // Same rules as the backup tab widths: at least nine pieces, only the first nine
                // used, and the array replaced before conversion.
                if (contentChunks.Length >= iExpectedLength)
                {
                    classNoteSearch.NoteInfo.TabWidths = new int[iExpectedLength];
                    for (int ii = 0; ii < classNoteSearch.NoteInfo.TabWidths.Length; ii++)
                        classNoteSearch.NoteInfo.TabWidths[ii] = Convert.ToInt32(contentChunks[ii]);
                }
            }
            catch(Exception)
            {

            }
        }

        #endregion

        #region MemoryRestore
        string FormsSave_MemoryRestoreFilename
        {
            get
            {
                return FormSaveFilename_Dir + "MemoryRestore.txt";
            }
        }

        void FormsSave_MemoryRestore()
        {
            // Index and sub-index, separated by a tilde.
            string content = groupboxMemoryRestore.LoadValue_Index.ToString() + strFD_Numeral1
                + groupboxMemoryRestore.LoadValue_SubIndex.ToString();
            File.WriteAllText(FormsSave_MemoryRestoreFilename, content);
        }

        void formsLoad_MemoryRestore()
        {
            string fn = FormsSave_MemoryRestoreFilename;
            string content;

            if (File.Exists(fn))
            {
                content = File.ReadAllText(fn);
            }
            else
                content = "0" + "~" + "0";
            try
            {
                char[] charSep = new char[]{ Convert.ToChar(strFD_Numeral1) };
                string[] contentChunks = content.Split(charSep);
                int iExpectedLength = 2;
                // Exactly two pieces are required. The index is assigned before the sub-index is
                // converted, so a bad sub-index still leaves the new index in place.
                if (contentChunks.Length == iExpectedLength)
                {
                    groupboxMemoryRestore.LoadValue_Index = Convert.ToInt32(contentChunks[0]);
                    groupboxMemoryRestore.LoadValue_SubIndex = Convert.ToInt32(contentChunks[1]);
                }
            }
            catch(Exception)
            {
            }
        }
        #endregion

        #region NovelFormatter
        string FormsSave_NovelFormatterFilename
        {
            get
            {
                return FormSaveFilename_Dir + "NovelFormatter.txt";
            }
        }

        /// <summary>
        /// Encodes one font as name, size, italic, bold, underline and strikeout, each followed by
        /// Letter1, then closes the record with Letter2. The Letter1 just before Letter2 produces
        /// an empty piece, which the loader drops.
        /// </summary>
        string FormsSave_NovelFormatter_Helper(Font fnt)
        {
            return
                fnt.Name + strFD_Letter1
                + fnt.Size.ToString() + strFD_Letter1
                + fnt.Italic.ToString() + strFD_Letter1
                + fnt.Bold.ToString() + strFD_Letter1
                + fnt.Underline.ToString() + strFD_Letter1
                + fnt.Strikeout.ToString() + strFD_Letter1
                + strFD_Letter2;
        }
        /// <summary>
        /// Decodes one record written by the helper above, with its Letter2 already removed.
        /// Requires exactly six non-empty fields; a missing, extra or unparsable field falls back
        /// to a 10-point default font instead of throwing.
        /// </summary>
        Font FormsLoad_NovelFormatter_Helper(string strContent)
        {
            string[] strSeps = new string[] { strFD_Letter1 };
            string[] strFields = strContent.Split(strSeps, StringSplitOptions.RemoveEmptyEntries);
            if (strFields.Length == 6)
            {
                try
                {
                    string strTrue = true.ToString();
                    string strFntName = strFields[0];
                    float fltFntSize = (float)Convert.ToDouble(strFields[1]);
                    // Each style flag is set only by the exact text True.
                    bool bolFntItal = string.Compare(strFields[2], strTrue) == 0;
                    bool bolFntBold = string.Compare(strFields[3], strTrue) == 0;
                    bool bolFntUndr = string.Compare(strFields[4], strTrue) == 0;
                    bool bolFntStrk = string.Compare(strFields[5], strTrue) == 0;
                    FontStyle fntStyle = (bolFntStrk ? FontStyle.Strikeout : 0) |
                                (bolFntBold ? FontStyle.Bold : 0) |
                                (bolFntItal ? FontStyle.Italic : 0) |
                                (bolFntUndr ? FontStyle.Underline : 0);
                    return new Font(strFntName, fltFntSize, fntStyle);
                }
                catch (Exception)
                {
                    //failed to set value, set to default below
                }
            }
            return new Font("ms sans-serif", 10);
        }

        void FormsSave_NovelFormatter()
        {
            // Writes the default font first, then one record per enuNovelFromatter_Fields value in
            // enum order, taken from lstFieldFonts at the same index.
            string content = FormsSave_NovelFormatter_Helper(groupboxNovelFormatter.fntDefault);
            int iEnumLength = Enum.GetNames(typeof(enuNovelFromatter_Fields)).Length;
            for (int iEnumIndex = 0; iEnumIndex < iEnumLength; iEnumIndex++)
            {
                content += FormsSave_NovelFormatter_Helper(groupboxNovelFormatter.lstFieldFonts[iEnumIndex]);
            }

            File.WriteAllText(FormsSave_NovelFormatterFilename, content);
        }

        void formsLoad_NovelFormatter()
        {
            string fn = FormsSave_NovelFormatterFilename;
            string content;

            if (File.Exists(fn))
            {
                content = File.ReadAllText(fn);
            }
            else
            {
                // The default holds six records in the saved layout: the first at size 15, the
                // rest at size 10, all without styles.
                content = "Microsoft Sans Serif" + strFD_Letter1 + "15" + strFD_Letter1 + "False" + strFD_Letter1 + "False" + strFD_Letter1 + "False" + strFD_Letter1 + "False" + strFD_Letter1
                    + strFD_Letter2
                    + "Microsoft Sans Serif" + strFD_Letter1 + "10" + strFD_Letter1 + "False" + strFD_Letter1 + "False" + strFD_Letter1 + "False" + strFD_Letter1 + "False" + strFD_Letter1
                    + strFD_Letter2
                    + "Microsoft Sans Serif" + strFD_Letter1 + "10" + strFD_Letter1 + "False" + strFD_Letter1 + "False" + strFD_Letter1 + "False" + strFD_Letter1 + "False" + strFD_Letter1
                    + strFD_Letter2
                    + "Microsoft Sans Serif" + strFD_Letter1 + "10" + strFD_Letter1 + "False" + strFD_Letter1 + "False" + strFD_Letter1 + "False" + strFD_Letter1 + "False" + strFD_Letter1
                    + strFD_Letter2
                    + "Microsoft Sans Serif" + strFD_Letter1 + "10" + strFD_Letter1 + "False" + strFD_Letter1 + "False" + strFD_Letter1 + "False" + strFD_Letter1 + "False" + strFD_Letter1
                    + strFD_Letter2
                    + "Microsoft Sans Serif" + strFD_Letter1 + "10" + strFD_Letter1 + "False" + strFD_Letter1 + "False" + strFD_Letter1 + "False" + strFD_Letter1 + "False" + strFD_Letter1
                    + strFD_Letter2
                    ;
            }
            try
            {
                string[] strSeps = new string[] { strFD_Letter2 };
                // Records are split on Letter2. The first is the default font and is removed, so
                // index 0 of the rest lines up with the first enum field.
                List<string> lstChunks = content.Split(strSeps, StringSplitOptions.RemoveEmptyEntries).ToList();
                groupboxNovelFormatter.fntDefault = FormsLoad_NovelFormatter_Helper(lstChunks[0]);
                lstChunks.RemoveAt(0);

                int iEnumLength = Enum.GetNames(typeof(enuNovelFromatter_Fields)).Length;
                for (int iEnumIndex = 0; iEnumIndex < iEnumLength; iEnumIndex++)
                {
                    // If the file holds fewer records than there are fields, the indexer throws.
                    // The catch keeps the fonts already assigned, and the remaining fields keep
                    // their old fonts.
                    groupboxNovelFormatter.lstFieldFonts[iEnumIndex] = FormsLoad_NovelFormatter_Helper(lstChunks[iEnumIndex]);
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Map
        string FormsSave_MapFilename
        {
            get
            {
                return FormSaveFilename_Dir + "Map.txt";
            }
        }
        void FormsSave_Map()
        {
            // Map font size and DrawInfo_Toggle, separated by Letter1.
            string strEntry =
                panelMap.fntUserSelected.Size.ToString() + strFD_Letter1
                + panelMap.DrawInfo_Toggle.ToString();
            File.WriteAllText(FormsSave_MapFilename, strEntry);
        }
        void formsLoad_Map()
        {
            string fn = this.FormsSave_MapFilename;
            string content = "";

            if (File.Exists(fn))
                content = File.ReadAllText(fn);
            else
                content = 15 + strFD_Letter1 + true.ToString();
            try
            {
                string[] strSeps = { strFD_Letter1 };
                string[] strChunks = content.Split(strSeps, StringSplitOptions.RemoveEmptyEntries);
                // Two pieces are required. The size goes to fltFontSize_LoadValue rather than to
                // the map's font itself.
                if (strChunks.Length == 2)
                {
                    panelMap.fltFontSize_LoadValue = (float)Convert.ToDouble(strChunks[0]);
                    // Only the exact text True turns the toggle on.
                    panelMap.DrawInfo_Toggle = (strChunks[1] == true.ToString());
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region CapitalizedWords
        string FormsSave_CapitalizedWordsFilename
        {
            get
            {
                return FormSaveFilename_Dir + "CapitalizedWords.txt";
            }
        }
        /// <summary>
        /// Appends each word followed by a tilde; [Ann, Bob] gives Ann~Bob~, and an empty list
        /// gives an empty string.
        /// </summary>
        string FormsSave_CapitalizedWords_ListToSTring(List<string> lst)
        {
            string strReturnValue = "";
            for (int i = 0; i < lst.Count; i++)
            {
                strReturnValue += lst[i] + strFD_Numeral1;
            }
            return strReturnValue;
        }
        /// <summary>
        /// Reverses the method above. Empty pieces are dropped, so the trailing tilde, doubled
        /// tildes or an empty string add no words.
        /// </summary>
        List<string> FormsSave_CapitalizedWords_StringToList(string str)
        {
            List<string> lstReturnvalue = new List<string>();
            string[] strSeps = new string[] { strFD_Numeral1 };
            string[] strSplit = str.Split(strSeps, StringSplitOptions.RemoveEmptyEntries);
            lstReturnvalue.AddRange(strSplit.ToList());
            return lstReturnvalue;
        }
        void FormsSave_CapitalizedWords()
        {
            string strCapWords = FormsSave_CapitalizedWords_ListToSTring(panelCapitalizedWordsList.grbList_CapWords.lst);
            string strTitles = FormsSave_CapitalizedWords_ListToSTring(panelCapitalizedWordsList.grbList_Titles.lst);
            // Two lists joined by a backtick; cap words [Ann, Bob] and titles [Dr] produce
            // Ann~Bob~`Dr~.
            string content = strCapWords + strFD_Numeral2 + strTitles;
            File.WriteAllText(FormsSave_CapitalizedWordsFilename, content);
        }
        void formsLoad_CapitalizedWords()
        {
            string fn = this.FormsSave_CapitalizedWordsFilename;
            string content = "";
            if (File.Exists(fn))
                content = File.ReadAllText(fn);
            else
                content = "";
            // An empty or missing file leaves both lists as they are.
            if (content.Length > 0)
            {
                string[] strSeps = new string[] { strFD_Numeral2 };
                string[] strSplit = content.Split(strSeps, StringSplitOptions.None);    // an empty Cap Words list keeps the Titles
                // A word containing a backtick produces more than two pieces, and the whole file
                // is then ignored.
                if (strSplit.Length == 2)
                {
                    // Cap words are cleared and reloaded, while titles are appended to whatever
                    // the titles list already holds.
                    panelCapitalizedWordsList.grbList_CapWords.lst.Clear();
                    panelCapitalizedWordsList.grbList_CapWords.lst.AddRange(FormsSave_CapitalizedWords_StringToList(strSplit[0]));
                    panelCapitalizedWordsList.grbList_Titles.lst.AddRange(FormsSave_CapitalizedWords_StringToList(strSplit[1]));
                }
            }
        }
        #endregion

        #region PanelEd_Toggles
        string FormsSave_PanelEd_TogglesFilename
        {
            get
            {
                return FormSaveFilename_Dir + "PanelEd_Toggles.txt";
            }
        }
        void FormsSave_PanelEd_Toggles()
        {
            // Each editor contributes six tilde-separated flags, in this order: ShowRuler,
            // ShowToolBar, Toggle_PanelFlash, Toggle_AltSpellingsList,
            // Toggle_WordsNeverSearchedsList, Toggle_GrabButton.
            string strHelperBasedOnPnlDataSave = "";
            string strHelperBasedOnPolishTableEditor = "";
            string content;

            // When the project recall editor does not exist, six True values are saved in its
            // place, so the file keeps six fields per half.
            if (panelEditor.pnlEd_ProjectRecall != null)
            {
                panelEditor pnlEd = panelEditor.pnlEd_ProjectRecall;
                strHelperBasedOnPnlDataSave = pnlEd.ShowRuler.ToString() + strFD_Numeral1
                        + pnlEd.ShowToolBar.ToString() + strFD_Numeral1
                        + pnlEd.Toggle_PanelFlash.ToString() + strFD_Numeral1
                        + pnlEd.Toggle_AltSpellingsList.ToString() + strFD_Numeral1
                        + pnlEd.Toggle_WordsNeverSearchedsList.ToString() + strFD_Numeral1
                        + pnlEd.Toggle_GrabButton.ToString()
                        ;
            }
            else
            {
                strHelperBasedOnPnlDataSave = true.ToString() + strFD_Numeral1
                        + true.ToString() + strFD_Numeral1
                        + true.ToString() + strFD_Numeral1
                        + true.ToString() + strFD_Numeral1
                        + true.ToString() + strFD_Numeral1
                        + true.ToString()
                        ;

            }
            // The polish table editor follows the same rule: six True values are written when it
            // is null.
            if (groupboxPolishTable.pnlEditor != null)
            {
                panelEditor pnlEd = groupboxPolishTable.pnlEditor;
                strHelperBasedOnPolishTableEditor = pnlEd.ShowRuler.ToString() + strFD_Numeral1
                        + pnlEd.ShowToolBar.ToString() + strFD_Numeral1
                        + pnlEd.Toggle_PanelFlash.ToString() + strFD_Numeral1
                        + pnlEd.Toggle_AltSpellingsList.ToString() + strFD_Numeral1
                        + pnlEd.Toggle_WordsNeverSearchedsList.ToString() + strFD_Numeral1
                        + pnlEd.Toggle_GrabButton.ToString()
                        ;

            }
            else
            {
                strHelperBasedOnPolishTableEditor = true.ToString() + strFD_Numeral1
                        + true.ToString() + strFD_Numeral1
                        + true.ToString() + strFD_Numeral1
                        + true.ToString() + strFD_Numeral1
                        + true.ToString() + strFD_Numeral1
                        + true.ToString()
                        ;

            }
            // The project recall half comes first, then Letter2, then the polish table editor
            // half.
            content = strHelperBasedOnPnlDataSave + strFD_Letter2 + strHelperBasedOnPolishTableEditor;
            File.WriteAllText(FormsSave_PanelEd_TogglesFilename, content);
        }
        void formsLoad_PanelEd_Toggles()
        {
            string fn = this.FormsSave_PanelEd_TogglesFilename;
            string content;

            if (File.Exists(fn))
                content = File.ReadAllText(fn);
            else
                content = true.ToString() + strFD_Numeral1
                        + true.ToString() + strFD_Numeral1
                        + false.ToString() + strFD_Numeral1
                        + false.ToString() + strFD_Numeral1
                        + false.ToString()
                        + true.ToString()
                        + strFD_Letter2
                        + false.ToString() + strFD_Numeral1
                        + true.ToString() + strFD_Numeral1
                        + true.ToString() + strFD_Numeral1
                        + true.ToString() + strFD_Numeral1
                        + true.ToString()
                    ;
            try
            {
                string[] strSeps = { strFD_Letter2 };
                string[] strChunks = content.Split(strSeps, StringSplitOptions.RemoveEmptyEntries);
                // Both halves must be present, and each must split into exactly six flags;
                // otherwise nothing is loaded.
                if (strChunks.Length == 2)
                {
                    string strHelperBasedOnPnlDataSave = strChunks[0];
                    string strHelperBasedOnPolishTableEditor = strChunks[1];

                    string[] strSeps2 = { strFD_Numeral1 };
                    string[] strHelperBasedOnPnlDataSaveChunks = strHelperBasedOnPnlDataSave.Split(strSeps2, StringSplitOptions.RemoveEmptyEntries);
                    string[] strHelperBasedOnPolishTableEditorChunks = strHelperBasedOnPolishTableEditor.Split(strSeps2, StringSplitOptions.RemoveEmptyEntries);

                    if (strHelperBasedOnPnlDataSaveChunks.Length == 6
                        && strHelperBasedOnPolishTableEditorChunks.Length == 6)
                    {
                        // Builds twelve flags in save order: six for the project recall editor,
                        // then six for the polish table editor.
                        List<string> lstToggles_Load = new List<string>();
                        lstToggles_Load.AddRange(strHelperBasedOnPnlDataSaveChunks.ToArray());
                        lstToggles_Load.AddRange(strHelperBasedOnPolishTableEditorChunks.ToArray());
                        for (int iIndex = 0; iIndex < lstToggles_Load.Count; iIndex++)
                        {
                            // Equals is ordinal and case-sensitive, so only True counts as set.
                            bool bolTrue = lstToggles_Load[iIndex].Equals("True");
                            // Each flag is appended to the static panelEditor.lstToggles_Load,
                            // which is not cleared first.
                            panelEditor.lstToggles_Load.Add(bolTrue);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region EditRecallViewer
        string FormsSave_EditRecallViewerFilename
        {
            get
            {
                return FormSaveFilename_Dir + "EditRecallViewer.txt";
            }
        }
        /// <summary>
        /// DataFile:
        /// User Variable(s)	-> Bool+Val+Val
        /// So    Variable(s)	-> Bool+Val+Val
        /// Purpose` Edit Recall System settings
        /// </summary>
        void FormsSave_EditRecallViewer()
        {
            // Toggle, delay and zoom factor, separated by tildes.
            string content =
                    groupboxEditRecall.InitData_Toggle.ToString() + strFD_Numeral1
                    + groupboxEditRecall.InitData_Delay.ToString() + strFD_Numeral1
                    + groupboxEditRecall.InitData_ZoomFactor.ToString()
                    ;
            File.WriteAllText(FormsSave_EditRecallViewerFilename, content);
        }
        void formsLoad_EditRecallViewer()
        {
            string fn = FormsSave_EditRecallViewerFilename;
            string content;

            if (File.Exists(fn))
                content = File.ReadAllText(fn);
            else
                content = true.ToString() + strFD_Numeral1
                        + 3000.ToString() + strFD_Numeral1
                        + "1.3"
                        ;
            try
            {
                char[] charSep = new char[] { Convert.ToChar(strFD_Numeral1) };
                string[] strChunks = content.Split(charSep);
                // Exactly three pieces are required. Values are assigned in order, so a bad delay
                // leaves the new toggle but the old delay and zoom factor.
                if (strChunks.Length == 3)
                {
                    groupboxEditRecall.InitData_Toggle = StringIsTrue(strChunks[0]);
                    // The delay is read as an Int64.
                    groupboxEditRecall.InitData_Delay = Convert.ToInt64(strChunks[1]);
                    groupboxEditRecall.InitData_ZoomFactor = (float)Convert.ToDouble(strChunks[2]);
                }

            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region PolishTable
        string FormsSave_PolishTableFilename
        {
            get
            {
                return FormSaveFilename_Dir + "PolishTable.txt";
            }
        }
        /// <summary>
        /// Shortcut to the polish table's editor, read on each access.
        /// </summary>
        static panelEditor pnlPolishTableEditor => groupboxPolishTable.pnlEditor;
        void FormsSave_PolishTable()
        {
            // Nothing is written, neither this file nor the document through xDoc_Save, unless the
            // editor's text changed since it was loaded. Otherwise the previous settings file
            // stays as it was.
            if (pnlPolishTableEditor.rtx.TextHasChangedSinceLoad)
            {
                // Four fields: the zoom factor, the toolbar toggle, the format enum as an int, and
                // the zoom factor again. The loader sends the first to ZoomFactor_Load and the
                // fourth to LoadInfo_RtxZoomFactor.
                string content = pnlPolishTableEditor.rtxZoomFactor.ToString() + strFD_Letter1
                    + pnlPolishTableEditor.ToolBar.btnPolishTable_Toggled.Toggled.ToString() + strFD_Letter1
                    + ((int)groupboxPolishTable.eRtxButtons_Format).ToString() + strFD_Letter1
                    + pnlPolishTableEditor.rtxZoomFactor.ToString()
                    ;
                File.WriteAllText(FormsSave_PolishTableFilename, content);
                // Runs only after the settings file has been written.
                classPolishTable.xDoc_Save();
            }
        }

        void formsLoad_PolishTable()
        {
            string fn = this.FormsSave_PolishTableFilename;
            string content;
            if (File.Exists(fn))
                content = File.ReadAllText(fn);
            else
                content = 1.ToString() + strFD_Letter1
                    + false.ToString() + strFD_Letter1
                    + 1.ToString() + strFD_Letter1
                    + "1"
                    ;
            string[] strSeps = { strFD_Letter1 };
            string[] strChunks = content.Split(strSeps, StringSplitOptions.RemoveEmptyEntries);
            // Fields are read by index with no count check and assigned in order. A short file
            // applies the leading fields, and the IndexOutOfRangeException from the first missing
            // one is swallowed.
            try
            {
                groupboxPolishTable.ZoomFactor_Load = (float)Convert.ToDouble(strChunks[0]);
                groupboxPolishTable.Toggled_LoadValue = StringIsTrue(strChunks[1]);
                string strNumerical = strChunks[2];
                int iNumerical = Convert.ToInt32(strNumerical);
                // The stored integer is cast straight to the enum, so any integer is accepted,
                // even one with no named member.
                groupboxPolishTable.eRtxButtons_Format = (panelEditor.enuRtxMouseActionButton_Format)iNumerical;
                groupboxPolishTable.LoadInfo_RtxZoomFactor = (float)Convert.ToDouble(strChunks[3]);
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region RtxTrashBin
        string FormsSave_RtxTrashBinFilename
        {
            get
            {
                return FormSaveFilename_Dir + "RtxTrashBin.txt";
            }
        }
        void FormsSave_RtxTrashBin()
        {
            // Dialog X, Y, width and height, separated by Letter1.
            string content =
                classRtxTrashBin.RtxTrashBin_Dialog.ptLocationUserPreference.X.ToString() + strFD_Letter1
                + classRtxTrashBin.RtxTrashBin_Dialog.ptLocationUserPreference.Y.ToString() + strFD_Letter1
                + classRtxTrashBin.RtxTrashBin_Dialog.szUserPreference.Width.ToString() + strFD_Letter1
                + classRtxTrashBin.RtxTrashBin_Dialog.szUserPreference.Height.ToString();
            File.WriteAllText(FormsSave_RtxTrashBinFilename, content);
        }

        void formsLoad_RtxTrashBin()
        {
            string fn = this.FormsSave_RtxTrashBinFilename;
            string content;
            if (File.Exists(fn))
                content = File.ReadAllText(fn);
            else
                content = 10.ToString() + strFD_Letter1
                    + 10.ToString() + strFD_Letter1
                    + 1000.ToString() + strFD_Letter1
                    + 800.ToString();
            string[] strSeps = { strFD_Letter1 };
            string[] strChunks = content.Split(strSeps, StringSplitOptions.RemoveEmptyEntries);
            // All four values are converted before either property is set. Any bad or missing
            // piece therefore leaves both location and size unchanged.
            try
            {
                int iX = Convert.ToInt32(strChunks[0]);
                int iY = Convert.ToInt32(strChunks[1]); ;
                int iW = Convert.ToInt32(strChunks[2]);
                int iH = Convert.ToInt32(strChunks[3]);
                classRtxTrashBin.RtxTrashBin_Dialog.ptLocationUserPreference = new Point(iX, iY);
                classRtxTrashBin.RtxTrashBin_Dialog.szUserPreference = new Size(iW, iH);
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region PolishTable_Backup
        string FormsSave_PolishTable_BackupFilename
        {
            get
            {
                return FormSaveFilename_Dir + "PolishTable_Backup.txt";
            }
        }
        void FormsSave_PolishTable_Backup()
        {
            // Horizontal splitter distance, then vertical, separated by Letter1.
            string content =
                groupboxPolishTable_Backup.LoadData_splHorizontal_Distance.ToString() + strFD_Letter1
                + groupboxPolishTable_Backup.LoadData_splVertical_Distance.ToString();
            File.WriteAllText(FormsSave_PolishTable_BackupFilename, content);
        }

        void formsLoad_PolishTable_Backup()
        {
            string fn = this.FormsSave_PolishTable_BackupFilename;
            string content;
            if (File.Exists(fn))
                content = File.ReadAllText(fn);
            else
                content = 100.ToString() + strFD_Letter1
                    + 100.ToString()
                    ;
            string[] strSeps = { strFD_Letter1 };
            string[] strChunks = content.Split(strSeps, StringSplitOptions.RemoveEmptyEntries);
            // Read by index: the horizontal distance is set before the vertical one is read, so a
            // file with one piece updates only the horizontal distance.
            try
            {
                groupboxPolishTable_Backup.LoadData_splHorizontal_Distance = Convert.ToInt32(strChunks[0]);
                groupboxPolishTable_Backup.LoadData_splVertical_Distance = Convert.ToInt32(strChunks[1]);
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region WordsNeverSearched
        string FormsSave_WordsNeverSearchedFilename
        {
            get
            {
                // Unlike the other groups, this file is placed in the dictionaries root rather
                // than beside the formSave_ files. The name is appended to
                // strDictionaries_SourceDirectory as it stands, with no separator inserted, so the
                // full path depends on whether that directory string ends in one.
                return classBT_Dictionaries.strDictionaries_SourceDirectory + "WordsNeverSearched.txt";
            }
        }
        /// <summary>
        /// Markers used only by this file: [LineBreak] starts a record, and [:] separates a word
        /// from its dictionary name.
        /// </summary>
        string strFD_WordsNeverSearched_Line = "[LineBreak]";
        string strFD_WordsNeverSEarched_Word = "[:]";
        /// <summary>
        /// Forwards to the groupbox's static backing list, so reading or replacing it here reads or
        /// replaces that list.
        /// </summary>
        public static List<groupboxWordsNeverSearched.classMBPDefPort_Item> lstmbpDefPort_ButtonList_Backup { get => groupboxWordsNeverSearched._lstmbpDefPort_ButtonList_Backup; set => groupboxWordsNeverSearched._lstmbpDefPort_ButtonList_Backup = value; }

        void FormsSave_WordsNeverSearched()
        {
            // The file starts with the button font size followed by [LineBreak]. Each item then
            // adds a newline, [LineBreak], the word, [:] and the dictionary name; for example,
            // size 10 and word the with dictionary D save as 10[LineBreak], a newline,
            // [LineBreak]the[:]D.
            string content = groupboxWordsNeverSearched.mbpDevNav_ButtonList.fntStandard.Size.ToString() 
                + strFD_WordsNeverSearched_Line;

            for (int iIndex = 0; iIndex < lstmbpDefPort_ButtonList_Backup.Count; iIndex++)
            {
                groupboxWordsNeverSearched.classMBPDefPort_Item itm = lstmbpDefPort_ButtonList_Backup[iIndex];
                content += "\n" 
                    + strFD_WordsNeverSearched_Line 
                    + itm.strSearchFind 
                    + strFD_WordsNeverSEarched_Word 
                    + itm.strDictionary;
            }
            File.WriteAllText(FormsSave_WordsNeverSearchedFilename, content);
        }

        void formsLoad_WordsNeverSearched()
        {
            string fn = FormsSave_WordsNeverSearchedFilename;
            string content;

            if (File.Exists(fn))
            {
                content = File.ReadAllText(fn);
            }
            else
            {
                // The default uses the same markers: a size of 10 followed by word[:]dictionary
                // records, several with an empty dictionary part.
                content = 10.ToString() + strFD_WordsNeverSearched_Line + "a[:]" + strFD_WordsNeverSearched_Line + "an[:]" + strFD_WordsNeverSearched_Line
                + "and[:]" + "Dictionary : English MW" + strFD_WordsNeverSearched_Line + "any[:]" + "Dictionary : Merriam-Webster English" + strFD_WordsNeverSearched_Line
                + "as[:]" + "Dictionary : English MW" + strFD_WordsNeverSearched_Line
                + "at[:]" + strFD_WordsNeverSearched_Line + "be[:]" + "Dictionary : English MW" + strFD_WordsNeverSearched_Line
                + "breathless[:]" + "Dictionary : Merriam-Webster English" + strFD_WordsNeverSearched_Line + "by[:]" + "Dictionary : English MW"
                + strFD_WordsNeverSearched_Line + "for[:]" + "Dictionary : English MW" + strFD_WordsNeverSearched_Line + "from[:]" + "Dictionary : Merriam-Webster English"
                + strFD_WordsNeverSearched_Line + "had[:]" + "Thesaurus : Thesaurus.Com" + strFD_WordsNeverSearched_Line + "he[:]" + strFD_WordsNeverSearched_Line
                + "her[:]" + "Dictionary : English MW" + strFD_WordsNeverSearched_Line + "herself[:]" + strFD_WordsNeverSearched_Line + "him[:]" + "Dictionary : MW Merriam-Webster English"
                + strFD_WordsNeverSearched_Line + "himself[:]" + strFD_WordsNeverSearched_Line + "his[:]" + "Dictionary : Merriam-Webster English" + strFD_WordsNeverSearched_Line
                + "in[:]" + "Dictionary : Merriam-Webster English" + strFD_WordsNeverSearched_Line + "into[:]" + "Dictionary : Merriam-Webster English" + strFD_WordsNeverSearched_Line
                + "is[:]" + "Dictionary : English MW" + strFD_WordsNeverSearched_Line + "it[:]" + strFD_WordsNeverSearched_Line + "its[:]" + "Dictionary : English MW"
                + strFD_WordsNeverSearched_Line + "more[:]" + "Dictionary : English MW" + strFD_WordsNeverSearched_Line + "of[:]" + "Dictionary : English MW" + strFD_WordsNeverSearched_Line
                + "on[:]" + "NULL" + strFD_WordsNeverSearched_Line + "or[:]" + "Dictionary : English MW" + strFD_WordsNeverSearched_Line + "out[:]" + strFD_WordsNeverSearched_Line
                + "s[:]" + "NULL" + strFD_WordsNeverSearched_Line + "she[:]" + "Dictionary : Merriam-Webster English" + strFD_WordsNeverSearched_Line
                + "so[:]" + "Dictionary : English MW" + strFD_WordsNeverSearched_Line + "t[:]" + "NULL" + strFD_WordsNeverSearched_Line + "that[:]" + strFD_WordsNeverSearched_Line
                + "the[:]" + "Dictionary : Merriam-Webster English" + strFD_WordsNeverSearched_Line + "their[:]" + "Dictionary : MW Merriam-Webster English" + strFD_WordsNeverSearched_Line
                + "themselves[:]" + strFD_WordsNeverSearched_Line + "then[:]" + "Dictionary : Merriam-Webster English" + strFD_WordsNeverSearched_Line + "they[:]" + "NULL"
                + strFD_WordsNeverSearched_Line + "though[:]" + "Dictionary : English MW" + strFD_WordsNeverSearched_Line + "to[:]" + strFD_WordsNeverSearched_Line + "too[:]" + "Thesaurus : MW English " 
                + strFD_WordsNeverSearched_Line + "was[:]" + "NULL" + strFD_WordsNeverSearched_Line + "were[:]" + strFD_WordsNeverSearched_Line + "what[:]" + strFD_WordsNeverSearched_Line + "when[:]"
                + strFD_WordsNeverSearched_Line + "where[:]" + "Thesaurus : MW English " + strFD_WordsNeverSearched_Line + "while[:]" + strFD_WordsNeverSearched_Line
                + "whilst[:]" + strFD_WordsNeverSearched_Line + "with[:]" + strFD_WordsNeverSearched_Line + "you[:]" + "Dictionary : English MW";
            }
            try
            {
                char charWordSeparator = '|';
                char charLineSeparator = '\n';
                // Rewrites the markers as single characters. Real newlines are removed first, so
                // afterwards only [LineBreak] marks records. Then [:] becomes a pipe and
                // [LineBreak] becomes a newline. Trace: 10[LineBreak], newline, [LineBreak]the[:]D
                // becomes 10, newline, newline, the|D, which splits with empties removed into 10
                // and the|D.
                content = content.Replace("\n", "");
                content = content.Replace(strFD_WordsNeverSEarched_Word, charWordSeparator.ToString());
                content = content.Replace(strFD_WordsNeverSearched_Line, "\n");
                char[] charSeps = new char[]{
                    charLineSeparator
                };
                string[] strLines = content.Split(charSeps, StringSplitOptions.RemoveEmptyEntries);
                // The backup list is rebuilt from scratch on every load.
                lstmbpDefPort_ButtonList_Backup.Clear();
                // The flag stays set while the buttons are inserted below and is cleared once they
                // all are.
                groupboxWordsNeverSearched.bolMBPDefPort_IgnoreNewButton = true;
                for (int ii = 0; ii < strLines.Length; ii++)
                {
                    string strLine = strLines[ii];
                    // The first line is the font size. A bad value is swallowed by the inner
                    // catch, and the remaining lines still load.
                    if (ii == 0)
                    {
                        try
                        {
                            groupboxWordsNeverSearched.mbpDevNav_ButtonList.LoadInfo_FontSize = (float)Convert.ToDouble(strLine);
                        }
                        catch (Exception)
                        {

                        }
                    }
                    else
                    {
                        // Index 0 is the word and index 1 the dictionary. The dictionary can be
                        // empty, as in the default a[:], which gives a and an empty string. A line
                        // with no [:] has no index 1, and the resulting exception stops the rest
                        // of the load in the outer catch.
                        string[] strSeps = strLine.Split(new char[] { charWordSeparator });
                        string strDict = strSeps[1];
                        string strWord = strSeps[0];
                        lstmbpDefPort_ButtonList_Backup.Add(new groupboxWordsNeverSearched.classMBPDefPort_Item(strWord, strDict));
                    }
                }
                // Items are inserted into the groupbox in file order, only after the whole list
                // has been parsed.
                for (int iAddIndex = 0; iAddIndex < lstmbpDefPort_ButtonList_Backup.Count; iAddIndex++)
                {
                    groupboxWordsNeverSearched.classMBPDefPort_Item mbpItm = lstmbpDefPort_ButtonList_Backup[iAddIndex];
                    groupboxWordsNeverSearched.instance.mbpDefPort_ButtonList_Insert(mbpItm.strSearchFind, mbpItm.strDictionary);
                }
                groupboxWordsNeverSearched.bolMBPDefPort_IgnoreNewButton = false;
            }
            catch (Exception)
            {
            }
        }
        #endregion
        #endregion
    }
}
