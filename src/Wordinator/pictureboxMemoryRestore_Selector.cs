/*
 * Draws the memory-cell selector as a vertical strip of numbered squares, one per cell in
 * groupboxMemoryRestore.lstMemoryCells. When the mouse enters, it widens to show each heading with
 * its entry count. A shared base bitmap holds the numbers and headings; UpdateImage copies it and
 * paints highlight numerals for the cell under the mouse and the selected cell. Mouse moves update
 * the cell under the mouse and reschedule a hide ticket; when the ticket fires with the pointer
 * outside, the strip collapses. Right-click opens a text box over a row to rename its heading,
 * clicking selects a cell or stores the editor selection, and the wheel moves a cell up or down
 * the list.
 */
using Math3;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;

namespace Wordinator
{
    #region Class Declarations
    /// <summary>
    /// Pairs a memory cell with the position of a matching entry inside it, as produced by
    /// classMemoryCell.Search.
    /// </summary>
    public class classMemoryRestore_SearchResult
    {
        public classMemoryCell cMemCell = null;
        public int SubIndex = 0;
        public classMemoryRestore_SearchResult(ref classMemoryCell cMemCell, int SubIndex)
        {
            this.cMemCell = cMemCell;
            this.SubIndex = SubIndex;
        }
    }
    public class pictureboxMemoryRestore_Selector : PictureBox
    {
        #region Shared Variables
        /// <summary>
        /// Read through to the main form on every access, so it always reflects the editor focused
        /// at that moment.
        /// </summary>
        public static panelEditor pnlEditor_Focused { get { return formWordinator.pnlEditor_Focused; } }
        /// <summary>
        /// A pass-through to the group box's list. Cell order on screen is this list's order, and
        /// the wheel handler reorders it in place.
        /// </summary>
        public static List<classMemoryCell> lstMemoryCells
        {
            get
            {
                return groupboxMemoryRestore.lstMemoryCells;
            }
        }
        #endregion
        #region Shared Methods
        #endregion

        public pictureboxMemoryRestore_Selector()
        {
            // The static instance is overwritten by each construction, so it refers to the most
            // recently created selector.
            instance = this;
            MouseMove += new MouseEventHandler(PictureboxMemoryRestore_Selector_MouseMove);
            MouseDown += new MouseEventHandler(PictureboxMemoryRestore_Selector_MouseDown);
            MouseUp += new MouseEventHandler(PictureboxMemoryRestore_Selector_MouseUp);
            MouseClick += new MouseEventHandler(PictureboxMemoryRestore_Selector_MouseClick);
            MouseEnter += new EventHandler(PictureboxMemoryRestore_Selector_MouseEnter);
            MouseWheel += new MouseEventHandler(PictureboxMemoryRestore_Selector_MouseWheel);
            classEventController eventController = formWordinator.cEventController;
            // The ticket drives tmr_Hide; ptMouse reschedules it on every mouse move.
            cEventTicket_Hide = new classEventController.classEventTicket(ref eventController, "grbMemRes.pnlSelector - hide delay");
            cEventTicket_Hide.eventHandler = new EventHandler(tmr_Hide);
            cEventTicket_Hide.Milliseconds_ConditionTestDelay = 1000;

            // txtHeading
            Controls.Add(txtHeading);
            txtHeading.Text = "";
            // Uses the same font as the drawn headings so the edit box text matches their size.
            txtHeading.Font = fntCellTitle;
            txtHeading.Hide();
            txtHeading.KeyUp += new KeyEventHandler(txtHeading_KeyUp);
            txtHeading.LostFocus += new EventHandler(TxtHeading_LostFocus);
            VisibleChanged += new EventHandler(PictureboxMemoryRestore_Selector_VisibleChanged);

        }

        #region Local Variables
        /// <summary>
        /// A count of 1 means only one MouseMove handler at a time can update ptMouse and the
        /// redraws that follow from it.
        /// </summary>
        Semaphore semMouse = new Semaphore(1, 1);
        classEventController.classEventTicket cEventTicket_Hide = null;
        TextBox txtHeading = new TextBox();
        public bool ShowHeadings
        {
            get
            {
                return bolShowHeadings;
            }
            set
            {
                // Acts only on a real change. It resizes the strip and picks the store cursor when
                // headings are shown and the focused editor has a selection.
                if (bolShowHeadings != value)
                {
                    bolShowHeadings = value;
                    setSize();
                    formWordinator.eCursor = (bolShowHeadings && pnlEditor_Focused != null && pnlEditor_Focused.rtx.SelectionLength > 0)
                                                ? enuCursors.MemoryRestore_Store
                                                : enuCursors.MemoryRestore;
                }
            }

        }
        bool bolShowHeadings = false;
        Bitmap bmpMyImage = null;
        Point _ptMouse = new Point();
        /// <summary>
        /// 66 / 3 is integer division, giving square cells of 22 by 22 pixels. All hit tests and
        /// layout use this size.
        /// </summary>
        SizeF szCell = new SizeF(66 / 3, 66 / 3);

