/*
 * Shows dictionary headings as a vertical stack of buttons, with the selected heading in the row
 * at index NumWords_Above and neighbouring headings above and below it. placeObjects works out
 * from the control height and one row height how many rows fit, and Buttons_Rebuild then fetches
 * or trims the group box's records, reuses or creates buttons, and styles and stacks them. The
 * mouse wheel either resizes the shared static fonts (Ctrl or left button held) or moves the group
 * box's TopIndex. Mouse movement picks one of four click actions from the quadrant of the hovered
 * row, shows an arrow icon for it and passes the action to the selected editor panel.
 */
using ObdeRen;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using static Wordinator.panelDefinitionPort;

namespace Wordinator {
    public class MultiButtonPic_DefinitionTracker : classMultiButtonPic {
        public static panelEditor pnlEditor_Focused { get { return groupboxDefinitionTracker.pnlEditor_Focused; } }
        groupboxDefinitionTracker grbDefinitionTracker = null;
        /// <summary>
        /// Single-slot semaphore: each MouseMove handler takes it before setting ptMouse and
        /// releases it afterwards, so the chain of updates in the ptMouse and eMouseClickAction
        /// setters is not entered twice at once.
        /// </summary>
        Semaphore semMouseMove = new Semaphore(1, 1);
        #region Constructors
        /// <summary>
        /// The group box must be stored before placeObjects runs, because placeObjects calls its
        /// pnl_SizeChanged and Buttons_Rebuild reads its dictionary and word list.
        /// </summary>
        public MultiButtonPic_DefinitionTracker(ref groupboxDefinitionTracker grbDefinitionTracker) : base() {
            this.grbDefinitionTracker = grbDefinitionTracker;
            this.BackColor = Color.Gray;
            this.ForeColor = Color.Black;
            Formation = enuButtonFormation.manual;
            BorderStyle = BorderStyle.Fixed3D;
            this.SizeChanged += mbpWordList_SizeChanged;
            FontChanged += mbpWordList_FontChanged;
            this.MouseWheel += mbpWordList_MouseWheel;
            this.MouseMove +=MultiButtonPic_DefinitionTracker_MouseMove;
            this.MouseLeave += MultiButtonPic_DefinitionTracker_MouseLeave;
            placeObjects();
        }

        /// <summary>
        /// Going back to Idle through the setter hides the arrow icon, clears the word analyzer
        /// highlight and passes Idle on to the selected editor.
        /// </summary>
        private void MultiButtonPic_DefinitionTracker_MouseLeave(object sender, EventArgs e) { eMouseClickAction = enuMouseClickAction.Idle; }

        /// <summary>
        /// Buttons_Rebuild runs before placeObjects so that the first button already has the new
        /// font's height when placeObjects reads it to recount the rows.
        /// </summary>
        private void mbpWordList_MouseWheel(object sender, MouseEventArgs e) {
            // Keys.Control is compared for equality, so Ctrl together with Shift or Alt scrolls
            // instead of resizing; a positive Delta (wheel away from the user) enlarges the font.
            if (Control.ModifierKeys == Keys.Control || MouseButtons == MouseButtons.Left) {
                if (e.Delta > 0) { fnt_Increase(); } else { fnt_Decrease(); }
                Buttons_Rebuild();
                placeObjects();
            } else {
                if (e.Delta > 0) scroll_Up();
                else scroll_Down();
            }
        }
        /// <summary>
        /// Only moves the group box's TopIndex; any bounds check happens in that property.
        /// </summary>
        public void scroll_Up() { grbDefinitionTracker.TopIndex--; }
        public void scroll_Down() { grbDefinitionTracker.TopIndex++; }
        #endregion
        #region Public Methods
        /// <summary>
        /// Worked example with a 20-pixel row: at Height 200, (200-20)/20 = 9 gives NumIdealButtons
        /// 9, NumRoom 4.5, Above 4, Below 5 and 10 rows displayed; at Height 210 it is 9.5, giving
        /// ceiling 10, Above 4, Below 6 and 11 rows.
        /// </summary>
        private void placeObjects() {
            // The first button's height is used once buttons exist; before that a sample string is
            // measured in the current font.
            int HgPartialButton = lstButtons.Count > 0 ? lstButtons[0].Size.Height : TextRenderer.MeasureText("Chibougamou", fntDefinitionTracker).Height;
            int NumIdealButtons = (int)Math.Ceiling((float)(Height - HgPartialButton) / HgPartialButton);
            float NumRoom = ((float)(Height - HgPartialButton) / HgPartialButton) / 2;
            NumWords_Above = (int)Math.Floor((decimal)NumRoom);
            NumWords_Below = NumIdealButtons - NumWords_Above;
            NumWordsDisplayed = 1 + NumWords_Above + NumWords_Below;
            // The group box's size handler runs with the new NumWordsDisplayed already set, before
            // the buttons are rebuilt for that count.
            grbDefinitionTracker.pnl_SizeChanged(this, new EventArgs());
            Buttons_Rebuild();
            Refresh();
        }
        #endregion
        #region Private Methods
        private void mbpWordList_FontChanged(object sender, EventArgs e) { }
        public void fnt_Increase() {
            float newSize = fntDefinitionTracker.Size + 1;
            fntsSetSize(newSize);
        }
        /// <summary>
        /// The size is clamped at 7 points, so 7.5 becomes 7 and not 6.5; fnt_Increase has no upper
        /// limit.
        /// </summary>
        public void fnt_Decrease() {
            float newSize = fntDefinitionTracker.Size - 1;
            const float MinSize = 7;
            if (newSize < MinSize)
                newSize = MinSize;
            fntsSetSize(newSize);
        }
        /// <summary>
        /// Static, so every instance and every later rebuild sees the new size. Each font is
        /// rebuilt from its name alone, which the Font(string, float) constructor creates in
        /// regular style.
        /// </summary>
        public static void fntsSetSize(float fltSize) {
            fntDefinitionTracker = new Font(fntDefinitionTracker.Name, fltSize);
            fntDefinitionTracker_UnderMouse = new Font(fntDefinitionTracker_UnderMouse.Name, fltSize);
            fntDefinitionTracker_Selected = new Font(fntDefinitionTracker_Selected.Name, fltSize);
        }

