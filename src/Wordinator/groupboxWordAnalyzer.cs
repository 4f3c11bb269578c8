/*
 * Keeps a distinct-word list for the focused editor's text, a search box and a word map drawn
 * beside the list. While the box is visible, a one-second repeating ticket calls Analyze. Analyze
 * rebuilds only when the text has changed, then finds the selected word again, re-clamps the
 * scroll through TopIndex and redraws the map. Typing in the search box calls Search, which
 * binary-searches the list with IndexOf and then either selects the word or only highlights it.
 * The selected word, the highlight flag and the map setting are static and outlive any instance,
 * and the binary search needs lstWords in ordinal order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Wordinator
{
    /// <summary>
    /// Word Analyzer tab: the distinct words of the focused editor's text with their counts (alphabetized),
    /// a search box and a word map showing where the chosen word occurs in the text
    /// </summary>
    public class groupboxWordAnalyzer : GroupBox
    {
        /// <summary>
        /// Set by the constructor, so it points at the most recently built analyzer; the static
        /// Highlight and WordMap setters work through it.
        /// </summary>
        public static groupboxWordAnalyzer instance = null;
        public static classTabPageManager.ck_TabPage tbPage { get { return classTabPageManager.ck_TabPage.tbPg_Word_Analyzer; } }
        public static panelEditor pnlFocused { get { return formWordinator.pnlEditor_Focused; } }

        #region DATA MEMBERS
        public RichTextBox rtxSearch = new RichTextBox();
        private CheckBox chxWordMap = new CheckBox();
        private VScrollBar vScrBar = new VScrollBar();
        private PictureBox picWordMap = new PictureBox();
        private MultiButtonPic_WordAnalyzer mbpWords = null;
        private classEventController.classEventTicket cEventTicket_Analyze = null;

        private List<classWordAnalyer.classWordAnalyzer_Item> _lstWords = new List<classWordAnalyer.classWordAnalyzer_Item>();
        /// <summary>
        /// Null until the first Analyze; holds the text without images, which Analyze compares
        /// against and WordMap_Draw searches.
        /// </summary>
        private string strTextAnalyzed = null;
        private int intTopIndex = 0;

        private static classWordAnalyer.classWordAnalyzer_Item _cWordSelected = null;
        private static bool _bolSearchResult_Valid = false;
        private static bool _bolHighlight = false;
        private static bool _bolWordMap = true;
        private static panelKeyboard.classKeyboardColor _cKeyboardClr = null;
        #endregion

        #region PROPERTIES
        public List<classWordAnalyer.classWordAnalyzer_Item> lstWords { get { return _lstWords; } }

        public static classWordAnalyer.classWordAnalyzer_Item cWordSelected { get { return _cWordSelected; } }

        /// <summary>
        /// the last search found its word in the list
        /// </summary>
        public static bool SearchResult_Valid { get { return _bolSearchResult_Valid; } }

        /// <summary>
        /// marks the analyzer as the target of the current "search word analyzer" click
        /// </summary>
        public static bool Highlight
        {
            get { return _bolHighlight; }
            set
            {
                _bolHighlight = value;
                if (instance != null)
                    instance.rtxSearch.BackColor = value ? Color.Yellow : Color.White;
            }
        }

        /// <summary>
        /// shows the word map beside the list
        /// </summary>
        public static bool WordMap
        {
            get { return _bolWordMap; }
            set
            {
                _bolWordMap = value;
                if (instance != null)
                {
                    instance.chxWordMap.Checked = value;
                    instance.placeObjects();
                }
            }
        }

        /// <summary>
        /// Created on first read and reused after that; the constructor reads it for its colors.
        /// </summary>
        static public panelKeyboard.classKeyboardColor cKeyboardClr
        {
            get
            {
                if (_cKeyboardClr == null)
                {
                    _cKeyboardClr = new panelKeyboard.classKeyboardColor();
                    _cKeyboardClr.ForeColor = Color.White;
                    _cKeyboardClr.BackColor = Color.Purple;
                }
                return _cKeyboardClr;
            }
        }

        public int TopIndex
        {
            get { return intTopIndex; }
            set
            {
                // Negative when the list has fewer words than there are rows, and the later check
                // then makes it 0: with 5 words and 12 rows, intMax is -7, so any value becomes 0.
                int intMax = lstWords.Count - mbpWords.NumWordsDisplayed;
                if (value > intMax) value = intMax;
                if (value < 0) value = 0;
                intTopIndex = value;
                // vScrBar.Value may not exceed Maximum, so Maximum is raised first when needed.
                if (vScrBar.Maximum < value) vScrBar.Maximum = value;
                vScrBar.Value = value;
                mbpWords.Buttons_Rebuild();
                mbpWords.Refresh();
            }
        }
        #endregion

        public groupboxWordAnalyzer()
        {
            instance = this;
            // A local copy is needed because `this` cannot be passed by ref to the button
            // control's constructor.
            groupboxWordAnalyzer grbMyRef = this;
            Text = "Word Analyzer";
            BackColor = cKeyboardClr.BackColor;
            ForeColor = cKeyboardClr.ForeColor;
            // Puts itself into the Word Analyzer tab page, so that page must already exist when
            // this constructor runs.
            tbPage.Controls.Add(this);
            Dock = DockStyle.Fill;

            Controls.Add(rtxSearch);
            rtxSearch.Multiline = false;
            rtxSearch.ScrollBars = RichTextBoxScrollBars.None;
            rtxSearch.TextChanged += RtxSearch_TextChanged;

            Controls.Add(chxWordMap);
            chxWordMap.Text = "map";
            chxWordMap.AutoSize = true;
            chxWordMap.Checked = WordMap;
            chxWordMap.CheckedChanged += ChxWordMap_CheckedChanged;

            mbpWords = new MultiButtonPic_WordAnalyzer(ref grbMyRef);
            Controls.Add(mbpWords);

            Controls.Add(vScrBar);
            vScrBar.Minimum = 0;
            vScrBar.SmallChange = 1;
            vScrBar.Scroll += VScrBar_Scroll;

            Controls.Add(picWordMap);
            picWordMap.BackColor = Color.White;
            picWordMap.SizeChanged += PicWordMap_SizeChanged;

            cEventTicket_Analyze = formWordinator.cEventController.Ticket("grbWordAnalyzer.Analyze", 1000, new EventHandler(tmrAnalyze_Tick));
            // Stopped right after creation. The VisibleChanged handler sets its AutoRepeat to
            // follow visibility.
            cEventTicket_Analyze.quit();

            SizeChanged += GroupboxWordAnalyzer_SizeChanged;
            VisibleChanged += GroupboxWordAnalyzer_VisibleChanged;
        }

        #region ANALYSIS
        /// <summary>
        /// rebuilds the word list when the focused editor's text differs from the one analyzed
        /// </summary>
        public void Analyze()
        {
            panelEditor pnl = pnlFocused;
            if (pnl == null || pnl.rtx == null) return;
            // Images are removed before the comparison, so only changes to the text itself trigger
            // a rebuild.
            string strText = panelEditor._RichTextBox.TextWithoutImages(pnl.rtx.Text);
            // An unchanged text returns here, which makes each repeated tick cheap.
            if (strTextAnalyzed != null && string.CompareOrdinal(strText, strTextAnalyzed) == 0) return;
            strTextAnalyzed = strText;

            _lstWords = classWordAnalyer.Words_Get(strText);

            // The title gives the total of all counts and the number of entries: counts the:2 and
            // cat:1 give "3 words, 2 different".
            int intTotal = 0;
            for (int i = 0; i < lstWords.Count; i++) intTotal += lstWords[i].Count;
            Text = "Word Analyzer: " + intTotal.ToString() + " words, " + lstWords.Count.ToString() + " different";

            if (cWordSelected != null)
            {
                // The rebuilt list holds new items, so the selection is found again by its word
                // and cleared when the word no longer occurs.
                int intIndex = IndexOf(cWordSelected.Word);
                _cWordSelected = (intIndex < lstWords.Count && lstWords[intIndex].Word == cWordSelected.Word) ? lstWords[intIndex] : null;
            }
            // An empty list gives Maximum 0.
            vScrBar.Maximum = lstWords.Count > 0 ? lstWords.Count - 1 : 0;
            vScrBar.LargeChange = Math.Max(1, mbpWords.NumWordsDisplayed);
            // Assigning the property to itself re-clamps the top row against the new word count
            // and rebuilds the buttons.
            TopIndex = TopIndex;
            WordMap_Draw();
        }

        /// <summary>
        /// index of strWord in the alphabetized list, or of the first word after it
        /// </summary>
        private int IndexOf(string strWord)
        {
            // Lower-bound binary search. For [ant, bee, cow] and "bat": mid 1 "bee" is not less,
            // so high becomes 1; mid 0 "ant" is less, so low becomes 1, and the result is 1 (bee).
            // A word after every entry returns Count, which callers check before indexing.
            int intLow = 0, intHigh = lstWords.Count;
            while (intLow < intHigh)
            {
                int intMid = (intLow + intHigh) / 2;
                if (string.CompareOrdinal(lstWords[intMid].Word, strWord) < 0) intLow = intMid + 1;
                else intHigh = intMid;
            }
            return intLow;
        }

        /// <summary>
        /// scrolls the list to strWord (or the nearest word after it) and chooses it when it is there
        /// </summary>
        public void Search(string strWord)
        {
            // Runs Analyze first so the lookup uses the current text.
            Analyze();
            // Lowercased before the ordinal lookup, because IndexOf compares case by case.
            string strFind = StringLibrary.classStringLibrary.clean_nonAlpha_Ends(strWord.Trim()).ToLower();
            int intIndex = IndexOf(strFind);
            _bolSearchResult_Valid = intIndex < lstWords.Count && lstWords[intIndex].Word == strFind;
            // Centers the found row: index 40 with 10 rows gives a top row of 35. The TopIndex
            // setter clamps values below 0 or past the end.
            TopIndex = intIndex - mbpWords.NumWordsDisplayed / 2;
            if (SearchResult_Valid)
                Word_Select(lstWords[intIndex]);
            else
                Word_Highlight(strFind);
        }

        /// <summary>
        /// chooses a word: its row is highlighted and its places are marked on the word maps
        /// </summary>
        public void Word_Select(classWordAnalyer.classWordAnalyzer_Item cItem)
        {
            // Null clears the selection; then only the buttons are redrawn.
            _cWordSelected = cItem;
            if (cItem != null)
            {
                if (string.CompareOrdinal(rtxSearch.Text, cItem.Word) != 0)
                {
                    // The handler is detached while the box text is set, or the change would call
                    // Search again and select a second time.
                    rtxSearch.TextChanged -= RtxSearch_TextChanged;
                    rtxSearch.Text = cItem.Word;
                    rtxSearch.TextChanged += RtxSearch_TextChanged;
                }
                _bolSearchResult_Valid = true;
                Word_Highlight(cItem.Word);
            }
            mbpWords.Buttons_Rebuild();
            mbpWords.Refresh();
        }

        private void Word_Highlight(string strWord)
        {
            // Passes the word to the focused editor's own word map as well; empty words are
            // skipped there but the local map is still redrawn.
            if (pnlFocused != null && pnlFocused.vScrBarWordMap != null && strWord.Length > 0)
                pnlFocused.vScrBarWordMap.Word = strWord;
            WordMap_Draw();
        }

        /// <summary>
        /// marks where the chosen word occurs in the analyzed text, top = start of the text
        /// </summary>
        private void WordMap_Draw()
        {
            // A Bitmap needs a positive width and height, and a hidden map needs no drawing.
            if (!WordMap || picWordMap.Width < 1 || picWordMap.Height < 1) return;
            Bitmap bmp = new Bitmap(picWordMap.Width, picWordMap.Height);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                string strText = strTextAnalyzed;
                string strWord = cWordSelected != null ? cWordSelected.Word : "";
                if (!string.IsNullOrEmpty(strText) && strWord.Length > 0)
                {
                    string strLower = strText.ToLower();
                    int intAt = strLower.IndexOf(strWord, StringComparison.Ordinal);
                    while (intAt >= 0)
                    {
                        // Only whole words are marked: "the" inside "other" has the letter 'o'
                        // before it and is skipped.
                        bool bolBefore = intAt > 0 && char.IsLetter(strLower[intAt - 1]);
                        bool bolAfter = intAt + strWord.Length < strLower.Length && char.IsLetter(strLower[intAt + strWord.Length]);
                        if (!bolBefore && !bolAfter)
                        {
                            // The offset is scaled to the height minus the 2-pixel bar. At 500 of
                            // 1000 characters with height 102, y is 500*100/1000 = 50. The long
                            // cast keeps offset times height from overflowing int.
                            int y = (int)((long)intAt * (bmp.Height - 2) / strLower.Length);
                            g.FillRectangle(Brushes.Blue, 0, y, bmp.Width, 2);
                        }
                        // The next search starts after the end of this match, so matches never
                        // overlap.
                        intAt = strLower.IndexOf(strWord, intAt + strWord.Length, StringComparison.Ordinal);
                    }
                }
            }
            // The new image is set before the old one is disposed, so the box never shows a
            // disposed image.
            Image imgOld = picWordMap.Image;
            picWordMap.Image = bmp;
            if (imgOld != null) imgOld.Dispose();
        }
        #endregion

        #region CONTROL EVENTS
        private void tmrAnalyze_Tick(object sender, EventArgs e)
        {
            if (Visible) Analyze();
        }

        private void GroupboxWordAnalyzer_VisibleChanged(object sender, EventArgs e)
        {
            // The analysis repeats only while the box is visible.
            cEventTicket_Analyze.AutoRepeat = Visible;
            if (Visible)
            {
                // Reassigning the value reapplies the search box color to this instance.
                Highlight = Highlight;
                placeObjects();
                Analyze();
            }
        }

        private void GroupboxWordAnalyzer_SizeChanged(object sender, EventArgs e)
        {
            placeObjects();
        }

        private void RtxSearch_TextChanged(object sender, EventArgs e)
        {
            // Blank text does not search, so clearing the box keeps the last selection.
            if (rtxSearch.Text.Trim().Length > 0)
                Search(rtxSearch.Text);
        }

        private void ChxWordMap_CheckedChanged(object sender, EventArgs e)
        {
            // The WordMap setter sets chxWordMap.Checked, which raises this event again; this
            // check makes the second call do nothing.
            if (WordMap != chxWordMap.Checked)
                WordMap = chxWordMap.Checked;
        }

        private void VScrBar_Scroll(object sender, ScrollEventArgs e)
        {
            TopIndex = e.NewValue;
        }

        private void PicWordMap_SizeChanged(object sender, EventArgs e)
        {
            WordMap_Draw();
        }

        /// <summary>
        /// Lays out from the right: checkbox at top right, the search box up to it, and below them
        /// a 20-pixel map column at the right. The scrollbar sits left of the map, or at the right
        /// edge when the map is hidden, and the button list fills the rest. Sizes have a floor of
        /// 10 pixels.
        /// </summary>
        public void placeObjects()
        {
            int intPad = 3;
            chxWordMap.Location = new Point(Width - chxWordMap.Width - intPad, 14);
            rtxSearch.Location = new Point(intPad, 14);
            rtxSearch.Size = new Size(Math.Max(10, chxWordMap.Left - 2 * intPad), 22);

            int intTop = Math.Max(rtxSearch.Bottom, chxWordMap.Bottom) + intPad;
            int intHeight = Math.Max(10, Height - intTop - intPad);
            picWordMap.Visible = WordMap;
            picWordMap.Size = new Size(20, intHeight);
            picWordMap.Location = new Point(Width - picWordMap.Width - intPad, intTop);

            vScrBar.Height = intHeight;
            vScrBar.Location = new Point((WordMap ? picWordMap.Left : Width - intPad) - vScrBar.Width, intTop);

            mbpWords.Location = new Point(intPad, intTop);
            mbpWords.Size = new Size(Math.Max(10, vScrBar.Left - intPad), intHeight);
            WordMap_Draw();
        }
        #endregion
    }
}
