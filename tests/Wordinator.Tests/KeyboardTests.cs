using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static Wordinator.Tests.UI;

namespace Wordinator.Tests
{
    /// <summary>
    /// the on-screen keyboard (Keyboard tab) and the find/replace panel, on the editor the program starts with (the Polish table's)
    /// </summary>
    public class KeyboardTests
    {
        /// <summary>
        /// moves the mouse onto the key's middle in the keyboard picture and clicks it
        /// </summary>
        static void ClickKey(Keys key)
        {
            PictureBox pic = Field<PictureBox>(panelKeyboard.instance, "pic");
            Rectangle rec = panelKeyboard.classKey.Search(key).rec;
            Bitmap bmp = panelKeyboard.bmpMyImage;
            // The key rectangles are in the bitmap's pixels, so the middle is scaled to the
            // picture box's size. Multiplying before dividing loses less to integer division: a
            // middle at x 300 in a 1200-wide bitmap on a 600-wide box lands at x 150.
            Point pt = new Point((rec.Left + rec.Width / 2) * pic.Width / bmp.Width, (rec.Top + rec.Height / 2) * pic.Height / bmp.Height);
            // The move comes before the click, as with a real mouse, so the picture has seen the
            // mouse over the key it is then told was clicked.
            Raise(pic, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, pt.X, pt.Y, 0));
            Raise(pic, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, pt.X, pt.Y, 0));
        }

        /// <summary>
        /// the shown keyboard picture at the key's middle has the colour of that key in the given coloured variant (and not the plain key colour)
        /// </summary>
        static bool KeyShows(Keys key, Bitmap bmpColoured)
        {
            Rectangle rec = panelKeyboard.classKey.Search(key).rec;
            // The colour is read 3 pixels inside the key's bottom-right corner, in bitmap
            // coordinates with no scaling. It is compared with the same pixel of the coloured
            // variant, so both bitmaps must have the same size, which the key-map test checks for
            // the blue one.
            Point pt = new Point(rec.Right - 3, rec.Bottom - 3);
            return panelKeyboard.bmpMyImage.GetPixel(pt.X, pt.Y) == bmpColoured.GetPixel(pt.X, pt.Y);
        }

        /// <summary>
        /// Starts the program, puts strText into the Polish table's editor with the caret at 0, and
        /// checks that this editor is formWordinator.pnlSelected, since the tests read their
        /// results from pnl.rtx.
        /// </summary>
        static panelEditor StartWithEditor(string strFolder, string strText)
        {
            UI.Start(strFolder);
            return UI.Do(() =>
            {
                panelEditor pnl = groupboxPolishTable.pnlEditor;
                pnl.rtx.Text = strText;
                pnl.rtx.Focus();
                pnl.rtx.Select(0, 0);
                Assert.Same(pnl, formWordinator.pnlSelected);
                return pnl;
            });
        }

        #region the keyboard tab
        static string KeyboardBody(string strFolder)
        {
            panelEditor pnl = StartWithEditor(strFolder, "");
            // The keyboard picture can still be null right after start, and ClickKey and KeyShows
            // read it, so the test waits for it first.
            Assert.True(UI.WaitFor(() => panelKeyboard.bmpMyImage != null), "the keyboard shows nothing");
            UI.Do(() =>
            {
                // at start: the Alt layer, its meanings on the keys, the layer list folded away
                Assert.Equal(enuKeyCombo.A_Alt, panelKeyboard.eKeyCombo);
                Assert.Contains("Alphabetize", panelKeyboard.classKey.Search(Keys.A).Text);
                Assert.True(KeyShows(Keys.A, panelKeyboard.bmpKeyboard_Blue));
                Assert.Equal(panelKeyboard.pictureboxModKeySelector.szCollapse, panelKeyboard.instance.picModKeySelector.Size);

                ClickKey(Keys.Control); // Ctrl latched with the Alt of the start: the Ctrl+Alt layer
                Assert.Equal(enuKeyCombo.CA_DefinitionTracker, panelKeyboard.eKeyCombo);
                Assert.Contains("Rtf", panelKeyboard.classKey.Search(Keys.R).Text);
                ClickKey(Keys.Control); // Ctrl released: the Alt layer again
                Assert.Equal(enuKeyCombo.A_Alt, panelKeyboard.eKeyCombo);
                Assert.Contains("Alphabetize", panelKeyboard.classKey.Search(Keys.A).Text);

                ClickKey(Keys.Alt);     // Alt released: the plain layer
                ClickKey(Keys.Control); // Ctrl held: the Ctrl layer
                Assert.Equal(enuKeyCombo.C_Control, panelKeyboard.eKeyCombo);
                Assert.Equal("find", panelKeyboard.classKey.Search(Keys.F).Text);
                Assert.True(KeyShows(Keys.F, panelKeyboard.bmpKeyboard_Yellow));
                // The Ctrl layer no longer paints A in the blue of the Alt layer.
                Assert.False(KeyShows(Keys.A, panelKeyboard.bmpKeyboard_Blue));

                ClickKey(Keys.Control); // Ctrl released: a clicked key is typed into the editor
                ClickKey(Keys.H);
                ClickKey(Keys.I);
                // Shift acts on the next key clicked: D1 under it types "!", while H and I,
                // clicked before it, stay lower case.
                ClickKey(Keys.ShiftKey);
                ClickKey(Keys.D1);
                Assert.Equal("hi!", pnl.rtx.Text);
            });
            UI.Close();
            return "";
        }

        [Fact]
        public void Keyboard_ShowsTheMeaningsAtStart_CtrlShowsItsLayer_AClickedKeyIsTypedIntoTheEditor()
        {
            App.Run(KeyboardBody, UI.NewFolder());
        }

        static string KeyMapBody(string strFolder)
        {
            UI.Start(strFolder);
            UI.Do(() =>
            {
                // Keyboard_BLANK's colour code gives a rectangle to each of the 86 keys, row by row, left to right, none overlapping
                var lstKeys = panelKeyboard.cSP.lstElements.Select(cEle => (panelKeyboard.classKey)cEle.obj).ToList();
                // The count of distinct keys equals the count of elements, so no key was found
                // twice.
                Assert.Equal(86, lstKeys.Select(cKey => cKey.key).Distinct().Count());
                Assert.Equal(86, lstKeys.Count);
                // Each pair is checked once: 86 keys give 86 × 85 / 2 = 3655 pairs.
                for (int i = 0; i < lstKeys.Count; i++)
                    for (int j = i + 1; j < lstKeys.Count; j++)
                        Assert.False(lstKeys[i].rec.IntersectsWith(lstKeys[j].rec), lstKeys[i].key + " overlaps " + lstKeys[j].key);
                Rectangle recEsc = panelKeyboard.classKey.Search(Keys.Escape).rec, recQ = panelKeyboard.classKey.Search(Keys.Q).rec,
                          recA = panelKeyboard.classKey.Search(Keys.A).rec, recSpace = panelKeyboard.classKey.Search(Keys.Space).rec;
                // Esc is left of Q on a row above it; Q, A and Space each lie wholly below the one
                // before.
                Assert.True(recEsc.Left < recQ.Left && recEsc.Bottom < recQ.Top && recQ.Bottom < recA.Top && recA.Bottom < recSpace.Top);
                // Space is the widest key.
                Assert.Equal(lstKeys.Max(cKey => cKey.rec.Width), recSpace.Width);
                Assert.True(recSpace.Width > 30 && recSpace.Height > 15);
                // the coloured variants match the layout
                Assert.Equal(panelKeyboard.bmpKeyboard_Blue.Size, new Bitmap(Properties.Resources.Keyboard_BLANK).Size);
            });
            UI.Close();
            return "";
        }

        [Fact]
        public void KeyMap_FindsAll86KeysInKeyboardBlank()
        {
            App.Run(KeyMapBody, UI.NewFolder());
        }
        #endregion

        #region find / replace
        static panelFindReplace pnlFR => panelFindReplace.instance;

        static void Type(string strBox, string strText)
        {
            Field<RichTextBox>(pnlFR, strBox).Text = strText;
        }

        static void Click(string strButton)
        {
            Raise(Field<Control>(pnlFR, strButton), "OnClick", EventArgs.Empty);
        }

        static string FindReplaceBody(string strFolder)
        {
            panelEditor pnl = StartWithEditor(strFolder, "the cat and the dog and the end");
            UI.Do(() =>
            {
                Type("rtxFind", "the");
                string strFound = "";
                for (int i = 0; i < 3; i++)
                {
                    Click("btnFindNext");
                    strFound += pnl.rtx.SelectionStart + ":" + pnl.rtx.SelectedText + " ";
                }
                // The caret at 0 sits on a "the", yet the first find is at 12, so the place at the
                // caret is passed over; after 24 the search wraps to the top and finds 0.
                Assert.Equal("12:the 24:the 0:the ", strFound);

                Type("rtxReplace", "A");
                // Replace changes only the selected place, the one at 0 that the wrap found.
                Click("btnReplace");
                Assert.Equal("A cat and the dog and the end", pnl.rtx.Text);
                Click("btnReplaceAll");
                Assert.Equal("A cat and A dog and A end", pnl.rtx.Text);

                // an empty find box does nothing
                pnl.rtx.Select(2, 3);
                Type("rtxFind", "");
                Click("btnFindNext");
                Click("btnReplaceAll");
                Assert.Equal("A cat and A dog and A end", pnl.rtx.Text);
                // The selection set before the empty find is left as it was.
                Assert.Equal(2, pnl.rtx.SelectionStart);
                Assert.Equal(3, pnl.rtx.SelectionLength);
            });
            UI.Close();
            return "";
        }

        [Fact]
        public void FindReplace_FindsTheWordAgainAndAgain_ReplacesTheSelectedOne_AndEveryOne()
        {
            App.Run(FindReplaceBody, UI.NewFolder());
        }

        static string FindRulesBody(string strFolder)
        {
            panelEditor pnl = StartWithEditor(strFolder, "The cat. the hat, the end the");
            UI.Do(() =>
            {
                // case-sensitive; the last word of the text is found; past it the search starts again at the top
                pnl.rtx.Select(10, 0);
                pnl.KeyCommand(Keys.F, false, false, true);   // Ctrl+F : next place of the word at the caret
                // The caret at 10 is inside the "the" at 9, so the next place is 18.
                Assert.Equal(18, pnl.rtx.SelectionStart);
                pnlFR.FindNext("the");
                // 26 is the last word of the text, with nothing after it.
                Assert.Equal(26, pnl.rtx.SelectionStart);
                pnlFR.FindNext("the");
                // Past 26 the search wraps and finds 9, not the "The" at 0, whose capital does not
                // match.
                Assert.Equal(9, pnl.rtx.SelectionStart);
                pnlFR.FindNext("dog");
                // A word not in the text leaves the selection where it was.
                Assert.Equal(9, pnl.rtx.SelectionStart);

                // Ctrl+H : the word goes into the find box and the find/replace page comes forward
                TabControl tbc = (TabControl)panelFindReplace.tbPgFindReplace.Parent;
                // The other tab is brought forward first, so the check below shows that Ctrl+H
                // itself selects the find/replace page.
                tbc.SelectedIndex = tbc.TabPages.IndexOf(panelFindReplace.tbPgFindReplace) == 0 ? 1 : 0;
                // The caret at 5 is inside "cat."; the word taken is "cat", without the full stop.
                pnl.rtx.Select(5, 0);
                pnl.KeyCommand(Keys.H, false, false, true);
                Assert.Equal("cat", Field<RichTextBox>(pnlFR, "rtxFind").Text);
                Assert.Same(panelFindReplace.tbPgFindReplace, tbc.SelectedTab);

                // replace-all: a replacement holding the word is not searched again; the selection stays where it was
                pnl.rtx.Select(4, 3);
                pnlFR.ReplaceAll("the", "then");
                // Each of the three "the" becomes "then" once, and "The" is left as it is.
                Assert.Equal("The cat. then hat, then end then", pnl.rtx.Text);
                // The selection covers "cat" at 4, which lies before every replacement, so its
                // place does not move.
                Assert.Equal("cat", pnl.rtx.SelectedText);
            });
            UI.Close();
            return "";
        }

        [Fact]
        public void Find_IsCaseSensitive_WrapsAtTheEnd_CtrlFAndCtrlH_ReplaceAllCountsEachOnce()
        {
            App.Run(FindRulesBody, UI.NewFolder());
        }
        #endregion
    }
}