        static Font _fntDefinitionTracker = new Font("Arial", 10);
        public static Font fntDefinitionTracker { get { return _fntDefinitionTracker; } set { _fntDefinitionTracker = value; } }
        Color _clrDefinitionTracker = Color.Gray;
        public Color DefinitionTracker { get { return _clrDefinitionTracker; } set { _clrDefinitionTracker = value; } }
        static Font _fntDefinitionTracker_UnderMouse = new Font("Arial", 10);
        public static Font fntDefinitionTracker_UnderMouse { get { return _fntDefinitionTracker_UnderMouse; } set { _fntDefinitionTracker_UnderMouse = value; } }
        Color _clrDefinitionTracker_UnderMouse = Color.Black;
        public Color DefinitionTracker_UnderMouse { get { return _clrDefinitionTracker_UnderMouse; } set { _clrDefinitionTracker_UnderMouse = value; } }
        static Font _fntDefinitionTracker_Selected = new Font("Arial", 10);
        public static Font fntDefinitionTracker_Selected { get { return _fntDefinitionTracker_Selected; } set { _fntDefinitionTracker_Selected = value; } }
        Color _clrDefinitionTracker_Selected = Color.Blue;
        public Color DefinitionTracker_Selected { get { return _clrDefinitionTracker_Selected; } set { _clrDefinitionTracker_Selected = value; } }

        private void mbpWordList_SizeChanged(object sender, EventArgs e) { placeObjects(); }
        /// <summary>
        /// These counters stay at -1 until placeObjects first computes the layout.
        /// </summary>
        int _intNumWords_Above = -1;
        private int NumWords_Above { get { return _intNumWords_Above; } set { _intNumWords_Above = value; } }
        int _intNumWords_Below = -1;
        private int NumWords_Below { get { return _intNumWords_Below; } set { _intNumWords_Below = value; } }
        int _intNumWordsDisplayed = -1;
        public int NumWordsDisplayed { get { return _intNumWordsDisplayed; } set { _intNumWordsDisplayed = value; } }
        /// <summary>
        /// Null whenever the layout has not been computed or the record list is shorter than the
        /// row count above the selection.
        /// </summary>
        public classDefinitionTracker.classDefinitionTracker_Record SelectedHeading { get { if ((NumWords_Above >= 0) && (NumWords_Above < lstRecords.Count)) return lstRecords[NumWords_Above]; else return null; } }
        List<classButton> lstButtons = new List<classButton>();
        /// <summary>
        /// Buttons taken off screen by Buttons_Rebuild are kept here and reused before any new
        /// button is created.
        /// </summary>
        List<classButton> lstButtons_Reserved = new List<classButton>();
        classButton cButtonSelected { get { if (lstButtons.Count > NumWords_Above) return lstButtons[NumWords_Above]; else return null; } }
        classButton _cButtonUnderMouse = null;
        public classButton cButtonUnderMouse { get { return _cButtonUnderMouse; } set { _cButtonUnderMouse = value; } }