        /// <summary>
        /// Indexed by [colour state, cell position]: three pre-rendered number images per cell,
        /// built once when still null.
        /// </summary>
        Bitmap[,] bmpCellNumerals = null;
        classMemoryCell _cMemCell_UnderMouse = null;
        classMemoryCell _cMemCell_Selected = null;
        #endregion
        #region Form Events
        private void tmr_Hide(object sender, EventArgs e)
        {
            // Compares the screen pointer with this control's screen rectangle; while the pointer
            // is inside, the strip stays open.
            Point ptMouse_Screen = Control.MousePosition;
            Point ptLocation = PointToScreen(new Point(0, 0));
            Rectangle recScreen = new Rectangle(ptLocation, Size);
            if (classMath3.PointIsInsideARectangle(ptMouse_Screen, recScreen)) return;
            // Hands keyboard focus back to the focused editor before collapsing, so typing goes
            // there instead of to the hidden text box.
            if (formWordinator.pnlEditor_Focused != null) formWordinator.pnlEditor_Focused.rtx.Select();
            txtHeading.Hide();
            cMemCell_UnderMouse = null;
            ShowHeadings = false;
        }
        public void setSize()
        {
            // Collapsed width is one cell column; expanded width is the whole image including
            // headings. Height only follows the image once one exists.
            if (bmpMyImage != null)
            {
                Width = (int)(bolShowHeadings ? bmpMyImage.Width : szCell.Width);
                Height = bmpMyImage.Height;
            }
            else
            {
                Width = (int)szCell.Width;
            }
            // Raised above sibling controls so the widened strip overlaps them instead of being
            // hidden.
            BringToFront();
        }
        static Bitmap _bmpMyImage_Base = null;
        /// <summary>
        /// Static, so the cached base image is shared and is replaced, with the old one disposed,
        /// by drawImage_Base.
        /// </summary>
        public static Bitmap bmpMyImage_Base
        {
            get
            {
                return _bmpMyImage_Base;
            }
            set
            {
                _bmpMyImage_Base = value;
            }
        }
        private Point ptMouse
        {
            get
            {
                return _ptMouse;
            }
            set
            {
                _ptMouse = value;
                // Maps a pixel row to a cell by whole cell heights: Y = 50 gives 50 / 22 = 2, the
                // third cell. A position below the last cell leaves the previous cell under the
                // mouse unchanged.
                int intCellNumber = (int)(_ptMouse.Y / szCell.Height);
                if (intCellNumber >= 0 && intCellNumber < lstMemoryCells.Count) cMemCell_UnderMouse = lstMemoryCells[intCellNumber];
                cEventTicket_Hide.Reschedule();

            }
        }
        private void tmrHoldDelay_Tick(object sender, EventArgs e)
        {
            if (MouseButtons == MouseButtons.Right)
            {
                txtHeading_Place();
            }
        }
        #endregion

        #region Mouse

        private void PictureboxMemoryRestore_Selector_MouseUp(object sender, MouseEventArgs e)
        {
            switch (e.Button)
            {
                case MouseButtons.Right:
                    break;
            }
        }
        private void PictureboxMemoryRestore_Selector_MouseDown(object sender, MouseEventArgs e)
        {
            switch (e.Button)
            {
                // Right-button press opens heading editing for the cell selected in the group box,
                // not necessarily the one under the pointer.
                case MouseButtons.Right:
                    txtHeading_Place();
                    break;
            }
        }
        #endregion
        #region Text Box
        /// <summary>
        /// Resolved through the group box instance, so it needs that instance to exist.
        /// </summary>
        public static classMemoryCell cMemCellSelected
        {
            get
            {
                return instance.grbMemRes.cMemCellSelected;
            }
        }
        private void TxtHeading_LostFocus(object sender, EventArgs e)
        {
            txtHeading.Hide();
        }

