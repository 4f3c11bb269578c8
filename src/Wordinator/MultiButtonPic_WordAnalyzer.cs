/*
 * Shows a window of the word analyzer's word list as one button per row, starting at the
 * analyzer's TopIndex. Buttons_Rebuild grows or shrinks the button list to the number of rows that
 * fit, then sets each button's text, colours, size and position; a resize calls it and repaints. A
 * click selects the word under the mouse through the analyzer, the wheel scrolls three rows per
 * notch, and Ctrl+wheel changes the shared font size.
 */
using ObdeRen;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Wordinator
{
    /// <summary>
    /// the word buttons of the Word Analyzer: one row "word (count)" per word from the analyzer's TopIndex
    /// </summary>
    public class MultiButtonPic_WordAnalyzer : classMultiButtonPic
    {
        groupboxWordAnalyzer grbWordAnalyzer = null;
        List<classButton> lstButtons = new List<classButton>();

        #region Constructors
        public MultiButtonPic_WordAnalyzer(ref groupboxWordAnalyzer grbWordAnalyzer) : base()
        {
            this.grbWordAnalyzer = grbWordAnalyzer;
            this.BackColor = Color.White;
            this.ForeColor = Color.Black;
            Formation = enuButtonFormation.manual;
            BorderStyle = BorderStyle.Fixed3D;
            this.MouseClick += mbpWordAnalyzer_MouseClick;
            this.MouseWheel += mbpWordAnalyzer_MouseWheel;
            this.SizeChanged += mbpWordAnalyzer_SizeChanged;
        }
        #endregion

        #region Fonts
        /// <summary>
        /// The fonts are static, so every instance shares them and reads the current size at its
        /// next rebuild.
        /// </summary>
        static Font _fntWordAnalyzer = new Font("Arial", 10);
        public static Font fntWordAnalyzer { get { return _fntWordAnalyzer; } }
        static Font _fntWordAnalyzer_Selected = new Font("Arial", 10, FontStyle.Bold);
        public static Font fntWordAnalyzer_Selected { get { return _fntWordAnalyzer_Selected; } }

        public static float flatFontStandardSize { get { return fntWordAnalyzer.Size; } }

        /// <summary>
        /// Replaces both shared fonts with new ones of the given size, keeping each font's family
        /// name; the selected font stays bold.
        /// </summary>
        public static void fntsSetSize(float fltSize)
        {
            _fntWordAnalyzer = new Font(fntWordAnalyzer.Name, fltSize);
            _fntWordAnalyzer_Selected = new Font(fntWordAnalyzer_Selected.Name, fltSize, FontStyle.Bold);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Measured on every read, so it follows font size changes; for example, a sample height of
        /// 16 pixels gives rows 19 pixels apart.
        /// </summary>
        int RowHeight { get { return TextRenderer.MeasureText("Chibougamou", fntWordAnalyzer).Height + 3; } }

        /// <summary>
        /// Integer division drops a partial last row, so a height of 100 with rows of 19 shows 5
        /// words; the result is at least 1 even when the control is shorter than one row.
        /// </summary>
        public int NumWordsDisplayed { get { return Math.Max(1, Height / RowHeight); } }

        public void Buttons_Rebuild()
        {
            List<classWordAnalyer.classWordAnalyzer_Item> lstWords = grbWordAnalyzer.lstWords;
            int intTop = grbWordAnalyzer.TopIndex;
            // Rows are limited to the words left after TopIndex and never fall below 0; for
            // example, 30 words, TopIndex 28 and 5 rows that fit give 2 buttons.
            int intNum = Math.Max(0, Math.Min(NumWordsDisplayed, lstWords.Count - intTop));
            classMultiButtonPic mbp = this;

            // Existing buttons are reused, and only the shortfall or the surplus at the end of the
            // list is added to or removed from the control.
            while (lstButtons.Count < intNum)
            {
                classButton cButton = new classButton(ref mbp);
                Button_Add(ref cButton);
                cButton.AutoSize = false;
                cButton.hAlignment = HorizontalAlignment.Left;
                lstButtons.Add(cButton);
            }
            while (lstButtons.Count > intNum)
            {
                classButton cButton = lstButtons[lstButtons.Count - 1];
                lstButtons.Remove(cButton);
                Button_Sub(ref cButton);
            }

            int intRowHeight = RowHeight;
            for (int i = 0; i < lstButtons.Count; i++)
            {
                // lstButtons.Count now equals intNum, so intTop + i stays below lstWords.Count.
                classWordAnalyer.classWordAnalyzer_Item cItem = lstWords[intTop + i];
                classButton but = lstButtons[i];
                but.Tag = cItem;
                but.Text = cItem.Word + "  (" + cItem.Count.ToString() + ")";
                // Reference comparison against the analyzer's static selected item; the selected
                // row is blue with white bold text and keeps those colours while highlighted.
                if (cItem == groupboxWordAnalyzer.cWordSelected)
                {
                    but.Font = fntWordAnalyzer_Selected;
                    but.Backcolor_Idle = but.Backcolor_Highlight = Color.Blue;
                    but.Forecolor_Idle = but.Forecolor_Highlight = Color.White;
                }
                else
                {
                    but.Font = fntWordAnalyzer;
                    but.Backcolor_Highlight = Color.LightGray;
                    but.Backcolor_Idle = Color.White;
                    but.Forecolor_Idle = but.Forecolor_Highlight = Color.Black;
                }
                // Each row spans the control's full width, and rows are stacked with no gap
                // starting at the top.
                but.Size = new Size(this.Width, intRowHeight);
                but.Location = new Point(0, i * intRowHeight);
            }
        }
        #endregion

        #region Private Methods
        private void mbpWordAnalyzer_MouseClick(object sender, MouseEventArgs e)
        {
            classButton cButton = ButtonUnderMouse;
            // The Tag type check skips clicks on empty space and on any button without a word
            // item.
            if (cButton != null && cButton.Tag is classWordAnalyer.classWordAnalyzer_Item)
                grbWordAnalyzer.Word_Select((classWordAnalyer.classWordAnalyzer_Item)cButton.Tag);
        }

        private void mbpWordAnalyzer_MouseWheel(object sender, MouseEventArgs e)
        {
            if (Control.ModifierKeys == Keys.Control)
            {
                // Each wheel event changes the size by one point in the direction of the scroll,
                // whatever the size of Delta; 10 scrolled up becomes 11, and nothing goes below 7.
                float fltSize = fntWordAnalyzer.Size + Math.Sign(e.Delta);
                if (fltSize < 7) fltSize = 7;
                fntsSetSize(fltSize);
                // Reassigns TopIndex its own value after the font change, so whatever its setter
                // does runs again with the new row height.
                grbWordAnalyzer.TopIndex = grbWordAnalyzer.TopIndex;
            }
            else
            {
                // Wheel up (positive Delta) moves the list three rows back, and wheel down three
                // rows on.
                grbWordAnalyzer.TopIndex += e.Delta > 0 ? -3 : 3;
            }
        }

        private void mbpWordAnalyzer_SizeChanged(object sender, EventArgs e)
        {
            Buttons_Rebuild();
            Refresh();
        }
        #endregion
    }
}
