/*
 * Shows a RichTextBox under a PictureBox veneer docked over the whole panel, so the veneer
 * receives the mouse and displays a painted copy of the text. A ticket on the shared event
 * controller calls Graphics_Refresh, but it repeats only while the panel is visible. Each refresh
 * finds image entries in the visible text range and snapshots the panel into bmpWorking with
 * DrawToBitmap. It then runs the queued draw delegates over that snapshot and hands the bitmap to
 * the veneer. DrawGraphicsDelegate_Images draws each image and rebuilds its button rectangles in
 * the sweep-and-prune set, which Graphics_Refresh clears first. ZoomFactor scales the RichTextBox
 * relative to the panel.
 */
using ObdeRen;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using static Wordinator.panelEditor._RichTextBox;

namespace Wordinator
{
    public class panelRtxImageHandler : Panel
    {
        /// <summary>
        /// Assigning a different value resizes rtx immediately. Assigning the current value does
        /// nothing.
        /// </summary>
        public float ZoomFactor
        {
            get
            {
                return _fltZoomFactor;
            }
            set
            {
                if (_fltZoomFactor != value)
                {
                    _fltZoomFactor = value;
                    rtx_Resize();
                }
            }
        }

        /// <summary>
        /// rtx becomes the panel size times ZoomFactor, with truncation. For example, a 400×300
        /// panel at zoom 1.5 gives a 600×450 box.
        /// </summary>
        void rtx_Resize()
        {
            float fRatio_HOverW = ((float)this.Height / (float)this.Width);
            rtx.Size = new Size((int)(this.Width * ZoomFactor), (int)(this.Height * ZoomFactor));
        }
        RichTextBox rtx = new RichTextBox();
        PictureBox picVeneer = new PictureBox();

        classSweepAndPrune cSP = new classSweepAndPrune();
        classEventController.classEventTicket cEventTicket_Refresh = null;

        private float _fltZoomFactor = 1;
        private List<classImageEntry> lstImageEntries = new List<classImageEntry>();

        private Bitmap bmpTemp = null;
        classSweepAndPrune.classElement _cSPEleUnderMouse = null;
        bool bolNeedsRefresh = true;

        /// <summary>
        /// rtx is added first and the veneer is brought in front of it. The veneer is docked Fill,
        /// so it covers the text box and is the control the context menu and mouse handlers attach
        /// to.
        /// </summary>
        public panelRtxImageHandler()
        {
            this.Controls.Add(rtx);

            this.Controls.Add(picVeneer);
            picVeneer.BringToFront();
            picVeneer.Dock = DockStyle.Fill;
            picVeneer.ContextMenu = new ContextMenu();
            picVeneer.ContextMenu.MenuItems.Add(new MenuItem("load file", mnuFileLoad_Click));
            picVeneer.ContextMenu.MenuItems.Add(new MenuItem("Save file", mnuFileSave_Click));
            picVeneer.ContextMenu.MenuItems.Add(new MenuItem("SaveAs file", mnuFileSaveAs_Click));
            picVeneer.MouseMove += picVeneer_MouseMove;
            picVeneer.MouseDown += picVeneer_MouseDown;
            picVeneer.MouseUp += picVeneer_MouseUp;
            picVeneer.MouseLeave += picVeneer_MouseLeave;
            picVeneer.MouseWheel += picVeneer_Mouseheel;


            // The ticket calls tmrDrawGraphics_Tick, which calls Graphics_Refresh. VisibleChanged
            // later switches its AutoRepeat on and off.
            cEventTicket_Refresh = formWordinator.cEventController.Ticket("panelRtxImageHandler_Refresh", 100, tmrDrawGraphics_Tick);
            this.VisibleChanged += PanelRtxImageHandler_VisibleChanged;

            this.SizeChanged += PanelRtxImageHandler_SizeChanged;

        }

        private void PanelRtxImageHandler_SizeChanged1(object sender, EventArgs e)
        {

        }

        private void PanelRtxImageHandler_VisibleChanged(object sender, EventArgs e)
        {
            // Repeating refreshes run only while the panel is shown. Hiding the panel stops the
            // redraw cycle.
            cEventTicket_Refresh.AutoRepeat = this.Visible;
        }

