/*
 * Drives the custom file and folder pickers and several small input panels through their event
 * handlers. Each scenario runs in a started app and returns a string that the test then checks. A
 * picker opened modally cannot be steered by the code that opened it, so Answer schedules a
 * one-shot UI timer that finds the open picker, clicks or types into it, and cancels it if it is
 * still open. An exception from an answer is kept in strAnswerError and added to the result, so
 * the assertion shows it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ObdeRen;
using Xunit;
using FD = FileDialog_GUI;
using NoteControls = Wordinator.groupboxFileExplorer.panelSPFileExplorer_Controls;
using static Wordinator.Tests.UI;

namespace Wordinator.Tests
{
    public class FileDialogTests
    {
        #region helpers
        static void Click(FD.FileDialog_GUI fd, Point pt)
        {
            // Clicks go to the picker's first child control, so callers give the point in that
            // control's coordinates, worked out from region rectangles.
            Raise(fd.Controls[0], "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, pt.X, pt.Y, 0));
        }

        /// <summary>
        /// clicks the button of the content region that shows the file or folder of that name
        /// </summary>
        static void Click(FD.FileDialog_GUI fd, string strName)
        {
            FD.classRegion reg = fd.regContent;
            // Takes the first listed button whose text matches exactly. First throws if the name
            // is missing, which ends the answer and lands in strAnswerError.
            FD.classButton btn = reg.cSweepAndPrune.lstElements.Select(el => (FD.classButton)el.obj).First(b => b.Text == strName);
            // Region left plus one, minus the scrolled-away left of the visible part, plus the
            // button's left, plus three to land inside the button. E.g. region at 10, nothing
            // scrolled, button at 50 gives x = 64; with 20 scrolled it gives 44.
            Click(fd, new Point(reg.rec.Left + 1 - reg.recVisible.Left + btn.recArea.Left + 3, reg.rec.Top + 1 - reg.recVisible.Top + btn.recArea.Top + 3));
        }

        static void Type(FD.FileDialog_GUI fd, string strKeys)
        {
            foreach (char c in strKeys) Raise(fd, "OnKeyPress", new KeyPressEventArgs(c));
        }

        /// <summary>
        /// Text of the last exception thrown inside an answer; the scenarios append it to their
        /// result, and Save clears it before each dialog.
        /// </summary>
        static string strAnswerError = null;
        /// <summary>
        /// answers the next picker from the UI thread once its modal loop runs; a picker left unanswered is cancelled
        /// </summary>
        static void Answer(Action<FD.FileDialog_GUI> act)
        {
            // A WinForms timer ticks on the UI thread's message loop, so it still fires while
            // ShowDialog runs its modal loop; the 100 ms delay lets the picker appear first.
            Timer tmr = new Timer() { Interval = 100 };
            tmr.Tick += (o, e) =>
            {
                tmr.Stop();
                // Stopped on its first tick, it answers at most one picker; if none is open then,
                // nothing happens, and that is how a test sees that no picker opened.
                FD.FileDialog_GUI fd = Application.OpenForms.OfType<FD.FileDialog_GUI>().FirstOrDefault();
                if (fd == null) return;
                // An error is stored rather than rethrown. A picker still open afterwards
                // (DialogResult None) is cancelled, so the modal call that opened it returns and
                // the test cannot hang.
                try { act(fd); }
                catch (Exception ex) { strAnswerError = ex.ToString(); }
                finally { if (fd.DialogResult == DialogResult.None) fd.Cancel(); }
            };
            tmr.Start();
        }

        /// <summary>
        /// a new note linked to a file, as the user makes one: new note, then the file toggle
        /// </summary>
        static Label NewFileNote_PathLabel()
        {
            // Adds a note through the strip's menu handler, then clicks the fifth strip button,
            // which links the note to a file.
            NoteControls.instance.mnuNote_Add_New_Click(null, EventArgs.Empty);
            Raise(NoteControls.lstBtn[4], "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0));
            // lblPath is a private instance field, so it is read by reflection.
            return (Label)typeof(NoteControls).GetField("lblPath", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(NoteControls.instance);
        }
        #endregion

        #region the Path label's folder picker
        static string PickSubFolder(string strFolder)
        {
            UI.Start(strFolder);
            Directory.CreateDirectory(Path.Combine(strFolder, "chapters"));
            Directory.CreateDirectory(Path.Combine(strFolder, "notes"));
            string strResult = UI.Do(() =>
            {
                string s = "";
                Label lblPath = NewFileNote_PathLabel();
                Assert.True(NoteControls.NoteEdit.File_Toggle);
                NoteControls.NoteEdit.pnlEditor.rtx.Text = "The harbour was quiet.";
                // Editing ends before the picker opens; this text is what the test later finds in
                // the file under the chosen folder.
                NoteControls.NoteEdit.Edit_Quit();
                Answer(fd =>
                {
                    s = fd.Title + " @ " + fd.CurrentDirectory + " : "
                        + string.Join(",", fd.regContent.cSweepAndPrune.lstElements.Select(el => ((FD.classButton)el.obj).Text)) + " -> ";
                    Click(fd, "chapters");
                    Click(fd, new Point(fd.regConfirm.rec.Left + 3, fd.regConfirm.rec.Top + 3));
                });
                // The click opens the picker modally, so it returns only after the answer has
                // closed it; SubPath, label text and Filename are read after that.
                Raise(lblPath, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0));
                return s + NoteControls.NoteEdit.SubPath + " " + lblPath.Text + " " + NoteControls.NoteEdit.Filename;
            });
            UI.Close();
            return strResult + strAnswerError;
        }

        [Fact]
        public void PathLabel_OpensThePickerAtTheProjectFolder_AndTheChosenFolderBecomesTheNotesSubPath()
        {
            string strFolder = UI.NewFolder();
            // SubPath is kept with a separator on both sides, e.g. \chapters\ on Windows.
            string strSub = Path.DirectorySeparatorChar + "chapters" + Path.DirectorySeparatorChar;
            string strResult = App.Run(PickSubFolder, strFolder);
            Assert.StartsWith("Select path @ " + strFolder + " : chapters,", strResult);
            Assert.Contains(",notes,", strResult);
            // After the arrow come SubPath, the label text (the same value) and the note's file:
            // the chosen folder plus a name that is only the extension.
            Assert.EndsWith(" -> " + strSub + " " + strSub + " " + Path.Combine(strFolder, "chapters", ".rtf"), strResult);
            Assert.Contains("The harbour was quiet.", File.ReadAllText(Path.Combine(strFolder, "chapters", ".rtf")));
            Assert.False(File.Exists(Path.Combine(strFolder, ".rtf")));
        }

        static string CancelAndNoFile(string strFolder)
        {
            UI.Start(strFolder);
            Directory.CreateDirectory(Path.Combine(strFolder, "chapters"));
            string strResult = UI.Do(() =>
            {
                string s = "";
                Label lblPath = NewFileNote_PathLabel();
                Answer(fd => { s += "cancelled;"; Click(fd, "chapters"); Type(fd, "\u001B"); });
                // A right click opens the picker as well; after Escape the SubPath read next is
                // still empty.
                Raise(lblPath, "OnMouseClick", new MouseEventArgs(MouseButtons.Right, 1, 2, 2, 0));
                s += "[" + NoteControls.NoteEdit.SubPath + "]";

                Raise(NoteControls.lstBtn[4], "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0));
                // This answer writes only if a picker is open when its timer ticks; the expected
                // result shows that none opens once the file link is off.
                Answer(fd => s += "opened without a file;");
                Raise(lblPath, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0));
                return s;
            });
            UI.Wait(300);
            UI.Close();
            return strResult + strAnswerError;
        }

        [Fact]
        public void PathLabel_CancelKeepsTheSubPath_AndANoteWithoutFileOpensNoPicker()
        {
            Assert.Equal("cancelled;[]", App.Run(CancelAndNoFile, UI.NewFolder()));
        }
        #endregion

        #region SaveFileDialog_GUI
        static string Save(string strFolder, string strKeys)
        {
            using (FD.SaveFileDialog_GUI fd = new FD.SaveFileDialog_GUI())
            {
                // With rtf as the default extension, a typed name without one gets .rtf added.
                fd.DefaultExt = "rtf";
                fd.CurrentDirectory = strFolder;
                strAnswerError = null;
                Answer(fdOpen => { Click(fdOpen, "chapters"); Type(fdOpen, strKeys); });
                // ShowDialog runs until the answer confirms or cancels; the result is the
                // DialogResult name, a space, then FileName.
                return fd.ShowDialog() + " " + fd.FileName + strAnswerError;
            }
        }

        [Fact]
        public void SaveDialog_TypedNameAndEnter_GivesThatFileInTheChosenFolder()
        {
            string strFolder = UI.NewFolder();
            Directory.CreateDirectory(Path.Combine(strFolder, "chapters"));
            Assert.Equal("Cancel ", Save(strFolder, "\r")); // no name: Enter (Save) leaves it open; the answer then cancels it
            Assert.Equal("OK " + Path.Combine(strFolder, "chapters", "draft1.rtf"), Save(strFolder, "draft1\r"));
        }

        [Fact]
        public void SaveDialog_KeepsATypedExtension_AndBackspaceEdits()
        {
            string strFolder = UI.NewFolder();
            Directory.CreateDirectory(Path.Combine(strFolder, "chapters"));
            // Backspace erases the extra x, leaving notes.txt; a typed extension is kept and .rtf
            // is not added.
            Assert.Equal("OK " + Path.Combine(strFolder, "chapters", "notes.txt"), Save(strFolder, "notes.txtx\b\r"));
        }
        #endregion

        #region the ObdeRen input dialogs
        static string InputDialogs(string strFolder)
        {
            UI.Start(strFolder);
            string strResult = UI.Do(() =>
            {
                string s = "";
                form_GetString frm = new form_GetString("Name", new Font("sans-serif", 10), (o, e) => s += "string:" + ((form_GetString)o).Text_Input + ";");
                frm.Show();
                TextBox txt = (TextBox)frm.Controls[0];
                txt.Text = "Chapter One";
                // The click goes to the text box's first child control; the result shows the
                // callback ran and the form then hid itself.
                Raise(txt.Controls[0], "OnClick", EventArgs.Empty);
                s += "shown:" + frm.Visible + ";";
                frm.Close();

                Form frmHost = new Form();
                panelGetSize pnlSize = new panelGetSize() { Size = new Size(200, 100) };
                frmHost.Controls.Add(pnlSize);
                pnlSize.Event_Click = (o, e) => s += "size:" + pnlSize.size.Width + "x" + pnlSize.size.Height + ";";
                frmHost.Show();
                Control lbtnOk = pnlSize.Controls[0], lbtnCancel = pnlSize.Controls[1];
                Assert.False(lbtnOk.Bounds.IntersectsWith(pnlSize.Controls[4].Bounds) || lbtnOk.Bounds.IntersectsWith(lbtnCancel.Bounds)
                    || lbtnOk.Bounds.IntersectsWith(pnlSize.Controls[2].Bounds));
                // Index 3 is the width and index 2 the height, as the expected 640x480 shows.
                pnlSize.Controls[3].Text = "640";
                pnlSize.Controls[2].Text = "480";
                Raise(lbtnOk, "OnClick", EventArgs.Empty);
                s += "shown:" + pnlSize.Visible + ";";

                panel_Cartesian_Integer_Input pnlXY = new panel_Cartesian_Integer_Input() { Title = "Point" };
                frmHost.Controls.Add(pnlXY);
                // event_ValueChanged fires on each field change, so setting X and then Y gives two
                // events, the first with Y still 0.
                pnlXY.event_ValueChanged = (o, e) => s += "xy:" + pnlXY.X + "," + pnlXY.Y + ";";
                pnlXY.Controls[4].Text = "12";
                pnlXY.Controls[5].Text = "34";
                frmHost.Close();
                return s;
            });
            UI.Close();
            return strResult;
        }

        [Fact]
        public void InputDialogs_GiveBackWhatWasTyped_AndRaiseTheirEvents()
        {
            Assert.Equal("string:Chapter One;shown:False;size:640x480;shown:False;xy:12,0;xy:12,34;", App.Run(InputDialogs, UI.NewFolder()));
        }

        static string SizeCancelAndMinimum(string strFolder)
        {
            UI.Start(strFolder);
            string strResult = UI.Do(() =>
            {
                string s = "";
                Form frmHost = new Form();
                panelGetSize pnlSize = new panelGetSize() { Size = new Size(200, 100) };
                frmHost.Controls.Add(pnlSize);
                pnlSize.Event_Click = (o, e) => s += "answered;";
                frmHost.Show();
                // Width 0, then Cancel (index 1): Event_Click never runs, the panel hides, and
                // size reads 1x1.
                pnlSize.Controls[3].Text = "0";
                Raise(pnlSize.Controls[1], "OnClick", EventArgs.Empty);
                s += "shown:" + pnlSize.Visible + " size:" + pnlSize.size.Width + "x" + pnlSize.size.Height;
                frmHost.Close();
                return s;
            });
            UI.Close();
            return strResult;
        }

        [Fact]
        public void GetSize_CancelHidesWithoutAnswering_AndSizesBelowOneCountAsOne()
        {
            Assert.Equal("shown:False size:1x1", App.Run(SizeCancelAndMinimum, UI.NewFolder()));
        }
        #endregion
    }
}
