/*
 * Drives the running Wordinator window through its Memory Restore and Edit Recall panels. Each
 * Fact writes a small project, and for Edit Recall also snapshot history files, into a fresh
 * folder. It then hands a body method to App.Run, which starts the UI on that folder, acts on
 * controls through UI.Do and Raise, and closes it. A body returns a string so the Fact can compare
 * state seen inside the run. A second App.Run on the same folder checks what the first one saved
 * at its close. Note and Note_Edit read the live note list, so they only work after UI.Start has
 * loaded the project.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static Wordinator.Tests.UI;

namespace Wordinator.Tests
{
    /// <summary>
    /// Memory Restore (the 10-cell rich-text clipboard) and Edit Recall (snapshots, replay, date jump, word search, recall)
    /// </summary>
    public class RecallTests
    {
        #region helpers (NovelFormatterTests uses them too)
        /// <summary>
        /// project "Short Stories" in the folder : a parent note "Novel" with one chapter note per text, each linked to its .rtf file
        /// </summary>
        internal static void Project_Write(string strFolder, params string[] strChapters)
        {
            // Collects one Note element per chapter; they are nested under the "Novel" note when
            // the project file is written below.
            string strNotes = "";
            for (int i = 0; i < strChapters.Length; i++)
            {
                // A throwaway RichTextBox turns the plain chapter text into real RTF, so the
                // editor later loads a genuine rich-text file. The using disposes it on each pass.
                using (RichTextBox rtx = new RichTextBox())
                {
                    rtx.Text = strChapters[i];
                    // Chapter files are numbered from 1: text index 0 becomes "Chapter 1.rtf",
                    // which matches the Title and Chapter attributes written next.
                    rtx.SaveFile(Path.Combine(strFolder, "Chapter " + (i + 1) + ".rtf"));
                }
                // Day goes up by one per chapter, starting at 17, so chapter 1 falls on day 17 and
                // chapter 2 on day 18. All chapters share the POV, year, month and the 9:30 time.
                strNotes += "<Note Title=\"Chapter " + (i + 1) + "\" File_Toggle=\"True\" Chapter=\"" + (i + 1) + "\" POV=\"Ann\" Year=\"1990\" Month=\"5\" Day=\"" + (17 + i) + "\" Hour=\"9\" Minute=\"30\" />";
            }
            File.WriteAllText(Path.Combine(strFolder, "Short Stories.WordinatorProject"),
                "<WordinatorProject Version=\"1\"><Note Title=\"Short Stories\"><Note Title=\"Novel\">" + strNotes + "</Note></Note></WordinatorProject>");
        }

        /// <summary>
        /// First throws when no loaded note has that title, so a mistyped title fails the test at
        /// once instead of returning null.
        /// </summary>
        internal static classNotesInfo Note(string strTitle) => classNotesInfo.lst.First(c => c.Title == strTitle);

        /// <summary>
        /// opens the note in its editor and clicks into its text
        /// </summary>
        internal static panelEditor Note_Edit(string strTitle)
        {
            // Edit_Start comes first because pnlEditor is only read afterwards. Each step looks
            // the note up again by title rather than holding it.
            Note(strTitle).Edit_Start();
            Note(strTitle).pnlEditor.rtx.Focus();
            return Note(strTitle).pnlEditor;
        }

        /// <summary>
        /// The click count is always 1. intDelta carries the wheel: 120 is one notch up and -120
        /// one notch down, as the browse and viewer steps below use.
        /// </summary>
        static MouseEventArgs Mouse(MouseButtons eButton, int x, int y, int intDelta = 0) => new MouseEventArgs(eButton, 1, x, y, intDelta);
        static groupboxMemoryRestore grbMem => groupboxMemoryRestore.instance;
        /// <summary>
        /// The text of the entry the Memory Restore box currently shows, read from its private rtx
        /// field.
        /// </summary>
        static string MemShown => Field<RichTextBox>(grbMem, "rtx").Text;
        static groupboxEditRecall grbER => groupboxEditRecall.instance;
        static string ERShown => groupboxEditRecall.rtx.Text;
        #endregion

        #region Memory Restore
        /// <summary>
        /// brings the Memory Restore tab forward and clicks its cell 3 on the cell strip
        /// </summary>
        static PictureBox Cell3_Select()
        {
            // The tab comes to the front before the strip is clicked, as a user would see it.
            classTabPageManager.ck_TabPage.tbPg_Memory_Restore.BringToFront();
            PictureBox picCells = Field<PictureBox>(grbMem, "picSelector");
            // Rows on the cell strip are 22 pixels tall. y = 2*22+5 lies 5 pixels into the third
            // row (index 2), which is cell 3. A pointer move is raised before the click, as a real
            // pointer would arrive there first.
            Raise(picCells, "OnMouseMove", Mouse(MouseButtons.None, 5, 2 * 22 + 5));
            Raise(picCells, "OnMouseClick", Mouse(MouseButtons.Left, 5, 2 * 22 + 5));
            return picCells;
        }

        /// <summary>
        /// Stores two selections into cell 3, one with the Store button and one with Alt+3, and
        /// checks the caption and the shown entry after each. It then checks that Recall inserts
        /// only once the user type is developer.
        /// </summary>
        static string MemoryStoreRecall_Body(string strFolder)
        {
            UI.Start(strFolder);
            UI.Do(() =>
            {
                panelEditor pnl = Note_Edit("Chapter 1");
                Cell3_Select();
                // In "The cat sat. The dog ran." the characters from 4, for 7, are "cat sat".
                pnl.rtx.Select(4, 7);
                Raise(Field<Control>(grbMem, "btn_Store"), "OnClick", EventArgs.Empty);
                // The caption names the cell, then the shown position over the entry count. One
                // store already reads 2/2, so cell 3 held one entry beforehand.
                Assert.Equal("Memory : 3  (2/2)", grbMem.Text);
                Assert.Equal("cat sat", MemShown);

                // From 17, for 7, is "dog ran".
                pnl.rtx.Select(17, 7);
                // Alt+3 typed in the editor stores into cell 3 just as the button did, so the
                // count goes to 3/3 and the newest entry is shown.
                Raise(pnl.rtx, "OnKeyDown", new KeyEventArgs(Keys.Alt | Keys.D3));
                Assert.Equal("Memory : 3  (3/3)", grbMem.Text);
                Assert.Equal("dog ran", MemShown);

                // An empty selection at the very end, so a recall appends.
                pnl.rtx.Select(pnl.rtx.TextLength, 0);
                Raise(Field<Control>(grbMem, "btn_Recall"), "OnClick", EventArgs.Empty);
                Assert.Equal("The cat sat. The dog ran.", pnl.rtx.Text);                         // a guest cannot recall
                // Sets the user type directly, without going through the login panel.
                formWordinator.eUserType = enuUserType.developer;
                Raise(Field<Control>(grbMem, "btn_Recall"), "OnClick", EventArgs.Empty);
                // The shown entry is inserted at the caret with nothing added between: "ran."
                // followed straight by "dog ran".
                Assert.Equal("The cat sat. The dog ran.dog ran", pnl.rtx.Text);
            });
            UI.Close();
            return null;
        }

        static string MemoryRestart_Body(string strFolder)
        {
            string str;
            UI.Start(strFolder);
            // After a restart the caption reads "(1/3)": the three entries came back, and the
            // shown position starts at the first.
            str = UI.Do(() => grbMem.Text);
            UI.Do(() => Field<ScrollBar>(grbMem, "vScrBar").Value = 2);                     // the latest entry
            str += " " + UI.Do(() => MemShown);
            UI.Close();
            return str;
        }

        [Fact]
        public void Memory_StoreByButtonAndAlt3_RecallInsertsForALoggedInUserOnly_AndTheCellsAreBackAfterARestart()
        {
            string strFolder = UI.NewFolder();
            Project_Write(strFolder, "The cat sat. The dog ran.");
            // This first run has to close for the cells to be written to disk; the .MemRes file
            // beside the project is checked before the second run reads it.
            App.Run(MemoryStoreRecall_Body, strFolder);
            Assert.True(File.Exists(Path.Combine(strFolder, "Short Stories.MemRes")));
            Assert.Equal("Memory : 3  (1/3) dog ran", App.Run(MemoryRestart_Body, strFolder));
        }

        static string MemoryBrowse_Body(string strFolder)
        {
            UI.Start(strFolder);
            // Waits up to 15 s for the start-up search panel to hide before acting.
            Assert.True(UI.WaitFor(() => !Field<bool>(grbMem, "bolShowSearchPanel"), 15000));   // the search panel shown at the start hides, its tab still behind
            UI.Do(() =>
            {
                panelEditor pnl = Note_Edit("Chapter 1");
                PictureBox picCells = Cell3_Select();
                pnl.rtx.Select(4, 7);
                // Store is called directly this time, leaving cell 3 at 3 entries with "dog ran"
                // shown last.
                grbMem.Store();
                pnl.rtx.Select(17, 7);
                grbMem.Store();

                // One notch up on the Recall button steps back one entry, from "dog ran" to "cat
                // sat".
                Raise(Field<Control>(grbMem, "btn_Recall"), "OnMouseWheel", Mouse(MouseButtons.None, 0, 0, 120));   // browse back
                Assert.Equal("cat sat", MemShown);
                // Deleting the shown "cat sat" leaves 2 entries, and the box moves to "dog ran" at
                // 2/2.
                Raise(Field<Control>(grbMem, "btn_Delete"), "OnClick", EventArgs.Empty);
                Assert.Equal("Memory : 3  (2/2)", grbMem.Text);
                Assert.Equal("dog ran", MemShown);

                // The right button on cell 3 opens the heading text box over that row.
                Raise(picCells, "OnMouseDown", Mouse(MouseButtons.Right, 5, 2 * 22 + 5));        // rename
                TextBox txtHeading = Field<TextBox>(picCells, "txtHeading");
                Assert.True(txtHeading.Visible);
                txtHeading.Text = "Animals";
                // Return is handled on key up: it takes the typed heading and hides the box.
                Raise(txtHeading, "OnKeyUp", new KeyEventArgs(Keys.Return));
                Assert.False(txtHeading.Visible);

                // One notch up over cell 3 swaps it with the row above. "Heading 2" and the
                // renamed "Animals" change places, giving "Heading 1,Animals,Heading 2,Heading 4".
                Raise(picCells, "OnMouseWheel", Mouse(MouseButtons.None, 5, 2 * 22 + 5, 120));   // reorder : one up
                Assert.Equal("Heading 1,Animals,Heading 2,Heading 4", string.Join(",", groupboxMemoryRestore.lstMemoryCells.Take(4).Select(c => c.Heading)));

                // Selects the first row (y 5) so that the search below has to move away from it.
                Raise(picCells, "OnMouseMove", Mouse(MouseButtons.None, 5, 5));
                Raise(picCells, "OnMouseClick", Mouse(MouseButtons.Left, 5, 5));
                Raise(Field<Control>(grbMem, "btnSearch"), "OnMouseEnter", EventArgs.Empty);       // hovering the search button shows the search panel
                Panel pnlSearch = Field<Panel>(grbMem, "pnlSearch");
                Assert.True(pnlSearch.Visible);
                Assert.Equal(grbMem.PointToScreen(pnlSearch.Location), pnlSearch.PointToScreen(System.Drawing.Point.Empty));   // on screen where it is laid out
                RichTextBox rtxSearch = Field<RichTextBox>(grbMem, "rtxSearch");
                rtxSearch.Text = "dog ran";
                Raise(rtxSearch, "OnKeyDown", new KeyEventArgs(Keys.Return));
                // One match over all cells is reported as "Search(1/1)".
                Assert.Equal("Search(1/1)", Field<Label>(grbMem, "lblSearch").Text);
                // Index 1 is the second row, where the reordered "Animals" cell that holds "dog
                // ran" now sits. The search switched the selection there from the first row.
                Assert.Equal(1, grbMem.Index);
                Assert.Equal("dog ran", MemShown);
                rtxSearch.Text = "owl";
                Raise(rtxSearch, "OnKeyDown", new KeyEventArgs(Keys.Return));
                Assert.Equal("\"owl\" not found", Field<Label>(grbMem, "lblSearch").Text);
            });
            UI.Close();
            return null;
        }

        [Fact]
        public void Memory_BrowseDeleteRenameReorderAndSearchTheCells()
        {
            string strFolder = UI.NewFolder();
            Project_Write(strFolder, "The cat sat. The dog ran.");
            App.Run(MemoryBrowse_Body, strFolder);
        }

        static string MemResFile_Body(string strFolder)
        {
            string str;
            UI.Start(strFolder);
            // Lists every loaded cell as heading, colon, then its entries as
            // Rtf/Source/CanBeEdited, with entries joined by ";" and cells joined by " | ".
            str = UI.Do(() => string.Join(" | ", groupboxMemoryRestore.lstMemoryCells.Select(c =>
                c.Heading + ":" + string.Join(";", Enumerable.Range(0, c.Count).Select(i => c.Peek(i).Rtf + "/" + c.Peek(i).Source + "/" + c.Peek(i).CanBeEdited)))));
            UI.Close();
            return str;
        }

        [Fact]
        public void MemResFile_LoadsHeadingsAndEntries_KeepsRtfHoldingUnderscores_StripsTheMarkOfShortEntries_AndSavesThemBack()
        {
            string strFolder = UI.NewFolder();
            Project_Write(strFolder, "The cat sat.");
            // An RTF body whose text holds underscores, to check that only a leading underscore is
            // ever dropped.
            string strRtf = @"{\rtf1\ansi a_Paragraph_break_b\par}";
            // A hand-written save with two cells: one full entry carrying Rtf, Source and
            // CanBeEdited False, and one entry given only as Text.
            File.WriteAllText(Path.Combine(strFolder, "Short Stories.MemRes"),
                "<root><grbMemoryRestore>"
                + "<MemCell_1><Heading_>_Quotes</Heading_><EntryList_><entry_0><Rtf>" + strRtf + "</Rtf><DateTime>x</DateTime><Source>book</Source><CanBeEdited>False</CanBeEdited></entry_0></EntryList_></MemCell_1>"
                + "<MemCell_2><Heading_>_Old</Heading_><EntryList_><entry_0><Text>_plain note</Text></entry_0></EntryList_></MemCell_2>"
                + "</grbMemoryRestore></root>");
            // Both headings lose their leading "_" and the Rtf is kept as written. The Text-only
            // entry comes back through Rtf as "plain note", with an empty Source and CanBeEdited
            // True. With just two cells listed, the loaded list holds only the cells in the file.
            string strExpected = "Quotes:" + strRtf + "/book/False | Old:plain note//True";
            Assert.Equal(strExpected, App.Run(MemResFile_Body, strFolder));
            // The second run reads the file the first run wrote at its close, so the saved form
            // has to load to the same string.
            Assert.Equal(strExpected, App.Run(MemResFile_Body, strFolder));     // as saved at the close
        }
        #endregion

        #region Edit Recall
        /// <summary>
        /// shows the Edit Recall tab (Record is on), and opens the note
        /// </summary>
        static panelEditor Recording_Start(string strTitle)
        {
            classTabPageManager.ck_TabPage.tbPg_EditRecall.BringToFront();
            panelEditor pnl = Note_Edit(strTitle);
            // The toggle's caption has to read "Recording" at start, since capturing snapshots
            // depends on it.
            Assert.Equal("Recording", Field<CheckBox>(grbER, "chxToggle").Text);
            return pnl;
        }

        /// <summary>
        /// Always edits Chapter 1: it replaces intLength characters from intStart with strText. An
        /// empty strText with length 0 only places the caret.
        /// </summary>
        static void Type(int intStart, int intLength, string strText)
        {
            panelEditor pnl = Note("Chapter 1").pnlEditor;
            pnl.rtx.Focus();
            pnl.rtx.Select(intStart, intLength);
            pnl.rtx.SelectedText = strText;
        }

        static string Capture_Body(string strFolder)
        {
            UI.Start(strFolder);
            // The note text is 25 characters long, so position 25 is its end and " A bird sang."
            // is appended.
            UI.Do(() => { Recording_Start("Chapter 1"); Type(25, 0, " A bird sang."); });
            // NumEntries counts stored snapshots. 15 s leaves time for the typing pause after
            // which a snapshot is taken.
            Assert.True(UI.WaitFor(() => classEditRecall_FileSystem.NumEntries == 1, 15000));          // after the pause
            // The history file is named after the note title plus "_000000".
            Assert.True(File.Exists(Path.Combine(strFolder, "EditRecallFiles", "Chapter 1_000000.EditRecall")));
            Assert.Contains("The cat sat. The dog ran. A bird sang.", UI.Do(() => ERShown));
            // Characters 4 to 6 are "cat", so this makes "The fox sat." and a second snapshot.
            UI.Do(() => Type(4, 3, "fox"));
            Assert.True(UI.WaitFor(() => classEditRecall_FileSystem.NumEntries == 2, 15000));
            UI.Do(() =>
            {
                Assert.Contains("The fox sat.", ERShown);
                Raise(Field<Control>(grbER, "vBar"), "OnMouseWheel", Mouse(MouseButtons.None, 0, 0, -120)); // Source ticked : no Polish Table snapshot, the viewer stays on the last
                // The caption shows the snapshot position over the count, here unchanged in both
                // wheel directions.
                Assert.Contains(":(1 / 2)", grbER.Text);
                Raise(Field<Control>(grbER, "vBar"), "OnMouseWheel", Mouse(MouseButtons.None, 0, 0, 120));
                Assert.Contains(":(1 / 2)", grbER.Text);
                Field<CheckBox>(grbER, "chxSource").Checked = false;                                      // main text, not Polish Table : steps on
                Raise(Field<Control>(grbER, "vBar"), "OnMouseWheel", Mouse(MouseButtons.None, 0, 0, 120));  // (a plain MouseEventArgs, as Mono sends)
                Assert.Contains("The fox sat.", ERShown);
                // +120 steps back to the older snapshot and -120 steps forward again.
                Raise(Field<Control>(grbER, "vBar"), "OnMouseWheel", Mouse(MouseButtons.None, 0, 0, 120));
                Assert.Contains("The cat sat.", ERShown);
                Raise(Field<Control>(grbER, "vBar"), "OnMouseWheel", Mouse(MouseButtons.None, 0, 0, -120));
                Assert.Contains("The fox sat.", ERShown);
                Raise(Field<Control>(grbER, "nudEnd"), "OnDoubleClick", EventArgs.Empty);                 // End := the shown one
                Raise(Field<Control>(grbER, "btnReplay_Toggle"), "OnClick", EventArgs.Empty);
            });
            // The replay has to show the older "cat" text first and then reach the End snapshot
            // with "fox". Both are polled because replay runs on its own timing.
            Assert.True(UI.WaitFor(() => ERShown.Contains("The cat sat."), 15000));
            Assert.True(UI.WaitFor(() => ERShown.Contains("The fox sat."), 15000));
            UI.Do(() =>
            {
                // The second click stops the replay before the search starts.
                Raise(Field<Control>(grbER, "btnReplay_Toggle"), "OnClick", EventArgs.Empty);
                RichTextBox rtxSearch = Field<RichTextBox>(grbER, "rtxSearch");
                rtxSearch.Text = "fox";
                // The search starts on key up of Return, and its results arrive later, hence the
                // wait.
                Raise(rtxSearch, "OnKeyUp", new KeyEventArgs(Keys.Return));
            });
            // The results hold snapshot indexes: "1" means that only the second snapshot contains
            // "fox".
            Assert.True(UI.WaitFor(() => string.Join(",", groupboxEditRecall.lstSearchResults_Rtx) == "1", 15000));
            UI.Do(() =>
            {
                // Shows the first snapshot (index 0), which has "cat" and no "fox".
                Field<ScrollBar>(grbER, "vBar").Value = 0;
                Type(2, 0, "");                                                                            // caret in the first sentence
            });
            // Recall acts on the sentence at the caret, so this waits until the grammar parse
            // reports a valid sentence there.
            Assert.True(UI.WaitFor(() => Note("Chapter 1").pnlEditor.cGrammar.cClauseByType(enuClause_Types.Sentence).Valid, 15000));
            UI.Do(() =>
            {
                Raise(Field<Control>(grbER, "btn_Recall"), "OnClick", EventArgs.Empty);
                string strText = Note("Chapter 1").pnlEditor.rtx.Text;
                // The whole first snapshot now stands where "The fox sat." was, followed by the
                // note's next sentence, so "fox" is gone.
                Assert.StartsWith("The cat sat. The dog ran. A bird sang. The dog ran.", strText);
                Assert.DoesNotContain("fox", strText);
            });
            UI.Close();
            return null;
        }

        [Fact]
        public void EditRecall_TypingThenAPauseStoresASnapshot_TheViewerStepsAndReplays_SearchFindsIt_RecallPutsItBack()
        {
            string strFolder = UI.NewFolder();
            Project_Write(strFolder, "The cat sat. The dog ran.");
            App.Run(Capture_Body, strFolder);
        }

        /// <summary>
        /// snapshot history of a note as earlier sessions wrote it : (yyyyMMddHHmmss, text) pairs
        /// </summary>
        static void History_Write(string strFolder, string strTitle, params string[] strEntries)
        {
            string strDirectory = Path.Combine(strFolder, "EditRecallFiles");
            Directory.CreateDirectory(strDirectory);
            string strXml = "";
            // Entries come in date/text pairs, so the loop steps by 2. An odd count throws
            // IndexOutOfRangeException on the missing text.
            for (int i = 0; i < strEntries.Length; i += 2)
                using (RichTextBox rtx = new RichTextBox())
                {
                    rtx.Text = strEntries[i + 1];
                    // The RTF is XML-escaped so that it stays inside its Rtf element.
                    // IsPolishTable_Source False marks each entry as main text, which the viewer
                    // shows with Source unticked.
                    strXml += "<Entry><DateTime>" + strEntries[i] + "</DateTime><StartIndex>0</StartIndex><Rtf>" + System.Security.SecurityElement.Escape(rtx.Rtf) + "</Rtf><IsPolishTable_Source>False</IsPolishTable_Source></Entry>";
                }
            // One history file per note, named the way the capture test found it.
            File.WriteAllText(Path.Combine(strDirectory, strTitle + "_000000.EditRecall"), "<root><list>" + strXml + "</list></root>");
        }

        static string History_Body(string strFolder)
        {
            string str;
            UI.Start(strFolder);
            UI.Do(() =>
            {
                Recording_Start("Chapter 1");
                Assert.Contains("The owl sat.", ERShown);                          // the latest
                // Sets a date of 2024/06/01 12:00 through the five counters; each change moves the
                // viewer.
                string[] strFields = { "nudCounter_Year", "nudCounter_Month", "nudCounter_Day", "nudCounter_Hour", "nudCounter_Minute" };
                int[] intValues = { 2024, 6, 1, 12, 0 };
                for (int i = 0; i < strFields.Length; i++) Field<NumericUpDown>(grbER, strFields[i]).Value = intValues[i];
                Assert.Contains("The fox sat.", ERShown);                          // the first at or after 2024/06/01 12:00
                Assert.Contains("2024/06/01 12:30:00", ERShown);
            });
            // Expected "3 0,0,1,1,3": only Chapter 1's three entries are loaded, not those of
            // "Chapter 10". By date, 2023 lies before all entries → 0, an exact 2024-01-01
            // 10:00:00 → 0, one second later → 1, an exact 2024-06-01 12:30 → 1, and 2099 lies
            // past all of them → 3, the count.
            str = UI.Do(() => classEditRecall_FileSystem.NumEntries + " " + string.Join(",", new[] {
                "20230101000000", "20240101100000", "20240101100001", "20240601123000", "20990101000000" }.Select(classEditRecall_FileSystem.EntryIndex_ByDateTime)));
            Assert.True(UI.WaitFor(() => classBT_EditRecall.BinTree_GetRecord("owl") != null, 15000));  // the word index is built
            // Each word's list of entry indexes is sorted before it is joined, so only which
            // entries hold the word is checked: cat → 0, owl → 2, sat → 0,1,2.
            str += " | " + UI.Do(() => string.Join(" ", new[] { "cat", "owl", "sat" }.Select(strWord => string.Join(",", classBT_EditRecall.LL_GetList(classBT_EditRecall.BinTree_GetRecord(strWord).LL).OrderBy(i => i)))));
            // Typing "Then " at the start makes a fourth snapshot, which has to be added after the
            // three loaded from history.
            UI.Do(() => Type(0, 0, "Then "));
            Assert.True(UI.WaitFor(() => classEditRecall_FileSystem.NumEntries == 4, 15000));
            UI.Close();
            return str;
        }

        [Fact]
        public void EditRecall_ADateAndTimeJumpsToTheFirstSnapshotAtOrAfterIt_HistoryFilesOfTheNoteAreFoundAndAppended_EverySnapshotIsIndexed()
        {
            string strFolder = UI.NewFolder();
            Project_Write(strFolder, "The cat sat.");
            History_Write(strFolder, "Chapter 1", "20240101100000", "The cat sat.", "20240601123000", "The fox sat.", "20250101080000", "The owl sat.");
            History_Write(strFolder, "Chapter 10", "20240101100000", "An ant.", "20240101100000", "An ant.");     // another note, a longer name

            Assert.Equal("3 0,0,1,1,3 | 0 2 0,1,2", App.Run(History_Body, strFolder));
            // Counting "<Entry>" by splitting: a split gives one piece more than there are
            // separators. The file has to hold four entries, the three written and the new one.
            Assert.Equal(4, File.ReadAllText(Path.Combine(strFolder, "EditRecallFiles", "Chapter 1_000000.EditRecall")).Split(new[] { "<Entry>" }, StringSplitOptions.None).Length - 1);
        }
        #endregion
    }
}