        private void mnuFileSaveAs_Click(object sender, EventArgs e)
        {
        }

        private void mnuFileSave_Click(object sender, EventArgs e)
        {
        }

        private void mnuFileLoad_Click(object sender, EventArgs e)
        {
            File_Load();
        }
        private void tmrDrawGraphics_Tick(object sender, EventArgs e)
        {
            Graphics_Refresh();
        }

        /// <summary>
        /// These static members forward to formWordinator's statics, so every instance sees the
        /// same project and focused editors.
        /// </summary>
        public static classProject cProject { get { return formWordinator.cProject; } }
        static public panelEditor pnlSelected { get { return formWordinator.pnlSelected; } }

        static public panelEditor pnlFocused { get { return formWordinator.pnlEditor_Focused; } }
        static public panelEditor._RichTextBox rtxFocused { get { return formWordinator.RTX_Focused; } }

        /// <summary>
        /// The dialog opens in the project root, and the file is loaded only when the user confirms
        /// with OK.
        /// </summary>
        public void File_Load()
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.InitialDirectory = cProject.RootDirectory;
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                File_Load(ofd.FileName);
            }
        }

        /// <summary>
        /// RichTextBox.LoadFile(string) expects RTF and throws ArgumentException otherwise, so a
        /// non-RTF file is reloaded as plain text. Zoom is then reset to 1. When it is already 1
        /// the setter would skip the resize, so rtx_Resize is called directly.
        /// </summary>
        public void File_Load(string strFilename)
        {
            try
            {
                rtx.LoadFile(strFilename);
            }
            catch (ArgumentException)
            {
                rtx.LoadFile(strFilename, RichTextBoxStreamType.PlainText);
            }

            if (ZoomFactor == 1)
                rtx_Resize();
            else
                ZoomFactor = 1;
        }

        /// <summary>
        /// obj must be the List&lt;classImageEntry&gt; built by Graphics_Refresh. Entries that are
        /// null or have no bitmap are skipped. Each remaining image is placed at the screen
        /// position of its tag's first character, framed, and drawn when ToggleDraw is set. Its
        /// buttons are then laid out and registered in cSP. It always returns true.
        /// </summary>
        public bool DrawGraphicsDelegate_Images(ref Graphics g, ref object obj)
        {

            List<classImageEntry> lstImageEntries = (List<classImageEntry>)obj;
            int index_TopL = rtx.GetCharIndexFromPosition(new Point(0, -this.Height));
            int index_BtmR = rtx.GetCharIndexFromPosition(new Point(this.Width, this.Height));

            string str_Special = "(*+-]";
            string str_SpecialBack = "[-+*)";

            Size sizeButton = new Size(10, 10);

            for (int i = 0; i < lstImageEntries.Count; i++)
            {
                classImageEntry p = lstImageEntries[i];

                if (p != null && p.bmp != null)
                {
                    int indexStart = 0;
                    int indexStop = 0;
                    // Tag_InRtx fills both indexes, but only indexStart is used, to anchor the
                    // image's top-left corner.
                    string str = p.Tag_InRtx(ref indexStart, ref indexStop);
                    Point pt = rtx.GetPositionFromCharIndex(indexStart);

                    Rectangle rec = new Rectangle(pt, p.size);
                    Size size_Shifted = new Size(rec.Width + 1, rec.Height + 1);

                    // The two outlines are offset by one pixel in black and white, so the frame
                    // stays visible on both light and dark content.
                    g.DrawRectangle(Pens.Black, new Rectangle(rec.X, rec.Y - 1, size_Shifted.Width, size_Shifted.Height));
                    g.DrawRectangle(Pens.White, new Rectangle(new Point(rec.X + 1, rec.Y + 1), size_Shifted));

                    if (!p.ToggleDraw)
                    {
                    }
                    else
                    {
                        // bmpTemp is shared across entries and refreshes. It is disposed and
                        // rebuilt only when the entry's size differs from the cached bitmap.
                        if (bmpTemp != null)
                            if (bmpTemp.Width != p.size.Width || bmpTemp.Height != p.size.Height)
                            {
                                bmpTemp.Dispose();
                                bmpTemp = null;
                            }

                        if (bmpTemp == null)
                        {
                            Size sizeBmp = new Size(p.size.Width, p.size.Height);

                            // Each side is clamped to at least 10 pixels. For example, an entry
                            // sized 4×30 gets a 10×30 scratch bitmap.
                            int min = 10;
                            if (sizeBmp.Width < min)
                                sizeBmp.Width = min;
                            if (sizeBmp.Height < min)
                                sizeBmp.Height = min;

                            bmpTemp = new Bitmap(sizeBmp.Width, sizeBmp.Height);
                        }

                        using (Graphics gTemp = Graphics.FromImage(bmpTemp))
                        {

                            // fltFocus = percent of width currently being displayed
                            int dest_Width = (int)(p.bmp.Width * p.fltFocus);
                            // The crop keeps the entry's display aspect. With a bmp width of 800,
                            // fltFocus 0.5 and a size of 200×100, dest_Width is 400, the ratio is
                            // 0.5 and dest_Height is 200.
                            float fltHeight_Over_Width = (float)p.size.Height / (float)p.size.Width;
                            int dest_Height = (int)(fltHeight_Over_Width * dest_Width);

                            // The source rectangle is centred on ptfFocus. A focus of (400, 300)
                            // with a 400×200 crop gives an origin of (200, 200); the halving uses
                            // integer division.
                            Point ptSource = new Point((int)(p.ptfFocus.X - dest_Width / 2), (int)(p.ptfFocus.Y - dest_Height / 2));
                            p.recSource = new Rectangle(ptSource, new Size(dest_Width, dest_Height));

                            // The destination covers the whole scratch bitmap, so the cropped
                            // region is stretched to fill it.
                            p.recDest = new Rectangle(
                                0,
                                0,
                                bmpTemp.Width,
                                bmpTemp.Height
                            );

                            // The white fill paints first, so any part of the crop that falls
                            // outside p.bmp shows as white rather than stale pixels.
                            gTemp.FillRectangle(Brushes.White, new RectangleF(0, 0, bmpTemp.Width, bmpTemp.Height));
                            gTemp.DrawImage(
                                p.bmp,
                                p.recDest,
                                p.recSource,
                                GraphicsUnit.Pixel
                            );
                        }
                        Rectangle rec_InBitmap = new Rectangle(0, 0, bmpTemp.Width, bmpTemp.Height);
                        // The scratch bitmap is drawn into rec, which has the entry's size. A
                        // scratch bitmap enlarged by the 10-pixel minimum is therefore scaled back
                        // down.
                        g.DrawImage(
                            bmpTemp,
                            rec,
                            rec_InBitmap,
                            GraphicsUnit.Pixel
                        );
                    }

                    // The image button covers the full, unclipped image rectangle. The other
                    // buttons are placed from a copy clipped to the panel.
                    p.cSPButton_Image.rec = new Rectangle(rec.Location, p.size);

                    Rectangle rec_AdjustedToBottom = new Rectangle(
                        p.cSPButton_Image.rec.Location,
                        p.cSPButton_Image.rec.Size
                    );
                    // The copy is clipped at the panel's right edge with a width of at least 1.
                    // For example, a panel width of 500, a left of 450 and a width of 100 give a
                    // width of 50.
                    if (rec_AdjustedToBottom.Right > this.Width)
                    {
                        int width = this.Width - rec_AdjustedToBottom.Left;
                        if (width < 1)
                            width = 1;
                        rec_AdjustedToBottom.Width = width;
                    }

                    int offset = 0;
                    // With offset 0 the copy is clipped exactly at the panel's bottom edge, again
                    // keeping at least 1 pixel.
                    if (rec_AdjustedToBottom.Bottom > (this.Height - offset))
                    {
                        int height = this.Height - rec_AdjustedToBottom.Top - offset;
                        if (height < 1)
                            height = 1;

                        rec_AdjustedToBottom.Height = height;
                    }

                    // The grab button sits at the image's top-left. The resize and toggle buttons
                    // use the clipped right and bottom edges, so they stay on screen even when the
                    // image runs past the panel.
                    p.cSPButton_Grab.rec = new Rectangle(rec.Location, sizeButton);
                    p.cSPButton_Resize.rec = new Rectangle(
                        rec_AdjustedToBottom.Right - sizeButton.Width,
                        rec_AdjustedToBottom.Bottom - sizeButton.Height,
                        sizeButton.Width,
                        sizeButton.Height
                    );
                    p.cSPButton_ToggleDraw.rec = new Rectangle(
                        rec_AdjustedToBottom.Right - sizeButton.Width,
                        rec.Top,
                        sizeButton.Width,
                        sizeButton.Height
                    );

                    // Every button is added to cSP. The hover highlight is drawn for all except
                    // the last element of lstSPButtons.
                    for (int j = 0; j < p.lstSPButtons.Count; j++)
                    {
                        classSweepAndPrune.classElement cElement = p.lstSPButtons[j];

                        cSP.Add(ref cElement);

                        if (j < (p.lstSPButtons.Count - 1))
                        {
                            if (cElement == cSPEleUnderMouse)
                            {
                                g.FillRectangle(Brushes.Black, cElement.rec);
                                g.DrawRectangle(Pens.White, cElement.rec);
                                g.DrawRectangle(
                                    Pens.Yellow,
                                    new Rectangle(
                                        cElement.rec.Left + 1,
                                        cElement.rec.Top + 1,
                                        cElement.rec.Size.Width,
                                        cElement.rec.Size.Height
                                    )
                               );
                            }
                        }
                    }
                }
            }

            return true;
        }




        /// <summary>
        /// Each element's obj must be a boxed enuRtx_Buttons, and null maps to Null. The outgoing
        /// value is read before the field changes. Every change marks NeedsRefresh. An Image button
        /// makes its tag the cImageUnderMouse, and null clears it. Any other button leaves
        /// cImageUnderMouse as it was.
        /// </summary>
        private classSweepAndPrune.classElement cSPEleUnderMouse
        {
            get
            {
                return _cSPEleUnderMouse;
            }
            set
            {
                if (_cSPEleUnderMouse != value)
                {
                    panelEditor.enuRtx_Buttons eValue = value != null ? (panelEditor.enuRtx_Buttons)value.obj : panelEditor.enuRtx_Buttons.Null;
                    panelEditor.enuRtx_Buttons eOutgoingValue = cSPEleUnderMouse != null ? (panelEditor.enuRtx_Buttons)cSPEleUnderMouse.obj : panelEditor.enuRtx_Buttons.Null;

                    _cSPEleUnderMouse = value;
                    NeedsRefresh = true;

                    if (cSPEleUnderMouse != null)
                    {
                        if (eValue == panelEditor.enuRtx_Buttons.Image)
                        {
                            cImageUnderMouse = (classImageEntry)cSPEleUnderMouse.tag;
                        }
                    }
                    else
                    {
                        cImageUnderMouse = null;
                    }
                }
            }
        }

        public bool NeedsRefresh
        {
            get
            {
                return bolNeedsRefresh;
            }
            set
            {
                bolNeedsRefresh = value;
            }
        }

        classImageEntry _cImageEntry_Grab = null;
        public classImageEntry cImageEntry_Grab
        {
            get
            {
                return _cImageEntry_Grab;
            }
            set
            {
                _cImageEntry_Grab = value;
            }
        }

        classImageEntry _cImageEntry_Resize = null;
        public classImageEntry cImageEntry_Resize
        {
            get
            {
                return _cImageEntry_Resize;
            }
            set
            {
                _cImageEntry_Resize = value;
            }
        }

        classImageEntry _cImageUnderMouse = null;
        public classImageEntry cImageUnderMouse
        {
            get
            {
                return _cImageUnderMouse;
            }
            set
            {
                _cImageUnderMouse = value;
            }
        }

        /// <summary>
        /// Clearing cSP first means the element set holds only the buttons registered by the coming
        /// draw pass.
        /// </summary>
        public void Graphics_Refresh()
        {
            cSP.lstElements.Clear();
            object obj = null;
            ulong dwButtons = (ulong)Control.MouseButtons;
            bool bolButton_Primary = (dwButtons & 0x00100000) == 0x00100000;
            bool bolButton_Secondary = (dwButtons & 0x00400000) == 0x00400000;
            bool bolButton_Middle = (dwButtons & 0x00200000) == 0x00200000;
            Point ptTopL = this.PointToScreen(new Point() { X = 0, Y = 0, });
            Rectangle recThis = new Rectangle(ptTopL, this.Size);
            Point ptMouse = Control.MousePosition;
            bool bolMouseIsInsideThis = Math3.classMath3.PointIsInsideARectangle(ptMouse, recThis);

            List<panelEditor.classDrawGraphicsInfo> lstGraphicInfo = new List<panelEditor.classDrawGraphicsInfo>();

            Point ptRtx_TopL = new Point(0, -this.Height);
            // The start point sits one panel height above the top, so the searched character range
            // extends above the visible area.
            int index_TopL = rtx.GetCharIndexFromPosition(ptRtx_TopL);
            Point ptRtx_BtmR = new Point(this.Width, this.Height);
            int index_BtmR = rtx.GetCharIndexFromPosition(ptRtx_BtmR);
            // ImagesFromRtx refills lstImageEntriesDrawn for the range between the two indexes.
            // The image delegate is queued only when that list is non-empty.
            classImageEntry.ImagesFromRtx(ref lstImageEntriesDrawn, ref rtx, index_TopL, index_BtmR);

            if (lstImageEntriesDrawn.Count > 0)
            {
                object objInfo = lstImageEntriesDrawn;

                panelEditor.classDrawGraphicsInfo cInfo = new panelEditor.classDrawGraphicsInfo(DrawGraphicsDelegate_Images, ref objInfo);
                lstGraphicInfo.Add(cInfo);
            }
            // A failure while drawing is swallowed, and the next ticket tries again.
            try
            {
                DrawGraphics(lstGraphicInfo);
            }
            catch (Exception)
            {
            }
        }

        List<classImageEntry> lstImageEntriesDrawn = new List<classImageEntry>();
        Rectangle _recBmpVeneer_Source = new Rectangle(-1, 0, 200, 300);
        /// <summary>
        /// Width follows the panel and height follows the veneer's aspect ratio. For example, a
        /// panel 400 wide with a 400×300 veneer gives a 400×300 rectangle.
        /// </summary>
        Rectangle recBmpVeneer_Source
        {
            get
            {
                _recBmpVeneer_Source.Width = this.Width;
                _recBmpVeneer_Source.Height = (int)(this.Width * fltPicVeneer_AspectRatio);
                _recBmpVeneer_Source.Location = new Point(0, 0);
                return _recBmpVeneer_Source;
            }
        }

        Rectangle _recBmpVeneer_Dest = new Rectangle(0, 0, 200, 300);
        Rectangle recBmpVeneer_Dest
        {
            get
            {
                _recBmpVeneer_Dest.Width = picVeneer.Width;
                _recBmpVeneer_Dest.Height = picVeneer.Height;
                _recBmpVeneer_Dest.Location = new Point(0, 0);
                return _recBmpVeneer_Dest;
            }
        }

        float _fltPicVeneerWidth_Over_RtxWidth = -1;
        /// <summary>
        /// The ratio is recomputed on every read and cached in the backing field.
        /// </summary>
        float fltPicVeneerWidth_Over_RtxWidth
        {
            get
            {
                _fltPicVeneerWidth_Over_RtxWidth = ((float)(picVeneer.Width) / (float)this.Width);
                return _fltPicVeneerWidth_Over_RtxWidth;
            }
        }

        /// <summary>
        /// Height over width; a zero-width veneer would divide by zero here.
        /// </summary>
        public float fltPicVeneer_AspectRatio
        {
            get
            {
                float fltAspect = (float)((float)picVeneer.Height / (float)picVeneer.Width);
                return fltAspect;
            }
        }

        Bitmap bmpWorking = null;
        /// <summary>
        /// Sizes under 10 in either dimension skip the whole pass. bmpWorking is reused until the
        /// target rectangle changes size.
        /// </summary>
        public void DrawGraphics(List<panelEditor.classDrawGraphicsInfo> lstGraphicsInfo)
        {
            if (this.Width < 10 || this.Height < 10)
                return;

            Size sizeCacheBmp = new Size(this.Width, this.Height);
            Rectangle recWorking = recBmpVeneer_Source;

            if (bmpWorking != null)
            {
                if (bmpWorking.Width != recWorking.Width || bmpWorking.Height != recWorking.Height)
                {
                    // The veneer's Image is detached before Dispose, so the PictureBox never holds
                    // a disposed bitmap.
                    picVeneer.Image = null;
                    bmpWorking.Dispose();
                    bmpWorking = null;
                }
            }
            if (bmpWorking == null)
            {
                bmpWorking = new Bitmap(recWorking.Width, recWorking.Height);
            }

            try
            {
                // DrawToBitmap copies the panel and its child controls, including rtx, into the
                // working bitmap. If it fails, the overlays are still drawn on whatever the bitmap
                // already holds.
                this.DrawToBitmap(bmpWorking, recWorking);
            }
            catch (Exception)
            {
            }

            Graphics gWorking = Graphics.FromImage(bmpWorking);

            try
            {
                DrawGraphics(ref gWorking, lstGraphicsInfo);
            }
            catch (Exception)
            {
            } // End try-catchs on drawing graphics.
            gWorking.Dispose();
            // The bitmap is only shown after the overlays are drawn, and Invalidate forces the
            // veneer to repaint it.
            picVeneer.Image = bmpWorking;
            picVeneer.Invalidate();
        }

        /// <summary>
        /// Drains the list from the front, so the caller's list is empty afterwards. Each delegate
        /// runs in its own try, so one failing drawer does not stop the rest.
        /// </summary>
        void DrawGraphics(ref Graphics g, List<panelEditor.classDrawGraphicsInfo> lstGraphicInfo)
        {
            bool bolMeasure = false;
            DateTime dtc_Start = DateTime.Now;
            DateTime dtc_End = DateTime.Now;
            if (lstGraphicInfo.Count == 0)
                return;
            int indexMouse = rtx.GetCharIndexFromPosition(new Point(0, 0));
            int index = rtx.GetCharIndexFromPosition(new Point(this.Width, this.Height));
            if (lstGraphicInfo.Count > 0)
            {
                while (lstGraphicInfo.Count > 0)
                {
                    panelEditor.classDrawGraphicsInfo cRit = lstGraphicInfo[0];
                    lstGraphicInfo.RemoveAt(0);

                    // Timing is reported through Message.Send only when bolMeasure is true, and it
                    // is set to false above.
                    if (bolMeasure)
                        dtc_Start = DateTime.Now;
                    try
                    {
                        cRit.Delegate(ref g, ref cRit.Tag);
                    }
                    catch (Exception)
                    {
                    }


                    if (bolMeasure)
                    {

                        dtc_End = DateTime.Now;
                        TimeSpan ts = dtc_End.Subtract(dtc_Start);
                        Message.Send(cRit.Delegate.Method.Name.ToString() + ": " + ts.Ticks.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Scales text-box coordinates to veneer coordinates. At zoom 2, (10, 15) becomes (20, 30).
        /// </summary>
        public Point ptConvertRtx_Pic(Point pt)
        {
            return new Point()
            {
                X = (int)(pt.X * _fltZoomFactor),
                Y = (int)(pt.Y * _fltZoomFactor),
            };
        }

        /// <summary>
        /// This is the inverse of ptConvertRtx_Pic, using division with truncation. At zoom 2, (21,
        /// 31) becomes (10, 15).
        /// </summary>
        public Point ptConvertPic_Rtx(Point pt)
        {
            return new Point()
            {
                X = (int)(pt.X / _fltZoomFactor),
                Y = (int)(pt.Y / _fltZoomFactor),
            };
        }

        private void picVeneer_Mouseheel(object sender, MouseEventArgs e)
        {
        }

        private void picVeneer_MouseLeave(object sender, EventArgs e)
        {
        }

        private void picVeneer_MouseUp(object sender, MouseEventArgs e)
        {
        }

        private void picVeneer_MouseDown(object sender, MouseEventArgs e)
        {
        }

        private void picVeneer_MouseMove(object sender, MouseEventArgs e)
        {
        }
        /// <summary>
        /// A resize refits rtx to the new panel size at the current zoom.
        /// </summary>
        private void PanelRtxImageHandler_SizeChanged(object sender, EventArgs e)
        {
            rtx_Resize();
        }
    }
}