        private void txtHeading_KeyUp(object sender, KeyEventArgs e)
        {
            // Runs on every key release, so the heading (and, through its setter, the strip)
            // updates as the user types. Return then closes the box.
            cMemCellSelected.Heading = txtHeading.Text;
            switch (e.KeyCode)
            {
                case Keys.Return:
                    txtHeading.Hide();
                    break;
            }
        }
        #endregion
        #region Methods
        public Rectangle recCell(ref classMemoryCell cMemCell)
        {
            return recCell(lstMemoryCells.IndexOf(cMemCell));
        }
        public Rectangle recCell(int intCellIndex)
        {
            // The rectangle starts right of the number column, at x = 22, on the cell's row: index
            // 3 gives y = 66. It spans the rest of the image width, so bmpMyImage must already be
            // drawn.
            Point ptLocation = new Point((int)szCell.Width, (int)(szCell.Height * intCellIndex));
            Size szSize = new Size(bmpMyImage.Width - txtHeading.Left, (int)szCell.Height);
            return new Rectangle(ptLocation, szSize);
        }
        private void txtHeading_Place()
        {
            if (cMemCellSelected != null)
            {
                Rectangle rec = recCell(cMemCellSelected.Index);
                txtHeading.Location = rec.Location;
                txtHeading.Size = rec.Size;
                txtHeading.BackColor = Color.LightGray;
                txtHeading.Text = cMemCellSelected.Heading;
                txtHeading.Show();
                // Selecting all lets the first keystroke replace the old heading.
                txtHeading.SelectAll();
                txtHeading.Focus();
            }
        }
        private void PictureboxMemoryRestore_Selector_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            txtHeading_Place();
        }

        private void PictureboxMemoryRestore_Selector_VisibleChanged(object sender, EventArgs e)
        {
            DrawBaseImage();
        }

        private void PictureboxMemoryRestore_Selector_MouseEnter(object sender, EventArgs e)
        {
            ShowHeadings = true;
        }

        private void PictureboxMemoryRestore_Selector_SizeChanged(object sender, EventArgs e)
        {
            DrawBaseImage();
        }
        /// <summary>
        /// Order matters: the base image is built first, then UpdateImage creates the working
        /// bitmap, and setSize reads that bitmap's size. Does nothing before the main form is
        /// initialised, and exceptions from these steps are caught here.
        /// </summary>
        public void DrawBaseImage()
        {
            if (!formWordinator.bolInit) return;
            try
            {
                drawImage_Base();
                UpdateImage();
                setSize();
            }
            catch (Exception)
            {

            }
        }
        private void PictureboxMemoryRestore_Selector_MouseClick(object sender, MouseEventArgs e)
        {
            if (cMemCell_UnderMouse != null)
            {
                cMemoryCell_Selected = cMemCell_UnderMouse;
                // A click right of the number column, made while the focused editor has selected
                // text, also stores that text into the newly selected cell. A click on the number
                // only selects.
                if (e.X > szCell.Width && formWordinator.RTX_Focused != null && formWordinator.RTX_Focused.SelectionLength > 0)
                {
                    grbMemRes.Store();
                }
            }
        }

        private void PictureboxMemoryRestore_Selector_MouseMove(object sender, MouseEventArgs e)
        {
            semMouse.WaitOne();
            ptMouse = new Point(e.X, e.Y);
            semMouse.Release();
        }
        bool Loading
        {
            get
            {
                return classMemoryCell.Loading;
            }
        }

