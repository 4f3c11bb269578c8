/*
 * Hosts a "polish table": a blue, tab-filling group box with its own editor, showing one stored
 * sentence entry as editable lines followed by shared "keep text" that starts at the first "\n-"
 * in the box. An entry enters the table through Search, through the New button copying the focused
 * editor's clause, or through RestoreBackup, and every path ends in Display, which rebuilds the
 * box's text and sets cEntryLoaded. Almost all state is static and reached through the single
 * instance set in the constructor, so the constructor must run before the static methods do
 * anything. Timed tickets from the form's event controller keep the grammar type at Verse, follow
 * the caret of the focused document into the table, and hide the forced-capitalization list once
 * the mouse leaves it. A nested group box lists the loaded entry's forced-capitalized words, with
 * a checkbox and a delete prompt for each.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Wordinator
{
    public class groupboxPolishTable : GroupBox
    {
        /// <summary>
        /// Shows the loaded note's title; NoteLoaded_Display sets its text and placeObjects pins it
        /// near the top-left corner.
        /// </summary>
        Label lblNoteLoaded = new Label();
        /// <summary>
        /// Assigned first thing in the constructor; static methods such as Search and Display
        /// return early or fail while it is still null.
        /// </summary>
        public static groupboxPolishTable instance = null;
        #region PROPERTIES
        #region recognized DATA MEMBERS
        /// <summary>
        /// The same RichTextBox as pnlEditor.rtx, so it is only usable after the constructor has
        /// created the editor.
        /// </summary>
        private static panelEditor._RichTextBox rtxPolishTable { get { return pnlEditor.rtx; } }
        /// <summary>
        /// While true, Display returns at once; Display sets it itself for the length of a rebuild
        /// so nested calls cannot start a second one.
        /// </summary>
        public static bool Display_IgnoreCalls
        {
            get
            {
                return _bolDisplay_IgnoreCalls;
            }

            set
            {
                _bolDisplay_IgnoreCalls = value;
            }
        }
        /// <summary>
        /// When true, the New button copies from this table's own editor instead of from the
        /// focused editor.
        /// </summary>
        public static bool PolishTable_RetainsFocus
        {
            get
            {
                return _bolPolishTable_RetainsFocus;
            }

            set
            {
                _bolPolishTable_RetainsFocus = value;
            }
        }
        private static bool _bolDisplay_IgnoreCalls = false;
        private static bool _bolPolishTable_RetainsFocus = false;
        /// <summary>
        /// The tab page the constructor adds this group box to, docked to fill it.
        /// </summary>
        public static classTabPageManager.ck_TabPage tbPg { get { return classTabPageManager.ck_TabPage.tbPg_PolishTable; } }
        public static panelEditor.enuRtxMouseActionButton_Format eRtxButtons_Format
        {
            get
            {
                return _eRtxButtons_Format;
            }

            set
            {
                _eRtxButtons_Format = value;
            }
        }
        private static panelEditor.enuRtxMouseActionButton_Format _eRtxButtons_Format = panelEditor.enuRtxMouseActionButton_Format.MouseDown;
        /// <summary>
        /// The editor that currently has focus anywhere in the form; the source for New, Search's
        /// index update, and caret following.
        /// </summary>
        public static panelEditor pnlFocused
        {
            get
            {
                return formWordinator.pnlEditor_Focused;
            }
        }
        public static groupboxWordAnalyzer grbWordAnalyzer { get { return groupboxWordAnalyzer.instance; } }
        #endregion
        #endregion
        #region PROPERTY INDIRECTS
        /// <summary>
        /// Read-only view of the editor created in the constructor; it stays null until then.
        /// </summary>
        public static panelEditor pnlEditor
        {
            get { return _pnlEditor; }
        }
        #endregion
        #region DATA MEMBERS
        /// <summary>
        /// Drives tmrFindSelStart; rescheduled after Search and after every FindSelStart_Expand
        /// that could not place the caret.
        /// </summary>
        private classEventController.classEventTicket cEventTicket_FindSelStart = null;
        /// <summary>
        /// Drives tmrClauseSet_Tick; its AutoRepeat follows this group box's visibility.
        /// </summary>
        private classEventController.classEventTicket cEventTicket_ClauseSet = null;
        private static panelEditor _pnlEditor = null;
        /// <summary>
        /// Static, so one list and one button exist per process; the constructor adds both to the
        /// instance, and the nested list uses the button to place itself.
        /// </summary>
        public static groupboxForceCapsList grbForceCapList = new groupboxForceCapsList();
        public static Button btnShowForceCapList = new Button();
        /// <summary>
        /// Created and then quit straight away in the constructor, so tmrCleanFile_Tick only runs
        /// if other code restarts it.
        /// </summary>
        public static classEventController.classEventTicket cEventTicket_CleanFile = null;
        private groupboxPolishTable_Backup grbPolishTable_Backup = new groupboxPolishTable_Backup();
        /// <summary>
        /// The note named "Polish_Table" that the constructor hands to the editor it builds.
        /// </summary>
        private static classNotesInfo _cNotePolishTable = null;
        /// <summary>
        /// Set by Rtx_TextChanged whenever the box text differs from the text last recorded in
        /// strPrevious.
        /// </summary>
        private static bool _bolTextHasChanged = false;
        private static bool _bolToggled_LoadValue = false;
        private static float _fltZoomFactor_Load = 1.0f;
        /// <summary>
        /// The one delete prompt currently shown among all forced-cap entries; see the setter.
        /// </summary>
        private static Label _lblDeleteWord = null;
        classEventController.classEventTicket cEventTicket_HideForceCapList = null;
        #region DATA MEMBER INDIRECTS
        public static classNotesInfo cNotePolishTable { get { return _cNotePolishTable; } }
        public static bool TextHasChanged
        {
            get
            {
                return _bolTextHasChanged;
            }

            set
            {
                _bolTextHasChanged = value;
            }
        }
        public static bool Toggled_LoadValue
        {
            get
            {
                return _bolToggled_LoadValue;
            }

            set
            {
                _bolToggled_LoadValue = value;
            }
        }
        public static float ZoomFactor_Load
        {
            get
            {
                return _fltZoomFactor_Load;
            }

            set
            {
                _fltZoomFactor_Load = value;
            }
        }
        /// <summary>
        /// Hides the previously registered prompt whenever a different label is set, so at most one
        /// delete prompt shows at a time; setting the same label again changes nothing.
        /// </summary>
        public static Label lblDeleteWord
        {
            get
            {
                return _lblDeleteWord;
            }

            set
            {
                if (_lblDeleteWord != value)
                {
                    if (_lblDeleteWord != null)
                    {
                        _lblDeleteWord.Hide();
                        _lblDeleteWord = null;
                    }
                }
                _lblDeleteWord = value;
            }
        }
        #endregion
        #region DATA MEMBER ALIASES
        private static classPolishTableItem _cEntryLoaded = null;
        /// <summary>
        /// The entry shown in the table; changing it triggers the side effects in the setter.
        /// </summary>
        public static classPolishTableItem cEntryLoaded
        {
            get
            {
                return _cEntryLoaded;
            }

            set
            {
                // Null entries, entries with empty source text, and any change while the editor's
                // copy-cutter toggle is on are all ignored, so the old entry stays loaded.
                if (value == null) return;
                if (value.SourceText.Length == 0) return;
                if (pnlEditor.ToolBar.btnCopyCutter_Toggle.Toggled) return;
                // Work happens only when the entry actually changes; assigning the same object
                // again, as Display does twice, leaves everything untouched.
                if (_cEntryLoaded != value)
                {
                    try
                    {
                        // Must run before the field is replaced, since it reads _cEntryLoaded to
                        // save the lines of the entry being left.
                        Lines_MostRecent_Keep();

                        _cEntryLoaded = value;

                        instance.placeObjects();

                        List<string> lstSourceText = StringLibrary.classStringLibrary.getFirstWords(cEntryLoaded.SourceText);
                        string strWordList = "\"";
                        for (int i = 0; i < lstSourceText.Count && i < 4; i++)
                            strWordList += lstSourceText[i] + " ";
                        strWordList = strWordList.Trim() + "\"";
                        KeepTextHasBeenEdited = false;

                        // Setting the list's entry rebuilds its checkbox rows for the new entry's
                        // forced-capitalized words.
                        grbForceCapList.cEntryLoaded = cEntryLoaded;

                        panelMap.cPolishTableItem = cEntryLoaded;
                        if (SPC_AnimationEditor.instance != null)
                            SPC_AnimationEditor.instance.Buttons_Rebuild();
                    }
                    catch (Exception)
                    {
                    }
                    // Runs even if a step above threw, because the catch swallows the exception.
                    pnlEditor.placeObjects();
                }
            }
        }
        /// <summary>
        /// the loaded entry keeps its lines as the writer broke them in the table, when they are not its stored lines
        /// </summary>
        public static void Lines_MostRecent_Keep()
        {
            // Only entries still held in classPolishTable.lstEntries are saved. Lines are compared
            // after trimming, so trailing spaces alone never count as an edit. Stored ["a b", "c"]
            // against box ["a b ", "c"] is a match and nothing is saved; box ["a b", "c", "d"]
            // differs in count and is saved.
            if (_cEntryLoaded != null && classPolishTable.lstEntries.Contains(_cEntryLoaded))
            {
                // Only the text above the keep text is split into lines; the keep text is never
                // stored with the entry.
                List<string> lstLines = panelEditor.lstLines_Get(pnlEditor.rtx.Text_AboveKeepText);

                bool bolAllTheSame = cEntryLoaded.lstPolishTable_Lines.Count == lstLines.Count;
                for (int i = 0; bolAllTheSame && i < lstLines.Count; i++)
                {
                    string strLine = lstLines[i].Trim();
                    string strPrevLine = cEntryLoaded.lstPolishTable_Lines[i].Trim();

                    if (strLine != strPrevLine)
                        bolAllTheSame = false;
                }

                if (!bolAllTheSame)
                {
                    // Replaces the whole most-recent list instead of merging, then saves the
                    // entry; the stored lines themselves stay unchanged.
                    _cEntryLoaded.lstPolishTable_Lines_MostRecent.Clear();
                    _cEntryLoaded.lstPolishTable_Lines_MostRecent.AddRange(lstLines);
                    _cEntryLoaded.Save();
                }
            }
        }
        #endregion
        #endregion

        
        #region CONTROL EVENTS

        /// <summary>
        /// Callback of the CleanFile ticket; asks the table to erase entries that no longer match
        /// the document.
        /// </summary>
        private void tmrCleanFile_Tick(object sender, EventArgs e)
        {
            classPolishTable.Document_EraseUnmatchedEntries();
        }

        /// <summary>
        /// The Save button only collapses the editor's clause here; it does no file write of its
        /// own.
        /// </summary>
        public static void btnPolishTable_Save_Click(object sender, EventArgs e)
        {
            pnlEditor.Clause_Collapse();
        }
        public static void btnPolishTable_Reload_Click(object sender, EventArgs e)
        {
            Reload();
        }
        /// <summary>
        /// Copies the valid clause under the caret of the chosen editor into the top of the table,
        /// then either shows a matching entry that already exists or appends a new one to the file.
        /// The Toggled state is switched off for the duration so caret following does not
        /// interfere, and it is restored afterwards even if a step throws.
        /// </summary>
        public static void btnPolishTable_New_Click(object sender, EventArgs e)
        {
            // With PolishTable_RetainsFocus set, the table's own editor is the source; otherwise
            // the focused editor is used.
            panelEditor cPanel = PolishTable_RetainsFocus ? pnlEditor : pnlFocused;

            if (cPanel==null)
            {
                Message.Send("no editor selected");
                return;
            }
            if (!cPanel.cGrammar.Valid)
            {
                Message.Send("editor clause not valid");
                return;
            }

            bool bolToggle = Toggled;
            Toggled = false;

            try
            {
                int intSelStart = cPanel.rtx.SelectionStart;

                // copy the current sentence to polishtable
                string strSentence = "";
                if (cPanel.cGrammar.Valid)
                    strSentence = cPanel.rtx.Text.Substring(cPanel.cGrammar.Start, cPanel.cGrammar.End -cPanel.cGrammar.Start).Trim();

                string strEntry = "your new sentence has arrived.";
                if (strSentence.Length > 0)
                    strEntry = strSentence;

                // actually append it to polishtable
                int idx = pnlEditor.rtx.Text.IndexOf("\n-");
                if (idx > 0) pnlEditor.rtx.Select(0, idx);
                else pnlEditor.rtx.Select(0, 0);

                intSelStart = pnlEditor.rtx.SelectionStart;


                //  protect from unintentional neg beginning and neg endings
                string str1 = "\n-";
                string str2 = "\n -";

                // A leading '-' would look like the start of keep text, so it gets a space in
                // front, and every "\n-" inside becomes "\n -". For example, "-ok\n-no" becomes "
                // -ok\n -no".
                if (strEntry.Length > 0 && strEntry[0] == '-')
                    strEntry = " " + strEntry;

                strEntry = strEntry.Replace(str1, str2);

                pnlEditor.rtx.SelectedText = strEntry;
                pnlEditor.rtx.Select(intSelStart, strEntry.Length);

                classPolishTableItem cItem = new classPolishTableItem();
                cItem.SourceIndex_Start = cPanel.cGrammar.Start;
                cItem.SourceIndex_End = cPanel.cGrammar.End;
                cItem.SourceText = strEntry;
                cItem.lstPolishTable_Lines.Add(strEntry);

                // lastly (to prevent startover error) search for item in file:
                classPolishTableItem cLoadedItem = classPolishTable.Search(cItem.SourceText);
                bool bolIsItemInDocument = cLoadedItem != null;

                if (bolIsItemInDocument)
                {
                    bolIsItemInDocument = cEntryLoaded != null && cLoadedItem.SourceText != cEntryLoaded.SourceText;
                }

                if (bolIsItemInDocument)
                {
                    Display(ref cLoadedItem);
                }
                else
                {
                    //appending entry to file:
                    classPolishTable.AppendFile(ref cItem);
                    Display(ref cItem);
                }
            }
            catch (Exception)
            {
            }

            Toggled = bolToggle;
        }

        /// <summary>
        /// Copies the box's RTF into a temporary RichTextBox, deletes everything before the first
        /// "\n-" so only the keep text and its formatting remain, stores that RTF in
        /// classPolishTable.KeepText and returns it. With no marker, the whole RTF is kept.
        /// </summary>
        public string KeepText_Grab()
        {
            // grab
            using (RichTextBox rtx = new RichTextBox())
            {
                rtx.Rtf = pnlEditor.rtx.Rtf;
                int idx = rtx.Text.IndexOf("\n-");
                if (idx >= 0)
                {
                    rtx.Select(0, idx);
                    rtx.SelectedText = "";
                }
                classPolishTable.KeepText = rtx.Rtf;
            }

            return classPolishTable.KeepText;
        }
        #endregion

        /// <summary>
        /// Each setup block has its own catch, so a failure while docking into the tab page does
        /// not stop the editor, the controls or the tickets from being created.
        /// </summary>
        public groupboxPolishTable()
        {
            instance = this;
            #region groupbox initalize
            try
            {
                Text = "PolishTable";

                BackColor = Color.Blue;
                ForeColor = Color.White;

                tbPg.Controls.Add(this);
                Dock = DockStyle.Fill;
            }
            catch (Exception)
            {
            }
            #endregion

            try
            {
                // The editor is built around the "Polish_Table" note and passed it by reference.
                _cNotePolishTable = new classNotesInfo("Polish_Table");
                _pnlEditor = new panelEditor(ref _cNotePolishTable);

                Controls.Add(pnlEditor);
                pnlEditor.Dock = DockStyle.Fill;
                pnlEditor.BringToFront();
                pnlEditor.rtxZoomFactor = LoadInfo_RtxZoomFactor;
                pnlEditor.ShowRuler = false;
                pnlEditor.Ruler.Hide();
                // Buttons are picked by position in the toolbar's list, so changing the order of
                // that list changes which buttons are shown or hidden here.
                pnlEditor.ToolBar.lstButtons[27].Visible = true;
                pnlEditor.ToolBar.lstButtons[30].Visible = true;
                pnlEditor.ToolBar.lstButtons[28].Visible = true;
                pnlEditor.ToolBar.lstButtons[31].Visible = true;
                pnlEditor.ToolBar.lstButtons[28].CanBeToggled = false;
                pnlEditor.ToolBar.lstButtons[27].CanBeToggled = false; 
                pnlEditor.ToolBar.lstButtons[23].Visible = false; 
                pnlEditor.ToolBar.lstButtons[2].Visible = false;
                pnlEditor.ToolBar.lstButtons[25].Visible = false;
                pnlEditor.ToolBar.lstButtons[16].Visible = false;
                pnlEditor.ToolBar.lstButtons[11].Visible = false;
                pnlEditor.ToolBar.lstButtons[10].Visible = false;
                pnlEditor.ToolBar.lstButtons[24].Visible = false;
                pnlEditor.ToolBar.lstButtons[21].Visible = false;
                pnlEditor.ToolBar.lstButtons[19].Visible = false;
                pnlEditor.rtx.TextChanged += new EventHandler(Rtx_TextChanged);
                pnlEditor.rtx.Font = new Font("arial", 9f);
                // Sets the table's grammar to the Verse type; tmrClauseSet_Tick puts it back to
                // Verse if anything changes it.
                pnlEditor.cGrammar.eType = enuClause_Types.Verse;
                // A single space so the box does not start out with empty text.
                pnlEditor.rtx.Text = " ";


                Controls.Add(btnShowForceCapList);
                btnShowForceCapList.Size = new Size(15, 15);
                btnShowForceCapList.MouseEnter += new EventHandler(BtnShowForceCapList_MouseEnter);
                btnShowForceCapList.MouseLeave += new EventHandler(BtnShowForceCapList_MouseLeave);

                Controls.Add(grbForceCapList);
                grbForceCapList.Hide();

                Controls.Add(lblNoteLoaded);
                lblNoteLoaded.AutoSize = true;

                Controls.Add(grbPolishTable_Backup);
                grbPolishTable_Backup.Hide();
            }
            catch (Exception)
            {
            }

            try
            {
                classEventController cEvents = formWordinator.cEventController;

                // Ticket that hides the forced-cap list; BtnShowForceCapList_MouseEnter
                // reschedules it, and its callback keeps rescheduling while the mouse stays over
                // the list.
                cEventTicket_HideForceCapList = cEvents.Ticket("pnlPolish.grbForceCapsList", 200, tmrHideForceCapList_Tick);

                cEventTicket_CleanFile = cEvents.Ticket("pnlPolishTable.CleanFile", 10000, tmrCleanFile_Tick);
                cEventTicket_CleanFile.quit();

                // Caret following is tied to cGrammarValid, which is passed in next to the
                // callback.
                cEventTicket_FindSelStart = cEvents.Ticket("grbPolishTable.FindSelStart", 100, tmrFindSelStart, cGrammarValid,100);
                cEventTicket_ClauseSet = cEvents.Ticket("grbPolishTable.ClauseSet", 1000, tmrClauseSet_Tick);
            }
            catch (Exception)
            {
            }

            SizeChanged += new EventHandler(GroupboxPolishTableCollapse_SizeChanged);
            VisibleChanged += new EventHandler(GroupboxPolishTable_VisibleChanged);
        }

        /// <summary>
        /// Reports false instead of throwing when the editor or its grammar is not there yet.
        /// </summary>
        private bool cGrammarValid()
        {
            if (pnlEditor == null || pnlEditor.cGrammar == null)
                return false;
            return pnlEditor.cGrammar.Valid;
        }

        /// <summary>
        /// When the table becomes visible while the project-recall editor is showing, the sentence
        /// of that editor's selected valid clause is looked up and displayed. The verse-type ticket
        /// repeats only while the table is visible.
        /// </summary>
        private void GroupboxPolishTable_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
            {
                DateTime dteStart = DateTime.Now;

                if (panelEditor.pnlEd_ProjectRecall != null)
                {
                    if (panelEditor.pnlEd_ProjectRecall.Visible)
                    {
                        panelEditor cPanel = panelEditor.pnlEd_ProjectRecall;

                        classGrammar_Wrapper.classGrammarClause cClause = cPanel.cGrammar.cClauseSelected;
                        if (cClause.Valid)
                        {
                            try
                            {
                                string strSentence = cPanel.rtx.Text.Substring(cClause.Start, cClause.End - cClause.Start).Trim();
                                Search(strSentence);
                                Display();
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }

            }
            placeObjects();
            cEventTicket_ClauseSet.AutoRepeat = Visible;
        }

        private void GroupboxPolishTableCollapse_SizeChanged(object sender, EventArgs e)
        {
            placeObjects();
        }
        public static System.Xml.XmlDocument xDoc_Loaded { get { return classPolishTable.xDoc_Loaded; } }
        /// <summary>
        /// Replaces the loaded entry's stored lines with those from a backup node and redisplays
        /// them; the most-recent lines are not touched and nothing is saved here.
        /// </summary>
        public static void RestoreBackup(ref System.Xml.XmlNode xNode)
        {
            if (xNode == null)
            {
                Message.Send(".Expand file - (PolishTable) note null");
                return;
            }
            if (xDoc_Loaded == null)
            {
                Message.Send(".Expand file not loaded could not restore Entry " );
                return;
            }
            if (cEntryLoaded == null)
            {
                Message.Send(" no entry selected from current file.");
                return;
            }

            // Expects the backup node to have at least four child nodes; each child of the fourth
            // becomes one line, read through its InnerText.
            XmlNode xNodeLines = xNode.FirstChild.NextSibling.NextSibling.NextSibling;

            // overwrite to clear the list:
            cEntryLoaded.lstPolishTable_Lines.Clear();

            for (int i = 0; i < xNodeLines.ChildNodes.Count; i++)
            {
                cEntryLoaded.lstPolishTable_Lines.Add(xNodeLines.ChildNodes[i].InnerText); 
            }


            classPolishTableItem item = cEntryLoaded;
            Display(ref item);

        }
        public static classNotesInfo cNoteLoaded { get { return classPolishTable.cNoteLoaded; } }
        /// <summary>
        /// The loaded note's index, or -1 when no note is loaded.
        /// </summary>
        public static int Index
        {
            get
            {
                if (cNoteLoaded != null)
                {
                    return cNoteLoaded.Index;
                }
                return -1;
            }
        }

        #region GLOBAL FUNCTIONS
        /// <summary>
        /// Loads the entry whose source matches the sentence, or creates one, then shows it and
        /// starts caret following. Returns true whenever the instance exists, even if a later step
        /// threw; it returns false only before the constructor has run.
        /// </summary>
        public static bool Search(string strSentence)
        {
            if (instance != null)
            {
                while (strSentence.Length > 0 && strSentence[0] == '-')  strSentence = strSentence.Substring(1);

                classPolishTableItem cItem = classPolishTable.Search(strSentence);
                if (cItem == null)
                {
                    // load an existing item that has this as source or create a new item
                    // so that it can be edited and saved.
                    classPolishTableItem cNewItem = new classPolishTableItem();

                    cNewItem.SelectionStart = 0;
                    cNewItem.SourceText = strSentence;
                    cNewItem.lstPolishTable_Lines.Add(strSentence);

                    classPolishTable.lstEntries.Add(cNewItem);
                    classPolishTable.Entries_Alphabetize();
                    cItem = cNewItem;
                }
                try
                {
                    // If nothing remains once non-letter characters are removed from both ends,
                    // for example "..." or "", the item is reset to the placeholder sentence.
                    string strSrc = StringLibrary.classStringLibrary.clean_nonAlpha_Ends(cItem.SourceText);
                    if (strSrc.Length == 0)
                    {
                        cItem.SourceText = "your new sentence has arrived.";
                        cItem.lstPolishTable_Lines.Clear();
                        cItem.lstPolishTable_Lines.Add(cItem.SourceText);
                    }
                    // Lets the next FindSelStart_Expand run even though the table's box may have
                    // focus.
                    FindSelStart_Expand_Forced = true;
                    Display(ref cItem);
                    instance.cEventTicket_FindSelStart.Reschedule();

                    DisplayHeading();

                    if (pnlFocused != null)
                    {
                        // Records where the focused editor's current Sentence clause lies in its
                        // document on the newly loaded entry.
                        classGrammar_Wrapper.classGrammarClause cSentence = pnlFocused.cGrammar.cClauseByType(enuClause_Types.Sentence);
                        if (cSentence != null && cEntryLoaded != null)
                        {
                            cEntryLoaded.SourceIndex_Start = cSentence.Start;
                            cEntryLoaded.SourceIndex_End = cSentence.End;
                        }
                    }


                }
                catch (Exception)
                {
                }
                return true;
            }
            return false;
        }
        public void NoteLoaded_Display()
        {
            if (cNoteLoaded != null)
            {
                lblNoteLoaded.Text = cNoteLoaded.Title;
                DisplayHeading();
            }
        }
        /// <summary>
        /// Loads the entry at the given position through classPolishTable.Entry_Load and displays
        /// it.
        /// </summary>
        public static void Display(int Index)
        {
            classPolishTableItem cItem = classPolishTable.Entry_Load(Index);
            Display(ref cItem);
        }
        public static panelMap pnlMap { get { return panelMap.instance; } }
        public static RichTextBox RtxFocused
        {
            get
            {
                return formWordinator.RTX_Focused;
            }
        }
        public static void setRtxColors()
        {
            if (instance != null && rtxPolishTable != null)
                if (pnlFocused != null)
                    if (pnlFocused.rtx != null)
                    {
                    }
        }
        /// <summary>
        /// Cleared when a new entry is loaded and set again at the end of every Display.
        /// </summary>
        public static bool KeepTextHasBeenEdited
        {
            get
            {
                return _bolKeepTextHasBeenEdited;
            }
            set
            {
                _bolKeepTextHasBeenEdited = value;
            }
        }
        private static bool _bolKeepTextHasBeenEdited = false;
        #endregion
        private static bool bolToggle = false;
        /// <summary>
        /// The setter copies the value onto the project-recall editor's toolbar button, so that
        /// editor must exist before this is set.
        /// </summary>
        public static bool Toggled
        {
            get { return bolToggle; }
            set
            {
                bolToggle = value;
                panelEditor.pnlEd_ProjectRecall.ToolBar.btnPolishTable_Toggled.Toggled = value;
            }
        }
        /// <summary>
        /// Callback of the ClauseSet ticket; puts the grammar type back to Verse whenever it has
        /// been changed.
        /// </summary>
        private static void tmrClauseSet_Tick(object sender, EventArgs e)
        {
            if (pnlEditor == null
                || pnlEditor.cGrammar == null) return;
            if (pnlEditor.cGrammar.eType != enuClause_Types.Verse)
            {
                pnlEditor.cGrammar.eType = enuClause_Types.Verse;
            }
        }
        /// <summary>
        /// Callback of the FindSelStart ticket; follows the focused editor's caret only while
        /// following is toggled on, either here or on the table's toolbar button.
        /// </summary>
        public static void tmrFindSelStart(object sender, EventArgs e)
        {
            panelEditor cPanel = pnlFocused;
            if ((Toggled || pnlEditor.ToolBar.btnPolishTable_Toggled.Toggled) && cPanel != null)
                FindSelStart_Expand(cPanel.SelectionStart);
        }
        public static bool DisplayLoadColorNeedsRefreshing
        {
            get
            {
                return _bolDisplayLoadColorNeedsRefreshing;
            }

            set
            {
                _bolDisplayLoadColorNeedsRefreshing = value;
            }
        }
        private static bool _bolDisplayLoadColorNeedsRefreshing = false;
        /// <summary>
        /// A one-shot override: FindSelStart_Expand ignores the table box's focus once and then
        /// clears the flag.
        /// </summary>
        public static bool FindSelStart_Expand_Forced
        {
            get
            {
                return _bolFindSelStart_Expand_Forced;
            }

            set
            {
                _bolFindSelStart_Expand_Forced = value;
            }
        }
        private static bool _bolFindSelStart_Expand_Forced = false;

        /// <summary>
        /// Moves the table's caret to the spot in the Verse clause that matches the caret in the
        /// focused document's sentence, matching the two texts word by word. It works only when the
        /// focused box has no selection. If no position could be worked out, the ticket is
        /// rescheduled to try again; once a caret is set, no retry is scheduled.
        /// </summary>
        public static void FindSelStart_Expand(int intIndex)
        {
            if (RtxFocused == null)
                return;
            if (pnlFocused == null)
                return;
            if (cEntryLoaded == null)
                return;
            // While the table's own box has focus, its caret is left alone unless the forced flag
            // is set.
            if (!FindSelStart_Expand_Forced && pnlEditor.rtx.Focused)
                return;

            if (Display_Skip) return;

            FindSelStart_Expand_Forced = false;

            classGrammar_Wrapper cGram = pnlEditor.cGrammar;
            classGrammar_Wrapper.classGrammarClause cClause = cGram.cClauseByType(enuClause_Types.Verse);

            if (RtxFocused.SelectionLength == 0)
            {
                if (pnlFocused.cGrammar.Valid)
                {
                    if (cClause.Valid && cClause.eType == enuClause_Types.Verse)
                    {
                        try
                        {
                            // The sentence runs from Start up to and including End, hence the +1;
                            // the clause text excludes its End.
                            string strSentence = pnlFocused.Text.Substring(pnlFocused.cGrammar.Start, pnlFocused.cGrammar.End - pnlFocused.cGrammar.Start + 1);
                            string strClause = rtxPolishTable.Text.Substring(cClause.Start, (cClause.End - cClause.Start));

                            List<string> lstWordsInSentenceDownto = StringLibrary.classStringLibrary.getFirstWords(strSentence);

                            if (lstWordsInSentenceDownto.Count > 0)
                            {
                                string strWord = lstWordsInSentenceDownto[0];
                                lstWordsInSentenceDownto.RemoveAt(0);
                                // The caret's offset from the start of the sentence.
                                int IndexDownToSel = intIndex - pnlFocused.cGrammar.Start;

                                string strTmp = RtxFocused.Text.Substring(pnlFocused.cGrammar.Start, IndexDownToSel);

                                int idx = strSentence.IndexOf(strWord);
                                int Lineidx = strClause.IndexOf(strWord);
                                // Words are taken in turn from getFirstWords, and each one is
                                // searched for after the previous match in both texts, until a
                                // word ends at or past the caret. If a word is not found, IndexOf
                                // gives -1 and the next search starts again from the beginning of
                                // that text.
                                while (idx + strWord.Length < IndexDownToSel && lstWordsInSentenceDownto.Count > 0)
                                {
                                    strWord = lstWordsInSentenceDownto[0];
                                    lstWordsInSentenceDownto.RemoveAt(0);
                                    idx = strSentence.IndexOf(strWord, idx + 1);
                                    Lineidx = strClause.IndexOf(strWord, Lineidx + 1);
                                }
                                // idx must be now greater than or equal to the IndexDownToSel

                                int idxRemaining = IndexDownToSel - idx;
                                int Selection_Start = cClause.Start + Lineidx + idxRemaining;

                                // now the idx is at the latest word in the document or line
                                // wherever I'm at in the document, find the same place in
                                // the line and select there to scroll:

                                try
                                {
                                    // A negative result moves nothing, yet the method still
                                    // returns without rescheduling.
                                    if (Selection_Start >= 0)
                                    {
                                        rtxPolishTable.Select(Selection_Start, 0);
                                        rtxPolishTable.Animations_Add(Selection_Start);
                                    }
                                    return;
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                instance.cEventTicket_FindSelStart.Reschedule();
            }
        }

        /// <summary>
        /// Rebuilds the table from the loaded entry's stored lines.
        /// </summary>
        public static void Reload()
        {
            Display();
        }
        public static void Display()
        {
            Display(false);
        }
        /// <summary>
        /// Shows the loaded entry again, from its most-recent lines or from its stored lines.
        /// </summary>
        public static void Display(bool bolUseMostRecentLines)
        {
            classPolishTableItem cItem = cEntryLoaded;
            Display(ref cItem, bolUseMostRecentLines);
        }
        /// <summary>
        /// While true, both Display and FindSelStart_Expand return without doing anything.
        /// </summary>
        public static bool Display_Skip
        {
            get
            {
                return _bolDisplay_Skip;
            }

            set
            {
                if (_bolDisplay_Skip != value)
                {
                    _bolDisplay_Skip = value;
                }
            }
        }
        public static bool _bolDisplay_Skip = false;
        /// <summary>
        /// True only while a Display rebuild is running.
        /// </summary>
        public static bool PolishTable_Display
        {
            get
            {
                return _bolPolishTable_Display;
            }

            set
            {
                _bolPolishTable_Display = value;
            }
        }
        private static bool _bolPolishTable_Display = false;
        public static void Display(ref classPolishTableItem cItemDisplay)
        {
            Display(ref cItemDisplay, false);
        }
        /// <summary>
        /// Rebuilds the table box for an entry: a header, one line per stored (or most-recent)
        /// line, two blank lines, then the keep text in RTF. The box is hidden and text-change
        /// tracking is off while this runs, and the flags are reset at the end even if the rebuild
        /// threw.
        /// </summary>
        public static void Display(ref classPolishTableItem cItemDisplay, bool bolUseMostRecentLines)
        {
            if (instance == null) return;
            if (cItemDisplay == null) return;
            if (Display_IgnoreCalls) return;
            if (pnlFocused == null) return;
            // Display does nothing while the copy-cutter toggle is on, which is the same condition
            // the cEntryLoaded setter checks.
            if (pnlEditor.ToolBar.btnCopyCutter_Toggle.Toggled) return;
            if (Display_Skip)
            {
                return;
            }

            PolishTable_Display = true;
            pnlEditor.GraphicsRefresh_Enable();

            pnlEditor.rtx.Hide();

            try
            {
                // Assigning the entry may save the previous entry's edited lines through
                // Lines_MostRecent_Keep.
                cEntryLoaded = cItemDisplay;
            }
            catch (Exception)
            {
            }
            pnlEditor.cWordTab.Toggle = false;

            // Blocks nested Display calls and keeps Rtx_TextChanged from counting the rebuild as
            // an edit.
            Display_IgnoreCalls = true;
            bolIgnoreChanges = true;

            try
            {

                classGrammar_Wrapper.classGrammarClause cClause_SentenceSelected = pnlFocused.cGrammar.cClauseByType(enuClause_Types.Sentence);
                panelEditor cPanel = pnlEditor;
                cPanel.GraphicsRefresh_Enable();

                cPanel.rtx.bolTextChange_Ignore = true;
                List<string> lstStringView = bolUseMostRecentLines ? cItemDisplay.lstPolishTable_Lines_MostRecent : cItemDisplay.lstPolishTable_Lines;

                try
                {
                    cEntryLoaded = cItemDisplay;

                    // Lines ["a", "b"] produce "\n   \na\nb", and two newlines and a space are
                    // added below.
                    string str = "\n   ";
                    if (cItemDisplay != null)
                    {
                        for (int i = 0; i < lstStringView.Count; i++)
                        {
                            str += "\n" + lstStringView[i];     // "\n" : Mono's RichTextBox keeps a "\r" in its Text
                        }
                    }
                    rtxPolishTable.Font = new Font("arial", 10f);

                    string strKeepText = "";
                    // Keep text already in the box is carried over with its formatting from the
                    // marker to the end; when the box has no marker (or has it at 0), the stored
                    // classPolishTable.KeepText is used instead.
                    int idx = rtxPolishTable.Text.IndexOf("\n-");
                    if (idx > 0)
                    {
                        rtxPolishTable.Select(idx, rtxPolishTable.Text.Length - idx);
                        strKeepText = rtxPolishTable.SelectedRtf;
                    }
                    else
                    {
                        rtxPolishTable.SelectAll();
                        strKeepText = classPolishTable.KeepText;
                    }
                    rtxPolishTable.Clear();

                    rtxPolishTable.Text = str + "\n\n ";
                    rtxPolishTable.Select(rtxPolishTable.Text.Length, 0);

                    // The keep text is inserted at the very end, after the entry lines.
                    rtxPolishTable.SelectedRtf = strKeepText;

                    // The saved caret is restored only if it lies after 0 and before the marker's
                    // position as it was before the rebuild; otherwise the caret goes to the first
                    // letter in the box.
                    if (cEntryLoaded.SelectionStart > 0
                        && cEntryLoaded.SelectionStart < idx)
                    {
                        rtxPolishTable.Select(cEntryLoaded.SelectionStart, 0);
                        pnlEditor.cGrammar.Reset(cEntryLoaded.SelectionStart);
                    }
                    else
                    {
                        int i = 0;
                        while (i < rtxPolishTable.Text.Length && !Char.IsLetter(rtxPolishTable.Text[i])) i++;
                        // With no letter in the box the caret falls back to the last character; an
                        // empty box gets no caret and no grammar reset.
                        if (i >= rtxPolishTable.Text.Length) i = rtxPolishTable.Text.Length - 1;
                        if (i >= 0 && i < rtxPolishTable.Text.Length)
                        {
                            int bst = i;
                            rtxPolishTable.Select(bst, 0);
                            pnlEditor.cGrammar.Reset(bst);
                        }
                    }
                }
                catch (Exception)
                {
                }
                cPanel.rtx.bolTextChange_Ignore = false;
                cPanel.GraphicsRefresh_Disable();

                pnlEditor.ToolBar.btnPolishTable_Save.Toggled = false;
                DisplayHeading();

            }
            catch (Exception)
            {
            }

            // Records the rebuilt text so the next Rtx_TextChanged compares against what Display
            // wrote.
            strPrevious = rtxPolishTable.Text;
            bolIgnoreChanges = false;
            Display_IgnoreCalls = false;
            DisplayLoadColorNeedsRefreshing = true;
            KeepTextHasBeenEdited = true;

            pnlEditor.rtx.Show();
            pnlEditor.rtx.Refresh();
            PolishTable_Display = false;
            pnlEditor.GraphicsRefresh_Disable();
        }
        /// <summary>
        /// Sets the group box title to the note title, then " (index/count) " and the entry's time
        /// stamp; with Index 3 and 10 entries that gives "Title (3/10) stamp", and "null note"
        /// replaces the title when no note is loaded. Needs the instance to exist.
        /// </summary>
        public static void DisplayHeading()
        {
            string strTimeStart = ((cEntryLoaded != null) ? cEntryLoaded.DateTimeStamp_Display : "");
            string strEntryIndex = " (" + Index.ToString() + "/" + classPolishTable.NumEntries.ToString() + ") " + strTimeStart;
            if (cNoteLoaded != null)
            {
                instance.Text = cNoteLoaded.Title + strEntryIndex;
            }
            else
            {
                instance.Text = "null note " + strEntryIndex;
            }
        }
        #region groupboxForceCapsList

        /// <summary>
        /// Lists the loaded entry's forced-capitalized words, one row per word, stacked above the
        /// show button.
        /// </summary>
        public class groupboxForceCapsList : GroupBox
        {
            #region DATA MEMBERS
            private classPolishTableItem _cEntryLoaded = null;
            List<panelForceCapEntry> lstEntries = new List<panelForceCapEntry> { };
            #endregion
            #region PROPERTY INDIRECTS
            /// <summary>
            /// Setting the entry rebuilds all rows from it at once.
            /// </summary>
            public classPolishTableItem cEntryLoaded
            {
                get
                {
                    return _cEntryLoaded;
                }
                set
                {
                    _cEntryLoaded = value;
                    RefreshList();
                }
            }
            #endregion
            public groupboxForceCapsList()
            {
                Width = 120;
                ForeColor = Color.White;
                VisibleChanged += new EventHandler(GroupboxForceCapsList_VisibleChanged);
                SizeChanged += new EventHandler(GroupboxForceCapsList_SizeChanged);
                LocationChanged += new EventHandler(GroupboxForceCapsList_LocationChanged);
            }

            private void GroupboxForceCapsList_LocationChanged(object sender, EventArgs e)
            {

            }

            private void GroupboxForceCapsList_VisibleChanged(object sender, EventArgs e)
            {
                ForeColor = Color.White;
                RefreshList();
            }
            private void GroupboxForceCapsList_SizeChanged(object sender, EventArgs e)
            {

            }
            /// <summary>
            /// Rows are stacked from y=15, each one directly under the previous. The height stops
            /// at the last row's bottom, or 15 when there are none, and the list is raised so its
            /// bottom lines up with the show button's bottom.
            /// </summary>
            public void placeObjects()
            {
                Text = "Forced Cap List";
                Width = 120;
                for (int i = 0; i < lstEntries.Count; i++)
                {
                    panelForceCapEntry pnl = lstEntries[i];
                    pnl.Location = new Point(5, i == 0 ? 15 : lstEntries[i - 1].Bottom);
                    pnl.placeObjects();
                }
                if (lstEntries.Count > 0)
                {
                    Height = lstEntries[lstEntries.Count - 1].Bottom;
                }
                else
                {
                    Height = 15;
                }

                Top = btnShowForceCapList.Bottom - Height;
            }
            /// <summary>
            /// Removes and disposes every existing row before building new ones, so rows never pile
            /// up across entries; a null entry leaves the list empty.
            /// </summary>
            public void RefreshList()
            {
                while (lstEntries.Count > 0)
                {
                    panelForceCapEntry pnlEntry = lstEntries[0];
                    lstEntries.RemoveAt(0);
                    Controls.Remove(pnlEntry);
                    pnlEntry.Dispose();
                }

                if (cEntryLoaded != null)
                {
                    for (int i = 0; i < cEntryLoaded.lstForcedCapitalized.Count; i++)
                    {
                        classPolishTableItem.classForcedCapitalized cFC = cEntryLoaded.lstForcedCapitalized[i];

                        // Each row keeps a reference to the word's item, so ticking its checkbox
                        // changes that word in the entry itself.
                        panelForceCapEntry pnlEntry = new panelForceCapEntry(ref cFC);

                        lstEntries.Add(pnlEntry);

                        Controls.Add(pnlEntry);
                    }
                }
                placeObjects();
            }
            #region panelForceCapEntry
            /// <summary>
            /// One row: a checkbox for the word's Force flag, the word drawn with its first letter
            /// cased by that flag, and a hidden red delete prompt shown on right-click.
            /// </summary>
            public class panelForceCapEntry : Panel
            {
                #region DATA MEMBERS
                Label lblWord = new Label();
                CheckBox chxForced = new CheckBox();
                Label lblDeleteWord = new Label();

                private classPolishTableItem.classForcedCapitalized _cForceCapItem = null;

                #endregion
                #region PROPERTY INDIRECTS
                public classPolishTableItem.classForcedCapitalized cForceCapItem
                {
                    get
                    {
                        return _cForceCapItem;
                    }
                }
                #endregion
                public panelForceCapEntry( ref classPolishTableItem.classForcedCapitalized cForceCapItem)
                {
                    _cForceCapItem = cForceCapItem;
                    Controls.Add(chxForced);
                    chxForced.Text = "";
                    chxForced.Size = new Size(30, 30);
                    chxForced.Checked = cForceCapItem.Force;
                    chxForced.Location = new Point(0, 0);
                    chxForced.CheckedChanged += new EventHandler(ChxForced_CheckedChanged);

                    Controls.Add(lblWord);
                    lblWord.AutoSize = true;
                    lblWord.Text = cForceCapItem.Word;
                    lblWord.Location = new Point(chxForced.Right, chxForced.Top);
                    lblWord.MouseDown += new MouseEventHandler(LblWord_MouseDown);

                    Controls.Add(lblDeleteWord);
                    lblDeleteWord.Font = new Font("arial", 12f);
                    lblDeleteWord.AutoSize = true;
                    // The prompt is placed again when shown, since its size is only known after
                    // layout.
                    lblDeleteWord.Location = new Point(1, (chxForced.Height - lblDeleteWord.Height) /2);
                    lblDeleteWord.BackColor = Color.White;
                    lblDeleteWord.ForeColor = Color.Red;
                    lblDeleteWord.BorderStyle = BorderStyle.Fixed3D;
                    lblDeleteWord.Text = "delete: \"" + cForceCapItem.Word + "\" ?";
                    lblDeleteWord.Hide();
                    lblDeleteWord.Click += new EventHandler(LblDeleteWord_Click);
                    lblDeleteWord.MouseLeave += new EventHandler(LblDeleteWord_MouseLeave);



                    // The row is as tall as the checkbox.
                    Height = chxForced.Bottom;
                }

                /// <summary>
                /// Leaving the prompt with the mouse cancels it.
                /// </summary>
                private void LblDeleteWord_MouseLeave(object sender, EventArgs e)
                {
                    lblDeleteWord.Hide();
                }

                /// <summary>
                /// Removes the word from the entry loaded in the table and hides the whole list;
                /// this row is not taken off the list here.
                /// </summary>
                private void LblDeleteWord_Click(object sender, EventArgs e)
                {
                    if (groupboxPolishTable.cEntryLoaded != null)
                    {
                        groupboxPolishTable.cEntryLoaded.ForceCap_Delete(ref _cForceCapItem);
                        grbForceCapList.Hide();
                    }
                }

                private void LblWord_MouseDown(object sender, MouseEventArgs e)
                {
                    switch (e.Button)
                    {
                        // A left click on the word applies the checkbox's current state to the
                        // item again and redraws the word, without flipping the checkbox.
                        case MouseButtons.Left:
                            ChxForced_CheckedChanged(chxForced, e);
                            break;
                        case MouseButtons.Right:
                            // Registering the prompt with the outer class hides any other row's
                            // prompt first.
                            groupboxPolishTable.lblDeleteWord = lblDeleteWord;
                            lblDeleteWord.Location = new Point(chxForced.Left, chxForced.Top + (chxForced.Height - lblDeleteWord.Height)/2);
                            lblDeleteWord.BringToFront();
                            lblDeleteWord.Show();
                            break;
                    }
                }

                private void PanelForceCapEntry_SizeChanged(object sender, EventArgs e)
                {
                    placeObjects();
                }
                public void placeObjects()
                {
                    chxForced.Location = new Point(0, 0);
                    lblWord.Location = new Point(chxForced.Right, chxForced.Top + (chxForced.Height - lblWord.Height)/2);
                    lblWord_Draw();
                }

                /// <summary>
                /// Copies the checkbox state into the item, then redraws the word to match it.
                /// </summary>
                private void ChxForced_CheckedChanged(object sender, EventArgs e)
                {
                    cForceCapItem.Force = chxForced.Checked;
                    lblWord_Draw();
                }

                /// <summary>
                /// Shows the word with its first letter upper-cased when forced and lower-cased
                /// otherwise: "paris" forced gives "Paris", and "Paris" not forced gives "paris".
                /// An empty word is shown as it is.
                /// </summary>
                public void lblWord_Draw()
                {
                    string strText = cForceCapItem.Word;

                    if (strText.Length > 0)
                    {
                        strText = (cForceCapItem.Force ? strText[0].ToString().ToUpper() : strText[0].ToString().ToLower()) + strText.Substring(1);
                    }
                    lblWord.Text = strText;
                }
            }

            #endregion
        }
        #endregion
        #region CONTROL DISPLAY LOGIC
        /// <summary>
        /// The box text seen by the last counted change or the last Display; Rtx_TextChanged
        /// compares against it.
        /// </summary>
        public static string strPrevious = "";
        public static bool bolIgnoreChanges = false;
        /// <summary>
        /// Applied to the editor's zoom in the constructor.
        /// </summary>
        public static float LoadInfo_RtxZoomFactor = 1.0f;
        private void BtnShowForceCapList_MouseLeave(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Shows the list with its bottom-right corner on the button's bottom-right corner, keeps
        /// the button on top, and starts the hide timer.
        /// </summary>
        private void BtnShowForceCapList_MouseEnter(object sender, EventArgs e)
        {
            grbForceCapList.Location = new Point(btnShowForceCapList.Right - grbForceCapList.Width, btnShowForceCapList.Bottom - grbForceCapList.Height);
            grbForceCapList.Show();
            grbForceCapList.BringToFront();
            btnShowForceCapList.BringToFront();
            cEventTicket_HideForceCapList.Reschedule();
        }
        /// <summary>
        /// Keeps the list open while the mouse is over it by rescheduling itself; once the mouse is
        /// outside the list's rectangle, measured in screen coordinates, it hides the list and
        /// stops rescheduling.
        /// </summary>
        private void tmrHideForceCapList_Tick(object sender, EventArgs e)
        {
            Point ptMouse = MousePosition;
            // mouse position is relative to the upper left corner of the screen
            Point ptOffset = grbForceCapList.PointToScreen(new Point());
            // the rectangle of the force cap list is now relative to the corner of the screen
            Rectangle rectForceCapList = new Rectangle(ptOffset, grbForceCapList.Size);
            if (Math3.classMath3.PointIsInsideARectangle(ptMouse, rectForceCapList))
            {
                cEventTicket_HideForceCapList.Reschedule();
            }
            else grbForceCapList.Hide();
        }
        #endregion

        /// <summary>
        /// Redisplays the loaded entry from its stored lines.
        /// </summary>
        private void btnShowKeepText_ToggleChanged(object sender, EventArgs e)
        {
            Display();
        }

        /// <summary>
        /// Each counted change updates strPrevious, so TextHasChanged shows whether this one event
        /// changed the text, not whether the text differs from the last Display.
        /// </summary>
        private void Rtx_TextChanged(object sender, EventArgs e)
        {
            if (bolIgnoreChanges) return;
            TextHasChanged = String.Compare(pnlEditor.rtx.Text, strPrevious) != 0;
            strPrevious = pnlEditor.rtx.Text;
        }

        public enum enuDebuggerModes { idle, RtfFormatting_Show, RtfFormatting_Track }

        /// <summary>
        /// Lays out the label, the editor and the forced-cap button; does nothing while hidden or
        /// before the editor exists.
        /// </summary>
        public void placeObjects()
        {
            if (!Visible) return;
            if (pnlEditor == null) return;
            int r = 3;
            lblNoteLoaded.Location = new Point(r, 12);

            DisplayHeading();

            Location = new Point(0, 0);
            pnlEditor.Show();
            pnlEditor.placeObjects();
            
            btnShowForceCapList.Text = "X";
            btnShowForceCapList.AutoSize = true;
            // The button sits 20 pixels in from the editor's right edge, just above its toolbar.
            btnShowForceCapList.Location = new Point(pnlEditor.Width - btnShowForceCapList.Width - 20, 
                                                        pnlEditor.Height - btnShowForceCapList.Height - pnlEditor.ToolBar.Height);
            grbForceCapList.Location = new Point(btnShowForceCapList.Right - grbForceCapList.Width - 100, btnShowForceCapList .Bottom- grbForceCapList.Height - 100);
            btnShowForceCapList.BringToFront();
            // The button only shows when the loaded entry has at least one forced-capitalized
            // word.
            btnShowForceCapList.Visible = cEntryLoaded != null && cEntryLoaded.lstForcedCapitalized.Count > 0;
        }
    }
}
