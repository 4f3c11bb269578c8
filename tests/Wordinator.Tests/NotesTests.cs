/*
 * Exercises the notes table, its control strip and inline editor, links between notes and files,
 * project save and reopen, searches, KeepText backups, user-type limits and the IxnoBex drawn
 * controls. Each scenario runs in a started app on a fresh folder and reaches the UI as a user
 * would. Mouse events go to the table's veneer picture box, and a cell edit is a right click
 * followed by typed text and a key. Menu items are found by caption after the menu's popup has
 * run. Rows and Tree turn the note hierarchy into strings, so order and saved fields can be
 * compared, even across two runs on one folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using static Wordinator.Tests.UI;

namespace Wordinator.Tests
{
    public class NotesTests
    {
        #region helpers
        static Point Center(Rectangle rec)
        {
            // Integer division rounds down: a rectangle at (10, 20) sized 7x5 gives (13, 22).
            return new Point(rec.Left + rec.Width / 2, rec.Top + rec.Height / 2);
        }

        static MouseEventArgs Mouse(Point pt, MouseButtons btn = MouseButtons.Left, int intDelta = 0)
        {
            // A move carries no button and zero clicks; any other button gives one click.
            return new MouseEventArgs(btn, btn == MouseButtons.None ? 0 : 1, pt.X, pt.Y, intDelta);
        }

        /// <summary>
        /// a click on an SPContainer at a point of its view, as its picture box reports it
        /// </summary>
        static void Click(IxnoBex.SPContainer pnl, Point pt, MouseButtons btn = MouseButtons.Left)
        {
            // The pointer moves onto the point before the press, as a real mouse would, then down,
            // up and click follow in that order.
            pnl.pic_MouseMove(pnl.pic, Mouse(pt, MouseButtons.None));
            pnl.pic_MouseDown(pnl.pic, Mouse(pt, btn));
            pnl.pic_MouseUP(pnl.pic, Mouse(pt, btn));
            pnl.pic_MouseClick(pnl.pic, Mouse(pt, btn));
        }

        static void Wheel(IxnoBex.SPContainer pnl, Point pt, int intDelta)
        {
            // Moves to the point first, then sends the wheel delta; the tests use 120 or -120 for
            // one notch.
            pnl.pic_MouseMove(pnl.pic, Mouse(pt, MouseButtons.None));
            pnl.pic_MouseWheel(pnl.pic, Mouse(pt, MouseButtons.None, intDelta));
        }

        /// <summary>
        /// true when the container shows something else than its back colour in the middle of the element
        /// </summary>
        static bool Shows(IxnoBex.SPContainer pnl, IxnoBex.SweepPrune_Object obj)
        {
            // Scans the middle row of the drawn rectangle, one pixel in from each side, and
            // compares ARGB values because Color equality also compares names.
            Bitmap bmp = pnl.MyImage;
            Rectangle rec = obj.recDraw;
            for (int x = rec.Left + 1; x < rec.Right - 1; x++)
                if (bmp.GetPixel(x, rec.Top + rec.Height / 2).ToArgb() != pnl.BackColor.ToArgb()) return true;
            return false;
        }

        static panelFileExplorer.panelSPFileExplorer Table { get { return formWordinator.pnlFileExplorer; } }
        static groupboxFileExplorer.panelSPFileExplorer_Controls Strip { get { return groupboxFileExplorer.panelSPFileExplorer_Controls.instance; } }
        /// <summary>
        /// cParent is the note whose children the table shows; going down into a note or back up
        /// changes it.
        /// </summary>
        static classNotesInfo Parent { get { return panelFileExplorer.panelSPFileExplorer.cParent; } }

        /// <summary>
        /// the mouse on the notes table : the events of its zoom veneer, which hands them to the table
        /// </summary>
        static void TableMouse(Point pt, MouseButtons btn, bool bolDouble = false)
        {
            // picVeneer is private, so it is read by reflection; move, down, up and click follow
            // in turn, with a double click added on request.
            PictureBox pic = Field<PictureBox>(panelFileExplorer.instance, "picVeneer");
            Raise(pic, "OnMouseMove", Mouse(pt, MouseButtons.None));
            Raise(pic, "OnMouseDown", Mouse(pt, btn));
            Raise(pic, "OnMouseUp", Mouse(pt, btn));
            Raise(pic, "OnMouseClick", Mouse(pt, btn));
            if (bolDouble) Raise(pic, "OnMouseDoubleClick", Mouse(pt, btn));
        }

        static Point Cell(classNotesInfo cNote, enuNotesButtons eColumn)
        {
            // lstButtons is indexed by the column enum, so the cell is the middle of that button's
            // drawn rectangle.
            return Center(cNote.lstButtons[(int)eColumn].recDraw);
        }

        static void Click(Control c)
        {
            Raise(c, "OnMouseDown", Mouse(new Point(2, 2)));
            Raise(c, "OnMouseClick", Mouse(new Point(2, 2)));
        }

        static void Type(RichTextBox rtx, string strText, Keys key = Keys.Enter)
        {
            // The text is set whole, as a paste would do, then one key down (Enter unless given)
            // ends the edit.
            rtx.Text = strText;
            Raise(rtx, "OnKeyDown", new KeyEventArgs(key));
        }

        /// <summary>
        /// a right click on a cell opens the inline editor, the text typed is taken by Enter
        /// </summary>
        static void EditCell(classNotesInfo cNote, enuNotesButtons eColumn, string strTyped)
        {
            TableMouse(Cell(cNote, eColumn), MouseButtons.Right);
            Type(groupboxFileExplorer.rtxEditNote, strTyped);
        }

        /// <summary>
        /// an item of the control strip's right-click menu
        /// </summary>
        static void Menu(string strMenu, string strItem)
        {
            ContextMenu cmnu = Strip.ContextMenu;
            // Runs the menu's non-public OnPopup first, so items its handler fills or changes
            // exist before the search; First fails the test if a caption is missing.
            typeof(ContextMenu).GetMethod("OnPopup", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(cmnu, new object[] { EventArgs.Empty });
            cmnu.MenuItems.Cast<MenuItem>().First(mnu => mnu.Text == strMenu).MenuItems.Cast<MenuItem>().First(mnu => mnu.Text == strItem).PerformClick();
        }

        /// <summary>
        /// Notes > New, then the title typed after the one proposed (the parents' titles)
        /// </summary>
        static classNotesInfo NewNote(string strTyped)
        {
            Menu("Notes", "New");
            RichTextBox rtx = groupboxFileExplorer.rtxEditNote;
            // The proposed title is kept and the typed text added after it, so Ch1 typed inside a
            // note named Novel gives Novel-Ch1.
            Type(rtx, rtx.Text + strTyped);
            return groupboxFileExplorer.NoteEdit;
        }

        /// <summary>
        /// the titles of the table's rows, top to bottom (backup and search folders left out)
        /// </summary>
        static string Rows()
        {
            // Pseudo notes (backup and search folders) are skipped; rows are ordered by the
            // vertical position of their first button, not by list order.
            return string.Join(",", Parent.lstChildNotes.Where(c => !c.IAmPseudoNote).OrderBy(c => c.lstButtons[0].recSP.Y)
                .Select(c => c.lstButtons[(int)enuNotesButtons.Title].Text));
        }

        static string Tree(classNotesInfo cNote, string strIndent = "")
        {
            string strRet = "";
            // One line per child: title, chapter, date, time, POV, file flag and the tab widths
            // joined by ~, then its own children indented two more spaces.
            foreach (classNotesInfo c in cNote.lstChildNotes.Where(c => !c.IAmPseudoNote))
                strRet += strIndent + string.Join("|", c.Title, c.Chapter, c.Date, c.Time, c.POV, c.File_Toggle, string.Join("~", c.TabWidths)) + "\n"
                    + Tree(c, strIndent + "  ");
            return strRet;
        }
        #endregion

        #region the notes table
        static string NewNoteAndTable(string strFolder)
        {
            UI.Start(strFolder);
            UI.Do(() =>
            {
                Assert.Equal(panelFileExplorer.instance.ClientSize, Field<PictureBox>(panelFileExplorer.instance, "picVeneer").Image.Size);
                // Developer mode is needed: as the Guest test shows, a guest cannot go down into
                // notes or expand the strip.
                formWordinator.eUserType = enuUserType.developer;
                Menu("Notes", "New");
                classNotesInfo cBeta = groupboxFileExplorer.NoteEdit;
                RichTextBox rtx = groupboxFileExplorer.rtxEditNote;
                Assert.True(rtx.Visible && rtx.Focused);
                // The inline editor opens focused over the new note's title cell.
                Assert.Equal(cBeta.lstButtons[(int)enuNotesButtons.Title].recDraw.Location, rtx.Location);
                Type(rtx, "Beta");
                classNotesInfo cAlpha = NewNote("Alpha");
                // New notes are added below the others, in the order they were made.
                Assert.Equal("Beta,Alpha", Rows());

                EditCell(cBeta, enuNotesButtons.ChapterNumber, "1");
                EditCell(cBeta, enuNotesButtons.Date, "2024/3/15");
                EditCell(cBeta, enuNotesButtons.Time, "9h30");
                EditCell(cBeta, enuNotesButtons.POV, "Anna");
                // Take(5) gives chapter, date, time, title and POV; index 3, the title, is
                // skipped. Date and time come back zero-padded: a one-digit month or day gets a 0,
                // and 9h30 becomes 09h30.
                Assert.Equal("1 2024/03/15 09h30 Anna", string.Join(" ", cBeta.lstButtons.Take(5).Where((btn, i) => i != 3).Select(btn => btn.Text)));

                // the POV editor lists the POVs of the notes : a click on one takes it
                TableMouse(Cell(cAlpha, enuNotesButtons.POV), MouseButtons.Right);
                // The right click on Alpha's POV cell opens a private list of the POVs in use; its
                // first item is clicked in the middle of its first row.
                IxnoBex.ListBox lbxPOV = Field<IxnoBex.ListBox>(Table, "lbxPOVList");
                Assert.True(lbxPOV.Visible);
                TableMouse(new Point(lbxPOV.recDraw.Left + 5, lbxPOV.recDraw.Top + lbxPOV.ItemHeight / 2), MouseButtons.Left);
                Assert.Equal("Anna", cAlpha.POV);
                // Picking an item closes both the list and the inline editor.
                Assert.False(lbxPOV.Visible || rtx.Visible);

                // a click on a header tab sorts by its column
                IxnoBex.SlideRuler ruler = (IxnoBex.SlideRuler)Table.lstElements.First(c => c.obj is IxnoBex.SlideRuler).obj;
                // A tab's X is its right edge, where the drag below starts, so half a width to the
                // left is its middle.
                Func<enuNotesButtons, Point> ptTab = eColumn => new Point(ruler.lstTabs[(int)eColumn].X - ruler.lstTabs[(int)eColumn].Width / 2, Center(ruler.recDraw).Y);
                TableMouse(ptTab(enuNotesButtons.Title), MouseButtons.Left);
                // Title sorts alphabetically; chapter puts Beta, with chapter 1, before Alpha.
                Assert.Equal("Alpha,Beta", Rows());
                TableMouse(ptTab(enuNotesButtons.ChapterNumber), MouseButtons.Left);
                Assert.Equal("Beta,Alpha", Rows());

                // dragging a tab's edge widens its column for the notes of this parent
                Point ptEdge = new Point(ruler.lstTabs[(int)enuNotesButtons.Title].X, Center(ruler.recDraw).Y);
                int intWidth = Parent.TabWidths[(int)enuNotesButtons.Title];
                // The drag goes straight to the table's handlers: from the edge, 40 px to the
                // right. A width w becomes w + 40 both in the parent's TabWidths and in the row's
                // title button.
                Table.pic_MouseMove(Table, Mouse(ptEdge, MouseButtons.None));
                Table.pic_MouseDown(Table, Mouse(ptEdge));
                Table.pic_MouseMove(Table, Mouse(new Point(ptEdge.X + 40, ptEdge.Y)));
                Table.pic_MouseUP(Table, Mouse(new Point(ptEdge.X + 40, ptEdge.Y)));
                Assert.Equal(intWidth + 40, Parent.TabWidths[(int)enuNotesButtons.Title]);
                Assert.Equal(intWidth + 40, cBeta.lstButtons[(int)enuNotesButtons.Title].Width);

                // the selected note moves up, Enum numbers the chapters in the table's order
                TableMouse(Cell(cAlpha, enuNotesButtons.Title), MouseButtons.Left);
                Assert.Same(cAlpha, groupboxFileExplorer.NoteEdit);
                List<ObdeRen.classLabelButton> lstBtn = groupboxFileExplorer.panelSPFileExplorer_Controls.lstBtn;
                // lstBtn[0] moves Alpha above Beta; the next two buttons put Beta first again and
                // renumber.
                Click(lstBtn[0]);
                Assert.Equal("Alpha,Beta", Rows());
                Click(lstBtn[1]);
                Click(lstBtn[2]);
                Assert.Equal("Beta,Alpha", Rows());
                // Chapters follow the position in the parent's child list, pseudo notes included,
                // so Alpha's is its index and Beta's one less.
                Assert.Equal(Parent.lstChildNotes.IndexOf(cAlpha), cAlpha.Chapter);
                Assert.Equal(cAlpha.Chapter - 1, cBeta.Chapter);
            });
            UI.Close();
            return "";
        }

        [Fact]
        public void NewNote_ItsFieldsEditedInTheTable_SortedResizedMovedAndNumbered()
        {
            App.Run(NewNoteAndTable, UI.NewFolder());
        }

        static string DownUpHome(string strFolder)
        {
            UI.Start(strFolder);
            UI.Do(() =>
            {
                formWordinator.eUserType = enuUserType.developer;
                classNotesInfo cRoot = Parent;
                classNotesInfo cNovel = NewNote("Novel");
                // A double click on a row makes that note the parent the table shows.
                TableMouse(Cell(cNovel, enuNotesButtons.Title), MouseButtons.Left, true);
                Assert.Same(cNovel, Parent);
                classNotesInfo cChapter = NewNote("Ch1");
                Assert.Equal("Novel-Ch1", cChapter.Title);
                Assert.Equal("Novel-Ch1", Rows());
                // A double click on another column, the date, goes down as well.
                TableMouse(Cell(cChapter, enuNotesButtons.Date), MouseButtons.Left, true);
                Assert.Same(cChapter, Parent);

                ObdeRen.classLabelButton btnParent = Field<ObdeRen.classLabelButton>(groupboxFileExplorer.instance, "btnParent");
                // The parent button shows arrows and the current parent's title; a click goes up
                // one level.
                Assert.Equal("<<<<  Novel-Ch1", btnParent.Text);
                Raise(btnParent, "OnClick", EventArgs.Empty);
                Assert.Same(cNovel, Parent);

                ObdeRen.classLabelButton btnHome = Field<ObdeRen.classLabelButton>(Strip, "btnHome");
                Click(btnHome);
                Assert.Same(cRoot, Parent);
                // At the root the button reads root.
                Assert.Equal("root", btnParent.Text);

                // the home button's menu makes the current parent the project note
                TableMouse(Cell(cNovel, enuNotesButtons.Title), MouseButtons.Left, true);
                // The first item of Home's menu makes the current parent, Novel, the project note;
                // going up still reaches the root, but Home now leads back to Novel.
                btnHome.ContextMenu.MenuItems[0].PerformClick();
                Raise(btnParent, "OnClick", EventArgs.Empty);
                Assert.Same(cRoot, Parent);
                Click(btnHome);
                Assert.Same(cNovel, Parent);
            });
            UI.Close();
            return "";
        }

        [Fact]
        public void Table_GoesDownIntoANote_BackUpToItsParent_AndHomeToTheProjectNote()
        {
            App.Run(DownUpHome, UI.NewFolder());
        }

        static string FileEditorDelete(string strFolder)
        {
            UI.Start(strFolder);
            UI.Do(() =>
            {
                formWordinator.eUserType = enuUserType.developer;
                List<ObdeRen.classLabelButton> lstBtn = groupboxFileExplorer.panelSPFileExplorer_Controls.lstBtn;
                ObdeRen.classLabelButton btnEdit = Field<ObdeRen.classLabelButton>(Strip, "btnEdit");
                classNotesInfo cNote = NewNote("Chapter");

                // the file button links the note to its .rtf and opens it in an editor tab; Project > Save writes the file
                Click(lstBtn[4]);
                // A new file starts with the note's title as its text, and its editor sits in a
                // page of a TabControl.
                Assert.True(cNote.File_Toggle);
                Assert.Equal("Chapter", cNote.pnlEditor.rtx.Text);
                Assert.IsAssignableFrom<TabControl>(cNote.pnlEditor.tbPage.Parent);
                cNote.pnlEditor.rtx.AppendText(" : the dragon slept.");
                Menu("Project", "Save");
                // With no subpath, the file is named after the title and lies directly in the
                // project folder.
                Assert.True(File.Exists(Path.Combine(strFolder, "Chapter.rtf")));

                // a new title renames the file and the editor tab
                EditCell(cNote, enuNotesButtons.Title, "First Chapter");
                // Renaming moves the file: the tab takes the new title and the old file is gone.
                Assert.Equal("First Chapter", cNote.pnlEditor.tbPage.Text);
                Assert.False(File.Exists(Path.Combine(strFolder, "Chapter.rtf")));
                // a title whose file exists already is refused : Project > Save does not write over that file
                File.WriteAllText(Path.Combine(strFolder, "Other.rtf"), "kept");
                EditCell(cNote, enuNotesButtons.Title, "Other");
                // The refused title leaves the note as it was, and saving leaves the other file's
                // content untouched.
                Assert.Equal("First Chapter", cNote.Title);
                Menu("Project", "Save");
                Assert.Equal("kept", File.ReadAllText(Path.Combine(strFolder, "Other.rtf")));
                Click(lstBtn[4]);
                // Toggling the link off drops the editor; toggling it on again reloads the text
                // saved under the new name.
                Assert.Null(cNote.pnlEditor);
                Click(lstBtn[4]);
                Assert.Equal("Chapter : the dragon slept.", cNote.pnlEditor.rtx.Text);

                // Notes > NewFile : a chosen file inside the project folder becomes a note linked to it
                Directory.CreateDirectory(Path.Combine(strFolder, "sub"));
                using (RichTextBox rtx = new RichTextBox() { Text = "An old text." })
                    rtx.SaveFile(Path.Combine(strFolder, "sub", "Old.rtf"));
                string strSubPath = Path.DirectorySeparatorChar + "sub" + Path.DirectorySeparatorChar;
                // Builds what Notes > NewFile makes for a chosen file: a note with the file's
                // name, added to the current parent by ref, with the folder as SubPath and the
                // link on. Buttons_Rebuild then gives it its table cells.
                classNotesInfo cOld = new classNotesInfo("Old");
                Parent.ChildNodes_Add(ref cOld);
                cOld.SubPath = strSubPath;
                cOld.File_Toggle = true;
                Table.Buttons_Rebuild();
                TableMouse(Cell(cOld, enuNotesButtons.Title), MouseButtons.Left);
                // btnEdit opens the linked file's text, found through SubPath under the project
                // folder.
                Click(btnEdit);
                Assert.Equal("An old text.", cOld.pnlEditor.rtx.Text);

                // Notes > Delete (after its "Delete?" box) : the note leaves the table and memory, its file stays
                groupboxFileExplorer.NoteEdit.die();
                Table.Buttons_Rebuild();
                Assert.Equal("First Chapter", Rows());
                // The note leaves the global note list, while its file stays on disk.
                Assert.DoesNotContain(cOld, classNotesInfo.lst);
                Assert.True(File.Exists(Path.Combine(strFolder, "sub", "Old.rtf")));
            });
            UI.Close();
            return "";
        }

        [Fact]
        public void Note_LinkedToItsFile_OpenedInAnEditorTab_AddedFromAFile_AndDeleted()
        {
            App.Run(FileEditorDelete, UI.NewFolder());
        }

        static string MakeProject(string strFolder)
        {
            UI.Start(strFolder);
            string strTree = UI.Do(() =>
            {
                formWordinator.eUserType = enuUserType.developer;
                classNotesInfo cNovel = NewNote("Novel");
                EditCell(cNovel, enuNotesButtons.POV, "Anna");
                TableMouse(Cell(cNovel, enuNotesButtons.Title), MouseButtons.Left, true);
                classNotesInfo cChapter = NewNote("Ch1");
                EditCell(cChapter, enuNotesButtons.Date, "2023/12/1");
                EditCell(cChapter, enuNotesButtons.Time, "23h5");
                // The POV tab width is set on Novel, the current parent, to check that widths are
                // saved per note.
                Parent.TabWidths[(int)enuNotesButtons.POV] = 77;
                Click(groupboxFileExplorer.panelSPFileExplorer_Controls.lstBtn[4]);
                // The tree is read before UI.Close, which ends the run in which the project is
                // saved.
                return Tree(classNotesInfo.cRoot);
            });
            UI.Close();
            return strTree;
        }

        static string OpenProject(string strFolder)
        {
            UI.Start(strFolder);
            // A second start on the same folder reads the saved project.
            string strTree = UI.Do(() => Tree(classNotesInfo.cRoot));
            UI.Close();
            return strTree;
        }

        [Fact]
        public void Project_SavedOnClose_TheNextStartHasTheSameNotes()
        {
            string strFolder = UI.NewFolder();
            string strTree = App.Run(MakeProject, strFolder);
            // Novel's line: chapter 4, empty date and time written as zeros, its POV, no file, and
            // tab widths whose fifth value is the 77 set on it.
            Assert.StartsWith("Novel|4|0000/00/00|00h00|Anna|False|20~56~44~110~77~", strTree);
            // Ch1 sits one level down, two spaces in, with zero-padded date and time, no POV and
            // the file link on.
            Assert.Contains("\n  Novel-Ch1|1|2023/12/01|23h05||True|", strTree);
            Assert.Equal(strTree, App.Run(OpenProject, strFolder));
        }

        static string SearchNotes(string strFolder)
        {
            UI.Start(strFolder);
            string strRet = UI.Do(() =>
            {
                formWordinator.eUserType = enuUserType.developer;
                NewNote("Dragon tale");
                NewNote("Other");
                // Links Other to a file, gives it text and unlinks it again; Dragon tale never
                // gets any text.
                Click(groupboxFileExplorer.panelSPFileExplorer_Controls.lstBtn[4]);
                groupboxFileExplorer.NoteEdit.pnlEditor.rtx.Text = "Where the dragons sleep, the Dragon slept.";
                Click(groupboxFileExplorer.panelSPFileExplorer_Controls.lstBtn[4]);

                RichTextBox rtxSearch = Field<RichTextBox>(Strip, "rtxSearch");
                System.Windows.Forms.CheckBox chxHeading = Field<System.Windows.Forms.CheckBox>(Strip, "chxHeadingSearch");
                // Full-text search lists only Other, whose text holds the word, and the table's
                // parent becomes the Search Results note.
                Type(rtxSearch, "dragon", Keys.Return);
                string strFullText = Parent.Title + ": " + Rows();
                // Alt+H in the search box ticks heading search; the same word then finds Dragon
                // tale by its title.
                Raise(rtxSearch, "OnKeyDown", new KeyEventArgs(Keys.H | Keys.Alt));
                Assert.True(chxHeading.Checked);
                Type(rtxSearch, "dragon", Keys.Return);
                return strFullText + " / " + Parent.Title + ": " + Rows();
            });
            UI.Close();
            return strRet;
        }

        [Fact]
        public void Search_FullTextFindsTheNotesWhoseTextHoldsTheWord_HeadingSearchTheirTitles()
        {
            Assert.Equal("Search Results: Other / Search Results: Dragon tale", App.Run(SearchNotes, UI.NewFolder()));
        }

        static string KeepTextBackups(string strFolder)
        {
            UI.Start(strFolder);
            string strRet = UI.Do(() =>
            {
                formWordinator.eUserType = enuUserType.developer;
                // At most three KeepText backup files are kept.
                formWordinator.grbOptions.Integer_Backup_Files_Total_Number = 3;
                // The editor the program starts with gets a heading line and a line starting with
                // a dash.
                groupboxPolishTable.pnlEditor.rtx.Text = "heading of the table\n- kept line";
                return "";
            });
            // Four backup ticks, each run on the UI thread, 50 ms apart.
            for (int i = 0; i < 4; i++)
            {
                UI.Do(() => classBackUp_KeepText.instance.tmrBackUp_KeepText_Tick(null, EventArgs.Empty));
                UI.Wait(50);
            }
            strRet = UI.Do(() =>
            {
                string[] strFiles = Directory.GetFiles(strFolder, "Short Stories_BackupKeepText_*.rtf").Select(Path.GetFileNameWithoutExtension).OrderBy(str => str).ToArray();
                // After four backups, only numbers 00 to 02 remain.
                Assert.Equal(new[] { "Short Stories_BackupKeepText_00", "Short Stories_BackupKeepText_01", "Short Stories_BackupKeepText_02" }, strFiles);
                using (RichTextBox rtx = new RichTextBox())
                {
                    rtx.LoadFile(Path.Combine(strFolder, "Short Stories_BackupKeepText_00.rtf"));
                    // A backup starts with a header line, then a date and time stamp, a blank line
                    // and the dash line; the heading line does not come first.
                    Assert.Matches(@"^BackupKeepText : \n\d{4}/\d\d/\d\d\t\d\d:\d\d:\d\d\n\n- kept line", rtx.Text);
                }

                // fewer files kept : the oldest go at the next backup
                formWordinator.grbOptions.Integer_Backup_Files_Total_Number = 2;
                // Lowering the count to two takes effect at the next tick, leaving two files.
                classBackUp_KeepText.instance.tmrBackUp_KeepText_Tick(null, EventArgs.Empty);
                Assert.Equal(2, Directory.GetFiles(strFolder, "Short Stories_BackupKeepText_*.rtf").Length);

                // The backups show as notes inside a folder note under the root.
                classNotesInfo cFolder = classNotesInfo.cRoot.lstChildNotes.First(c => c.Title == "Back up KeepText Files");
                TableMouse(Cell(cFolder, enuNotesButtons.Title), MouseButtons.Left, true);
                Assert.Same(cFolder, Parent);
                // The first child is taken as the newest, and its editor shows the backup's
                // header.
                classNotesInfo cNewest = Parent.lstChildNotes[0];
                TableMouse(Cell(cNewest, enuNotesButtons.Title), MouseButtons.Left);
                Click(Field<ObdeRen.classLabelButton>(Strip, "btnEdit"));
                Assert.StartsWith("BackupKeepText : ", cNewest.pnlEditor.rtx.Text);
                return string.Join(",", Parent.lstChildNotes.Select(c => c.Title));
            });
            UI.Close();
            return strRet;
        }

        [Fact]
        public void KeepTextBackups_RotateAtTheOptionsCount_AndShowUnderTheirFolderNote()
        {
            Assert.Equal("Short Stories_BackupKeepText_01,Short Stories_BackupKeepText_00", App.Run(KeepTextBackups, UI.NewFolder()));
        }
        #endregion

        #region rules
        static string InlineEditor(string strFolder)
        {
            UI.Start(strFolder);
            UI.Do(() =>
            {
                formWordinator.eUserType = enuUserType.developer;
                classNotesInfo cNote = NewNote("Note");
                RichTextBox rtx = groupboxFileExplorer.rtxEditNote;

                // each column lets through its own characters, whether typed or pasted
                foreach (string[] strCase in new[] {
                    new[] { "ChapterNumber", "1a2", "12", "A" }, new[] { "Date", "2024/x3/15", "2024/3/15", "Subtract" },
                    new[] { "Time", "9H30m", "9H30", "M" }, new[] { "Title", "It's a-b_c!", "Its a-b_c", "Oem7" },
                    new[] { "POV", "Anna's!", "Anna's", "D1" } })
                {
                    // Each case gives a column, the text set as if pasted, the text that must
                    // survive, and a key whose press is blocked in that column; the POV column
                    // lets the 1 key through.
                    enuNotesButtons eColumn = (enuNotesButtons)Enum.Parse(typeof(enuNotesButtons), strCase[0]);
                    TableMouse(Cell(cNote, eColumn), MouseButtons.Right);
                    Assert.Equal(eColumn, groupboxFileExplorer.eBtnEdited);
                    // Setting the text filters it at once: letters leave the chapter and date, m
                    // leaves the time, the apostrophe and ! leave the title, and ! leaves the POV.
                    rtx.Text = strCase[1];
                    Assert.Equal(strCase[2], rtx.Text);
                    KeyEventArgs eKey = new KeyEventArgs((Keys)Enum.Parse(typeof(Keys), strCase[3]));
                    Raise(rtx, "OnKeyDown", eKey);
                    // SuppressKeyPress shows whether the key was refused; only POV takes its key.
                    Assert.Equal(eColumn != enuNotesButtons.POV, eKey.SuppressKeyPress);
                    // Escape closes the editor without taking the text, so the note keeps its
                    // fields.
                    Raise(rtx, "OnKeyPress", new KeyPressEventArgs('\u001B'));
                    Assert.False(rtx.Visible);
                }
                // A new note's defaults in the order chapter, date, time, title, POV; the empty
                // POV gives the trailing space.
                Assert.Equal("4 0000/00/00 00h00 Note ", string.Join(" ", cNote.lstButtons.Take(5).Select(btn => btn.Text)));

                // Enter takes "Y/M/D" and "HhM" (h or H) only whole; an empty chapter is refused
                EditCell(cNote, enuNotesButtons.Date, "2024/3");
                EditCell(cNote, enuNotesButtons.Time, "12");
                EditCell(cNote, enuNotesButtons.ChapterNumber, "");
                Assert.Equal("4 0000/00/00 00h00", cNote.Chapter + " " + cNote.Date + " " + cNote.Time);
                // A capital H is accepted and stored in lower case.
                EditCell(cNote, enuNotesButtons.Time, "12H45");
                Assert.Equal("12h45", cNote.Time);
            });
            UI.Close();
            return "";
        }

        [Fact]
        public void InlineEditor_FiltersEachColumnsCharacters_AndTakesOnlyWholeDatesTimesAndNumbers()
        {
            App.Run(InlineEditor, UI.NewFolder());
        }

        static string Guest(string strFolder)
        {
            UI.Start(strFolder);
            UI.Do(() =>
            {
                // A fresh start is in guest mode.
                Assert.Equal(enuUserType.guest, formWordinator.eUserType);
                classNotesInfo cRoot = Parent;
                classNotesInfo cNovel = NewNote("Novel");
                TableMouse(Cell(cNovel, enuNotesButtons.Title), MouseButtons.Left, true);
                // For a guest, the double click does not go down into the note.
                Assert.Same(cRoot, Parent);
                Strip.Collapsed = false;
                // Expanding the strip is refused.
                Assert.True(Strip.Collapsed);
                Strip.Search("Novel", true);
                // Searching is allowed: the table's parent becomes the search results note, which
                // lists Novel.
                Assert.Same(classNoteSearch.NoteInfo, Parent);
                Assert.Equal("Novel", Rows());
            });
            UI.Close();
            return "";
        }

        [Fact]
        public void Guest_MayOnlyOpenTheProjectAndSearchNotes_AndCannotExpandTheControlStrip()
        {
            App.Run(Guest, UI.NewFolder());
        }
        #endregion

        #region the IxnoBex control library
        /// <summary>
        /// the README's example : an SPContainer subclass holding IxnoBex controls
        /// </summary>
        public class panelDemo : IxnoBex.SPContainer
        {
            /// <summary>
            /// The base gets the panel's name; yellow is the back colour that Shows compares the
            /// drawn pixels against.
            /// </summary>
            public panelDemo() : base("panelDemo")
            {
                BackColor = Color.Yellow;
                Size = new Size(600, 400);
            }
        }

        static string IxnoBexControls(string strFolder)
        {
            UI.Start(strFolder);
            string strRet = "";
            UI.Do(() =>
            {
                Form frm = new Form() { ClientSize = new Size(600, 400) };
                panelDemo pnl = new panelDemo();
                IxnoBex.SPContainer cPnl = pnl;
                frm.Controls.Add(pnl);
                frm.Show();
                List<string> lstEvents = new List<string>();

                // Each control is built on the container by ref; its handlers add to lstEvents in
                // the order they run.
                IxnoBex.Label lbl = new IxnoBex.Label(ref cPnl) { Text = "Label", Location = new Point(10, 10), Size = new Size(80, 20) };
                lbl.MouseClick = (s, e) => lstEvents.Add("label");

                IxnoBex.CheckBox chk = new IxnoBex.CheckBox(ref cPnl) { Text = "Check", Location = new Point(100, 10), Size = new Size(80, 20) };
                chk.CheckedChanged = (s, e) => lstEvents.Add("checked " + chk.Checked);

                IxnoBex.ProgressBar pgb = new IxnoBex.ProgressBar(ref cPnl) { Location = new Point(190, 10), Size = new Size(100, 20), Max = 10, Value = 5 };

                IxnoBex.CheckedListBox clb = new IxnoBex.CheckedListBox(ref cPnl) { Location = new Point(10, 40), Size = new Size(120, 60) };
                for (int i = 0; i < 10; i++) clb.Items.Add("item" + i);

                IxnoBex.ComboBox cbo = new IxnoBex.ComboBox(ref cPnl) { Location = new Point(150, 40), Size = new Size(100, 20) };
                cbo.Items.Add("red");
                cbo.Items.Add("green");
                cbo.SelectedIndexChanged = (s, e) => lstEvents.Add("combo " + cbo.Text);

                IxnoBex.TextDisplay txd = new IxnoBex.TextDisplay(ref cPnl) { Location = new Point(300, 40), Size = new Size(120, 45) };
                txd.Text = string.Join("\n", Enumerable.Range(0, 10).Select(i => "line " + i));

                IxnoBex.Textbox txt = new IxnoBex.Textbox(ref cPnl) { Location = new Point(10, 120), Size = new Size(150, 20) };
                txt.TextChanged = (s, e) => lstEvents.Add("text " + txt.Text);

                IxnoBex.numericUpDown nud = new IxnoBex.numericUpDown(ref cPnl) { Location = new Point(200, 120), Size = new Size(80, 20), Max = 999, Value = 5 };

                IxnoBex.Panel pnlInner = new IxnoBex.Panel(ref cPnl) { BackColor = Color.LightBlue, Location = new Point(10, 160), Size = new Size(150, 60) };
                // The inner button is built on the container, then added to the panel's element
                // list, after which DrawSequence_Set is called on the panel.
                IxnoBex.Button btnInner = new IxnoBex.Button(ref cPnl) { Text = "inner", Location = new Point(10, 10), Size = new Size(60, 20) };
                pnlInner.cEle.lstEle.Add(ref btnInner.cEle);
                pnlInner.cEle.DrawSequence_Set();
                btnInner.MouseClick = (s, e) => lstEvents.Add("inner");

                IxnoBex.GroupBox grb = new IxnoBex.GroupBox(ref cPnl) { Text = "Group", Location = new Point(200, 160), Size = new Size(150, 60) };
                IxnoBex.getPoint gpt = new IxnoBex.getPoint(ref cPnl) { Location = new Point(10, 240), Width = 150 };
                gpt.ValueChanged = (s, e) => lstEvents.Add("point " + gpt.Value);
                IxnoBex.getSize gsz = new IxnoBex.getSize(ref cPnl) { Location = new Point(200, 240), Width = 150 };
                gsz.ValueChanged = (s, e) => lstEvents.Add("size " + gsz.Value);

                // Each control must draw something other than yellow across its middle.
                foreach (IxnoBex.SweepPrune_Object obj in new IxnoBex.SweepPrune_Object[] { lbl, chk, pgb, clb, cbo, txd, txt, nud, pnlInner, grb, gpt, gsz })
                    Assert.True(Shows(pnl, obj), obj.GetType().Name + " is not shown");

                Click(pnl, Center(lbl.recSP));
                Click(pnl, Center(chk.recSP));
                Click(pnl, Center(btnInner.cEle.recSP));

                // check list : the wheel scrolls it one item, a click then toggles the item under the mouse
                Wheel(pnl, new Point(20, 45), -120);
                // One notch down scrolls the list by one item, so the row at y 45 now holds item1,
                // and the click checks it.
                Click(pnl, new Point(20, 45));
                Assert.Equal(new[] { "item1" }, clb.Items.GetChecked().Select(item => item.heading));

                // combo : a click opens the list, a click on an item picks it
                Click(pnl, Center(cbo.recSP));
                Assert.True(cbo.Items.lbx.Visible);
                // One item height below the combo's bottom, plus 2, lands in the list's second row
                // and picks green.
                Click(pnl, new Point(160, cbo.recSP.Bottom + cbo.Items.lbx.ItemHeight + 2));
                Assert.False(cbo.Items.lbx.Visible);

                // text display : the wheel scrolls its lines
                Wheel(pnl, Center(txd.recSP), -120);
                // One notch down moves the scroll bar to 1.
                Assert.Equal(1, txd.cScrollBar.Value);

                // text box : a click gives it the keyboard, keys typed go into its text
                Click(pnl, Center(txt.recSP));
                // Clicking the text box focuses the container's rtxFocus; text put there reaches
                // the control and raises TextChanged.
                Assert.True(pnl.rtxFocus.Focused);
                pnl.rtxFocus.SelectedText = "Hé";

                // numeric up-down : the wheel over the tens digit adds ten
                Point ptTens = new Point(nud.recSP.Right - 5 - nud.szChar.Width - nud.szChar.Width / 2, Center(nud.recSP).Y);
                // ptTens lies 5 px in from the right edge and then one and a half character widths
                // further left, in the middle of the second digit from the right. One notch up
                // adds ten, so 5 becomes 15.
                Wheel(pnl, ptTens, 120);
                Assert.Equal(15, nud.Value);

                // point and size : the wheel over the units digit of a value adds or takes one
                Wheel(pnl, new Point(gpt.nudX.cEle.recSP.Right - 5 - gpt.nudX.szChar.Width / 2, Center(gpt.nudX.cEle.recSP).Y), 120);
                // The first element inside getSize is its height field; one notch down over its
                // units digit takes one off.
                Rectangle recHeight = gsz.cEle.lstEle.lst[0].recSP;
                Wheel(pnl, new Point(recHeight.Right - 5 - gpt.nudX.szChar.Width / 2, Center(recHeight).Y), -120);
                frm.Close();
                strRet = string.Join(" | ", lstEvents);
            });
            UI.Close();
            return strRet;
        }

        [Fact]
        public void IxnoBexControls_ShowInAContainer_AndAnswerClickWheelAndKeys()
        {
            // The events in the order they ran; the wheel changed the point's X and the size's
            // height by one each.
            Assert.Equal("label | checked True | inner | combo green | text Hé | point {X=11,Y=10} | size {Width=10, Height=9}",
                App.Run(IxnoBexControls, UI.NewFolder()));
        }

        static string TextboxEnter(string strFolder)
        {
            UI.Start(strFolder);
            string strRet = UI.Do(() =>
            {
                Form frm = new Form() { ClientSize = new Size(600, 400) };
                panelDemo pnl = new panelDemo();
                IxnoBex.SPContainer cPnl = pnl;
                frm.Controls.Add(pnl);
                frm.Show();
                IxnoBex.Textbox txt = new IxnoBex.Textbox(ref cPnl) { Location = new Point(10, 10), Size = new Size(150, 20) };
                string strKeys = "";
                // KeyDown is raised for every key, Enter included.
                txt.KeyDown = (s, e) => strKeys += e.KeyCode + " ";
                Click(pnl, Center(txt.recSP));
                // Enter is reported as a key but not added to the text, and typing goes on after
                // it, so a, b and c give abc.
                TypeKeys(pnl.rtxFocus, "ab\rc");
                frm.Close();
                return strKeys + "| " + txt.Text;
            });
            UI.Close();
            return strRet;
        }

        [Fact]
        public void IxnoBexTextbox_TakesEnter_AndGoesOnTakingKeys()
        {
            Assert.Equal("A B Enter C | abc", App.Run(TextboxEnter, UI.NewFolder()));
        }
        #endregion
    }
}