        /// <summary>
        /// Shared with the heading text box so the measured heading width matches what is typed.
        /// </summary>
        public static Font fntCellTitle = new System.Drawing.Font("Arial", 14);
        private void drawImage_Base()
        {
            if (!formWordinator.bolInit) return;
            if (Loading) return;

            // Brush arrays are indexed by the colour-state value: Dull is black on gray,
            // UnderMouse black on white, Selected blue on yellow.
            SolidBrush[] lstSolidBrushes = new SolidBrush[]{
                new SolidBrush(Color.Black),
                new SolidBrush(Color.Black),
                new SolidBrush(Color.Blue)
            };
            SolidBrush[] lstBGBrushes = new SolidBrush[]{
                new SolidBrush(Color.Gray),
                new SolidBrush(Color.White),
                new SolidBrush(Color.Yellow)
            };

            Font fntNumber = new System.Drawing.Font("Arial", 26);
            Size szMaxHeadingSize;
            szMaxHeadingSize = new Size();
            // The numerals are sized by the cell count at the time of the first build and are then
            // reused for every later redraw.
            if (bmpCellNumerals == null)
            {
                bmpCellNumerals = new Bitmap[3, lstMemoryCells.Count];
                for (int i = 0; i < lstMemoryCells.Count; i++)
                {
                    classMemoryCell cMemCell = lstMemoryCells[i];
                    string strText = (i + 1).ToString();
                    // Each numeral bitmap is sized to its text in the large font and is later
                    // scaled down into a 22 by 22 cell when drawn.
                    Size sz = TextRenderer.MeasureText(strText, fntNumber);
                    for (int j = 0; j < 3; j++)
                    {

                        Bitmap bmp = new Bitmap(sz.Width, sz.Height);
                        enuCellColors eColors = (enuCellColors)j;
                        SolidBrush brBG = lstBGBrushes[j];
                        SolidBrush brText = lstSolidBrushes[j];


                        using (var grap = Graphics.FromImage(bmp))
                        {
                            grap.FillRectangle(brBG, new RectangleF(0, 0, bmp.Width, bmp.Height));
                            grap.DrawString(strText, fntNumber, //Font
                                            brText, //Brush
                                            new Point(0, 0));
                        }
                        bmpCellNumerals[j, i] = bmp;
                    }
                }
            }
            for (int i = 0; i < lstMemoryCells.Count; i++)
            {
                classMemoryCell cMemCell = lstMemoryCells[i];
                // Measures "Heading(Count)" for each cell to find the widest label. Only the
                // widest width is used, for the image width and the border boxes.
                string strHeading_and_Count = cMemCell.Heading + "(" + cMemCell.Count.ToString() + ")";
                Size szCurrent = TextRenderer.MeasureText(strHeading_and_Count, fntCellTitle);
                if (szMaxHeadingSize.Width < szCurrent.Width) szMaxHeadingSize = szCurrent;
            }
            // Width is the widest label plus the number column, and height is one cell per memory
            // cell. Example: widest label 80 px with 4 cells gives 102 by 88.
            Bitmap bmp2 = new Bitmap((int)(szMaxHeadingSize.Width + szCell.Width), (int)(szCell.Height * lstMemoryCells.Count));

            using (var grap = Graphics.FromImage(bmp2))
            {
                grap.FillRectangle(Brushes.LightGray, new RectangleF(0, 0, bmp2.Width, bmp2.Height));
                for (int i = 0; i < lstMemoryCells.Count; i++)
                {
                    Bitmap bmpSmall = bmpCellNumerals[(int)enuCellColors.Dull, i];
                    Rectangle recSource = new Rectangle(0, 0, bmpSmall.Width, bmpSmall.Height);
                    Rectangle recDest = CellRectangle(i);
                    grap.DrawImage(bmpSmall, recDest, recSource, GraphicsUnit.Pixel);
                    classMemoryCell cMemCell = lstMemoryCells[i];

                    grap.DrawString(cMemCell.Heading + "(" + cMemCell.Count.ToString() + ")",
                                    fntCellTitle,
                                    Brushes.Black,
                                    new Point(recDest.Right, recDest.Top + 2));
                    // Every heading box gets the same width, the widest label, so the boxes line
                    // up as a column.
                    grap.DrawRectangle(Pens.Blue, new Rectangle(recDest.Right, recDest.Top, szMaxHeadingSize.Width, recDest.Height));
                }
            }

            if (_bmpMyImage_Base != null)
            {
                // The old shared base is disposed before being replaced so its bitmap resources
                // are released.
                _bmpMyImage_Base.Dispose();
            }
            _bmpMyImage_Base = bmp2;

        }

