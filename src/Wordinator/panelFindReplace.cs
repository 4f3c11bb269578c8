/*
 * Provides the panel on the Find/Replace tab page, which searches and edits the text box of
 * whichever editor formWordinator.pnlSelected returns. The constructor builds the controls, puts
 * the panel on the tab page and records it as instance. The buttons, and Alt+A/R/F/N in either
 * text box, route to ReplaceAll, Replace, FindNext and ReplaceNext. Replacement writes through the
 * target's selection, so a match selected by FindNext is what a following Replace overwrites. Ctrl
 * plus the mouse wheel changes one shared font for all the panel's controls and lays them out
 * again.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Wordinator
{
    public class panelFindReplace : Panel
    {
        /// <summary>
        /// Last constructed panel, set first thing in the constructor.
        /// </summary>
        public static panelFindReplace instance = null;

        Label lblFind = new Label();
        RichTextBox rtxFind = new RichTextBox();
        Label lblReplace = new Label();
        RichTextBox rtxReplace = new RichTextBox();
        CheckBox chxReplace = new CheckBox();
        static public classTabPageManager.ck_TabPage tbPgFindReplace
        {
            get
            {
                return classTabPageManager.ck_TabPage.tbPg_FindReplace;
            }
        }
        /// <summary>
        /// Shared by every instance's controls. The wheel handlers replace it with a new font whose
        /// size stays between 8 and 72.
        /// </summary>
        static public Font fnt = new Font("ms sans serif", 10);

        ObdeRen.classLabelButton btnFindNext = new ObdeRen.classLabelButton();
        ObdeRen.classLabelButton btnReplace = new ObdeRen.classLabelButton();
        ObdeRen.classLabelButton btnReplaceNext = new ObdeRen.classLabelButton();
        ObdeRen.classLabelButton btnReplaceAll = new ObdeRen.classLabelButton();
        RichTextBox rtxWorker = new RichTextBox();
        Semaphore semRtxWorker = new Semaphore(1, 1);
        Size szButtons = new Size();
        /// <summary>
        /// Adds itself to the Find/Replace tab page as soon as it is built, so that tab page must
        /// already exist.
        /// </summary>
        public panelFindReplace()
        {
            instance = this;
            this.Name = "FindReplace";
            panelFindReplace.tbPgFindReplace.Controls.Add(this);
            this.Dock = DockStyle.Fill;
            this.Controls.Add(lblFind);
            lblFind.Text = "Find";
            lblFind.AutoSize = true;
            szButtons = new Size(lblFind.Height, lblFind.Height);
            this.Controls.Add(rtxFind);
            rtxFind.KeyDown += Rtx_KeyDown;
            this.Controls.Add(lblReplace);
            lblReplace.Text = "Replace";
            this.Controls.Add(rtxReplace);
            rtxReplace.KeyDown += Rtx_KeyDown;
            this.Controls.Add(chxReplace);
            chxReplace.Text = "Replace";
            chxReplace.Size = new Size(20, 20);
            chxReplace.CheckedChanged += ChxReplace_CheckedChanged;
            this.Controls.Add(btnFindNext);
            btnFindNext.Text = "&findNext";
            btnFindNext.Click += BtnFindNext_Click;
            this.Controls.Add(btnReplace);
            btnReplace.Text = "&Replace";
            btnReplace.Click += BtnReplace_Click;
            this.Controls.Add(btnReplaceNext);
            btnReplaceNext.Text = "Rp&Nxt";
            btnReplaceNext.Click += BtnReplaceNext_Click;
            this.Controls.Add(btnReplaceAll);
            btnReplaceAll.Text = "Replace&All";
            btnReplaceAll.Click += BtnReplaceAll_Click;
            rtxFind.MouseWheel += rtxMouseWheel;

            rtxReplace.MouseWheel += rtxMouseWheel;

            btnReplaceAll.AutoSize = btnReplaceNext.AutoSize = btnReplace.AutoSize = btnFindNext.AutoSize = true;
            this.SizeChanged += PanelFindReplace_SizeChanged;
        }


        /// <summary>
        /// Only a wheel turn with Control as the sole modifier resizes: up one point for a positive
        /// delta, down one otherwise.
        /// </summary>
        private void rtxMouseWheel(object sender, MouseEventArgs e)
        {
            if (ModifierKeys == Keys.Control)
            {
                if (e.Delta > 0) Font_Increase();
                else Font_Decrease();
                placeObjects();

            }
        }

        void Font_Set()
        {
            
            rtxFind.Font = rtxReplace.Font = chxReplace.Font = lblReplace.Font = lblFind.Font = btnReplaceNext.Font = btnReplaceAll.Font = btnReplace.Font = btnFindNext.Font = fnt;
            placeObjects();
        }
        /// <summary>
        /// Clamps at 72 points. The new font keeps the family of the old one but not its style;
        /// Font_Decrease below clamps at 8 points the same way.
        /// </summary>
        void Font_Increase()
        {
            float fltSize = fnt.Size + 1;
            if (fltSize > 72) fltSize = 72;
            fnt = new Font(fnt.FontFamily, fltSize);
          

            Font_Set();
        }
        void Font_Decrease()
        {
            float fltSize = fnt.Size - 1;
            if (fltSize < 8) fltSize = 8;
            fnt = new Font(fnt.FontFamily, fltSize);
         

            Font_Set();
        }
        private void BtnReplaceAll_Click(object sender, EventArgs e)
        {

            ReplaceAll(rtxFind.Text, rtxReplace.Text);
        }




        private void BtnReplaceNext_Click(object sender, EventArgs e)
        {
            ReplaceNext();
        }

        private void BtnReplace_Click(object sender, EventArgs e)
        {
            Replace();
        }

        private void BtnFindNext_Click(object sender, EventArgs e)
        {
            FindNext(rtxFind.Text);
        }

        /// <summary>
        /// Editor the panel acts on. It can be null, in which case the actions return without doing
        /// anything.
        /// </summary>
        static public panelEditor pnlEditorSelected
        {
            get
            {
                return formWordinator.pnlSelected;
            }
        }
        static public panelEditor._RichTextBox rtxSelected
        {
            get
            {
                if (pnlEditorSelected != null) return pnlEditorSelected.rtx;
                return null;
            }
        }
        private void ChxReplace_CheckedChanged(object sender, EventArgs e)
        {
            rtxReplace.Enabled = chxReplace.Checked;
        }
        /// <summary>
        /// Alt shortcuts from either text box run the same handlers as the buttons, which ignore
        /// their sender and arguments.
        /// </summary>
        private void Rtx_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Modifiers == Keys.Alt)
            {
                switch (e.KeyCode)
                {
                    case Keys.A:
                        BtnReplaceAll_Click(btnReplaceAll, new EventArgs());
                        break;
                    case Keys.R:
                        BtnReplace_Click(btnReplace, new EventArgs());
                        break;
                    case Keys.F:
                        BtnFindNext_Click(btnFindNext, new EventArgs());
                        break;
                    case Keys.N:
                        BtnReplaceNext_Click(btnReplaceNext, new EventArgs());
                        break;
                }
            }
        }

        private void PanelFindReplace_SizeChanged(object sender, EventArgs e)
        {
            placeObjects();
        }

        /// <summary>
        /// Puts the labels at the left, the two text boxes from the labels to the square checkbox
        /// at the right edge, and the four buttons in a row at the bottom right, each left of the
        /// one before. The buttons are placed before the box heights are set, because those heights
        /// come from the button row's top. With the buttons at Top 200 and the label at 0, each box
        /// is 100 high and the replace row starts at Y 100.
        /// </summary>
        public void placeObjects()
        {
            int pd = 4;
            chxReplace.Width = chxReplace.Height;
            lblFind.Left = pd;
            rtxFind.Left = lblFind.Right;
            rtxFind.Top = lblFind.Top;
            lblReplace.Size = lblFind.Size;
            lblReplace.Left = lblFind.Left;
            rtxReplace.Left = lblReplace.Right;
            chxReplace.Left = this.Width - pd - chxReplace.Width;
            rtxReplace.Width = rtxFind.Width = chxReplace.Left - rtxReplace.Left;
            rtxReplace.Enabled = chxReplace.Checked;
            btnReplaceAll.Location = new Point(this.Width - pd - btnReplaceAll.Width, this.Height - pd - btnReplaceAll.Height);
            btnReplaceNext.Location = new Point(btnReplaceAll.Left - btnReplaceNext.Width, btnReplaceAll.Top);
            btnReplace.Location = new Point(btnReplaceNext.Left - btnReplace.Width, btnReplaceAll.Top);
            btnFindNext.Location = new Point(btnReplace.Left - btnFindNext.Width, btnReplaceAll.Top);
            int ht = btnReplaceAll.Top - lblFind.Top;
            rtxReplace.Height = rtxFind.Height = ht / 2;
            lblReplace.Top = chxReplace.Top = rtxReplace.Top = rtxFind.Bottom;
        }


        /// <summary>
        /// Replaces every case-sensitive occurrence in the selected editor, then restores the
        /// selection. It returns without change when there is no editor, when the search text is
        /// blank after trimming, or when the replacement is empty.
        /// </summary>
        public void ReplaceAll(string strOriginal, string strReplace)
        {
            if (rtxSelected == null) return;
            if (strOriginal.Trim().Length == 0) return;
            if (strReplace.Length == 0) return;
            pnlEditorSelected.GraphicsRefresh_Enable();
            try
            {
                int intFindStart = rtxSelected.SelectionStart;
                int intFindLength = rtxSelected.SelectionLength;
                int intFind = rtxSelected.Text.IndexOf(strOriginal);
                while (!(intFind < 0))
                {
                    rtxSelected.Select(intFind, strOriginal.Length);
                    rtxSelected.SelectedText = strReplace;
                    // Searching resumes after the inserted text, so a replacement that contains
                    // the original is not matched again. Replacing a with aa in aaa gives aaaaaa
                    // in three steps.
                    int intNext = intFind + strReplace.Length;
                    intFind = intNext <= rtxSelected.Text.Length ? rtxSelected.Text.IndexOf(strOriginal, intNext) : -1;
                }
                // The old selection is kept if it still ends inside the text. Otherwise a
                // selection of the same length is placed at the end of the text, or none is made
                // if the text is no longer than that length.
                if (rtxSelected.Text.Length > 0)
                {
                    if (!(intFindStart < 0))
                    {
                        if (intFindStart + intFindLength < rtxSelected.Text.Length)
                        {
                            rtxSelected.Select(intFindStart, intFindLength);
                        }
                        else
                        {
                            if (rtxSelected.Text.Length > intFindLength)
                            {
                                rtxSelected.Select(rtxSelected.Text.Length - intFindLength, intFindLength);

                            }
                        }
                    }
                    else rtxSelected.Select(0, 0);
                }
            }
            catch (Exception)
            {

            }
            // Runs after the try block whether or not it threw, pairing with the
            // GraphicsRefresh_Enable call before it; exceptions inside the block are swallowed.
            pnlEditorSelected.GraphicsRefresh_Disable();
        }

        /// <summary>
        /// Overwrites the current selection with the replace text, then selects the next match of
        /// the find text.
        /// </summary>
        public void ReplaceNext()
        {
            Replace();
            FindNext();
        }

        /// <summary>
        /// Prepares the panel for replacing strOriginal: it fills the find box, ticks the checkbox
        /// so the replace box is enabled, brings the tab page forward and focuses the replace box.
        /// Nothing is replaced here.
        /// </summary>
        public void Replace(string strOriginal)
        {
            rtxFind.Text = strOriginal;
            chxReplace.Checked = true;
            tbPgFindReplace.BringToFront();
            rtxReplace.Focus();
        }

        /// <summary>
        /// Writes the replace box's text over the selected editor's selection, whether or not the
        /// checkbox is ticked. With nothing selected, it inserts at the caret.
        /// </summary>
        private void Replace() {
            if (pnlEditorSelected == null) return;
            pnlEditorSelected.rtx.SelectedText = rtxReplace.Text;
        }
        public void FindNext()
        {
            FindNext(rtxFind.Text);
        }
        /// <summary>
        /// Selects the next case-sensitive match after the selection's start, wrapping to the first
        /// match in the text if none follows. Starting one past SelectionStart skips a match that
        /// is already selected there.
        /// </summary>
        public void FindNext(string strFind)
        {
            if (pnlEditorSelected == null) return;
            if (strFind.Length == 0) return;
            int intStart = rtxSelected.SelectionStart + 1;
            int intFind = intStart <= rtxSelected.Text.Length ? rtxSelected.Text.IndexOf(strFind, intStart) : -1;
            if (intFind < 0)
            {
                intFind = rtxSelected.Text.IndexOf(strFind);
            }
            if (!(intFind < 0))
            {
                // A match outside the character range from the top-left to the bottom-right of the
                // box is brought near the middle. The caret goes on the character half a box
                // height above the match and is scrolled to: a box height of 400 and a match at Y
                // 1000 use the character at Y 800. That step is skipped if that character's index
                // is within strFind.Length characters of the end.
                int intForePt = rtxSelected.GetCharIndexFromPosition(new Point(0, 0));
                int intBackPt = rtxSelected.GetCharIndexFromPosition(new Point(rtxSelected.Width, rtxSelected.Height));
                if (intFind < intForePt || intFind > intBackPt)
                {
                    int halfHt = rtxSelected.Height / 2;
                    Point intPtTarget = rtxSelected.GetPositionFromCharIndex(intFind);
                    Point newPt = new Point(0, intPtTarget.Y - halfHt);

                    int newIndex = rtxSelected.GetCharIndexFromPosition(newPt);
                    if (newIndex >= 0 && newIndex < rtxSelected.Text.Length - strFind.Length)
                    {
                        rtxSelected.Select(newIndex, 0);
                        rtxSelected.ScrollToCaret();
                    }
                }
                rtxSelected.Select(intFind, strFind.Length);
            }
        }

    }
}