        enuMouseClickAction _eMouseClickAction = enuMouseClickAction.Idle;
        /// <summary>
        /// The setter does work only when the value changes. It toggles the word analyzer
        /// highlight, creates the shared arrow button once, sizes it to a row height (15 before any
        /// row exists), places it at the right edge of the hovered row with that action's image,
        /// hides it when Idle, and forwards the action and hovered word to the selected editor.
        /// </summary>
        public enuMouseClickAction eMouseClickAction {
            get { return _eMouseClickAction; }
            set {
                if (_eMouseClickAction != value) {
                    _eMouseClickAction = value;
                    // classButton takes its owner by ref, and C# cannot pass `this` by ref in a
                    // class, so a local copy is passed instead.
                    classMultiButtonPic mbp = this;
                    switch(eMouseClickAction) {
                        case enuMouseClickAction.SearchWordAnalyzer:
                            groupboxWordAnalyzer.Highlight = true;
                            break;
                        default:
                            groupboxWordAnalyzer.Highlight = false;
                            break;
                    }
                    // btnArrow is static, so the first instance to reach this creates it and all
                    // instances share it.
                    if (btnArrow == null) {
                        btnArrow = new classButton(ref mbp);
                        btnArrow.Tag = "btnArrow";
                        btnArrow.Text = "";
                        btnArrow.AutoSize = false;
                        Button_Add(ref btnArrow);
                    }
                    if (eMouseClickAction != enuMouseClickAction.Idle) {
                        int NewImageSize = 15;
                        if (lstButtons.Count > 0) NewImageSize = lstButtons[0].cEle.rec.Height;
                        btnArrow.Size = new Size(NewImageSize, NewImageSize);
                        // With no hovered row, only the arrow's size changes; its position, image
                        // and visibility stay as they were.
                        if (cButtonUnderMouse != null) {
                            btnArrow.Location = new Point(this.Width - btnArrow.Size.Width - 3, cButtonUnderMouse.cEle.rec.Top);
                            Bitmap bmpNew = new Bitmap((Image)panelDefinitionPort.MouseClickImage(eMouseClickAction));
                            // The top-left pixel's colour is treated as the image background and
                            // made transparent.
                            bmpNew.MakeTransparent(bmpNew.GetPixel(0,0));
                            btnArrow.BackgroundImage = bmpNew;
                            btnArrow.Visible = true;
                        }
                    } else {
                        btnArrow.Visible = false;
                    }
                    panelEditor cPnl = formWordinator.pnlSelected;
                    if (cPnl != null) {     // none before an editor has had the focus
                        cPnl.eMouseClickAction = eMouseClickAction;
                        if (ButtonUnderMouse != null) cPnl.MouseClickAction_Word = ButtonUnderMouse.Text;
                    }

                    Refresh();
                }
            }
        }
        static public classButton btnArrow = null;

        Point _ptMouse = new Point();
        /// <summary>
        /// Setting the point picks the action from the hovered row's quadrant. Example for a 200×20
        /// row: a point at (150, 5) inside it is right and top, giving SearchWordAnalyzer; (50, 15)
        /// is left and bottom, giving ReplaceWord. An exact midpoint counts as left or top, since
        /// the comparisons are strict.
        /// </summary>
        Point ptMouse {
            get { return _ptMouse; }
            set {
                _ptMouse = value;
                cButtonUnderMouse = ButtonUnderMouse;
                if (cButtonUnderMouse != null) {
                    Point ptMouseRelativeToButton = new Point(ptMouse.X - cButtonUnderMouse.Area.Left, ptMouse.Y - cButtonUnderMouse.Area.Top);
                    if (ptMouseRelativeToButton.X > cButtonUnderMouse.Area.Width / 2) {
                        if (ptMouseRelativeToButton.Y > cButtonUnderMouse.Area.Height / 2) {
                            eMouseClickAction = enuMouseClickAction.DisplayDefinition;
                        } else {
                            eMouseClickAction = enuMouseClickAction.SearchWordAnalyzer;
                        }
                    } else {
                        if (ptMouseRelativeToButton.Y > cButtonUnderMouse.Area.Height / 2) {
                            eMouseClickAction = enuMouseClickAction.ReplaceWord;
                        } else {
                            eMouseClickAction = enuMouseClickAction.InsertWord;
                        }
                    }
                } else eMouseClickAction = enuMouseClickAction.Idle;
            }
        }
        private void MultiButtonPic_DefinitionTracker_MouseMove(object sender, MouseEventArgs e) {
            semMouseMove.WaitOne();
            ptMouse = new Point(e.X, e.Y);
            semMouseMove.Release();
        }