        private Rectangle CellRectangle(int intCellNumber)
        {
            var tempVar = new Rectangle(0, (int)(intCellNumber * szCell.Height), (int)szCell.Width, (int)szCell.Height);

            return tempVar;
        }
        public void UpdateImage()
        {
            if (!formWordinator.bolInit) return;
            if (Loading) return;
            if (bmpMyImage_Base == null) drawImage_Base();
            // The working bitmap is reused and only reallocated when the base size changes, for
            // example after a heading grows.
            if (bmpMyImage == null || bmpMyImage.Width != bmpMyImage_Base.Width || bmpMyImage.Height != bmpMyImage_Base.Height) bmpMyImage = new Bitmap(bmpMyImage_Base.Width, bmpMyImage_Base.Height);
            using (Graphics grap = Graphics.FromImage(bmpMyImage))
            {
                grap.DrawImage(bmpMyImage_Base, new Point(0, 0));
                if (cMemCell_UnderMouse != null)
                {
                    int intCellIndex = lstMemoryCells.IndexOf(cMemCell_UnderMouse);
                    if (intCellIndex >= 0 && intCellIndex < lstMemoryCells.Count)
                    {
                        Rectangle recDest = CellRectangle(intCellIndex);
                        Bitmap bmp = bmpCellNumerals[(int)enuCellColors.UnderMouse, intCellIndex];
                        Rectangle recSource = new Rectangle(0, 0, bmp.Width, bmp.Height);
                        grap.DrawImage(bmp, recDest, recSource, GraphicsUnit.Pixel);
                    }
                }
                // Drawn after the under-mouse highlight, so when both are the same cell the
                // selected colour shows.
                if (cMemoryCell_Selected != null)
                {
                    int intCellIndex = lstMemoryCells.IndexOf(cMemoryCell_Selected);
                    if (intCellIndex >= 0 && intCellIndex < lstMemoryCells.Count)
                    {
                        Rectangle recDest = CellRectangle(intCellIndex);
                        Bitmap bmp = bmpCellNumerals[(int)enuCellColors.Selected, intCellIndex];
                        Rectangle recSource = new Rectangle(0, 0, bmp.Width, bmp.Height);
                        grap.DrawImage(bmp, recDest, recSource, GraphicsUnit.Pixel);
                    }
                }
            }
            Image = bmpMyImage;

        }
        #endregion
        #region ControlGroup Value Interface
        public int Index
        {
            get
            {
                // Falls back to 0 when nothing is selected; a selected cell no longer in the list
                // gives -1.
                if (cMemoryCell_Selected != null) return lstMemoryCells.IndexOf(cMemoryCell_Selected);
                else return 0;
            }
        }
        public classMemoryCell cMemoryCell_UnderMouse
        {
            get
            {
                return cMemCell_UnderMouse;
            }
        }
        private classMemoryCell cMemCell_UnderMouse
        {
            get
            {
                return _cMemCell_UnderMouse;
            }
            set
            {
                // Only a change triggers a repaint and the group box notification, so repeated
                // moves within one cell cost nothing. The backing field is passed by ref.
                if (_cMemCell_UnderMouse != value)
                {
                    _cMemCell_UnderMouse = value;
                    UpdateImage();
                    groupboxMemoryRestore.instance.cMemCell_HeadingDisplayed(ref _cMemCell_UnderMouse);
                }
            }
        }
        #endregion
        #region Events
        private void PictureboxMemoryRestore_Selector_MouseWheel(object sender, MouseEventArgs e)
        {
            if (cMemCell_UnderMouse != null)
            {
                // A positive delta swaps the cell under the pointer with the one above; otherwise
                // it swaps with the one below. The top and bottom cells stay put at their ends.
                if (e.Delta > 0)
                {
                    int intCell = cMemCell_UnderMouse.Index;
                    if (intCell > 0)
                    {
                        classMemoryCell cOld = cMemCell_UnderMouse;
                        classMemoryCell cNew = lstMemoryCells[intCell - 1];
                        // The list is swapped in place. Numerals are drawn by position, so the
                        // numbers stay in order while the headings and contents move.
                        lstMemoryCells[intCell] = cNew;
                        lstMemoryCells[intCell - 1] = cOld;
                        DrawBaseImage();
                        // Moves the pointer one cell height with the cell, so the next wheel step
                        // acts on the same cell. Example: moving from index 2 to 1 shifts the
                        // cursor up 22 px.
                        Cursor.Position = new Point(Cursor.Position.X, Cursor.Position.Y - (int)szCell.Height);
                    }
                }
                else
                {
                    int intCell = cMemCell_UnderMouse.Index;
                    if (intCell < lstMemoryCells.Count - 1)
                    {
                        classMemoryCell cOld = cMemCell_UnderMouse;
                        classMemoryCell cNew = lstMemoryCells[intCell + 1];
                        lstMemoryCells[intCell] = cNew;
                        lstMemoryCells[intCell + 1] = cOld;
                        DrawBaseImage();
                        Cursor.Position = new Point(Cursor.Position.X, Cursor.Position.Y + (int)szCell.Height);
                    }
                }
            }
        }
        #endregion
        groupboxMemoryRestore grbMemRes { get { return groupboxMemoryRestore.instance; } }
        #region ControlGroup Value Interface
        public classMemoryCell cMemoryCell_Selected
        {
            get
            {
                return _cMemCell_Selected;
            }
            set
            {
                // A new selection repaints the highlight, tells the group box to refresh and
                // closes any open heading editor.
                if (_cMemCell_Selected != value)
                {
                    _cMemCell_Selected = value;
                    UpdateImage();
                    groupboxMemoryRestore.instance.UpdateObjects();
                    txtHeading.Hide();
                }
            }
        }
        #endregion
        public static pictureboxMemoryRestore_Selector instance = null;

        /// <summary>
        /// Values double as the first index into bmpCellNumerals and the brush arrays, so their
        /// order must match those arrays.
        /// </summary>
        private enum enuCellColors
        {
            Dull = 0,
            UnderMouse = 1,
            Selected = 2
        }
    }
    #endregion
}
