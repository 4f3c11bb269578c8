/*
 * Drives the note editor end to end through xUnit facts, each of which hands a static Body_ method
 * and a fresh folder to App.Run and asserts on the string that body returns. Every body calls
 * UI.Start on the folder, does its work inside UI.Do, waits with UI.WaitFor where drawing, loading
 * or grammar comes later, and calls UI.Close before returning. Open creates a note with its
 * editor, and Key raises a KeyDown on the editor's text box. Marks and Pixels reduce the word map
 * and the UI strip to counts and fingerprints. Where a fact runs two bodies on one folder, the
 * second sees the files the first left there.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static Wordinator.Tests.UI;

namespace Wordinator.Tests
{
    public class EditorTests
    {
        #region helpers
        /// <summary>
        /// a new note of the notes table opened by its Edit button, with the text typed into it (or in its file)
        /// </summary>
        static panelEditor Open(string strTitle, string strText, bool bolInFile = false)
        {
            // ChildNodes_Add takes the note by ref, so it needs a local variable, and the note is
            // in the tree before its file or editor is touched.
            classNotesInfo cNote = new classNotesInfo(strTitle);
            classNotesInfo.cRoot.ChildNodes_Add(ref cNote);
            // With bolInFile the text reaches the editor only through the note's file: File_Toggle
            // is turned on, then a throwaway RichTextBox saves the text as RTF at Filename before
            // Edit_Start opens it.
            if (bolInFile)
            {
                cNote.File_Toggle = true;
                using (RichTextBox rtx = new RichTextBox())
                {
                    rtx.Text = strText;
                    rtx.SaveFile(cNote.Filename, RichTextBoxStreamType.RichText);
                }
            }
            // Edit_Start is what creates pnlEditor, so the panel is read only after it.
            cNote.Edit_Start();
            panelEditor pnl = cNote.pnlEditor;
            // Without a file the text is typed after Edit_Start: focus first, then SelectedText
            // inserts it at the caret, leaving the caret at the end of the inserted text.
            pnl.rtx.Focus();
            if (!bolInFile) pnl.rtx.SelectedText = strText;
            return pnl;
        }

        /// <summary>
        /// a key pressed in the editor's text, as the key press reaches its KeyDown handlers
        /// </summary>
        static bool Key(panelEditor pnl, Keys keyData)
        {
            // KeyDown is raised straight on the editor's RichTextBox, so only KeyDown handlers see
            // the key and no character is typed even when none of them handles it.
            KeyEventArgs e = new KeyEventArgs(keyData);
            Raise(pnl.rtx, "OnKeyDown", e);
            // True when a handler set Handled or SuppressKeyPress; Body_KeyDispatch expects False
            // for a plain A and for Ctrl+Alt+K.
            return e.Handled || e.SuppressKeyPress;
        }

        static int FirstVisibleLine(panelEditor pnl)
        {
            // The character nearest client point (2,2) sits in the top-left corner, so its line is
            // the first one the box shows; Body_WordMap and Body_PopUp read scrolling through it.
            return pnl.rtx.GetLineFromCharIndex(pnl.rtx.GetCharIndexFromPosition(new Point(2, 2)));
        }

        static string LongText()
        {
            // 120 lines joined with \n; the indices divisible by 17 (0, 17, 34, 51, 68, 85, 102
            // and 119) get the dragon phrase, so "dragon" is on 8 lines, the 8 Body_WordMap
            // expects.
            return string.Join("\n", Enumerable.Range(0, 120).Select(i => "Line " + i + " of the story" + (i % 17 == 0 ? " where the dragon sleeps" : " and nothing happens")));
        }

        /// <summary>
        /// the marks of the word map : runs of rows holding a little red (the long red line is the keep-text edge)
        /// </summary>
        static int Marks(vScrBarWordMap map)
        {
            Bitmap bmp = map.Image as Bitmap;
            // Without a Bitmap image nothing is drawn yet, and the count is 0.
            if (bmp == null) return 0;
            int intMarks = 0;
            bool bolPrev = false;
            for (int y = 0; y < bmp.Height; y++)
            {
                int intRed = 0;
                for (int x = 0; x < bmp.Width; x++) if (bmp.GetPixel(x, y).ToArgb() == Color.Red.ToArgb()) intRed++;
                // A row is a mark when it holds some pure red but less than half its width: on a
                // map 20 pixels wide, a row with 3 red pixels is a mark and a row with 15 is the
                // long edge line.
                bool bolMark = intRed > 0 && intRed < bmp.Width / 2;
                // Only the first row of each run is counted, so a hit drawn three rows tall is one
                // mark, and hits in touching rows merge into one.
                if (bolMark && !bolPrev) intMarks++;
                bolPrev = bolMark;
            }
            return intMarks;
        }

        static string Pixels(Image img)
        {
            Bitmap bmp = (Bitmap)img;
            // Starts at 17 and folds in every pixel's ARGB as hash times 31 plus pixel; the string
            // only serves to tell images apart, and Body_UIStrip expects four different values for
            // its four modes.
            int intHash = 17;
            for (int y = 0; y < bmp.Height; y++)
                for (int x = 0; x < bmp.Width; x++) intHash = intHash * 31 + bmp.GetPixel(x, y).ToArgb();
            return intHash.ToString();
        }
        #endregion

        #region jobs
        /// <summary>
        /// Three lines: "A pet" starts the second and "Third" the third; the bodies find their
        /// selections by IndexOf into this text, so edits here move the formatted ranges.
        /// </summary>
        const string strDiary = "The cat sat on the mat. The dog ran to the cat.\nA pet is an animal, and the cat is a pet.\nThird line stays plain.";

        static string Body_SaveAndReopen(string strFolder)
        {
            UI.Start(strFolder);
            panelEditor pnl = UI.Do(() => Open("Diary", strDiary));
            // The file name is taken before the edits, so the save can be checked on disk after
            // Ctrl+S.
            string strFile = UI.Do(() => pnl.cNoteLoaded.Filename);
            UI.Do(() =>
            {
                // The whole first line up to its \n becomes bold and italic, the first letter of
                // "A pet" is underlined, and "Third" becomes italic; after the restart only the
                // underline is checked.
                pnl.rtx.Select(0, strDiary.IndexOf("\n"));
                Key(pnl, Keys.Control | Keys.B);
                Key(pnl, Keys.Control | Keys.I);
                pnl.rtx.Select(strDiary.IndexOf("A pet"), 1);
                Key(pnl, Keys.Control | Keys.U);
                pnl.rtx.Select(strDiary.IndexOf("Third"), 5);
                Key(pnl, Keys.Control | Keys.I);
                Key(pnl, Keys.Control | Keys.S);
            });
            // The saved RTF must hold the first sentence as plain characters.
            Assert.Contains("The cat sat on the mat.", File.ReadAllText(strFile));
            string strBack = UI.Do(() =>
            {
                classNotesInfo cNote = pnl.cNoteLoaded;
                // Quit and start again on the same note: the text must equal strDiary and
                // TextHasChangedSinceLoad must be False, the "|False" the fact expects.
                cNote.Edit_Quit();
                cNote.Edit_Start();
                return cNote.pnlEditor.rtx.Text + "|" + cNote.pnlEditor.rtx.TextHasChangedSinceLoad;
            });
            UI.Close();
            return strBack;
        }

        /// <summary>
        /// the program started again : the note opens by its Edit button with its underlined word, and its file stays as it was saved
        /// </summary>
        static string Body_ReopenAfterRestart(string strFolder)
        {
            UI.Start(strFolder);
            // No note is created here: Diary must come from what the first run stored in the
            // folder, and First throws if it is absent.
            classNotesInfo cNote = UI.Do(() => classNotesInfo.cRoot.lstChildNotes.First(c => c.Title == "Diary"));
            // The file is read before Edit_Start, so the last check shows that opening the note
            // did not rewrite it.
            string strSaved = File.ReadAllText(cNote.Filename);
            UI.Do(() => cNote.Edit_Start());
            UI.WaitFor(() => cNote.pnlEditor.rtx.Rtf.Contains("\\ul"), 10000);
            string strBack = UI.Do(() =>
            {
                RichTextBox rtx = cNote.pnlEditor.rtx;
                // Selecting the single underlined letter lets SelectionFont.Underline report it;
                // the string becomes text|True|True when all holds.
                rtx.Select(strDiary.IndexOf("A pet"), 1);
                return rtx.Text + "|" + rtx.SelectionFont.Underline + "|" + (File.ReadAllText(cNote.Filename) == strSaved);
            });
            UI.Close();
            return strBack;
        }

        [Fact]
        public void TextTypedInANote_IsWrittenByCtrlS_AndIsBackAfterCloseAndReopen()
        {
            string strFolder = UI.NewFolder();
            // Both runs share strFolder; the second run only passes when the first one saved the
            // note there.
            Assert.Equal(strDiary + "|False", App.Run(Body_SaveAndReopen, strFolder));
            Assert.Equal(strDiary + "|True|True", App.Run(Body_ReopenAfterRestart, strFolder));
        }

        static string Body_FormatAndZoom(string strFolder)
        {
            UI.Start(strFolder);
            UI.Do(() =>
            {
                // The text is loaded from the note's file here; Select(6, 5) takes "brave".
                panelEditor pnl = Open("Style", "Hello brave world", true);
                pnl.rtx.Select(6, 5);
                // Ctrl+B, I, U and K together give all four styles, K being strikeout by the
                // assert; a second Ctrl+B then clears bold alone.
                foreach (Keys k in new[] { Keys.B, Keys.I, Keys.U, Keys.K }) Key(pnl, Keys.Control | k);
                Assert.Equal(FontStyle.Bold | FontStyle.Italic | FontStyle.Underline | FontStyle.Strikeout, pnl.rtx.SelectionFont.Style);
                Key(pnl, Keys.Control | Keys.B);
                Assert.False(pnl.rtx.SelectionFont.Bold);
                Key(pnl, Keys.Control | Keys.E);
                Assert.Equal(HorizontalAlignment.Center, pnl.rtx.SelectionAlignment);
                Key(pnl, Keys.Control | Keys.R);
                Assert.Equal(HorizontalAlignment.Right, pnl.rtx.SelectionAlignment);

                pnl.rtx.Select(pnl.rtx.TextLength, 0);
                pnl.rtx.SelectedText = " again";
                // Undo must take away the whole typed " again" in one step.
                Key(pnl, Keys.Control | Keys.Z);
                Assert.Equal("Hello brave world", pnl.rtx.Text);
                Rectangle recRepaint = Rectangle.Empty;
                // The handler is added after the undo, so the union gathers only the areas
                // repainted for Ctrl+Y; it must reach the y of the last character, on the line
                // redo puts back.
                pnl.rtx.Invalidated += (sender, e) => recRepaint = Rectangle.Union(recRepaint, e.InvalidRect);
                Key(pnl, Keys.Control | Keys.Y);
                Assert.Equal("Hello brave world again", pnl.rtx.Text);
                Assert.True(recRepaint.Contains(0, pnl.rtx.GetPositionFromCharIndex(pnl.rtx.TextLength - 1).Y), "the line Ctrl+Y put back is not repainted");

                // Zoom keys step by 0.1: Ctrl+minus gives 0.9, and two Ctrl+Shift+minus go 0.9,
                // 1.0, 1.1; the asserts compare to 3 decimals.
                Key(pnl, Keys.Control | Keys.OemMinus);
                Assert.Equal(0.9f, pnl.rtxZoomFactor, 3);
                Key(pnl, Keys.Control | Keys.Shift | Keys.OemMinus);
                Key(pnl, Keys.Control | Keys.Shift | Keys.OemMinus);
                Assert.Equal(1.1f, pnl.rtxZoomFactor, 3);

                // the UI strip's wheel : over its function column it turns to the font/zoom mode, over that mode it zooms
                formWordinator.eUserType = enuUserType.developer;
                // At (2,7) the wheel is over the function column and moves the mode on to
                // FontTracker; at (60,10) in that mode one notch takes the zoom from 1.1 to 1.2.
                pnl.picUI.pictureboxEditor_UI_MouseWheel(pnl.picUI, new MouseEventArgs(MouseButtons.None, 0, 2, 7, 120));
                Assert.Equal(pictureboxEditor_UI.enuFunction.FontTracker, pnl.picUI.eFunction);
                pnl.picUI.pictureboxEditor_UI_MouseWheel(pnl.picUI, new MouseEventArgs(MouseButtons.None, 0, 60, 10, 120));
                Assert.Equal(1.2f, pnl.rtxZoomFactor, 3);
            });
            UI.Close();
            return "";
        }

        [Fact]
        public void FormatUndoRedoAndZoomKeys_ChangeTheText_AndTheUIStripsWheelZooms()
        {
            App.Run(Body_FormatAndZoom, UI.NewFolder());
        }

        static string Body_UIStrip(string strFolder)
        {
            UI.Start(strFolder);
            // The note is typed, not loaded from a file, and the user type is set to developer
            // before the strip is read.
            panelEditor pnl = UI.Do(() => Open("Strip", "Hello brave world"));
            UI.Do(() => formWordinator.eUserType = enuUserType.developer);
            string strModes = "";
            for (int i = 0; i < 4; i++)
            {
                // Each mode is read only once the strip has finished redrawing and has an image,
                // so the fingerprint belongs to that mode.
                UI.WaitFor(() => !pnl.picUI.NeedsRefreshing && pnl.picUI.Image != null);
                strModes += UI.Do(() => pnl.picUI.eFunction + "=" + Pixels(pnl.picUI.Image) + " ");
                // One notch at (2,7), over the function column, moves to the next mode, so the
                // loop records four modes in turn.
                UI.Do(() => pnl.picUI.pictureboxEditor_UI_MouseWheel(pnl.picUI, new MouseEventArgs(MouseButtons.None, 0, 2, 7, 120)));
            }
            string strTrash = UI.Do(() =>
            {
                // Caret 8 is inside "brave", since "Hello " is 6 characters.
                pnl.rtx.Select(8, 0);
                // A left double click on the strip at (60,10), then the toolbar's trash-bin button
                // clicked twice; Single requires exactly one open trash-bin dialog afterwards.
                Raise(pnl.picUI, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, 60, 10, 0));
                IxnoBex.Button btnTrash = pnl.ToolBar.lstButtons[(int)panelEditor.classToolBar.enuToolBar_Buttons.TrashBin];
                btnTrash.MouseClick(btnTrash, new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0));
                btnTrash.MouseClick(btnTrash, new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0));
                Form frm = Application.OpenForms.Cast<Form>().Single(f => f is classRtxTrashBin.RtxTrashBin_Dialog);
                // Text box and dialog are read before Close: "Hello world" and "brave", so the
                // word and one of its spaces left the text.
                string str = pnl.rtx.Text + "|" + frm.Controls[0].Text.Trim();
                frm.Close();
                return str;
            });
            UI.Close();
            return strModes + "|" + strTrash;
        }

        [Fact]
        public void UIStrip_ShowsEachMode_AndItsDoubleClickPutsTheWordAtTheCaretInTheTrashBin()
        {
            string[] arr = App.Run(Body_UIStrip, UI.NewFolder()).Split('|');
            // The body returns modes|text|bin, the modes being space-separated mode=fingerprint
            // pairs; four distinct fingerprints mean each mode draws something different.
            string[] arrModes = arr[0].Trim().Split(' ');
            Assert.Equal(new[] { "ClauseSelector", "FontTracker", "NoteInfo_DateTime", "rtxButtons_Format" }, arrModes.Select(s => s.Split('=')[0]));
            Assert.Equal(4, arrModes.Select(s => s.Split('=')[1]).Distinct().Count());
            Assert.Equal("Hello world", arr[1]);
            Assert.Equal("brave", arr[2]);
        }

        /// <summary>
        /// the caret is put on the word, and the word map marks its hits
        /// </summary>
        static string MarksOf(panelEditor pnl, string strWord)
        {
            // The caret goes to the word's first hit and is scrolled into view; the map is read
            // only once it shows that word in capitals and its drawing is back at Idle, for up to
            // 10 seconds.
            UI.Do(() => { pnl.rtx.Select(pnl.rtx.Text.IndexOf(strWord), 0); pnl.rtx.ScrollToCaret(); });
            UI.WaitFor(() => pnl.vScrBarWordMap.Word == strWord.ToUpper() && pnl.vScrBarWordMap.eDrawMap_Stage == vScrBarWordMap.enuDrawMap_Stages.Idle, 10000);
            return UI.Do(() => pnl.vScrBarWordMap.Word + " " + Marks(pnl.vScrBarWordMap));
        }

        static string Body_WordMap(string strFolder)
        {
            UI.Start(strFolder);
            // the map is drawn for the first lines typed, then the text grows
            panelEditor pnl = UI.Do(() => Open("Story", "Upon a hill they stood, and the wind blew upon them\nthere was a cat"));
            // Typing leaves the caret after "cat", so the map's first word is CAT; waiting for its
            // idle map before the long text goes in makes the later map a redraw for a grown text.
            UI.WaitFor(() => pnl.vScrBarWordMap.Word == "CAT" && pnl.vScrBarWordMap.eDrawMap_Stage == vScrBarWordMap.enuDrawMap_Stages.Idle, 10000);
            UI.Do(() => { pnl.rtx.Select(pnl.rtx.TextLength, 0); pnl.rtx.SelectedText = "\n" + LongText(); });
            // The first "dragon" is on the third line of the text; the result starts "DRAGON 8".
            string strResult = MarksOf(pnl, "dragon");

            // the arrows : the mouse moves over one, then presses it
            vScrBarWordMap map = pnl.vScrBarWordMap;
            // The bottom arrow twice, then the top one; after each press the first visible line is
            // read, 3, 4 and 3, one line per press.
            foreach (int y in new[] { map.Height - 5, map.Height - 5, 5 })
            {
                UI.Do(() => Raise(map, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 5, y, 0)));
                // The press is raised only after the map's _evsc_ArrowUnderMouse field names the
                // arrow the mouse is over, so it lands on a hovered arrow.
                UI.WaitFor(() => Field<object>(map, "_evsc_ArrowUnderMouse").ToString() == (y == 5 ? "Up" : "Down"), 10000);
                UI.Do(() => Raise(map, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, y, 0)));
                UI.Do(() => Raise(map, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 5, y, 0)));
                strResult += " " + UI.Do(() => FirstVisibleLine(pnl));
            }
            // a word found on the first line only
            strResult += " " + MarksOf(pnl, "Upon");
            UI.Close();
            return strResult;
        }

        [Fact]
        public void WordMap_MarksEachHitOfTheWordAtTheCaret_AndItsArrowsScrollTheTextByALine()
        {
            Assert.Equal("DRAGON 8 3 4 3 UPON 1", App.Run(Body_WordMap, UI.NewFolder()));
        }

        static string Body_PopUp(string strFolder)
        {
            UI.Start(strFolder);
            panelEditor pnl = UI.Do(() => Open("Story", LongText()));
            UI.Do(() => pnl.rtx.Select(pnl.rtx.Text.IndexOf("dragon"), 0));
            // The body waits only for the map's word here, not for its Idle stage.
            UI.WaitFor(() => pnl.vScrBarWordMap.Word == "DRAGON");
            vScrBarWordMap map = pnl.vScrBarWordMap;
            UI.Do(() => Raise(map, "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, 5, map.Height * 3 / 4, 0)));
            string strShown = UI.Do(() =>
            {
                panelEditor_PopUp pop = panelEditor_PopUp.instance;
                // The pop-up's text is compared after trailing whitespace is trimmed from it, and
                // it must highlight DRAGON.
                return pop.Visible + " " + (pop.rtx.Text.TrimEnd() == pnl.rtx.Text) + " " + pop.rtx.PopUp_HighlightWord + " " + (FirstVisibleLine(pop) > 60);
            });
            // Releasing the right button hides the pop-up, giving the last word of "True True
            // DRAGON True False".
            UI.Do(() => Raise(map, "OnMouseUp", new MouseEventArgs(MouseButtons.Right, 1, 5, map.Height * 3 / 4, 0)));
            UI.WaitFor(() => !panelEditor_PopUp.instance.Visible);
            strShown += " " + UI.Do(() => panelEditor_PopUp.instance.Visible);
            UI.Close();
            return strShown;
        }

        [Fact]
        public void PopUp_ShowsTheNoteAtThePlacePointedInTheWordMap_WithTheSearchWord()
        {
            Assert.Equal("True True DRAGON True False", App.Run(Body_PopUp, UI.NewFolder()));
        }

        static string Body_Grammar(string strFolder)
        {
            UI.Start(strFolder);
            panelEditor pnl = UI.Do(() => Open("Tale", "The cat sat. The dog ran far away."));
            // Caret 17 is the "d" of "dog", in the second sentence.
            UI.Do(() => pnl.rtx.Select(17, 0));
            string strSentence = "";
            UI.WaitFor(() =>
            {
                // Each poll reads the Sentence clause at the caret; an invalid clause gives "", so
                // the wait goes on until the clause starts with "The dog" and the Polish Table
                // editor holds that sentence, for up to 8 seconds.
                classGrammar_Wrapper.classGrammarClause c = pnl.cGrammar.cClauseByType(enuClause_Types.Sentence);
                strSentence = c.Valid ? pnl.rtx.Text.Substring(c.Start, c.End - c.Start).Trim() : "";
                return strSentence.StartsWith("The dog") && groupboxPolishTable.pnlEditor.rtx.Text.Contains("The dog ran far away");
            }, 8000);
            string strPolish = UI.Do(() => groupboxPolishTable.pnlEditor.rtx.Text);

            // Ctrl+Shift+Alt+B with words selected : each word steps on from its own colour (cat red, sat blue)
            UI.Do(() =>
            {
                formWordinator.eUserType = enuUserType.developer;
                // "cat" (4 to 6) is made red and "sat" (8 to 10) blue, then both words and the
                // space between are selected; the key waits until the grammar of the selected text
                // is valid.
                pnl.rtx.Select(4, 3);
                pnl.rtx.SelectionColor = Color.Red;
                pnl.rtx.Select(8, 3);
                pnl.rtx.SelectionColor = Color.Blue;
                pnl.rtx.Select(4, 7);
            });
            UI.WaitFor(() => pnl.cGrammar.cGrammar_SelectedText.Valid);
            string strColours = UI.Do(() =>
            {
                Key(pnl, Keys.Control | Keys.Shift | Keys.Alt | Keys.B);
                // Each word's first letter is selected and its back and fore colours mapped to a
                // highlighter item name: "blue green", so red stepped to blue and blue to green.
                return string.Join(" ", new[] { 4, 8 }.Select(i => { pnl.rtx.Select(i, 1); return panelEditor.HighLighterItem_Get(pnl.rtx.SelectionBackColor, pnl.rtx.SelectionColor).Text; }));
            });
            UI.Close();
            return strSentence + "|" + strPolish + "|" + strColours;
        }

        [Fact]
        public void Grammar_TracksTheSentenceAtTheCaret_AndPutsItInThePolishTable()
        {
            string[] arr = App.Run(Body_Grammar, UI.NewFolder()).Split('|');
            Assert.StartsWith("The dog ran far away", arr[0]);
            Assert.Contains("The dog ran far away", arr[1]);
            Assert.Equal("blue green", arr[2]);
        }

        static string Body_Tools(string strFolder)
        {
            UI.Start(strFolder);
            // "one" starts at 8 and "two" at 14, each after two spaces; the body works by these
            // offsets.
            panelEditor pnl = UI.Do(() => Open("Tools", "title\n  one\n  two\nend"));
            string strResult = UI.Do(() =>
            {
                // F3 : the lines from the caret's column move to the column set with the arrows
                Key(pnl, Keys.F3);
                // Select(8, 9) spans "one\n  two"; Shift+Return, two Rights and Return then move
                // those lines two columns, so "  one" and "  two" become "    one" and "    two".
                pnl.rtx.Select(8, 9);
                Key(pnl, Keys.Shift | Keys.Return);
                Key(pnl, Keys.Right);
                Key(pnl, Keys.Right);
                Key(pnl, Keys.Return);
                string str = pnl.rtx.Text.Replace("\n", "/") + "|";
                Key(pnl, Keys.Escape);
                Key(pnl, Keys.F3);
                // After Escape and F3 the body records cWordTab.Toggle, expected True.
                str += pnl.cWordTab.Toggle + "|";

                // the mouse moves onto the spaces before "two" while F3 is off, then F3 : a press there starts a line selection
                Key(pnl, Keys.F3);
                // The point is the second space before "two"; the mouse moves there while F3 is
                // off, and after F3 the press must leave cWordTab in mseSelect.
                Point pt = pnl.rtx.GetPositionFromCharIndex(pnl.rtx.Text.IndexOf("    two") + 1);
                Raise(pnl.rtx, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, pt.X + 1, pt.Y + 2, 0));
                Key(pnl, Keys.F3);
                Raise(pnl.rtx, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, pt.X + 1, pt.Y + 2, 0));
                str += pnl.cWordTab.eFSM_WordColumnTab + "|";
                Key(pnl, Keys.F3);

                // F4 : the outline of the selection comes and goes
                pnl.rtx.Select(0, 5);
                Key(pnl, Keys.F4);
                // Toggled is recorded after each of two F4 presses; the fact expects "FalseTrue".
                str += pnl.cGrammar.cEncapText.Toggled;
                Key(pnl, Keys.F4);
                str += pnl.cGrammar.cEncapText.Toggled + "|";

                // F6 : what is copied is appended with its prefix
                pnl.rtx.Select(pnl.rtx.TextLength, 0);
                // F6 is pressed before the clipboard is set, and the copied text arrives later, so
                // the body waits until the note ends with it.
                Key(pnl, Keys.F6);
                Clipboard.SetText("a clipping");
                return str;
            });
            UI.WaitFor(() => pnl.rtx.Text.EndsWith("a clipping"));
            strResult += UI.Do(() =>
            {
                Key(pnl, Keys.F6);
                // A second F6 follows; from "end" on, the note reads "end/-a clipping": the
                // clipping went onto a new line after a "-", with \r dropped before \n becomes /.
                string str = pnl.rtx.Text.Substring(pnl.rtx.Text.IndexOf("end")).Replace("\r", "").Replace("\n", "/") + "|";

                // an image the copy cutter takes in is shown over its place in the text
                Bitmap bmp = new Bitmap(40, 30);
                using (Graphics g = Graphics.FromImage(bmp)) g.Clear(Color.Blue);
                // A 40 by 30 blue bitmap is inserted at the caret; its element in cSP appears
                // later, hence the wait that follows.
                pnl.InsertImage(bmp);
                return str;
            });
            UI.WaitFor(() => pnl.rtx.cSP.lstElements.Count > 0);
            strResult += UI.Do(() =>
            {
                // Splitting on the start and end tags leaves the image's file name as part [1],
                // and that file must exist; the Image element's rectangle must have the bitmap's
                // size, 40 by 30.
                string strFile = pnl.rtx.Text.Split(new[] { panelEditor._RichTextBox.classImageEntry.strTag_Start, panelEditor._RichTextBox.classImageEntry.strTag_End }, StringSplitOptions.None)[1];
                ObdeRen.classSweepAndPrune.classElement cImage = pnl.rtx.cSP.lstElements.First(c => c.obj is panelEditor.enuRtx_Buttons && (panelEditor.enuRtx_Buttons)c.obj == panelEditor.enuRtx_Buttons.Image);
                return File.Exists(strFile) + " " + cImage.rec.Size;
            });
            UI.Close();
            return strResult;
        }

        [Fact]
        public void WordColumnF3_EncapsulationF4_CopyCutterF6_AndImagesShownInTheText()
        {
            Assert.Equal("title/    one/    two/end|True|mseSelect|FalseTrue|end/-a clipping|True {Width=40, Height=30}", App.Run(Body_Tools, UI.NewFolder()));
        }
        #endregion

        #region rules
        static string Body_KeyDispatch(string strFolder)
        {
            UI.Start(strFolder);
            string strResult = UI.Do(() =>
            {
                panelEditor pnl = Open("Keys", "alpha beta gamma.\nline two", true);
                pnl.rtx.Select(2, 0);
                // At caret 2 neither a plain A nor Ctrl+Alt+K is claimed by a handler and the text
                // is unchanged: "False False alpha beta gamma./line two".
                string str = Key(pnl, Keys.A) + " " + Key(pnl, Keys.Control | Keys.Alt | Keys.K) + " " + pnl.rtx.Text.Replace("\n", "/") + "|";
                Key(pnl, Keys.Control | Keys.Alt | Keys.D);                // the definition tracker's order turns
                str += groupboxDefinitionTracker.eOrderStyle + "|";
                // With the caret in "alpha", Shift+Alt+Right swaps it with "beta", and after Alt+X
                // the line reads " beta alpha gamma.".
                Key(pnl, Keys.Shift | Keys.Alt | Keys.Right);           // word moves right
                Key(pnl, Keys.Alt | Keys.X);                            // a leading space more
                str += pnl.rtx.Text.Replace("\n", "/") + "|";
                // After Alt+Z the leading space is gone from the next expected text.
                Key(pnl, Keys.Alt | Keys.Z);
                Key(pnl, Keys.Alt | Keys.Oemtilde);                     // keyboard action, then X : delete the word
                pnl.rtx.Select(pnl.rtx.Text.IndexOf("gamma"), 0);
                // The first X after the armed action removes "gamma" with its space; the second
                // changes nothing, leaving "beta alpha./line two".
                Key(pnl, Keys.X);
                Key(pnl, Keys.X);                                       // the action was used up : X is a plain key again
                str += pnl.rtx.Text.Replace("\n", "/") + "|";
                pnl.rtx.Select(pnl.rtx.Text.IndexOf("two"), 0);
                // With the caret in "two" the key leaves cGrammar.eType at Paragraph.
                Key(pnl, Keys.Control | Keys.Shift | Keys.Alt | Keys.Up);   // the clause type steps up
                return str + pnl.cGrammar.eType;
            });
            UI.Close();
            return strResult;
        }

        [Fact]
        public void KeyCommands_GoByTheirModifiers_AndOtherKeysAreLeftToTheTextBox()
        {
            Assert.Equal("False False alpha beta gamma./line two|ReverseAlphabetical| beta alpha gamma./line two|beta alpha./line two|Paragraph", App.Run(Body_KeyDispatch, UI.NewFolder()));
        }

        static string Body_RoundTrip(string strFolder)
        {
            UI.Start(strFolder);
            classNotesInfo cNote = UI.Do(() =>
            {
                classNotesInfo c = new classNotesInfo("Bold");
                classNotesInfo.cRoot.ChildNodes_Add(ref c);
                c.File_Toggle = true;
                File.WriteAllText(c.Filename, "{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0 Arial;}}\\f0\\fs20 \\b bold\\b0  text\\par\nline\\par}");
                return c;
            });
            string strResult = "";
            // Three rounds of open, check, Ctrl+S and quit; each round loads what the previous
            // save wrote, so a line end or format a save adds or loses shows in the next round's
            // string.
            for (int i = 0; i < 3; i++)
            {
                UI.Do(() => cNote.Edit_Start());
                UI.WaitFor(() => cNote.pnlEditor.rtx.Rtf.Contains("\\b"), 10000);
                strResult += UI.Do(() =>
                {
                    panelEditor pnl = cNote.pnlEditor;
                    pnl.rtx.Select(1, 0);
                    // Caret 1 is inside "bold", so SelectionFont.Bold must be True, and CanUndo
                    // must be False: loading leaves no undo step.
                    string str = pnl.rtx.Text.Replace("\n", "/") + " " + pnl.rtx.SelectionFont.Bold + " " + pnl.rtx.CanUndo + "|";
                    Key(pnl, Keys.Control | Keys.S);
                    cNote.Edit_Quit();
                    return str;
                });
            }
            UI.Close();
            return strResult;
        }

        [Fact]
        public void SaveAndLoad_KeepTheTextAndItsFormatting_WithoutMonosExtraLineEnd_NorAnUndoStep()
        {
            Assert.Equal("bold text/line True False|bold text/line True False|bold text/line True False|", App.Run(Body_RoundTrip, UI.NewFolder()));
        }

        static string Dialog_Text()
        {
            // Each call builds a fresh dialog and disposes it, so the text is what the bin holds
            // at that moment, with \n shown as /.
            using (classRtxTrashBin.RtxTrashBin_Dialog frm = new classRtxTrashBin.RtxTrashBin_Dialog())
                return frm.Controls[0].Text.Trim().Replace("\n", "/");
        }

        static string Body_TrashBin(string strFolder)
        {
            UI.Start(strFolder);
            string strResult = UI.Do(() =>
            {
                panelEditor pnl = Open("Bin", "one two three.", true);
                // Caret 5 is inside "two"; Ctrl+Delete leaves "one three.", where caret 6 falls
                // inside "three", so the second Ctrl+Delete leaves "one.".
                pnl.rtx.Select(5, 0);
                Key(pnl, Keys.Control | Keys.Delete);
                pnl.rtx.Select(6, 0);
                Key(pnl, Keys.Control | Keys.Delete);
                string str = pnl.rtx.Text + "|" + Dialog_Text() + "|";
                classRtxTrashBin.Empty();
                // The bin lists both words on separate lines; after Empty its file is gone and a
                // new dialog shows nothing.
                return str + File.Exists(classRtxTrashBin.FilenameAndDirectory) + "|" + Dialog_Text();
            });
            UI.Close();
            return strResult;
        }

        [Fact]
        public void TrashBin_GetsEachDeletedWord_ItsSpaceGoesWithIt_AndEmptyClearsTheBin()
        {
            Assert.Equal("one.|two/three|False|", App.Run(Body_TrashBin, UI.NewFolder()));
        }
        #endregion
    }
}