        public static groupboxDefinitionTracker.enuOrderStyle eOrderStyle { get { return groupboxDefinitionTracker.eOrderStyle; } }
        /// <summary>
        /// Does nothing without a dictionary. If there are fewer records than rows,
        /// NumWordsDisplayed records are fetched again from the first record's Index (0 when the
        /// list is empty or its first entry is null); surplus records are dropped from the end. It
        /// then makes sure there is one button per record, styles and stacks them, and moves
        /// surplus buttons to the reserve.
        /// </summary>
        public void Buttons_Rebuild() {
            if (grbDefinitionTracker.cDictionary == null) return;

            classMultiButtonPic mbp = this;
            if (NumWordsDisplayed > 0) {
                Size szMeasure;
                if (lstRecords.Count < NumWordsDisplayed) {
                    int origin = 0;
                    if (lstRecords.Count > 0)
                        origin = lstRecords[0] != null ? lstRecords[0].Index : 0;
                    classDictionary cDict = grbDefinitionTracker.cDictionary;
                    grbDefinitionTracker.lstWords = classDefinitionTracker.Get(ref cDict, origin, NumWordsDisplayed);
                } else {
                    while (lstRecords.Count > NumWordsDisplayed && lstRecords.Count > 0) lstRecords.RemoveAt(lstRecords.Count - 1);
                }
                if (NumWordsDisplayed <= 0) return;
                // Every row's height is this measured text height plus 3, so a font change changes
                // all row heights at once.
                szMeasure = TextRenderer.MeasureText("BCD", fntDefinitionTracker);
                for (int i = 0; i < lstRecords.Count; i++) {
                    // A button is added only when there are fewer buttons than records; a reserved
                    // button is used first, and only then is a new one created.
                    if (!(lstButtons.Count > i)) {
                        classButton cButton = null;
                        if (lstButtons_Reserved.Count > 0) {
                            cButton = lstButtons_Reserved[0];
                            lstButtons_Reserved.Remove(cButton);
                        } else {
                            cButton = new classButton(ref mbp);
                        }
                        Button_Add(ref cButton);
                        cButton.Location = new Point(0, 0);
                        cButton.BackgroundStyle = classButton.enuBackgroundStyle.normal;
                        lstButtons.Add(cButton);
                    }
                    classDefinitionTracker.classDefinitionTracker_Record rdr = lstRecords[i];
                    classButton but = lstButtons[i];
                    if (rdr != null) {
                        // A null heading is turned into an empty string, so its row still gets a
                        // button, sized and stacked, with no text.
                        if (rdr.strHeading == null) rdr.strHeading = "";     // an empty row (before the first or after the last heading) : its button is blank
                        if (rdr.strHeading != null) {
                            but.AutoSize = false;
                            string s = rdr.strHeading.Trim();
                            // In reverse-alphabetical order each heading is shown with its
                            // characters reversed and right-aligned, so "word" appears as "drow".
                            if (eOrderStyle == groupboxDefinitionTracker.enuOrderStyle.ReverseAlphabetical) {
                                char[] arrChars = s.ToCharArray();
                                Array.Reverse(arrChars);
                                s = new string(arrChars);
                                but.hAlignment = HorizontalAlignment.Right;
                            } else {
                                but.hAlignment = HorizontalAlignment.Left;
                            }
                            but.Text = s;
                            // The selected row is drawn blue on white in the selected font and
                            // publishes its displayed text, reversed in reverse-alphabetical
                            // order, as SelectedWord.
                            if (but == cButtonSelected) {
                                but.Font = fntDefinitionTracker_Selected;
                                but.Backcolor_Idle = but.Backcolor_Highlight = Color.Blue;
                                but.Forecolor_Idle = but.Forecolor_Highlight = Color.White;

                                groupboxDefinitionTracker.SelectedWord = s;
                            } else {
                                but.Font = fntDefinitionTracker;
                                but.Backcolor_Highlight = Color.LightGray;
                                but.Backcolor_Idle = Color.White;
                                but.Forecolor_Idle = but.Forecolor_Highlight = Color.Black;
                            }
                            but.Size = new Size(this.Width, szMeasure.Height + 3);
                            // Each row is placed at the bottom edge of the previous one, so rows
                            // stack without gaps. This depends on the previous button having been
                            // resized earlier in the same loop.
                            if (i > 0) {
                                classButton butLag = lstButtons[i - 1];
                                but.Location = new Point(butLag.Area.Left, butLag.Area.Bottom);
                            } else {
                                but.Location = new Point(0, 0);
                            }
                        }
                    }
                }
                // Surplus buttons are unregistered from the base control with Button_Sub and kept
                // for reuse instead of being discarded.
                while (lstButtons.Count > NumWordsDisplayed) {
                    classButton but = lstButtons[lstButtons.Count - 1];
                    lstButtons.Remove(but);
                    Button_Sub(ref but);
                    lstButtons_Reserved.Add(but);
                }
            }
        }
        /// <summary>
        /// The records belong to the group box's lstWords; the property is null when no group box
        /// is set.
        /// </summary>
        public List<classDefinitionTracker.classDefinitionTracker_Record> lstRecords { get { return grbDefinitionTracker != null ? grbDefinitionTracker.lstWords : null; } }
        #endregion
    }
}
