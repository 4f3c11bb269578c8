/*
 * Lays out and draws the file dialog's directory tree region. Layout flattens the expanded tree
 * into rows, makes an expand/collapse button and a directory button for each row, registers them
 * with the region's sweep-and-prune list and sets the region's bitmap size. DrawButtonsOnScreen
 * then draws only the buttons near the visible area onto a new region bitmap and asks the dialog
 * to redraw the screen. Draw runs Layout when Refreshed is false and otherwise repaints only the
 * on-screen buttons whose look changed. bolDrawButtons makes Draw and DrawButtonsOnScreen return
 * at once while the bitmap size is being set or the bitmap is being drawn.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObdeRen;

namespace FileDialog_GUI
{
    /// <summary>
    /// Draws the DirTree region: one row per directory of the expanded tree (roots first, sub-directories indented under
    /// expanded ones), each with an expand/collapse box and a directory button.
    /// </summary>
    public class classDraw_DirTree
    {
        private classRegion cRegDirTree = null;
        /// <summary>
        /// buttons drawn on the region's bitmap at the last DrawButtonsOnScreen
        /// </summary>
        private List<classButton> lstBtnOnScreen = new List<classButton>();
        /// <summary>
        /// Re-entry guard, set while szBmp is assigned and while DrawButtonsOnScreen builds the new
        /// bitmap.
        /// </summary>
        private bool bolDrawButtons = false;
        /// <summary>
        /// Margin in pixels between the rows and the edges of the region's drawing area.
        /// </summary>
        private const int conBorder = 3;

        public classDraw_DirTree(ref classRegion _cRegDirTree)
        {
            cRegDirTree = _cRegDirTree;
        }

        /// <summary>
        /// false when the tree must be laid out again at the next Draw
        /// </summary>
        public bool Refreshed { get; set; }

        #region Draw
        public void Draw()
        {
            // Returns while a layout or a bitmap rebuild is in progress, so anything called back
            // from it cannot start a second one.
            if (bolDrawButtons) return;
            if (Refreshed)
            {
                // only buttons whose look changed (highlight, toggle)
                if (cRegDirTree.bmp == null) return;
                // Draws onto the existing region bitmap; the button's area is filled with the
                // background first, and bmp or bmpHighlight is rendered again if a text or toggle
                // change cleared it.
                using (Graphics gfx = Graphics.FromImage(cRegDirTree.bmp))
                {
                    for (int c = 0; c < lstBtnOnScreen.Count; c++)
                    {
                        classButton button = lstBtnOnScreen[c];
                        if (!button.Refreshed)
                        {
                            gfx.FillRectangle(cRegDirTree.brBackground, new Rectangle(button.ptDraw, button.recArea.Size));
                            gfx.DrawImage(button.HighLight ? button.bmpHighlight : button.bmp, button.ptDraw);
                            button.Refreshed = true;
                        }
                    }
                }
                return;
            }
            Layout();
        }

        /// <summary>
        /// builds the rows of buttons for the expanded tree and draws the visible ones
        /// </summary>
        private void Layout()
        {
            FileDialog_GUI fdParent = cRegDirTree.fd_Parent;
            // Both the element list and the sweep-and-prune state are cleared, so the new layout's
            // buttons replace all old ones.
            cRegDirTree.cSweepAndPrune.lstElements.Clear();
            cRegDirTree.cSweepAndPrune.Reset();

            List<classTreeItem> lstRows = new List<classTreeItem>();
            // Roots are sorted case-insensitively by full path. Rows_Add works depth first, so
            // each expanded directory's subdirectories follow it directly.
            List<classTreeItem> lstRoots = fdParent.lstRoots.OrderBy(ti => ti.strPath, StringComparer.OrdinalIgnoreCase).ToList();
            for (int i = 0; i < lstRoots.Count; i++)
                Rows_Add(lstRoots[i], ref lstRows);

            // One measured height serves as the row pitch, as the indent per tree level and as the
            // side of the square expand/collapse button.
            int intRowHeight = TextRenderer.MeasureText("Xy", cRegDirTree.font).Height + 2;
            int intMaxRight = 0;
            for (int intRow = 0; intRow < lstRows.Count; intRow++)
            {
                classTreeItem cTI = lstRows[intRow];
                // For example, with rows 18 pixels high, an item with 2 parents in row 4 starts at
                // x = 3 + 36 = 39 and y = 3 + 72 = 75.
                int intLeft = conBorder + cTI.intNumParents * intRowHeight;
                int intTop = conBorder + intRow * intRowHeight;

                // A directory whose contents are not read yet (lstContent null) gets a box because
                // it may have subdirectories; otherwise a box appears only if a subdirectory
                // exists.
                bool bolHasSubDirectories = cTI.lstContent == null
                    || cTI.lstContent.Any(ti => ti.eTreeItemType == classTreeItem.enuTreeItemType.directory);
                if (bolHasSubDirectories)
                {
                    classButton btnExpand = new classButton();
                    btnExpand.eButtonType = classButton.enuButtonType.ExpandCollapse;
                    btnExpand.cParentRegion = cRegDirTree;
                    btnExpand.cTI = cTI;
                    btnExpand.recArea = new Rectangle(intLeft, intTop, intRowHeight, intRowHeight);
                    Element_Add(btnExpand);
                }

                // The directory button always starts one row height to the right of intLeft, with
                // or without a box, so names at the same depth line up.
                classButton btnDir = new classButton();
                btnDir.eButtonType = classButton.enuButtonType.Directory;
                btnDir.cParentRegion = cRegDirTree;
                btnDir.cTI = cTI;
                btnDir.Text = cTI.strName;
                btnDir.Toggled = (cTI == fdParent.cTICurrent);
                Size szText = TextRenderer.MeasureText(btnDir.Text, cRegDirTree.font);
                // The text starts 2 pixels past a square the width of a row, which leaves room for
                // the folder icon on its left; with 18-pixel rows and 50-pixel text, recText runs
                // from 20 to 70 and the button is 72 wide.
                btnDir.recText = new Rectangle(new Point(intRowHeight + 2, 0), szText);
                btnDir.recArea = new Rectangle(intLeft + intRowHeight, intTop, btnDir.recText.Right + 2, intRowHeight);
                Element_Add(btnDir);

                if (btnDir.recArea.Right > intMaxRight) intMaxRight = btnDir.recArea.Right;
            }

            // The drawing area is at least the region's width minus the scroll bar and at least
            // the region's height, so a short tree still fills the region.
            int intWidth = intMaxRight + conBorder;
            int intHeight = lstRows.Count * intRowHeight + 2 * conBorder;
            // the vertical scroll bar covers the right edge
            if (intWidth < cRegDirTree.rec.Width - cRegDirTree.ScrollBarWidth) intWidth = cRegDirTree.rec.Width - cRegDirTree.ScrollBarWidth;
            if (intHeight < cRegDirTree.rec.Height) intHeight = cRegDirTree.rec.Height;

            // The guard stays set while szBmp is assigned, so any drawing that assignment triggers
            // returns without effect.
            bolDrawButtons = true;
            cRegDirTree.szBmp = new Size(intWidth, intHeight);
            bolDrawButtons = false;

            // Refreshed must be true before the call below, because DrawButtonsOnScreen returns
            // early while it is false.
            cRegDirTree.bolRecVisible_OffSet_Valid = false;
            Refreshed = true;
            cRegDirTree.IsRefreshed = true;
            DrawButtonsOnScreen();
        }

        /// <summary>
        /// A collapsed directory adds only its own row; an expanded one has its contents read if
        /// needed, then adds its subdirectories, sorted case-insensitively by name.
        /// </summary>
        private void Rows_Add(classTreeItem cTI, ref List<classTreeItem> lstRows)
        {
            lstRows.Add(cTI);
            if (!cTI.Expanded) return;
            if (cTI.lstContent == null) cTI.setDirContents();
            List<classTreeItem> lstSubDirectories = cTI.lstContent
                .Where(ti => ti.eTreeItemType == classTreeItem.enuTreeItemType.directory)
                .OrderBy(ti => ti.strName, StringComparer.OrdinalIgnoreCase).ToList();
            for (int i = 0; i < lstSubDirectories.Count; i++)
                Rows_Add(lstSubDirectories[i], ref lstRows);
        }

        private void Element_Add(classButton button)
        {
            classSweepAndPrune.classElement element = new classSweepAndPrune.classElement();
            element.obj = button;
            // The element keeps the button's area as it is now, so the button must be fully laid
            // out before it is added.
            element.rec = button.recArea;
            cRegDirTree.cSweepAndPrune.Add(ref element);
        }
        #endregion

        #region DrawButtonsOnScreen
        /// <summary>
        /// draws the buttons around the visible part of the region onto the region's bitmap
        /// (the visible part plus half a region on every side, so short scrolls need no redraw)
        /// </summary>
        public void DrawButtonsOnScreen()
        {
            // Returns during another rebuild, and before any layout has been done.
            if (bolDrawButtons || !Refreshed) return;
            bolDrawButtons = true;
            try
            {
                // The bin extends half a region on every side; for a 200 by 300 region seen at (0,
                // 600), the bin is (-100, 450) and 400 by 600.
                Point ptOffset = new Point(cRegDirTree.rec.Width / 2, cRegDirTree.rec.Height / 2);
                Rectangle recBin = new Rectangle(cRegDirTree.recVisible.Left - ptOffset.X, cRegDirTree.recVisible.Top - ptOffset.Y,
                    cRegDirTree.recVisible.Width + 2 * ptOffset.X, cRegDirTree.recVisible.Height + 2 * ptOffset.Y);

                Bitmap bmpNew = new Bitmap(recBin.Width > 0 ? recBin.Width : 1, recBin.Height > 0 ? recBin.Height : 1);
                List<classButton> lstSearch = new List<classButton>();
                using (Graphics gfx = Graphics.FromImage(bmpNew))
                {
                    gfx.FillRectangle(cRegDirTree.brBackground, 0, 0, bmpNew.Width, bmpNew.Height);
                    List<classSweepAndPrune.classElement> lstElements = cRegDirTree.cSweepAndPrune.lstElements;
                    for (int c = 0; c < lstElements.Count; c++)
                    {
                        classButton button = (classButton)lstElements[c].obj;
                        if (!button.recArea.IntersectsWith(recBin)) continue;
                        lstSearch.Add(button);
                        // ptDraw is relative to the bin, since the new bitmap's origin is the
                        // bin's top-left corner.
                        button.ptDraw = new Point(button.recArea.Left - recBin.Left, button.recArea.Top - recBin.Top);
                        gfx.DrawImage(button.HighLight ? button.bmpHighlight : button.bmp, button.ptDraw);
                        button.Refreshed = true;
                    }
                }
                // Buttons that have left the bin lose their bitmaps; the bmp getters render them
                // again when they come back into the bin.
                for (int c = 0; c < lstBtnOnScreen.Count; c++)
                {
                    classButton button = lstBtnOnScreen[c];
                    if (!lstSearch.Contains(button))
                    {
                        button.bmp.Dispose();
                        button.bmpHighlight.Dispose();
                        button.bmp = button.bmpHighlight = null;
                    }
                }
                lstBtnOnScreen = lstSearch;

                // The old bitmap is disposed only after the new one and its offset have been
                // installed.
                Bitmap bmpOld = cRegDirTree.bmp;
                cRegDirTree.bmp = bmpNew;
                cRegDirTree.ptRecVisible_Offset = ptOffset;
                cRegDirTree.bolRecVisible_OffSet_Valid = true;
                if (bmpOld != null) bmpOld.Dispose();
            }
            finally
            {
                // The guard is cleared even if drawing throws; DrawScreen is called only when the
                // rebuild finished.
                bolDrawButtons = false;
            }
            cRegDirTree.fd_Parent.DrawScreen();
        }
        #endregion
    }
}
