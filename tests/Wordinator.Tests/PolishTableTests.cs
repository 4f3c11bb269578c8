/*
 * Tests the Polish Table through xUnit facts: its per-note .Expand files and backups, the map
 * storyboard, the capitalised word lists, the word analyzer and the debugger, each body run by
 * App.Run on a folder. A body calls UI.Start, opens a note with Note_Edit, which waits until the
 * table has loaded the entry of the caret's sentence. It then acts on the table through Key, Type
 * and PolishCaret, or on private handlers through Call and Field. Polish, Ms and Entry read the
 * table editor, the manuscript editor and the loaded entry. Facts that run a second body on the
 * same folder, or read its files between runs, check what was saved.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using static Wordinator.Tests.UI;

namespace Wordinator.Tests
{
    /// <summary>
    /// the Polish Table: the per-sentence workbench, its backups, forced capitals, map animation,
    /// capitalised words, word analyzer and debugger, each used from the program's start
    /// </summary>
    public class PolishTableTests
    {
        /// <summary>
        /// The second sentence starts at index 31, and caret 40 falls in "down".
        /// </summary>
        const string strChapterOne = "The old man walked to the sea. He sat down, and the waves came in.";
        /// <summary>
        /// Lacks the full stop, matching the second entry's SourceText once trimmed.
        /// </summary>
        const string strSentence = "He sat down, and the waves came in";

        #region helpers
        /// <summary>
        /// opens a project note (a new one gets its own file), focuses its editor, puts the caret at intCaret
        /// and waits until the Polish Table shows the entry of strEntry
        /// </summary>
        static panelEditor Note_Edit(string strTitle, string strText, int intCaret, string strEntry)
        {
            panelEditor pnl = UI.Do(() =>
            {
                // A note of that title is reused if it exists, from this run or a restart; only a
                // new one is added to the tree and given its own file.
                classNotesInfo cNote = classNotesInfo.lst.FirstOrDefault(c => c.Title == strTitle);
                if (cNote == null)
                {
                    cNote = new classNotesInfo(strTitle);
                    classNotesInfo.cRoot.ChildNodes_Add(ref cNote);
                    cNote.File_Toggle = true;
                }
                cNote.Edit_Start();
                // A null strText keeps the note's text, for going back to a note already written.
                if (strText != null) cNote.pnlEditor.rtx.Text = strText;
                cNote.pnlEditor.rtx.Focus();
                return cNote.pnlEditor;
            });
            // The caret is placed only once the note has text, for up to 15 seconds.
            UI.WaitFor(() => pnl.rtx.TextLength > 0, 15000);
            UI.Do(() => pnl.rtx.Select(intCaret, 0));
            // SourceText is trimmed before comparing, since the second sentence's is stored with a
            // leading space.
            Assert.True(UI.WaitFor(() => groupboxPolishTable.cEntryLoaded != null && groupboxPolishTable.cEntryLoaded.SourceText.Trim() == strEntry, 15000));
            return pnl;
        }

        /// <summary>
        /// Chapter One with the caret in its first sentence, then in its second : two entries
        /// </summary>
        static panelEditor ChapterOne()
        {
            // Visiting the first sentence and then the second leaves two entries in the note's
            // table, the second one loaded.
            Note_Edit("Chapter One", strChapterOne, 3, "The old man walked to the sea.");
            return Note_Edit("Chapter One", null, 40, strSentence);
        }

        static string Polish { get { return UI.Do(() => groupboxPolishTable.pnlEditor.rtx.Text); } }
        /// <summary>
        /// Ms reads pnlEd_ProjectRecall, the manuscript editor F9 collapses into.
        /// </summary>
        static string Ms { get { return UI.Do(() => panelEditor.pnlEd_ProjectRecall.rtx.Text); } }
        static classPolishTableItem Entry { get { return UI.Do(() => groupboxPolishTable.cEntryLoaded); } }

        /// <summary>
        /// puts the Polish Table's caret after strBefore (the user clicks there)
        /// </summary>
        static void PolishCaret(string strBefore)
        {
            UI.Do(() =>
            {
                panelEditor pnl = groupboxPolishTable.pnlEditor;
                pnl.rtx.Focus();
                // IndexOf finds the first occurrence of strBefore, and the caret goes right after
                // it.
                pnl.rtx.Select(pnl.rtx.Text.IndexOf(strBefore) + strBefore.Length, 0);
            });
        }

        /// <summary>
        /// a key pressed in the Polish Table, once its verse is found
        /// </summary>
        static void Key(Keys key, bool bolShift = false, bool bolAlt = false, bool bolCtrl = false)
        {
            // Keys are sent only once the table editor's Verse clause is valid (up to 15 seconds);
            // KeyCommand gets the modifiers as flags, and a fixed 300 ms wait follows each key.
            UI.WaitFor(() => groupboxPolishTable.pnlEditor.cGrammar.cClauseByType(enuClause_Types.Verse).Valid, 15000);
            UI.Do(() => groupboxPolishTable.pnlEditor.KeyCommand(key, bolShift, bolAlt, bolCtrl));
            UI.Wait(300);
        }

        /// <summary>
        /// the user types into the Polish Table at its caret (a new verse line is Enter and a space)
        /// </summary>
        static void Type(string strText)
        {
            // SelectedText replaces the selection at the caret; "\n " starts a new line of the
            // same verse, while a line without a leading space is a verse of its own.
            UI.Do(() => groupboxPolishTable.pnlEditor.rtx.SelectedText = strText);
        }

        static void Call(object obj, string strName, params object[] args)
        {
            // Finds the non-public instance method by name and invokes it with args; an unknown
            // name makes GetMethod return null and the call throw.
            obj.GetType().GetMethod(strName, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(obj, args);
        }

        static void SPClick(IxnoBex.Button btn)
        {
            UI.Do(() => btn.MouseClick(btn, new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0)));
        }

        static string Backups(string strFolder)
        {
            // Only file names, sorted and joined with |, so a fact compares the whole backup set
            // as one string; GetFiles throws if the Backup folder does not exist.
            return string.Join("|", Directory.GetFiles(Path.Combine(strFolder, "PolishTable", "Backup")).Select(Path.GetFileName).OrderBy(s => s));
        }
        #endregion

        #region the entry of the caret's sentence; F9 collapses, F10 reloads
        static string Entry_Collapse_Reload(string strFolder)
        {
            UI.Start(strFolder);
            Note_Edit("Chapter One", strChapterOne, 40, strSentence);
            // The table shows the entry as a line of its own that starts with a space.
            Assert.Contains("\n " + strSentence + "\n", Polish);

            // The same edit is made twice: a break after "down," and " back" after "came".
            for (int i = 0; i < 2; i++)
            {
                PolishCaret("down,");
                Type("\n ");
                PolishCaret("came");
                Type(" back");
                Assert.Contains(" He sat down,\n  and the waves came back in\n", Polish);
                if (i == 0)
                {
                    // F10 reloads the entry and the table is back to its single line, so the first
                    // edit is dropped; the second pass is kept for F9.
                    Key(Keys.F10);
                    Assert.Contains("\n " + strSentence + "\n", Polish);
                }
            }
            // F9 joins the two lines back into the sentence in the manuscript, with " back" in it
            // and the final full stop kept.
            Key(Keys.F9);
            Assert.Equal("The old man walked to the sea. He sat down, and the waves came back in.", Ms);

            UI.Do(() =>
            {
                panelEditor pnl = groupboxPolishTable.pnlEditor;
                // The two removed characters are the spaces that start the second line.
                pnl.rtx.Select(pnl.rtx.Text.IndexOf("\n  and") + 1, 2);
                pnl.rtx.SelectedText = "";                 // the second line no longer starts with a space : a verse of its own
            });
            // As two verses the collapse ends the first with a full stop and capitalises "And".
            Key(Keys.F9);
            Assert.Equal("The old man walked to the sea. He sat down. And the waves came back in.", Ms);
            // One space at the start of the second line makes it part of the verse again, and F9
            // brings back the comma and a lower-case "and".
            PolishCaret("down,\n");
            Type(" ");
            Key(Keys.F9);
            Assert.Equal("The old man walked to the sea. He sat down, and the waves came back in.", Ms);
            UI.Close();
            return null;
        }

        [Fact]
        public void CaretInASentence_ShowsItsEntry_F9CollapsesTheVerseIntoTheManuscript_F10Reloads()
        {
            App.Run(Entry_Collapse_Reload, UI.NewFolder());
        }

        static string Follow(string strFolder)
        {
            UI.Start(strFolder);
            panelEditor pnl = Note_Edit("Chapter One", strChapterOne, 40, strSentence);
            Func<string, string, int, bool> fnFollowsTo = (strWord, strAtTableCaret, intBound) =>
            {
                UI.Do(() => pnl.rtx.Select(pnl.rtx.Text.IndexOf(strWord) + 1, 0));
                return UI.WaitFor(() => groupboxPolishTable.pnlEditor.rtx.Text.Substring(groupboxPolishTable.pnlEditor.rtx.SelectionStart).StartsWith(strAtTableCaret), intBound);
            };
            // F11 is sent to the manuscript editor, not to the table.
            UI.Do(() => pnl.KeyCommand(Keys.F11, false, false, false));
            Assert.True(fnFollowsTo("waves", "aves came in", 15000));
            Assert.True(fnFollowsTo("down", "own, and", 15000));

            UI.Do(() => pnl.KeyCommand(Keys.F11, false, false, false));
            // After the second F11 the table caret stays after the "d" of "down", and the 2 second
            // wait must fail.
            Assert.False(fnFollowsTo("waves", "aves came in", 2000));
            UI.Close();
            return null;
        }

        [Fact]
        public void F11_ThePolishTableCaretFollowsTheManuscriptCaret_UntilF11Again()
        {
            App.Run(Follow, UI.NewFolder());
        }
        #endregion

        #region the table and KeepText are saved per note and back after a restart
        static string TwoNotes(string strFolder)
        {
            UI.Start(strFolder);
            ChapterOne();
            UI.Do(() =>
            {
                panelEditor pnl = groupboxPolishTable.pnlEditor;
                pnl.rtx.Focus();
                pnl.rtx.Select(pnl.rtx.TextLength, 0);
                // Text appended at the end of the table editor, after the entries, is the KeepText
                // the fact later finds in Chapter One.Expand.
                pnl.rtx.SelectedText = "\n- remember the boat";
            });
            Note_Edit("Chapter Two", "Rain fell on the town. Nobody came out.", 5, "Rain fell on the town.");
            // Chapter Two has its own table: one entry and none of Chapter One's KeepText.
            Assert.DoesNotContain("remember", Polish);
            Assert.Equal(1, UI.Do(() => classPolishTable.NumEntries));
            PolishCaret("fell");
            Type("\n ");                                 // a verse left unsaved

            Note_Edit("Chapter One", null, 40, strSentence);
            // Back in Chapter One, both entries and the KeepText are loaded again.
            Assert.Equal(2, UI.Do(() => classPolishTable.NumEntries));
            Assert.Contains("\n- remember the boat", Polish);
            UI.Do(() =>
            {
                panelEditor pnl = groupboxPolishTable.pnlEditor;
                pnl.rtx.Select(pnl.rtx.Text.IndexOf(" and the waves"), 1);
                // The space before "and" becomes \n, giving the two lines of arrBrokenLines; the
                // body closes without collapsing.
                pnl.rtx.SelectedText = "\n";                // the sentence broken in two lines, as the writer leaves it
            });
            UI.Close();
            return null;
        }

        static string Restart(string strFolder)
        {
            UI.Start(strFolder);
            Note_Edit("Chapter One", null, 40, strSentence);
            Assert.Equal(2, UI.Do(() => classPolishTable.NumEntries));
            Assert.Contains("\n- remember the boat", Polish);
            // After the restart the broken lines come back as the entry's
            // lstPolishTable_Lines_MostRecent.
            Assert.Equal(arrBrokenLines, Entry.lstPolishTable_Lines_MostRecent);

            // the table file cannot be written : leaving the note says so in the message scroll
            string strExpand = Path.Combine(strFolder, "PolishTable", "Chapter One.Expand");
            // The .Expand file is moved aside and a directory takes its name, so writing it fails
            // when the note is left, and ShellTests.Logged looks for the message.
            File.Move(strExpand, strExpand + ".keep");
            Directory.CreateDirectory(strExpand);
            Note_Edit("Chapter Two", null, 5, "Rain fell on the town.");
            Assert.True(ShellTests.Logged("Polish Table could not save " + UI.Do(() => classPolishTable.DirectoryPolishTableFiles) + "Chapter One.Expand"));
            // The directory is removed and the file put back, so the fact can still read the
            // broken lines from it.
            Directory.Delete(strExpand);
            File.Move(strExpand + ".keep", strExpand);
            UI.Close();
            return null;
        }

        /// <summary>
        /// The second line has no leading space: the break replaced that space.
        /// </summary>
        static readonly string[] arrBrokenLines = { " He sat down,", "and the waves came in" };

        static void Assert_HoldsTheBrokenLines(string strExpand)
        {
            Assert.Contains("<ArrLines_MostRecent>", strExpand);
            // Only text from the first <ArrLines_MostRecent> tag on is searched, so lines held
            // earlier in the file do not satisfy it.
            string strRecent = strExpand.Substring(strExpand.IndexOf("<ArrLines_MostRecent>"));
            Assert.Contains("<Line>" + arrBrokenLines[0] + "</Line>", strRecent);
            Assert.Contains("<Line>" + arrBrokenLines[1] + "</Line>", strRecent);
        }

        [Fact]
        public void EachNoteKeepsItsOwnTableAndKeepText_InItsExpandFile_AfterARestart()
        {
            string strFolder = UI.NewFolder();
            App.Run(TwoNotes, strFolder);
            string strOne = File.ReadAllText(Path.Combine(strFolder, "PolishTable", "Chapter One.Expand"));
            string strTwo = File.ReadAllText(Path.Combine(strFolder, "PolishTable", "Chapter Two.Expand"));
            // Each note's file is named after its title; Chapter Two's must hold none of Chapter
            // One's sentence or KeepText.
            Assert.Contains("<SourceText> " + strSentence + "</SourceText>", strOne);
            Assert.Contains("remember the boat", strOne);
            Assert.Contains("Rain fell on the town.", strTwo);
            Assert.DoesNotContain("sat down", strTwo);
            Assert.DoesNotContain("remember", strTwo);
            Assert_HoldsTheBrokenLines(strOne);
            // The restart body turns the file into a directory for a while; afterwards the file
            // must still hold the broken lines.
            App.Run(Restart, strFolder);
            Assert_HoldsTheBrokenLines(File.ReadAllText(Path.Combine(strFolder, "PolishTable", "Chapter One.Expand")));
        }
        #endregion

        #region backups, the browser, Recall Entry and Recall File
        static string Backup_Recall(string strFolder)
        {
            Directory.CreateDirectory(Path.Combine(strFolder, "PolishTable"));
            // An empty Chapter One.Expand is in place before the start; the table still works and
            // later writes a full file there, as the last assert before the browser shows.
            File.WriteAllText(Path.Combine(strFolder, "PolishTable", "Chapter One.Expand"), "");     // the note's table file cannot be read
            UI.Start(strFolder);
            ChapterOne();
            PolishCaret("down,");
            Type("\n ");
            // Calling the backup timer's Tick handler directly writes a backup at once.
            UI.Do(() => classBackUp_KeepText.instance.tmrBackUp_KeepText_Tick(null, EventArgs.Empty));
            // One backup file, holding both entries.
            Assert.Equal("Backup_00_Chapter One(2).Expand", Backups(strFolder));
            string strBackup = File.ReadAllText(Path.Combine(strFolder, "PolishTable", "Backup", "Backup_00_Chapter One(2).Expand"));
            Assert.Contains("<SourceText>The old man walked to the sea.</SourceText>", strBackup);
            // The broken line as typed has two spaces: the typed one and the sentence's own.
            Assert.Contains("<Line>  and the waves came in</Line>", strBackup.Substring(strBackup.IndexOf("<ArrLines_MostRecent>")));   // the lines as broken
            Assert.Contains("<SourceText>The old man walked to the sea.</SourceText>", File.ReadAllText(Path.Combine(strFolder, "PolishTable", "Chapter One.Expand")));

            UI.Do(() =>
            {
                // The toolbar's backup button opens the browser, whose private list boxes are read
                // with Field; it lists one backup, without its .Expand extension.
                IxnoBex.Button btn = groupboxPolishTable.pnlEditor.ToolBar.btnPolishTable_Backup;
                btn.MouseClick(btn, new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
                groupboxPolishTable_Backup grb = groupboxPolishTable_Backup.instance;
                Assert.True(grb.Visible);
                ListBox lbxFiles = (ListBox)Field<object>(grb, "lbxFilenames");
                Assert.EndsWith("Backup_00_Chapter One(2)", (string)Assert.Single(lbxFiles.Items));
                lbxFiles.SelectedIndex = 0;
                ListBox lbxKeys = (ListBox)Field<object>(grb, "lbxSearchKeysList");
                // The keys are the entries' source texts; the second sentence's comes first, with
                // its leading space.
                Assert.Equal(new[] { " " + strSentence, "The old man walked to the sea." }, lbxKeys.Items.Cast<string>());
                lbxKeys.SelectedIndex = 0;
                // Clicking the first key shows that entry in the expand view, and
                // BtnRecallEntry_Click restores it: the loaded entry is back to its one unbroken
                // line.
                Call(grb, "LbxSearchKeysList_MouseClick", lbxKeys, new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
                Assert.Equal("\n " + strSentence, ((RichTextBox)Field<object>(grb, "rtxExpandView")).Text);
                Call(grb, "BtnRecallEntry_Click", null, EventArgs.Empty);
            });
            Assert.Equal(new[] { " " + strSentence }, Entry.lstPolishTable_Lines);
            Assert.Contains("\n " + strSentence + "\n", Polish);

            // a third sentence makes a third entry; "Recall File" (after its confirmation) takes the backup's two back
            UI.Do(() => panelEditor.pnlEd_ProjectRecall.rtx.AppendText(" It rained."));
            // A third sentence appended to the manuscript and visited with the caret three past
            // the old end, inside "It rained", makes a third entry.
            Note_Edit("Chapter One", null, strChapterOne.Length + 3, "It rained");
            Assert.Equal(3, UI.Do(() => classPolishTable.NumEntries));
            // Copying the backup over the note's file and calling xDoc_Load(true) takes the table
            // back to the backup's two entries.
            File.Copy(Path.Combine(strFolder, "PolishTable", "Backup", "Backup_00_Chapter One(2).Expand"), Path.Combine(strFolder, "PolishTable", "Chapter One.Expand"), true);
            UI.Do(() => classPolishTable.xDoc_Load(true));
            Assert.Equal(2, UI.Do(() => classPolishTable.NumEntries));
            UI.Close();
            return null;
        }

        [Fact]
        public void TheBackupPeriodWritesABackup_TheBrowserListsIt_RecallEntryAndRecallFileRestoreFromIt()
        {
            App.Run(Backup_Recall, UI.NewFolder());
        }
        #endregion

        #region forced capitals
        static string ForcedCaps(string strFolder)
        {
            UI.Start(strFolder);
            // The second sentence has "mary" in lower case.
            Note_Edit("Chapter One", "The old man walked to the sea. He sat down, mary came in.", 40, "He sat down, mary came in");
            PolishCaret("down,");
            Type("\n ");
            PolishCaret(" ma");
            // With the caret after " ma", inside "mary", Shift+Alt+2 capitalises the word on the
            // second verse line.
            Key(Keys.D2, true, true);                                  // "Toggle Word Capitalizations"
            Assert.Contains("\n  Mary came in\n", Polish);
            Key(Keys.F9);
            // F9 carries "Mary" into the manuscript.
            Assert.EndsWith("He sat down, Mary came in.", Ms);

            UI.Do(() =>
            {
                groupboxPolishTable grb = groupboxPolishTable.instance;
                // The MouseEnter handler opens the forced capitals list: one panel for Mary with
                // its box checked; unchecking it turns the label to "mary".
                Call(grb, "BtnShowForceCapList_MouseEnter", groupboxPolishTable.btnShowForceCapList, EventArgs.Empty);
                Assert.True(groupboxPolishTable.grbForceCapList.Visible);
                Control pnlEntry = Assert.Single(groupboxPolishTable.grbForceCapList.Controls.Cast<Control>());
                Assert.Equal("Mary", ((Label)Field<object>(pnlEntry, "lblWord")).Text);
                CheckBox chx = (CheckBox)Field<object>(pnlEntry, "chxForced");
                Assert.True(chx.Checked);
                chx.Checked = false;
                Assert.Equal("mary", ((Label)Field<object>(pnlEntry, "lblWord")).Text);
            });
            Key(Keys.F9);
            // With the box unchecked the collapse writes "mary" again.
            Assert.EndsWith("He sat down, mary came in.", Ms);

            UI.Do(() =>
            {
                Call(groupboxPolishTable.instance, "BtnShowForceCapList_MouseEnter", groupboxPolishTable.btnShowForceCapList, EventArgs.Empty);
                // The list is opened again, and its first panel's delete handler leaves the entry
                // with no forced capitals.
                Call(groupboxPolishTable.grbForceCapList.Controls[0], "LblDeleteWord_Click", null, EventArgs.Empty);
            });
            Assert.Empty(Entry.lstForcedCapitalized);
            UI.Close();
            return null;
        }

        [Fact]
        public void ForcedCapitals_ThePopupListsTheWord_ItsCheckboxDecidesTheCollapse_DeleteRemovesIt()
        {
            App.Run(ForcedCaps, UI.NewFolder());
        }
        #endregion

        #region map and animation editor
        static IxnoBex.Button SPCButton(string strName)
        {
            // Reads a private static button field of SPC_AnimationEditor by name.
            return (IxnoBex.Button)typeof(SPC_AnimationEditor).GetField(strName, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        }

        static void Map_Wheel()
        {
            // One wheel notch up on the map; each notch multiplies the zoom by 1.1, as the asserts
            // show: 1.1 for the start view, 1.21 for the end view.
            Call(panelMap.instance, "PicMap_MouseWheel", null, new MouseEventArgs(MouseButtons.None, 0, 0, 0, 120));
        }

        static string Storyboard(string strFolder)
        {
            UI.Start(strFolder);
            string strImage = Path.Combine(strFolder, "map.png");
            // A blank 400 by 300 PNG in the folder is the map; its centre (200,150) is the start
            // focus expected.
            using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(400, 300)) bmp.Save(strImage);
            Note_Edit("Chapter One", strChapterOne, 40, strSentence);

            // New gives the loaded entry one storyboard item, which Single then requires.
            SPClick(SPCButton("btnNew"));
            UI.Do(() => { panelMap.bmpMap_Source_Load(strImage); Map_Wheel(); });
            classPolishTableItem.classMapAnimation_Item cItem = Entry.lstMapDetails.Single();
            // btnStart takes the current view, with zoom 1.1, as the start.
            SPClick(UI.Do(() => cItem.cBtns.btnStart));
            UI.Do(() =>
            {
                // A left drag from (100,100) to (60,80) moves the focus, and another notch zooms
                // in before btnEnd takes the end view.
                Call(panelMap.instance, "PicMap_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, 100, 100, 0));
                Call(panelMap.instance, "PicMap_MouseMove", null, new MouseEventArgs(MouseButtons.Left, 0, 60, 80, 0));
                Call(panelMap.instance, "PicMap_MouseUp", null, new MouseEventArgs(MouseButtons.Left, 1, 60, 80, 0));
                Map_Wheel();
            });
            SPClick(UI.Do(() => cItem.cBtns.btnEnd));
            UI.Do(() =>
            {
                IxnoBex.Button btn = cItem.cBtns.btnNumEntries;
                // Over the middle third of btnNumEntries a wheel notch changes the tens; the frame
                // count then reads 12.
                btn.MouseMove(btn, new MouseEventArgs(MouseButtons.None, 0, btn.Width / 2, 1, 0));        // middle third : tens
                btn.MouseWheel(btn, new MouseEventArgs(MouseButtons.None, 0, btn.Width / 2, 1, 120));
            });
            Assert.Equal(strImage, cItem.Filename);
            Assert.Equal(new System.Drawing.PointF(200, 150), cItem.ptfFocusCenter_Start);
            Assert.Equal(1.1f, cItem.ZoomFactor_Start, 3);
            Assert.Equal(1.21f, cItem.ZoomFactor_End, 3);
            Assert.NotEqual(cItem.ptfFocusCenter_Start, cItem.ptfFocusCenter_End);
            Assert.Equal(12, cItem.NumFrames);

            SPClick(SPCButton("btnReset"));                          // plays from the start view
            // Reset plays from the start view; the body waits for a frame past 3.
            Assert.True(UI.WaitFor(() => panelMap.Animation_Index > 3, 15000));
            int intIndex = UI.Do(() =>
            {
                IxnoBex.Button btnToggle = SPCButton("btnToggle");
                btnToggle.MouseClick(btnToggle, new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));    // pause
                // Paused, the focus zoom lies strictly between 1.1 and 1.21.
                Assert.InRange(panelMap.cEntryLoaded.fltFocus, 1.1001f, 1.2099f);
                return panelMap.Animation_Index;
            });
            Assert.InRange(intIndex, 4, 10);
            // While paused the index, between 4 and 10, must not change for a second.
            Assert.False(UI.WaitFor(() => panelMap.Animation_Index != intIndex, 1000));
            SPClick(SPCButton("btnToggle"));                         // play on to the end view
            // Played on, the animation reaches frame 11, the last of 12 counted from 0, where the
            // focus equals the end view's centre.
            Assert.True(UI.WaitFor(() => panelMap.Animation_Index == 11, 15000));
            Assert.Equal(cItem.ptfFocusCenter_End, UI.Do(() => panelMap.cEntryLoaded.ptfFocus));
            UI.Close();
            return null;
        }

        static string Storyboard_Restart(string strFolder)
        {
            UI.Start(strFolder);
            Note_Edit("Chapter One", null, 40, strSentence);
            classPolishTableItem.classMapAnimation_Item cItem = Entry.lstMapDetails.Single();
            Assert.Equal(Path.Combine(strFolder, "map.png"), cItem.Filename);
            Assert.Equal(12, cItem.NumFrames);
            Assert.Equal(1.21f, cItem.ZoomFactor_End, 3);
            // Loading the entry starts its storyboard, which plays through to frame 11.
            Assert.True(UI.WaitFor(() => panelMap.cMapAnimationDetails == cItem && panelMap.Animation_Index == 11, 15000));    // the entry's storyboard plays
            UI.Close();
            return null;
        }

        [Fact]
        public void MapStoryboard_CapturesStartAndEnd_SetsFrames_PlaysAndPauses_AndIsSavedWithTheEntry()
        {
            string strFolder = UI.NewFolder();
            App.Run(Storyboard, strFolder);
            App.Run(Storyboard_Restart, strFolder);
        }
        #endregion

        #region capitalised words lists
        static void WordList_Add(panelCapitalizedWordsList.groupboxWordListManager grb, string strWord)
        {
            // The word goes into the list's input box and Return is sent to its KeyDown handler to
            // add it.
            grb.rtxInput.Text = strWord;
            Call(grb, "RtxInput_KeyDown", grb.rtxInput, new KeyEventArgs(Keys.Return));
        }

        static string CapWords(string strFolder)
        {
            UI.Start(strFolder);
            UI.Do(() => classTabPageManager.ck_TabPage.tbPg_CapitalizedWords.BringToFront());
            // The Capitalized Words tab is brought to the front and its list must be visible
            // before any word is added.
            UI.WaitFor(() => panelCapitalizedWordsList.grbList_CapWords.Visible, 15000);
            UI.Do(() =>
            {
                panelCapitalizedWordsList.groupboxWordListManager grbCap = panelCapitalizedWordsList.grbList_CapWords;
                WordList_Add(grbCap, "mary");
                WordList_Add(grbCap, "Bob");
                WordList_Add(panelCapitalizedWordsList.grbList_Titles, "mr");
                // Words are stored in capitals and sorted, BOB before MARY; "mr" went to the
                // Titles list.
                Assert.Equal(new[] { "BOB", "MARY" }, grbCap.lst);
                for (int i = 0; i < 60; i++) WordList_Add(grbCap, "Zed" + i);
                PictureBox pic = (PictureBox)Field<object>(grbCap, "picList");
                // Hover and press at (5,2) select the top row, BOB; a wheel notch down then
                // scrolls so MARY shows in the top row.
                Call(grbCap, "PicList_MouseMove", pic, new MouseEventArgs(MouseButtons.None, 0, 5, 2, 0));
                Call(grbCap, "PicList_MouseDown", pic, new MouseEventArgs(MouseButtons.Left, 1, 5, 2, 0));
                Call(grbCap, "PicList_MouseWheel", pic, new MouseEventArgs(MouseButtons.None, 0, 5, 2, -120));     // the list scrolls: its top row now shows MARY
                ((Button)Field<object>(grbCap, "btnDelete")).PerformClick();
                Assert.Equal("MARY", grbCap.lst[0]);        // the word selected, not the one its row shows now, is deleted
                // The ZED words are removed from lst directly, so only MARY and MR remain to be
                // saved.
                grbCap.lst.RemoveAll(strWord => strWord.StartsWith("ZED"));
            });
            UI.Close();
            return null;
        }

        static string CapWords_Restart(string strFolder)
        {
            UI.Start(strFolder);
            // The lists joined with commas and split by /, then the lookups for "Mary" and "Mr".
            string strLists = UI.Do(() => string.Join(",", panelCapitalizedWordsList.grbList_CapWords.lst) + "/" + string.Join(",", panelCapitalizedWordsList.grbList_Titles.lst)
                                         + " " + panelCapitalizedWordsList.WordIs_Capitalized("Mary") + " " + panelCapitalizedWordsList.WordIs_Title("Mr"));
            UI.Close();
            return strLists;
        }

        [Fact]
        public void CapitalisedWords_AddedToBothLists_OneDeleted_AreBackAfterARestart()
        {
            string strFolder = UI.NewFolder();
            App.Run(CapWords, strFolder);
            Assert.Equal("MARY/MR True True", App.Run(CapWords_Restart, strFolder));

            // an empty Cap Words list keeps the Titles
            File.WriteAllText(Path.Combine(strFolder, "formSave_CapitalizedWords.txt"), "`MR~");
            // With the saved file rewritten to that content, Cap Words loads empty and Titles
            // still holds MR, so "Mary" is no longer capitalised.
            Assert.Equal("/MR False True", App.Run(CapWords_Restart, strFolder));
        }
        #endregion

        #region word analyzer
        static string WordAnalyzer(string strFolder)
        {
            UI.Start(strFolder);
            // "the" occurs three times and "sea" twice in the note.
            Note_Edit("Chapter One", "The old man walked to the sea. The sea was grey.", 3, "The old man walked to the sea.");
            UI.Do(() => classTabPageManager.ck_TabPage.tbPg_Word_Analyzer.BringToFront());
            groupboxWordAnalyzer grb = UI.Do(() => groupboxWordAnalyzer.instance);
            // The analyzer fills its list after its tab is shown, so the body waits for words.
            Assert.True(UI.WaitFor(() => grb.lstWords.Count > 0, 15000));
            UI.Do(() =>
            {
                // Words are lower case, in alphabetical order with counts, which puts "to" sixth.
                Assert.Equal("grey:1 man:1 old:1 sea:2 the:3 to:1 walked:1 was:1", string.Join(" ", grb.lstWords.Select(w => w.Word + ":" + w.Count)));
                MultiButtonPic_WordAnalyzer mbp = (MultiButtonPic_WordAnalyzer)Field<object>(grb, "mbpWords");
                // Rows are a measured text height plus 3 apart, so 5 rows down plus 5 pixels is
                // inside the sixth row: a height of 20 gives 5*23+5 = 120.
                int y = 5 * (TextRenderer.MeasureText("Chibougamou", MultiButtonPic_WordAnalyzer.fntWordAnalyzer).Height + 3) + 5;   // the 6th row
                // Hover and click on that row select "to", put it in the search box and set the
                // focused editor's word map to it.
                Call(mbp, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 10, y, 0));
                Call(mbp, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 10, y, 0));
                Assert.Equal("to", groupboxWordAnalyzer.cWordSelected.Word);
                Assert.Equal("to", grb.rtxSearch.Text);
                Assert.Equal("TO", formWordinator.pnlEditor_Focused.vScrBarWordMap.Word.ToUpper());
            });
            UI.Close();
            return null;
        }

        [Fact]
        public void WordAnalyzer_ListsTheFocusedNotesWordsWithCounts_AndHighlightsTheOneChosen()
        {
            App.Run(WordAnalyzer, UI.NewFolder());
        }
        #endregion

        #region debugger
        static string Debugger(string strFolder)
        {
            UI.Start(strFolder);
            panelEditor pnl = Note_Edit("Chapter One", strChapterOne, 3, "The old man walked to the sea.");
            UI.Do(() =>
            {
                // The mode label is a private static field; its context menu items are indexed by
                // enuDebuggerModes.
                Label lblMode = (Label)typeof(panelDebugger).GetField("lblModeDisplay", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                lblMode.ContextMenu.MenuItems[(int)panelDebugger.enuDebuggerModes.RtfFormatting_Show].PerformClick();
                // With "old" (4 to 6) selected, a click on the label puts the RTF of the selection
                // in the debugger editor.
                pnl.rtx.Select(4, 3);
                Call(panelDebugger.instance, "LblModeDisplay_Click", lblMode, EventArgs.Empty);
                Assert.StartsWith("{\\rtf", panelDebugger.pnlEditor.rtx.Text);
                Assert.Contains("old", panelDebugger.pnlEditor.rtx.Text);

                lblMode.ContextMenu.MenuItems[(int)panelDebugger.enuDebuggerModes.RtfFormatting_Track].PerformClick();
                // In Track mode the new selection, "sea" at 26, reaches the debugger by itself;
                // the body only waits for it.
                pnl.rtx.Select(26, 3);
            });
            Assert.True(UI.WaitFor(() => panelDebugger.pnlEditor.rtx.Text.Contains("sea"), 15000));
            UI.Close();
            return null;
        }

        [Fact]
        public void Debugger_ShowPutsTheRtfOfTheSelection_TrackFollowsTheSelection()
        {
            App.Run(Debugger, UI.NewFolder());
        }
        #endregion

        #region rules
        static string ExpandFormat(string strFolder)
        {
            UI.Start(strFolder);
            ChapterOne();
            UI.Do(() =>
            {
                classPolishTableItem cEntry = groupboxPolishTable.cEntryLoaded;
                // Lines, forced capitals and a storyboard are set straight on the loaded entry.
                cEntry.lstPolishTable_Lines = new System.Collections.Generic.List<string> { " He sat down,", " and the waves came in" };
                cEntry.ForceCap_Set("Waves", true);
                // ForceCap_Set keeps only words of the sentence, so "gone" is dropped and "Waves"
                // stays.
                cEntry.ForceCap_Set("gone", false);                  // not a word of the sentence : not kept
                classPolishTableItem.classMapAnimation_Item cMap = new classPolishTableItem.classMapAnimation_Item();
                cMap.Filename = "maps/coast.png";
                cMap.ptfFocusCenter_Start = new System.Drawing.PointF(10.5f, 20.25f);
                cMap.ZoomFactor_Start = 1.5f;
                cMap.ptfFocusCenter_End = new System.Drawing.PointF(30, 40);
                cMap.ZoomFactor_End = 2.25f;
                cMap.NumFrames = 7;
                cEntry.lstMapDetails.Add(cMap);
                // Display shows the entry, keep text is appended after it, and xDoc_Save writes
                // the file.
                groupboxPolishTable.Display();
                groupboxPolishTable.pnlEditor.rtx.AppendText("\n- keep this");
                classPolishTable.xDoc_Save();

                // xDoc_Load(true) reads the file back into new objects: the entry Search finds is
                // not the one saved.
                classPolishTable.xDoc_Load(true);
                classPolishTableItem cLoaded = classPolishTable.Search(strSentence);
                Assert.NotSame(cEntry, cLoaded);
                Assert.Equal(2, classPolishTable.NumEntries);
                Assert.Equal(" " + strSentence, cLoaded.SourceText);
                Assert.Equal(cEntry.lstPolishTable_Lines, cLoaded.lstPolishTable_Lines);
                Assert.Equal("Waves:True", string.Join(",", cLoaded.lstForcedCapitalized.Select(c => c.Word + ":" + c.Force)));
                classPolishTableItem.classMapAnimation_Item cMapLoaded = cLoaded.lstMapDetails.Single();
                Assert.Equal("maps/coast.png", cMapLoaded.Filename);
                Assert.Equal(new System.Drawing.PointF(10.5f, 20.25f), cMapLoaded.ptfFocusCenter_Start);
                Assert.Equal(new System.Drawing.PointF(30, 40), cMapLoaded.ptfFocusCenter_End);
                // Compared exactly; 10.5, 20.25, 1.5 and 2.25 are exact in binary floating point.
                Assert.Equal(1.5f, cMapLoaded.ZoomFactor_Start);
                Assert.Equal(2.25f, cMapLoaded.ZoomFactor_End);
                Assert.Equal(7, cMapLoaded.NumFrames);
                Assert.Contains("keep this", classPolishTable.KeepText);
            });

            // a file without the later nodes (forced caps, tentative, map) still gives its entries
            File.WriteAllText(Path.Combine(strFolder, "PolishTable", "Chapter Two.Expand"),
                "<PolishTable><Version>1.1</Version><Entries><Node_0><DateTime>20200101120000</DateTime><SourceText>Rain fell.</SourceText>"
                + "<Key>rain fell</Key><ArrLines><Line> Rain</Line><Line> fell.</Line></ArrLines></Node_0></Entries><KeepText /></PolishTable>");
            // Written before Note_Edit opens Chapter Two, the older file gives its one entry with
            // lines " Rain" and " fell.".
            Note_Edit("Chapter Two", "Rain fell.", 2, "Rain fell.");
            Assert.Equal(new[] { " Rain", " fell." }, Entry.lstPolishTable_Lines);
            Assert.Equal(1, UI.Do(() => classPolishTable.NumEntries));
            UI.Close();
            return null;
        }

        [Fact]
        public void ExpandFile_EntriesLinesForcedCapsStoryboardAndKeepText_RoundTrip_AndAnOlderFileLoads()
        {
            App.Run(ExpandFormat, UI.NewFolder());
        }

        static string CollapseRules(string strFolder)
        {
            UI.Start(strFolder);
            Note_Edit("Chapter One", "The old man walked to the sea. He sat down, mary came in.", 40, "He sat down, mary came in");
            // Replaces the entry's lines with " He sat down," and strLine2, sets forced capitals
            // from arrCaps (a leading "-" means forced lower), shows the entry, collapses with F9
            // and returns the manuscript from five characters before "He sat", which starts at
            // "sea. ".
            Func<string, string[], string> fnCollapse = (strLine2, arrCaps) =>
            {
                UI.Do(() =>
                {
                    classPolishTableItem cEntry = groupboxPolishTable.cEntryLoaded;
                    cEntry.lstPolishTable_Lines = new System.Collections.Generic.List<string> { " He sat down,", strLine2 };
                    cEntry.lstForcedCapitalized.Clear();
                    foreach (string strCap in arrCaps) cEntry.ForceCap_Set(strCap.TrimStart('-'), !strCap.StartsWith("-"));
                    groupboxPolishTable.pnlEditor.rtx.Focus();
                    groupboxPolishTable.Display();
                });
                Key(Keys.F9);
                return Ms.Substring(Ms.IndexOf("He sat") - 5);
            };
            Assert.Equal("sea. He sat down, mary came in.", fnCollapse(" Mary came in", new string[0]));        // a line's capital is lowered
            Assert.Equal("sea. He sat down, Mary came in.", fnCollapse(" Mary came in", new[] { "Mary" }));     // unless forced
            Assert.Equal("sea. He sat down, Mary came in.", fnCollapse(" mary came in", new[] { "MARY" }));     // wherever the word stands
            Assert.Equal("sea. He sat down, mary came in.", fnCollapse(" Mary came in", new[] { "-mary" }));    // forced lower
            Assert.Equal("sea. He sat down, mary came in.", fnCollapse(" mary came in", new[] { "-he", "Mar" })); // first word stays, whole words only
            UI.Close();
            return null;
        }

        [Fact]
        public void Collapse_FollowsForcedCapitals_KeepsTheSentencesFirstCapital_AndTheManuscriptsFullStop()
        {
            App.Run(CollapseRules, UI.NewFolder());
        }

        static string BackupRotation(string strFolder)
        {
            UI.Start(strFolder);
            ChapterOne();
            // The options keep two backup files, so names go 00, 01 and round to 00 again.
            UI.Do(() => formWordinator.grbOptions.Integer_Backup_Files_Total_Number = 2);
            string strBackupDir = Path.Combine(strFolder, "PolishTable", "Backup");
            // The newest file by last write time; the 50 ms wait between ticks keeps the times
            // apart.
            Func<string> fnNewest = () => Directory.GetFiles(strBackupDir).OrderBy(File.GetLastWriteTimeUtc).Select(Path.GetFileName).Last();
            for (int i = 0; i < 3; i++)
            {
                UI.Do(() => classBackUp_KeepText.instance.tmrBackUp_KeepText_Tick(null, EventArgs.Empty));
                // i = 0 gives Backup_00, i = 1 Backup_01, and i = 2 Backup_00 again (2 % 2 = 0),
                // written over the oldest.
                Assert.Equal("Backup_0" + (i % 2) + "_Chapter One(2).Expand", fnNewest());
                UI.Wait(50);
            }
            // After three ticks only the two names exist.
            Assert.Equal("Backup_00_Chapter One(2).Expand|Backup_01_Chapter One(2).Expand", Backups(strFolder));
            UI.Close();
            return null;
        }

        [Fact]
        public void Backups_RotateThroughTheNumberOfFilesTheOptionsKeep()
        {
            App.Run(BackupRotation, UI.NewFolder());
        }
        #endregion
    }
}
