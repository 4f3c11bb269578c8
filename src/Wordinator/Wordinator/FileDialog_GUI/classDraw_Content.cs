/*
 * Lays out the entries of the current directory as buttons in columns, filling each column top to
 * bottom before starting the next one to the right, and renders only the buttons near the visible
 * area into the region's bitmap. Draw takes one of two paths. When the region is already
 * refreshed, it only repaints buttons whose own Refreshed flag is false. Otherwise it lists
 * folders and matching files, sizes and positions a button for each and registers them in the
 * region's sweep-and-prune structure. DrawButtonsOnScreen then queries that structure around the
 * visible rectangle, draws the hits into a new bitmap, releases bitmaps of buttons that dropped
 * out and asks the dialog to redraw the screen, with bolDrawButtons blocking re-entry meanwhile.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using ObdeRen;

namespace FileDialog_GUI
{
    /// <summary>
    /// Summary description for classDraw_Content.
    /// </summary>
    public class classDraw_Content
    {
        /// <summary>
        /// _num marks the count of real styles; the Style setter ignores it.
        /// </summary>
        public enum enuViewStyle { List, Small_icons, Medium_icons, Large_icons, _num }
        public enuViewStyle Style
        {
            get
            {
                return eViewStyle;
            }
            set
            {
                // Assigning _num or the current style does nothing. A real change clears the
                // region's refreshed flag, so the Draw that follows does a full relayout.
                if (value != enuViewStyle._num && eViewStyle != value)
                {
                    eViewStyle = value;
                    cRegContent.IsRefreshed = false;
                    Draw();
                }
            }
        }
        private enuViewStyle eViewStyle = enuViewStyle.Medium_icons;
        /// <summary>
        /// Icon size per view style, indexed by the style's numeric value and filled once on the
        /// first layout. Because it is static, every instance shares it.
        /// </summary>
        public static List<Size> lstIconSizes = new List<Size>();
        /// <summary>
        /// Region whose bitmap, brushes, font and sweep-and-prune list this class reads and fills.
        /// </summary>
        private classRegion cRegContent = null;
        private classDraw_Content cMyRef = null;
        public classDraw_Content(ref classRegion _cRegContent)
        {
            cMyRef = this;
            cRegContent = _cRegContent;
        }
        /// <summary>
        /// Buttons whose bitmaps are currently drawn into the region's bitmap. DrawButtonsOnScreen
        /// replaces this list and disposes the bitmaps of buttons that leave it.
        /// </summary>
        private List<classButton> lstBtnOnScreen = new List<classButton>();
        /// <summary>
        /// True while DrawButtonsOnScreen runs, so calls that arrive through DrawScreen return at
        /// once instead of rebuilding the bitmap being drawn.
        /// </summary>
        private bool bolDrawButtons = false;

        /// <summary>
        /// Reports false while the region is highlighted, so Draw never skips its work in that
        /// state even when the layout is current.
        /// </summary>
        public bool Refreshed
        {
            get
            {
                return cRegContent.IsRefreshed && !cRegContent.Highlight;
            }
        }
        public void Draw()
        {
            if (Refreshed) return;

            Draw(Style);
        }
        private void Draw(enuViewStyle eViewStyle)
        {
            if (bolDrawButtons)
                return;

            classTreeItem cTICur = cRegContent.fd_Parent.cTICurrent;
            int intMaxItemWidth = 0;
            // Refreshed region: the layout stays as it is, and only buttons that changed, such as
            // their highlight state, are repainted in place.
            if (cRegContent.IsRefreshed)
            {
                using (Graphics gfx = Graphics.FromImage(cRegContent.bmp))
                {
                    for (int c = 0; c < lstBtnOnScreen.Count; c++)
                    {
                        classButton button = lstBtnOnScreen[c];
                        if (!button.Refreshed)
                        {
                            Rectangle recDest = new Rectangle(button.ptDraw, button.recArea.Size);
                            // The background is filled first so that transparent pixels in the
                            // button image don't show the previous image underneath.
                            gfx.FillRectangle(cRegContent.brBackground, recDest);
                            gfx.DrawImage(button.HighLight ? button.bmpHighlight : button.bmp,
                                recDest.Location);
                            button.Refreshed = true;
                        }
                    }
                }
                // With background blending, pixels in the background color become transparent so
                // whatever lies behind the region shows through.
                if (cRegContent.BlendBackground)
                    cRegContent.bmp.MakeTransparent(cRegContent.ColorBackground);
            }
            else
            {
                if (cTICur != null)
                {
                    // Call this to make sure that it has been called
                    cTICur.setDirContents();

                    // Full relayout: both the on-screen list and the spatial index are rebuilt
                    // from scratch.
                    lstBtnOnScreen.Clear();
                    cRegContent.cSweepAndPrune.lstElements.Clear();

                    // Go through each item and layout

                    int intTestLen = 8;
                    // Doubling the string eight times gives 256 lines. Measuring them together and
                    // dividing by 256 yields a per-line height that keeps its fractional part,
                    // e.g. 3328 px / 256 = 13 px.
                    String strMeasureString = "Testing\r\n";
                    for (int c = 0; c < intTestLen; c++)
                        strMeasureString += strMeasureString;
                    double dblMeasuredHeight = TextRenderer.MeasureText(strMeasureString, cRegContent.font).Height;
                    double dblDiv = Math.Pow(2.0, (double)intTestLen);
                    double dblTextHeight = dblMeasuredHeight / dblDiv;

                    if (lstIconSizes.Count == 0)
                    {
                        // Index order follows enuViewStyle, so List, Small_icons and Medium_icons
                        // each get 16x16 and Large_icons gets 50x50.
                        lstIconSizes.AddRange(new Size[] { new Size(16, 16), new Size(16, 16), new Size(16, 16),
                            new Size(50, 50), new Size(90, 90), new Size(256, 256) }.ToList());
                    }
                    // Item height is one text line, plus the icon height only for styles after
                    // Small_icons, where the label sits under the icon.
                    int intHeight = (int)dblTextHeight + ((int)eViewStyle > (int)enuViewStyle.Small_icons ? lstIconSizes[(int)eViewStyle].Height : 0);
                    int intBorder = 3;
                    // Despite the name, this holds the height left above the horizontal scroll
                    // bar.
                    int intScrollBarWidth = cRegContent.rec.Height - cRegContent.ScrollBarWidth;
                    // Rows per column fit between the top and bottom borders. For example, 200 px
                    // with a 17 px scroll bar leaves 183 px; minus 6 that is 177, and with 13 px
                    // items floor(177 / 13) = 13 rows. At least one row is kept so the modulo
                    // tests below never divide by zero.
                    int intRows = (int)Math.Floor((double)(intScrollBarWidth - 2 * intBorder) / (double)intHeight);
                    if (intRows < 1) intRows = 1;
                    // Running total width of the finished columns, starting with the left border.
                    int intMaxWidth = intBorder;
                    // Assuming no dotted lines, if the colors are the same, this will blend together
                    SolidBrush brDarkForeground = cRegContent.BlendBackground ? new SolidBrush(Color.FromArgb((cRegContent.brBackground.Color.R + 1) % 256,
                          (cRegContent.brBackground.Color.G + 1) % 256, (cRegContent.brBackground.Color.B + 1) % 256)) : cRegContent.brBackground;
                    int intMaxWidthForColumn = 0;
                    List<classButton> lstBtnColumn = new List<classButton>();
                    if (cTICur.lstContent == null)
                        cTICur.setDirContents();

                    int intItemNum = 0;

                    String strDirOfInterest = cRegContent.fd_Parent.CurrentDirectory;
                    List<String> lstPatterns = cRegContent.fd_Parent.SearchPattern;

                    List<string> lstAll = new List<string>();
                    // Folders come first, sorted without regard to case. Each pattern's files are
                    // then appended as their own sorted run, so a file matched by two patterns
                    // appears twice. Errors from GetDirectories are not caught here.
                    lstAll.AddRange(Directory.GetDirectories(cRegContent.fd_Parent.CurrentDirectory).OrderBy(s => s, StringComparer.OrdinalIgnoreCase));
                    for (int patternCount = 0; patternCount < lstPatterns.Count; patternCount++)
                    {
                        // Empty patterns are skipped, and a pattern that makes GetFiles throw
                        // simply adds no files.
                        if (!((string)lstPatterns[patternCount]).Equals(""))
                        {
                            try
                            {
                                lstAll.AddRange(Directory.GetFiles(strDirOfInterest, lstPatterns[patternCount], SearchOption.TopDirectoryOnly)
    .OrderBy(s => s, StringComparer.OrdinalIgnoreCase).ToList());
                            }
                            catch(Exception) { }
                        }
                    }
                    for (int c = 0; c < lstAll.Count; c++)
                    {
                        // Only paths that already have a tree item in the dialog's binary tree
                        // become buttons; any others are left out of the layout.
                        classTreeItem p_cTI = cRegContent.fd_Parent.TI_BinTree.Search(lstAll[c]);
                        if (p_cTI != null)
                        {
                            classSweepAndPrune.classElement element = new classSweepAndPrune.classElement();
                            classButton button = new classButton();
                            button.Text = p_cTI.strName;
                            button.cTI = p_cTI;
                            lstBtnColumn.Add(button);
                            button.cParentRegion = cRegContent;
                            element.tag = p_cTI.eTreeItemType == classTreeItem.enuTreeItemType.directory ? classButton.enuButtonType.Directory : classButton.enuButtonType.File;
                            element.obj = button;
                            button.obj = p_cTI;
                            button.eButtonType = p_cTI.eTreeItemType == classTreeItem.enuTreeItemType.directory ? classButton.enuButtonType.Directory : classButton.enuButtonType.File;

                            Size sizText = TextRenderer.MeasureText(p_cTI.strName, cRegContent.font);
                            Size sizIcon = lstIconSizes[(int)eViewStyle];
                            Size sizItem;
                            switch (eViewStyle)
                            {
                                // In list and small-icon views the text sits to the right of the
                                // icon, so the two widths add up.
                                case enuViewStyle.List:
                                case enuViewStyle.Small_icons:
                                    sizItem = new Size();
                                    sizItem.Width = sizText.Width + sizIcon.Width;
                                    sizItem.Height = intHeight;
                                    button.recArea.Size = new Size(sizItem.Width, sizItem.Height);
                                    if (intMaxWidthForColumn < sizItem.Width + intBorder) intMaxWidthForColumn = sizItem.Width + intBorder;
                                    button.recText.Location = new Point(sizIcon.Width, 0);
                                    button.recText.Size = TextRenderer.MeasureText(button.Text, cRegContent.font);
                                    break;
                                // In the larger views the label is centered under the icon, and
                                // the item is as wide as the wider of the two.
                                default:
                                    sizItem = new Size();
                                    sizItem.Width = (sizText.Width > sizIcon.Width ? sizText.Width : sizIcon.Width);
                                    sizItem.Height = intHeight;
                                    button.recArea.Size = new Size(sizItem.Width, sizItem.Height);
                                    if (intMaxWidthForColumn < sizItem.Width + intBorder)
                                        intMaxWidthForColumn = sizItem.Width + intBorder;
                                    button.recText.Location = new Point((button.recArea.Width - sizText.Width) / 2, sizIcon.Height);
                                    button.recText.Size = TextRenderer.MeasureText(button.Text, cRegContent.font);
                                    break;
                            }
                            // The count plus one is the element count once the current button is
                            // added below, so this closes a column on its intRows-th button. With
                            // 13 rows, for example, it fires when 12 elements are already stored.
                            if (lstBtnColumn.Count > 0 && ((cRegContent.cSweepAndPrune.lstElements.Count + 1) % intRows == 0))
                            {
                                // Sorting widest first puts the column's widest button at index 0.
                                // Every other button in the column then takes its size, so each
                                // column has one uniform width.
                                System.Collections.Generic.IEnumerable<classButton> tmpQuery =
                                    from button5 in lstBtnColumn
                                    orderby button5.recArea.Width descending
                                    select button5;
                                lstBtnColumn = tmpQuery.ToList();
                                for (int q = 1; q < lstBtnColumn.Count; q++)
                                {
                                    classButton button2 = (classButton)lstBtnColumn[q];
                                    button2.recArea.Size = lstBtnColumn[0].recArea.Size;
                                }
                                intMaxWidth += lstBtnColumn[0].recArea.Width + intBorder;
                                intMaxWidthForColumn = 0;
                                lstBtnColumn.Clear();
                            }
                            element.obj = button;
                            cRegContent.cSweepAndPrune.Add(ref element);
                        }
                    }
              
                    // A remainder means the last column is only partly filled and was not closed
                    // inside the loop, so it gets the same equalising pass here.
                    if (cRegContent.cSweepAndPrune.lstElements.Count % intRows != 0)
                    {
                        // Start of the last, partial column. For example, 30 elements with 13 rows
                        // leaves 30 % 13 = 4, so elements 26 to 29 form it.
                        int intIndexOfLastColumn = cRegContent.cSweepAndPrune.lstElements.Count - (cRegContent.cSweepAndPrune.lstElements.Count % intRows);

                        List<classButton> lstBtnLastCol = new List<classButton>();
                        for (int c = intIndexOfLastColumn; c < cRegContent.cSweepAndPrune.lstElements.Count; c++)
                        {
                            classButton button = (classButton)cRegContent.cSweepAndPrune.lstElements[c].obj;
                            lstBtnLastCol.Add(button);
                        }
                        System.Collections.Generic.IEnumerable<classButton> tmpQuery =
                            from button in lstBtnLastCol
                            orderby button.recArea.Width descending
                            select button;
                        lstBtnLastCol = tmpQuery.ToList();
                        for (int c = 1; c < lstBtnLastCol.Count; c++)
                        {
                            classButton button = (classButton)lstBtnLastCol[c];
                            button.recArea.Size = lstBtnLastCol[0].recArea.Size;
                        }
                        intMaxWidth += lstBtnLastCol[0].recArea.Width + intBorder;
                    }

                    // The content bitmap is never smaller than the region itself in either
                    // dimension.
                    if (intMaxWidth < cRegContent.rec.Width) intMaxWidth = cRegContent.rec.Width;
                    if (intScrollBarWidth < cRegContent.rec.Height) intScrollBarWidth = cRegContent.rec.Height;

                    cRegContent.szBmp = new Size(intMaxWidth, intScrollBarWidth);

                    // Positions are assigned in list order. Each button goes below the previous
                    // one, and after every intRows-th button the next one starts at the top of a
                    // new column, one border to the right.
                    Point pt = new Point(intBorder, intBorder);
                    for (int c = 0; c < cRegContent.cSweepAndPrune.lstElements.Count; c++)
                    {
                        classSweepAndPrune.classElement element = (classSweepAndPrune.classElement)cRegContent.cSweepAndPrune.lstElements[c];
                        classButton button = (classButton)element.obj;
                        button.recArea.Location = element.rec.Location = pt;
                        element.rec.Size = button.recArea.Size;
                        if ((c > 0 || intRows == 1) && ((c + 1) % intRows) == 0)
                        {
                            // Go down and to the right
                            pt = new Point(button.recArea.Right + intBorder, intBorder);
                            intMaxItemWidth = button.recArea.Width;
                            intItemNum++;
                        }
                        else
                        {
                            pt = new Point(pt.X, pt.Y + button.recArea.Height);
                        }
                    }
                    
                    // Marking the offset invalid stops DrawButtonsOnScreen from taking its early
                    // return, so the new layout is actually drawn.
                    cRegContent.bolRecVisible_OffSet_Valid = false;
                    DrawButtonsOnScreen(eViewStyle);
                    cRegContent.IsRefreshed = true;                    
                }
                else
                {
                    try
                    {
                        // With no current tree item, the region shows only its background at its
                        // own size.
                        cRegContent.szBmp = cRegContent.rec.Size;
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Debug.Print(ex.Message);
                    }
                    cRegContent.bmp = new Bitmap(cRegContent.szBmp.Width, cRegContent.szBmp.Height);
                    using (Graphics gfx = Graphics.FromImage(cRegContent.bmp))
                    {
                        gfx.FillRectangle(cRegContent.brBackground, 0, 0, cRegContent.bmp.Width, cRegContent.bmp.Height);
                    }
                    cRegContent.ptRecVisible_Offset = new Point();
                }
            }
        }
        public void DrawButtonsOnScreen(enuViewStyle eViewStyle)
        {
            if (bolDrawButtons) return;

            // Half the region's size is used as the margin drawn around the visible rectangle on
            // every side.
            Point ptOffset = new Point(cRegContent.rec.Width / 2, cRegContent.rec.Height / 2);
            // While the offset is valid and lies strictly between 0 and 1.5 times the margin on
            // both axes, the existing bitmap is kept and nothing is redrawn.
            if (cRegContent.bolRecVisible_OffSet_Valid && cRegContent.ptRecVisible_Offset.X > 0 && cRegContent.ptRecVisible_Offset.X < (1.5) * ptOffset.X &&
                cRegContent.ptRecVisible_Offset.Y > 0 && cRegContent.ptRecVisible_Offset.Y < (1.5) * ptOffset.Y)
                return;

            cRegContent.bolRecVisible_OffSet_Valid = true;

            bolDrawButtons = true;
            // For example, a 400x300 region whose visible rectangle starts at (1000, 0) gives a
            // 200x150 margin and a search rectangle at (800, -150) sized 800x600.
            Rectangle recBin = new Rectangle(cRegContent.recVisible.Left - ptOffset.X,
                cRegContent.recVisible.Top - ptOffset.Y, cRegContent.recVisible.Width + 2 * ptOffset.X, cRegContent.recVisible.Height + 2 * ptOffset.Y);

            List<classSweepAndPrune.classElement> lstMakeBmp = cRegContent.cSweepAndPrune.Search(recBin);

            cRegContent.bmp = new Bitmap(recBin.Width, recBin.Height);
            cRegContent.ptRecVisible_Offset = new Point(ptOffset.X, ptOffset.Y);

            List<classButton> lstSearch = new List<classButton>();
            using (Graphics gfx = Graphics.FromImage(cRegContent.bmp))
            {
                gfx.FillRectangle(cRegContent.brBackground, 0, 0, recBin.Width, recBin.Height);
                for (int c = 0; c < lstMakeBmp.Count; c++)
                {
                    classSweepAndPrune.classElement element = lstMakeBmp[c];
                    {
                        classButton button = (classButton)element.obj;
                        lstSearch.Add(button);
                        // A button's position in the bitmap is its content position, minus the
                        // visible rectangle's corner, plus the margin. This places the visible
                        // corner at the margin offset.
                        button.ptDraw = new Point(button.recArea.Left - cRegContent.recVisible.Left + cRegContent.ptRecVisible_Offset.X,
                            button.recArea.Top - cRegContent.recVisible.Top + cRegContent.ptRecVisible_Offset.Y);
                        gfx.DrawImage(button.bmp, button.ptDraw);
                    }
                }
            }
            // Buttons no longer in the searched area have both bitmaps disposed and their
            // references cleared, so only buttons around the view hold images.
            for (int c = 0; c < lstBtnOnScreen.Count; c++)
            {
                classButton cButton = lstBtnOnScreen[c];
                if (!lstSearch.Contains(cButton))
                {
                    cButton.bmpHighlight.Dispose();
                    cButton.bmp.Dispose();
                    cButton.bmp = cButton.bmpHighlight = null;
                }
            }
            lstBtnOnScreen = lstSearch;
            // DrawScreen runs while bolDrawButtons is still true, so any drawing it triggers
            // returns early; the flag is cleared only afterwards.
            cRegContent.fd_Parent.DrawScreen();
            bolDrawButtons = false;
        }
    }
}
