/*
 * A custom-drawn file and folder picker. It splits the form into regions, lets each region render
 * onto its own bitmap, and pastes those bitmaps onto a single docked PictureBox in DrawScreen.
 * Mouse events on that picture box are hit-tested against regions, then scroll bars, then buttons,
 * and typed keys edit the text line through form-level KeyPress. The directory and file structure
 * is read lazily into classTreeItem objects cached in TI_BinTree. Setting CurrentDirectory is the
 * main switch that resets selection and redraws. DrawScreen and resize guard against re-entry, and
 * both do nothing until the constructor has created btnCancel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace FileDialog_GUI
{
    /// <summary>
    /// Custom-drawn file and folder picker. The form is cut into regions (see enuRegions): the directory tree, the content of
    /// the current directory, a text input line and the Confirm/Cancel buttons. Each region draws onto its own bitmap and
    /// DrawScreen puts them together on the form's picture box.
    /// </summary>
    public class FileDialog_GUI : Form
    {
        /// <summary>
        /// The enum values index arrRegions and _num is their count. Enum order is also the draw
        /// order in DrawScreen and the hit-test order in Region_At, where the first region
        /// containing the point wins.
        /// </summary>
        public enum enuRegions { ContentCurrentDirectory, DirTree, UserInput_Cancel, UserInput_Confirm, UserInput_TextInput, _num }

        /// <summary>
        /// The text typed in the UserInput_TextInput region
        /// </summary>
        public class classTextInput
        {
            private FileDialog_GUI fdParent = null;
            private string strText = "";
            /// <summary>
            /// The parent is taken by ref only so it can be stored, because changes to the text
            /// must mark the parent's text region stale and redraw it.
            /// </summary>
            public classTextInput(ref FileDialog_GUI _fdParent)
            {
                fdParent = _fdParent;
            }
            public string Text
            {
                get { return strText; }
                set
                {
                    // A redraw happens only when the text really changes, so assigning the same
                    // string costs nothing.
                    if (strText != value)
                    {
                        strText = value;
                        fdParent.regTextInput.IsRefreshed = false;
                        fdParent.DrawScreen();
                    }
                }
            }
        }

        #region fields
        /// <summary>
        /// all regions, indexed by enuRegions
        /// </summary>
        public classRegion[] arrRegions = new classRegion[(int)enuRegions._num];
        /// <summary>
        /// These are shortcuts to the same objects held in arrRegions, assigned in the constructor.
        /// </summary>
        public classRegion regContent = null;
        public classRegion regDirTree = null;
        public classRegion regTextInput = null;
        public classRegion regConfirm = null;
        public classRegion regCancel = null;

        public classDraw_Content cDrawer_Content = null;
        public classDraw_DirTree cDrawer_DirTree = null;
        public classDraw_UserInput_Button cUserInputButtonDrawer = null;

        /// <summary>
        /// every file and directory met so far, keyed by path
        /// </summary>
        public classTreeItem.classBinTree TI_BinTree = new classTreeItem.classBinTree();
        /// <summary>
        /// top items of the DirTree region (file system roots)
        /// </summary>
        public List<classTreeItem> lstRoots = new List<classTreeItem>();
        /// <summary>
        /// tree item of CurrentDirectory (null when it does not exist)
        /// </summary>
        public classTreeItem cTICurrent = null;
        /// <summary>
        /// This is the button currently highlighted under the mouse. ButtonUnderMouse_Set keeps at
        /// most one button highlighted.
        /// </summary>
        public classButton cBtnUnderMouse = null;
        public bool MultiSelect = false;
        /// <summary>
        /// file patterns shown in the content region (directories are always shown)
        /// </summary>
        public List<string> SearchPattern = new List<string>() { "*" };
        /// <summary>
        /// full paths of the chosen files
        /// </summary>
        public List<string> lstFiles = new List<string>();
        public classTextInput txtInput = null;

        private PictureBox pic = new PictureBox();
        private classButton btnConfirm = null;
        private classButton btnCancel = null;
        /// <summary>
        /// While the slider is dragged this holds the bar. The next field holds the bar's Value at
        /// grab time, so each move is computed from the start of the drag rather than added step by
        /// step.
        /// </summary>
        private classScrollBar cScrollBarGrabbed = null;
        private double dblScrollBarGrabValue = 0;
        /// <summary>
        /// These are re-entrancy flags: resize and DrawScreen each return early while either one is
        /// running.
        /// </summary>
        private bool bolResizing = false;
        private bool bolDrawingScreen = false;
        private string strCurrentDirectory = "";
        #endregion

        #region constructor
        public FileDialog_GUI()
        {
            // A local copy is needed because `this` cannot be passed by ref inside a class, and
            // several constructors here take the form by ref.
            FileDialog_GUI fdMe = this;
            StartPosition = FormStartPosition.CenterScreen;
            KeyPreview = true;
            txtInput = new classTextInput(ref fdMe);

            // Regions must exist before the drawers and buttons below, because those are built
            // from region references.
            for (int i = 0; i < (int)enuRegions._num; i++)
                arrRegions[i] = new classRegion((enuRegions)i, ref fdMe);
            regContent = arrRegions[(int)enuRegions.ContentCurrentDirectory];
            regDirTree = arrRegions[(int)enuRegions.DirTree];
            regTextInput = arrRegions[(int)enuRegions.UserInput_TextInput];
            regConfirm = arrRegions[(int)enuRegions.UserInput_Confirm];
            regCancel = arrRegions[(int)enuRegions.UserInput_Cancel];
            // The text line and the two buttons never scroll, so their scroll bars are switched
            // off.
            regTextInput.ScrollBarV_Shown = regTextInput.ScrollBarH_Shown = false;
            regConfirm.ScrollBarV_Shown = regConfirm.ScrollBarH_Shown = false;
            regCancel.ScrollBarV_Shown = regCancel.ScrollBarH_Shown = false;

            cDrawer_Content = new classDraw_Content(ref regContent);
            cDrawer_DirTree = new classDraw_DirTree(ref regDirTree);
            cUserInputButtonDrawer = new classDraw_UserInput_Button(ref fdMe);

            // The Confirm and Cancel regions draw the button bitmap at the region's own location,
            // and Button_At returns the button for any point in the region. The button's own
            // rectangle is therefore not used for hit testing in this form.
            btnConfirm = regConfirm.Button_Add(new Rectangle(0, 0, 1, 1));
            btnConfirm.eButtonType = classButton.enuButtonType.UserInput;
            btnConfirm.Text = "Ok";
            btnCancel = regCancel.Button_Add(new Rectangle(0, 0, 1, 1));
            btnCancel.eButtonType = classButton.enuButtonType.UserInput;
            btnCancel.Text = "Cancel";

            pic.Dock = DockStyle.Fill;
            Controls.Add(pic);
            pic.MouseMove += Pic_MouseMove;
            pic.MouseDown += Pic_MouseDown;
            pic.MouseUp += Pic_MouseUp;
            pic.MouseClick += Pic_MouseClick;
            pic.MouseLeave += Pic_MouseLeave;
            // KeyPreview is true, so key presses reach the form's handler even while the picture
            // box has focus.
            KeyPress += FileDialog_GUI_KeyPress;

            // ClientSize is assigned before SizeChanged is subscribed, so this assignment triggers
            // no handler. resize then runs once explicitly, after btnCancel exists, so its guard
            // lets it through.
            ClientSize = new Size(720, 480);
            SizeChanged += FileDialog_GUI_SizeChanged;
            resize();
        }
        #endregion

        #region properties
        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        /// <summary>
        /// directory whose content is shown; setting it selects and expands it in the DirTree region
        /// </summary>
        public string CurrentDirectory
        {
            get { return strCurrentDirectory; }
            set
            {
                // SearchFileEntry returns null for a path that is missing or empty; in that case
                // the raw value is stored and the content region has no tree item to show. For an
                // existing path the stored string is the item's normalized strPath, so "C:\Temp\"
                // becomes "C:\Temp".
                cTICurrent = SearchFileEntry(value);
                strCurrentDirectory = cTICurrent != null ? cTICurrent.strPath : value;
                // The loop walks from the current item up through Parent and expands each
                // ancestor, so the DirTree region shows the current directory.
                for (classTreeItem cTI = cTICurrent; cTI != null; cTI = cTI.Parent)
                {
                    if (!cTI.Expanded) cTI.Expanded = true;
                }
                // Changing directory drops the chosen files, the selected button and the scroll
                // position, so FileName falls back to the typed text until a new file is picked.
                lstFiles.Clear();
                regContent.btnSelected = null;
                regContent.cScrollBarH.Value = 0;
                regContent.cScrollBarV.Value = 0;
                regContent.IsRefreshed = false;
                cDrawer_DirTree.Refreshed = false;
                DrawScreen();
            }
        }

        /// <summary>
        /// text of the Confirm button
        /// </summary>
        public string ConfirmText
        {
            get { return btnConfirm.Text; }
            set
            {
                // Layout_Default sizes both buttons from this text, so the layout has to be
                // redone.
                btnConfirm.Text = value;
                resize();
            }
        }

        /// <summary>
        /// the first chosen file, else the typed text
        /// </summary>
        public virtual string FileName
        {
            get
            {
                if (lstFiles.Count > 0) return lstFiles[0];
                return txtInput.Text;
            }
        }
        #endregion

        #region tree items
        /// <summary>
        /// tree item of the file or directory at strPath (its ancestors are read in so that its Parent is set); null when it does not exist
        /// </summary>
        public classTreeItem SearchFileEntry(string strPath)
        {
            // The path is normalized with GetFullPath, and trailing separators are removed unless
            // the path is only the root. "C:\Temp\" becomes "C:\Temp", while "C:\" (or "/") stays
            // as it is.
            if (string.IsNullOrEmpty(strPath)) return null;
            string strFull = Path.GetFullPath(strPath);
            string strRoot = Path.GetPathRoot(strFull);
            if (strFull.Length > strRoot.Length)
                strFull = strFull.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

            // This is the fast path: only an exact ordinal match of strPath is accepted from the
            // binary tree search.
            classTreeItem cTI = TI_BinTree.Search(strFull);
            if (cTI != null && string.Equals(cTI.strPath, strFull))
                return cTI;

            // This is the slow path: walk down from the root one name at a time, reading each
            // directory's contents only when lstContent is still null. "C:\Temp\x" gives the parts
            // "Temp" and "x". Each child is matched case-sensitively first and case-insensitively
            // second, and any missing part makes the whole result null.
            cTI = Root_Get(strRoot);
            string[] arrParts = strFull.Substring(strRoot.Length).Split(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar },
                StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < arrParts.Length; i++)
            {
                if (cTI.lstContent == null) cTI.setDirContents();
                string strChild = Path.Combine(cTI.strPath, arrParts[i]);
                classTreeItem cChild = cTI.lstContent.FirstOrDefault(ti => string.Equals(ti.strPath, strChild, StringComparison.Ordinal))
                    ?? cTI.lstContent.FirstOrDefault(ti => string.Equals(ti.strPath, strChild, StringComparison.OrdinalIgnoreCase));
                if (cChild == null) return null;
                cTI = cChild;
            }
            return cTI;
        }

        /// <summary>
        /// Each root is created once, inserted into TI_BinTree and lstRoots, and marked as a
        /// directory with zero parents. Later lookups find it in lstRoots by an exact string
        /// comparison.
        /// </summary>
        private classTreeItem Root_Get(string strRoot)
        {
            classTreeItem cRoot = lstRoots.FirstOrDefault(ti => ti.strPath == strRoot);
            if (cRoot == null)
            {
                FileDialog_GUI fdMe = this;
                cRoot = classTreeItem.New(ref fdMe, strRoot);
                cRoot.strName = strRoot;
                cRoot.eTreeItemType = classTreeItem.enuTreeItemType.directory;
                cRoot.intNumParents = 0;
                TI_BinTree.Insert(ref cRoot);
                lstRoots.Add(cRoot);
            }
            return cRoot;
        }
        #endregion

        #region GUI_Load
        /// <summary>
        /// the layout file: nothing writes one, so the default layout stays (a missing file is fine)
        /// </summary>
        public void GUI_Load(string strFilename)
        {
        }
        #endregion

        #region layout
        private void FileDialog_GUI_SizeChanged(object sender, EventArgs e)
        {
            resize();
        }

        /// <summary>
        /// lays the regions out again for the form's size and redraws everything
        /// </summary>
        public void resize()
        {
            // The return guards against a nested call and against calls made before the
            // constructor has created btnCancel.
            if (bolResizing || btnCancel == null) return;
            bolResizing = true;
            try
            {
                // Layout comes first so that ParentSizeChanged sees the new region rectangles.
                Layout_Default();
                cDrawer_DirTree.Refreshed = false;
                for (int i = 0; i < arrRegions.Length; i++)
                    arrRegions[i].ParentSizeChanged();
                // The button bitmaps are dropped because their size follows the region rectangles
                // that were just changed.
                btnConfirm.bmp = btnConfirm.bmpHighlight = null;
                btnCancel.bmp = btnCancel.bmpHighlight = null;
                regContent.IsRefreshed = false;
                regTextInput.IsRefreshed = false;
            }
            finally
            {
                // The flag is reset in finally so that an exception cannot leave resizing blocked
                // for good. DrawScreen is called after that, because it returns early while
                // bolResizing is set.
                bolResizing = false;
            }
            DrawScreen();
        }

        /// <summary>
        /// DirTree on the left, content on the right, text input and Confirm/Cancel along the bottom
        /// </summary>
        private void Layout_Default()
        {
            // Worked example for the 720x480 start size, assuming the font measures 16 pixels
            // high: the bar is 24 high, the tree 216 wide, the main height 480-24-12=444 and the
            // bar top 452. That gives DirTree (4,4,212,444), content (220,4,496,444), Cancel
            // (636,452,80,24), Confirm (552,452,80,24) and text input (4,452,544,24).
            Size sz = ClientSize;
            const int conMargin = 4;
            int intBarHeight = TextRenderer.MeasureText("Xy", regTextInput.font).Height + 8;
            int intButtonWidth = 80;
            // Buttons are at least 80 wide, or wider to fit the Confirm text plus 16. Cancel gets
            // the same width and its own text is not measured.
            int intTextWidth = TextRenderer.MeasureText(btnConfirm.Text, regConfirm.font).Width + 16;
            if (intButtonWidth < intTextWidth) intButtonWidth = intTextWidth;
            int intTreeWidth = sz.Width * 3 / 10;
            int intMainHeight = sz.Height - intBarHeight - 3 * conMargin;
            int intBarTop = sz.Height - intBarHeight - conMargin;

            regDirTree.rec = new Rectangle(conMargin, conMargin, intTreeWidth - conMargin, intMainHeight);
            regContent.rec = new Rectangle(intTreeWidth + conMargin, conMargin, sz.Width - intTreeWidth - 2 * conMargin, intMainHeight);
            regCancel.rec = new Rectangle(sz.Width - conMargin - intButtonWidth, intBarTop, intButtonWidth, intBarHeight);
            regConfirm.rec = new Rectangle(regCancel.rec.Left - conMargin - intButtonWidth, intBarTop, intButtonWidth, intBarHeight);
            regTextInput.rec = new Rectangle(conMargin, intBarTop, regConfirm.rec.Left - 2 * conMargin, intBarHeight);
        }

        /// <summary>
        /// puts the region's scroll bars along its right and bottom edges
        /// </summary>
        private void ScrollBars_Place(classRegion reg)
        {
            bool bolV = reg.ScrollBar_V;
            bool bolH = reg.ScrollBar_H;
            int intWidth = reg.ScrollBarWidth;
            // The vertical bar is shortened by the bar width when a horizontal bar is shown, and
            // the reverse, so the two never overlap in the corner. Math.Max keeps at least 1 pixel
            // in a tiny region.
            Rectangle recV = new Rectangle(reg.rec.Right - intWidth, reg.rec.Top, intWidth, Math.Max(1, reg.rec.Height - (bolH ? intWidth : 0)));
            Rectangle recH = new Rectangle(reg.rec.Left, reg.rec.Bottom - intWidth, Math.Max(1, reg.rec.Width - (bolV ? intWidth : 0)), intWidth);
            // A scroll bar is marked stale only when its area really moved.
            if (reg.cScrollBarV.recArea != recV)
            {
                reg.cScrollBarV.recArea = recV;
                reg.cScrollBarV.Refreshed = false;
            }
            if (reg.cScrollBarH.recArea != recH)
            {
                reg.cScrollBarH.recArea = recH;
                reg.cScrollBarH.Refreshed = false;
            }
        }
        #endregion

        #region draw
        /// <summary>
        /// lets every region draw what changed and shows them all on the form
        /// </summary>
        public void DrawScreen()
        {
            // Nothing is drawn during construction, during re-entry, during a resize, or while the
            // client area has zero size, as when the form is minimized.
            if (bolDrawingScreen || bolResizing || btnCancel == null) return;
            Size szScreen = ClientSize;
            if (szScreen.Width < 1 || szScreen.Height < 1) return;
            bolDrawingScreen = true;
            try
            {
                // The drawers first update the region bitmaps that are stale; the compositing step
                // below only copies bitmaps.
                cDrawer_DirTree.Draw();
                cDrawer_Content.Draw();
                TextInput_Draw();

                Bitmap bmpScreen = new Bitmap(szScreen.Width, szScreen.Height);
                using (Graphics gfx = Graphics.FromImage(bmpScreen))
                {
                    gfx.Clear(BackColor);
                    for (int i = 0; i < arrRegions.Length; i++)
                        Region_Draw(gfx, arrRegions[i]);
                }
                // The new image is installed before the old one is disposed, so the picture box
                // never holds a disposed image.
                Image imgOld = pic.Image;
                pic.Image = bmpScreen;
                if (imgOld != null) imgOld.Dispose();
            }
            finally
            {
                bolDrawingScreen = false;
            }
        }

        private void Region_Draw(Graphics gfx, classRegion reg)
        {
            Rectangle rec = reg.rec;
            gfx.FillRectangle(reg.brBackground, rec);
            switch (reg.Region)
            {
                case enuRegions.ContentCurrentDirectory:
                case enuRegions.DirTree:
                    if (reg.bmp != null)
                    {
                        // Only the visible part of the region's bitmap is copied. It is placed 1
                        // pixel inside the border and clipped to the region so that it cannot
                        // paint over neighbouring regions.
                        Rectangle recSource = new Rectangle(reg.ptRecVisible_Offset, reg.recVisible.Size);
                        Rectangle recDest = new Rectangle(rec.Left + 1, rec.Top + 1, recSource.Width, recSource.Height);
                        gfx.SetClip(rec);
                        gfx.DrawImage(reg.bmp, recDest, recSource, GraphicsUnit.Pixel);
                        gfx.ResetClip();
                    }
                    // Scroll bars are placed here, after the drawers have run, and painted over
                    // the content.
                    ScrollBars_Place(reg);
                    if (reg.ScrollBar_V) gfx.DrawImage(reg.cScrollBarV.bmp, reg.cScrollBarV.recArea.Location);
                    if (reg.ScrollBar_H) gfx.DrawImage(reg.cScrollBarH.bmp, reg.cScrollBarH.recArea.Location);
                    break;
                case enuRegions.UserInput_TextInput:
                    if (reg.bmp != null) gfx.DrawImage(reg.bmp, rec.Location);
                    break;
                case enuRegions.UserInput_Confirm:
                case enuRegions.UserInput_Cancel:
                    classButton btn = reg.Region == enuRegions.UserInput_Confirm ? btnConfirm : btnCancel;
                    gfx.DrawImage(btn.HighLight ? btn.bmpHighlight : btn.bmp, rec.Location);
                    break;
            }
            // The border is drawn last, and the -1 keeps its right and bottom edges inside the
            // rectangle.
            if (reg.DrawBorder)
                gfx.DrawRectangle(reg.pForeground, rec.Left, rec.Top, rec.Width - 1, rec.Height - 1);
        }

        /// <summary>
        /// draws the typed text (from the glyph cache) and the caret at its end
        /// </summary>
        private void TextInput_Draw()
        {
            // The text region is redrawn only when it is stale or has no bitmap yet.
            if (regTextInput.IsRefreshed && regTextInput.bmp != null) return;
            Size sz = regTextInput.rec.Size;
            // These static settings are assigned before the glyphs are fetched so that they match
            // the region's font and colours.
            classCharImage.font = regTextInput.font;
            classCharImage.clrForegroundIdle = regTextInput.ColorForeground;
            classCharImage.clrBackgroundIdle = regTextInput.ColorBackground;

            List<classCharImage> lstChars = new List<classCharImage>();
            int intTextWidth = 0;
            for (int i = 0; i < txtInput.Text.Length; i++)
            {
                classCharImage cCI = classCharImage.get(txtInput.Text[i]);
                lstChars.Add(cCI);
                // Neighbouring glyph bitmaps overlap by one pixel, so each glyph adds its width
                // minus 1.
                intTextWidth += cCI.bmp.Width - 1;
            }

            Bitmap bmpNew = new Bitmap(sz.Width, sz.Height);
            using (Graphics gfx = Graphics.FromImage(bmpNew))
            {
                gfx.FillRectangle(regTextInput.brBackground, 0, 0, sz.Width, sz.Height);
                // While the text fits it starts 3 pixels from the left; once it is longer it
                // shifts left so that its end and the caret stay visible. With a width of 544,
                // text 500 wide starts at min(3, 38) = 3, and text 600 wide starts at -62, which
                // clips its start.
                int intX = Math.Min(3, sz.Width - 6 - intTextWidth);
                for (int i = 0; i < lstChars.Count; i++)
                {
                    Bitmap bmpChar = lstChars[i].bmp;
                    gfx.DrawImage(bmpChar, intX, (sz.Height - bmpChar.Height) / 2);
                    intX += bmpChar.Width - 1;
                }
                // The caret sits one pixel after the last glyph, 3 pixels in from the top and
                // bottom.
                gfx.DrawLine(regTextInput.pForeground, intX + 1, 3, intX + 1, sz.Height - 4);
            }
            Bitmap bmpOld = regTextInput.bmp;
            regTextInput.bmp = bmpNew;
            if (bmpOld != null) bmpOld.Dispose();
            regTextInput.IsRefreshed = true;
        }
        #endregion

        #region mouse
        /// <summary>
        /// Returns null in the margins between regions.
        /// </summary>
        private classRegion Region_At(Point pt)
        {
            for (int i = 0; i < arrRegions.Length; i++)
            {
                if (arrRegions[i].rec.Contains(pt)) return arrRegions[i];
            }
            return null;
        }

        private classScrollBar ScrollBar_At(classRegion reg, Point pt)
        {
            if (reg == null) return null;
            if (reg.ScrollBar_V && reg.cScrollBarV.recArea.Contains(pt)) return reg.cScrollBarV;
            if (reg.ScrollBar_H && reg.cScrollBarH.recArea.Contains(pt)) return reg.cScrollBarH;
            return null;
        }

        private classButton Button_At(classRegion reg, Point pt)
        {
            if (reg == null) return null;
            switch (reg.Region)
            {
                case enuRegions.ContentCurrentDirectory:
                case enuRegions.DirTree:
                    // A point on a scroll bar is never treated as a button.
                    if (ScrollBar_At(reg, pt) != null) return null;
                    // Form coordinates are turned into the coordinates of the region's bitmap:
                    // subtract the region origin and the 1-pixel border, then add the position of
                    // the visible part. A click at x=230 in the content region at Left 220,
                    // unscrolled, tests x=9.
                    Point ptContent = new Point(pt.X - reg.rec.Left - 1 + reg.recVisible.Left, pt.Y - reg.rec.Top - 1 + reg.recVisible.Top);
                    for (int i = 0; i < reg.cSweepAndPrune.lstElements.Count; i++)
                    {
                        if (reg.cSweepAndPrune.lstElements[i].rec.Contains(ptContent))
                            return (classButton)reg.cSweepAndPrune.lstElements[i].obj;
                    }
                    return null;
                // The whole region counts as its button.
                case enuRegions.UserInput_Confirm:
                    return btnConfirm;
                case enuRegions.UserInput_Cancel:
                    return btnCancel;
            }
            return null;
        }

        private void ButtonUnderMouse_Set(classButton btn)
        {
            if (btn == cBtnUnderMouse) return;
            if (cBtnUnderMouse != null) cBtnUnderMouse.HighLight = false;
            cBtnUnderMouse = btn;
            if (cBtnUnderMouse != null) cBtnUnderMouse.HighLight = true;
        }

        /// <summary>
        /// Dragging converts pixels into Value. The track is the bar length times (1 - Step_Large),
        /// at least 1. For a 400-pixel bar with Step_Large 0.25 the track is 300, so a 150-pixel
        /// drag from a start value of 0.2 gives 0.7, which is then clamped to Min and Max.
        /// </summary>
        private void Pic_MouseMove(object sender, MouseEventArgs e)
        {
            if (cScrollBarGrabbed != null)
            {
                classScrollBar sb = cScrollBarGrabbed;
                bool bolVertical = sb.eType == classScrollBar.enuScrollBarType.Vertical;
                double dblTrack = (bolVertical ? sb.recArea.Height : sb.recArea.Width) * (1.0 - sb.Step_Large);
                if (dblTrack < 1) dblTrack = 1;
                int intMoved = bolVertical ? e.Y - sb.ptGrab.Y : e.X - sb.ptGrab.X;
                sb.Value = Math.Max(sb.Min, Math.Min(sb.Max, dblScrollBarGrabValue + intMoved / dblTrack));
                DrawScreen();
                return;
            }
            // Hovering updates the region highlight flags, but the screen is redrawn only when the
            // button under the mouse changes.
            classRegion reg = Region_At(e.Location);
            for (int i = 0; i < arrRegions.Length; i++)
                arrRegions[i].Highlight = (arrRegions[i] == reg);
            classButton btn = Button_At(reg, e.Location);
            if (btn != cBtnUnderMouse)
            {
                ButtonUnderMouse_Set(btn);
                DrawScreen();
            }
        }

        private void Pic_MouseLeave(object sender, EventArgs e)
        {
            for (int i = 0; i < arrRegions.Length; i++)
                arrRegions[i].Highlight = false;
            ButtonUnderMouse_Set(null);
            DrawScreen();
        }

        /// <summary>
        /// Only a left press on a scroll bar does anything. The press is tested against the bar's
        /// parts in bar-local coordinates, and only the first part hit is used.
        /// </summary>
        private void Pic_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            classRegion reg = Region_At(e.Location);
            classScrollBar sb = ScrollBar_At(reg, e.Location);
            if (sb == null) return;

            // The hover highlight is cleared while the bar is being used.
            ButtonUnderMouse_Set(null);
            Point ptBar = new Point(e.X - sb.recArea.Left, e.Y - sb.recArea.Top);
            bool bolVertical = sb.eType == classScrollBar.enuScrollBarType.Vertical;
            for (int i = 0; i < sb.cSweepAndPrune.lstElements.Count; i++)
            {
                if (!sb.cSweepAndPrune.lstElements[i].rec.Contains(ptBar)) continue;
                switch ((classScrollBar.enuScrollBar_Regions)sb.cSweepAndPrune.lstElements[i].obj)
                {
                    // A click before or after the slider pages by Step_Large; a click on the
                    // slider starts a drag that Pic_MouseMove follows.
                    case classScrollBar.enuScrollBar_Regions.BeforeSlider:
                        if (bolVertical) reg.Scroll_V(-sb.Step_Large); else reg.Scroll_H(-sb.Step_Large);
                        break;
                    case classScrollBar.enuScrollBar_Regions.AfterSlider:
                        if (bolVertical) reg.Scroll_V(sb.Step_Large); else reg.Scroll_H(sb.Step_Large);
                        break;
                    case classScrollBar.enuScrollBar_Regions.Slider:
                        sb.Grab = true;
                        sb.ptGrab = e.Location;
                        dblScrollBarGrabValue = sb.Value;
                        cScrollBarGrabbed = sb;
                        break;
                }
                break;
            }
            DrawScreen();
        }

        private void Pic_MouseUp(object sender, MouseEventArgs e)
        {
            // Releasing the button ends the drag without a redraw; the next hover or click
            // redraws.
            if (cScrollBarGrabbed != null)
            {
                cScrollBarGrabbed.Grab = false;
                cScrollBarGrabbed = null;
            }
        }

        private void Pic_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            classRegion reg = Region_At(e.Location);
            // A click on a scroll bar is ignored here because Pic_MouseDown has already handled
            // it.
            if (reg == null || ScrollBar_At(reg, e.Location) != null) return;
            classButton btn = Button_At(reg, e.Location);
            switch (reg.Region)
            {
                case enuRegions.DirTree:
                    if (btn == null) return;
                    if (btn.eButtonType == classButton.enuButtonType.ExpandCollapse)
                    {
                        // The directory contents are read before toggling so that the expanded
                        // item has children to show. Any other tree button makes that item's path
                        // the current directory.
                        if (btn.cTI.lstContent == null) btn.cTI.setDirContents();
                        btn.cTI.Expanded = !btn.cTI.Expanded;
                        DrawScreen();
                    }
                    else
                        CurrentDirectory = btn.cTI.strPath;
                    break;
                case enuRegions.ContentCurrentDirectory:
                    if (btn == null) return;
                    // A directory in the content region navigates into it; any other button
                    // selects a file.
                    if (btn.eButtonType == classButton.enuButtonType.Directory)
                        CurrentDirectory = btn.cTI.strPath;
                    else
                        File_Select(btn);
                    break;
                case enuRegions.UserInput_Confirm:
                    Confirm();
                    break;
                case enuRegions.UserInput_Cancel:
                    Cancel();
                    break;
            }
        }
        #endregion

        #region choose
        /// <summary>
        /// selects a file of the content region: it becomes the chosen file and its name the typed text
        /// </summary>
        private void File_Select(classButton btn)
        {
            // Selection is single: the chosen file replaces lstFiles. Its name also becomes the
            // typed text, which redraws the text line.
            regContent.btnSelected = btn;
            btn.Toggled = true;
            lstFiles.Clear();
            lstFiles.Add(btn.cTI.strPath);
            txtInput.Text = btn.cTI.strName;
            DrawScreen();
        }

        /// <summary>
        /// closes with OK; a typed name is taken as a file in the current directory
        /// </summary>
        public virtual void Confirm()
        {
            // Non-empty trimmed text replaces the chosen files with that text combined with
            // CurrentDirectory. For a selected file, whose name is in the text line, this rebuilds
            // the same path. Empty text keeps the current selection.
            string strTyped = txtInput.Text.Trim();
            if (strTyped.Length > 0)
            {
                lstFiles.Clear();
                lstFiles.Add(Path.Combine(CurrentDirectory, strTyped));
            }
            // Setting DialogResult closes the form when it was shown with ShowDialog.
            DialogResult = DialogResult.OK;
        }

        public void Cancel()
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Enter confirms, Escape cancels, Backspace removes the last character and any other
        /// non-control character is appended. Every key is marked handled.
        /// </summary>
        private void FileDialog_GUI_KeyPress(object sender, KeyPressEventArgs e)
        {
            char c = e.KeyChar;
            switch (c)
            {
                case '\r':
                    Confirm();
                    break;
                case '\u001B':
                    Cancel();
                    break;
                case '\b':
                    if (txtInput.Text.Length > 0) txtInput.Text = txtInput.Text.Substring(0, txtInput.Text.Length - 1);
                    break;
                default:
                    if (!char.IsControl(c)) txtInput.Text += c;
                    break;
            }
            e.Handled = true;
        }
        #endregion
    }
}
