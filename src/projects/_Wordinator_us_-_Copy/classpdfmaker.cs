/*
 * Turns a list of note files into a PDF one step at a time, driven by an event-controller ticket
 * instead of a single blocking loop. createPDF resets the shared state (note list, file and text
 * indexes, zoom, size, a new PdfDocument) and reschedules the ticket. Each tmrWritePdf_Tick call
 * then does one unit of work: the cover page, loading the next existing note into rtxWorker, or
 * cutting one page-sized slice from the rendered note. When the notes run out the document is
 * saved and opened; Quit or any exception stops the ticket. The nested classFileInfo keeps a clip
 * location paired with one frame size shared by every instance.
 */
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using StringLibrary;
using System;
using System.Drawing;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Wordinator
{
    public class classPDFMaker
    {
        /// <summary>
        /// Set by the constructor, so it refers to the most recently constructed maker.
        /// </summary>
        public static classPDFMaker instance;
        private enum enuModes {Images, Rtx };
        private static Bitmap bmpCoverPage_UserSelected = null;
        private enuModes eMode { get; set; } = enuModes.Images;

        /// <summary>
        /// Undoes the per-tick speed-up applied in tmrWritePdf_Tick, putting the ticket back to the
        /// 1000 ms delay.
        /// </summary>
        public void ResetDefaultSpeed()
        {
            cEventTicket_MakePdf.Milliseconds_ConditionTestDelay = intPdfMaker_Delay_Default;
        }
        private classEventController.classEventTicket cEventTicket_MakePdf = null;
        int intPdfMaker_Delay_Default = 1000;  // slow it down if system is heavily loaded in case user is watching
        int intPdfMaker_Delay_Min = 50;        // let it go faster when we are done with the tough parts.
        private ProgressBar _proBar = null;
        /// <summary>
        /// Registers the "pdfWriter" ticket with the shared controller and quits it straight away,
        /// so no tick runs until createPDF calls Reschedule.
        /// </summary>
        public classPDFMaker()
        {
            instance = this;

            classEventController cEventControl = formWordinator.cEventController;
            cEventTicket_MakePdf = cEventControl.Ticket("pdfWriter", intPdfMaker_Delay_Default, tmrWritePdf_Tick);
            cEventTicket_MakePdf.quit();
        }
        /// <summary>
        /// Created on first access; its context menu lets the user stop the run through Quit.
        /// </summary>
        public ProgressBar proBar
        {
            get
            {
                if (_proBar == null)
                {
                    _proBar = new ProgressBar();
                    _proBar.ContextMenu = new ContextMenu();
                    _proBar.ContextMenu.MenuItems.Add(new MenuItem("Quit Pdf", mnuQuidPdf_Click));
                }
                return _proBar;
            }
        }
        void mnuQuidPdf_Click(object sender, EventArgs e)
        {
            Quit();
        }
        /// <summary>
        /// Encodes the bitmap as PNG into a new stream, which the caller then holds.
        /// </summary>
        static System.IO.MemoryStream ToMemoryStream(Bitmap b)
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            b.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
            return ms;
        }
        /// <summary>
        /// Width and height of one output page slice in rtxWorker pixels, taken from createPDF.
        /// </summary>
        private Size szRtx;
        private string strRtx_Rtf = "";
        private float _fltRtx_Zoom = 1.0F;
        private float fltRtx_Zoom { get { return _fltRtx_Zoom; } set { _fltRtx_Zoom = value; } }
        /// <summary>
        /// Index of the note being written; -1 before the first note, and a value at or past the
        /// list count means every note is done.
        /// </summary>
        int intPdfWrite_FileIndex = -1;
        /// <summary>
        /// Character offset in rtxWorker where the next page slice starts; -1 means the next tick
        /// must load the next note.
        /// </summary>
        int intPdfWrite_TextIndex = 0;
        List<classNotesInfo> lstNotesInfo = new List<classNotesInfo>();
        /// <summary>
        /// Each note owns this many progress-bar units, so the bar's maximum is this times the note
        /// count.
        /// </summary>
        int intProBarValueChangePerNote = 10000;
        string strPdfFilename = "";
        /// <summary>
        /// Must be called before any tick does work: it copies the list, so later changes to the
        /// caller's list do not affect the run. The old document is disposed and replaced, and both
        /// indexes are set to -1 so the first tick draws the cover page and the next one loads note
        /// 0.
        /// </summary>
        public void createPDF(List<classNotesInfo> lstNotes, string strPdfFilename, float fltZoom, Size size, Bitmap bmpCoverPage)
        {
            bmpCoverPage_UserSelected = bmpCoverPage;
            this.strPdfFilename = strPdfFilename;
            lstNotesInfo.Clear();
            lstNotesInfo.AddRange(lstNotes);
            bolQuit = false;
            intPdfWrite_FileIndex = -1;
            intPdfWrite_TextIndex = -1;
            fltRtx_Zoom = fltZoom;
            szRtx = size;
            eMode = enuModes.Rtx;
            proBar.Value = 0;
            // Example: 3 notes give a maximum of 30000.
            proBar.Maximum = intProBarValueChangePerNote * lstNotes.Count;
            proBar.Show();
            proBar.BringToFront();
            if (document != null) document.Dispose();
            document = new PdfDocument();
            document.PageLayout = PdfPageLayout.SinglePage;
            cEventTicket_MakePdf.Reschedule();
        }
        RichTextBox rtxWorker = new RichTextBox();
        PdfDocument document = new PdfDocument();
        int intTL_MostRecent = -1;
        double dblPageWidth = 0;
        double dblPageHeight = 0;
        /// <summary>
        /// Values below 0 or at or above Maximum are ignored, so the bar keeps its previous value;
        /// a value of exactly Maximum never shows.
        /// </summary>
        private void probarRefresh(int intProbarValue)
        {
            if (intProbarValue >= 0 && intProbarValue < proBar.Maximum) proBar.Value = intProbarValue;
            System.Diagnostics.Debug.Print(proBar.Value.ToString() + "/" + proBar.Maximum.ToString());
            proBar.Refresh();
        }
        /// <summary>
        /// Save runs before the open attempt; a failing save throws into the tick's catch, while
        /// any failure to open the saved file with its associated program is swallowed.
        /// </summary>
        private void pdfWrite_Complete()
        {
            proBar.Hide();
            document.Save(strPdfFilename);
            try { Process.Start(strPdfFilename); } catch (Exception) { }
        }
        bool bolPdf_Quit = false;
        private bool bolQuit
        {
            get { return bolPdf_Quit; }
            set { bolPdf_Quit = value; }
        }
        /// <summary>
        /// Only raises the flag; the next tick closes the document, hides the bar and stops the
        /// ticket.
        /// </summary>
        public void Quit()
        {
            bolQuit = true;
        }
        /// <summary>
        /// One unit of work per call. Every path that continues ends with Reschedule, while paths
        /// that finish or stop skip it, so the ticket stops firing on its own.
        /// </summary>
        private void tmrWritePdf_Tick(object sender, EventArgs e)
        {
            try
            {
                if (bolQuit)
                {
                    document.Close();
                    proBar.Hide();
                    cEventTicket_MakePdf.quit();
                    return;
                }
                // Each tick shortens the delay to 70% down to the 50 ms floor: 1000, 700, 490,
                // 343, 240, 168, 117, 82, 57, then 50.
                long lngTimer = (long)(cEventTicket_MakePdf.Milliseconds_ConditionTestDelay * .7);
                if (lngTimer < intPdfMaker_Delay_Min) lngTimer = intPdfMaker_Delay_Min;
                cEventTicket_MakePdf.Milliseconds_ConditionTestDelay = lngTimer;
                        
                rtxWorker.Width = szRtx.Width;
                // The height is the screen's working-area height, so one render holds more text
                // than a single page slice.
                rtxWorker.Height = Screen.PrimaryScreen.WorkingArea.Height;
                rtxWorker.ScrollBars = RichTextBoxScrollBars.None;
                // The cover bitmap is 20% wider than a slice, plus 40 pixels each way below; the
                // cover page size then sets the size of every later page.
                int intExtraWidth = (int)(1.2F * szRtx.Width);
                Size szBmp = new Size(intExtraWidth, szRtx.Height);

                if (intPdfWrite_FileIndex >= lstNotesInfo.Count)
                {
                    pdfWrite_Complete();
                    return;
                }

                // The first tick with an empty document only builds the cover page and returns.
                if (document.PageCount == 0)
                {
                    using (Bitmap bmp2 = new Bitmap(szBmp.Width + 40, szBmp.Height + 40))
                    {
                        using (Graphics g = Graphics.FromImage(bmp2))
                        {
                            if (bmpCoverPage_UserSelected != null)
                            {
                                // Fits the user's image inside bmp2 without distortion and draws
                                // it from the top-left corner. Example: slice 500x700 gives bmp2
                                // 640x740 (ratio 1.156); a 1000x2000 image (ratio 2) is taller, so
                                // it is drawn 370x740.
                                float fltAspectRatio_bmpCoverPage = ((float) bmp2.Height / (float) bmp2.Width);
                                float fltAspectRatio_NewImage = ((float) bmpCoverPage_UserSelected.Height / (float) bmpCoverPage_UserSelected.Width);
                                Rectangle recSrc = new Rectangle(0, 0, bmpCoverPage_UserSelected.Width, bmpCoverPage_UserSelected.Height);
                                Rectangle recDest = new Rectangle();
                                if (fltAspectRatio_NewImage > fltAspectRatio_bmpCoverPage)
                                {
                                    recDest.Height = bmp2.Height;
                                    recDest.Width = (int) (recDest.Height / fltAspectRatio_NewImage);
                                }
                                else
                                {
                                    recDest.Width = (int)(bmp2.Width);
                                    recDest.Height = (int) (recDest.Width * fltAspectRatio_NewImage);
                                }
                                
                                g.DrawImage(bmpCoverPage_UserSelected, recDest, recSrc, GraphicsUnit.Pixel);
                            }
                            else
                            {
                                // Without a user image the project name is drawn in 48-point type,
                                // centred on a white background.
                                g.FillRectangle(Brushes.White, new RectangleF(0.0F, 0.0F, (float)bmp2.Width, (float)bmp2.Height));
                                classProject cProject = formWordinator.cProject;
                                Font fontCoverPage = new Font("sans-serif", 48.0F);
                                Size szProj = TextRenderer.MeasureText(cProject.Name, fontCoverPage);
                                Point pntProj = new Point((bmp2.Width - szProj.Width) / 2, (bmp2.Height - szProj.Height) / 2);
                                g.DrawString(cProject.Name, fontCoverPage, Brushes.Black, pntProj);
                            }
                        }
                        using (XImage img = XImage.FromStream(ToMemoryStream(bmp2)))
                        {
                            PdfPage page = document.AddPage();
                            // The cover page's point size is stored for later pages, which are
                            // made 20 points smaller in each direction.
                            page.Width = dblPageWidth = img.PointWidth;
                            page.Height = dblPageHeight = img.PointHeight;
                            XGraphics gfx = XGraphics.FromPdfPage(page);
                            XRect rectSrc = new XRect();
                            rectSrc.X = 0;
                            rectSrc.Y = 0;
                            rectSrc.Width = img.Width;
                            rectSrc.Height = img.Height;
                            XRect recDest = new XRect();
                            recDest.X = 0;
                            recDest.Y = 0;
                            recDest.Width = (double)(page.Width);
                            recDest.Height = (double)page.Height;
                            gfx.DrawImage(img, recDest, rectSrc, XGraphicsUnit.Millimeter);
                        }
                        cEventTicket_MakePdf.Reschedule();
                    }
                    return;
                }

                
                // Loads the next note, skipping entries whose file does not exist; with none left,
                // the document is completed.
                if (intPdfWrite_TextIndex < 0)
                {
                    intPdfWrite_FileIndex++;
                    while (intPdfWrite_FileIndex < lstNotesInfo.Count && !File.Exists(lstNotesInfo[intPdfWrite_FileIndex].Filename)) intPdfWrite_FileIndex++;
                    if (intPdfWrite_FileIndex < lstNotesInfo.Count)
                    {
                        using (RichTextBox rtxLocal = new RichTextBox())
                        {
                            rtxLocal.LoadFile(lstNotesInfo[intPdfWrite_FileIndex].Filename);
                            rtxWorker.Rtf = rtxLocal.Rtf;

                            // indent single breaks
                            string strBreakToFind = "\n";
                            string strBreakToInsert = "\n    ";
                            int im = rtxWorker.Text.IndexOf(strBreakToFind);
                            while (im > 0)
                            {
                                rtxWorker.Select(im, 1);
                                rtxWorker.SelectedText = strBreakToInsert;
                                string s = rtxWorker.Text.Substring(im);
                                im = rtxWorker.Text.IndexOf(strBreakToFind, im + strBreakToInsert.Length);
                            }


                            rtxWorker.Top = Screen.PrimaryScreen.WorkingArea.Height;
                            rtxWorker.Show();
                            // ZoomFactor is set repeatedly until it reads back as the requested
                            // value, giving up after about 25 ms.
                            DateTime dtStart = DateTime.Now;
                            while (rtxWorker.ZoomFactor != fltRtx_Zoom)
                            {
                                rtxWorker.ZoomFactor = fltRtx_Zoom;
                                if ((DateTime.Now.Subtract(dtStart).TotalMilliseconds > 25)) { break; }
                            }
                        }
                        // Text index 0 makes the next tick start slicing from the beginning of
                        // this note.
                        intPdfWrite_TextIndex = 0;
                        classNotesInfo cNotes = lstNotesInfo[intPdfWrite_FileIndex];
                        // The note's own info is applied to rtxWorker only after the text and zoom
                        // are in place.
                        groupboxNovelFormatter.rtx_SetNoteInfo(ref rtxWorker, ref cNotes);
                    }
                    else
                    {
                        pdfWrite_Complete();
                        return;
                    }
                    cEventTicket_MakePdf.Reschedule();
                    return;
                }


                // skip blank lines at end 
                string txtLast = rtxWorker.Text.Substring(intPdfWrite_TextIndex);
                txtLast = classStringLibrary.cleanBack_nonAlpha(txtLast);
                if (txtLast.Length == 0)
                {
                    intPdfWrite_TextIndex = -1;
                    cEventTicket_MakePdf.Reschedule();
                    return;
                }

                // Scrolls so the slice start is visible; the character positions used below are
                // relative to what the control currently shows.
                rtxWorker.Select(intPdfWrite_TextIndex, 0);
                rtxWorker.ScrollToCaret();
                    int itest = rtxWorker.GetCharIndexFromPosition(new Point());
                XPoint pntStart = new XPoint();
                {
                    Point xx1 = rtxWorker.GetPositionFromCharIndex(0);
                    Point xx2 = rtxWorker.GetPositionFromCharIndex(rtxWorker.Text.Length);
                    int xTL_MostRecent = (xx2.Y - xx1.Y);
                    // True when the whole note's text is shorter than one slice.
                    bool bolFinished = ((xx2.Y - xx1.Y) < szRtx.Height);
                    int intTL_Last = 0;
                    if (rtxWorker.Text.Length>0)
                    {
                        Point xx3 = rtxWorker.GetPositionFromCharIndex(intPdfWrite_TextIndex);
                        bool bol_ClipLessThanRTX = ((xx3.Y + szRtx.Height) > (xx2.Y));
                        Point pb5 = new Point();
                        int idif = 0;
                        // The visible text is rendered into a bitmap that was first filled white;
                        // pixel (0,0) serves as the background colour for the row scan.
                        using (Bitmap bmpRtxMask = new Bitmap(rtxWorker.Width, rtxWorker.Height))
                        {
                            using (Graphics gMask = Graphics.FromImage(bmpRtxMask))
                            {
                                gMask.FillRectangle(Brushes.White, new RectangleF(0.0F, 0.0F, (float)bmpRtxMask.Width, (float)bmpRtxMask.Height));
                            }
                            rtxWorker.DrawToBitmap(bmpRtxMask, new System.Drawing.Rectangle(0, 0, bmpRtxMask.Width, bmpRtxMask.Height));
                            Color colorClear = bmpRtxMask.GetPixel(0, 0);
                            int izero = rtxWorker.GetCharIndexFromPosition(new Point(0, 0));
                            // The slice starts at the left edge, 2 pixels below the line holding
                            // the current text index, and is one slice size tall.
                            Point pntStart_Sub1 = rtxWorker.GetPositionFromCharIndex(intPdfWrite_TextIndex);
                            pntStart_Sub1.X = 0;
                            pntStart_Sub1.Y += 2;
                            Rectangle rec_clipper = new Rectangle(pntStart_Sub1, szRtx);

                            bool bolFinished_NextRange = bolFinished;
                            int intRtySizeWithFoundRange = (rec_clipper.Bottom - 1);
                            // When the slice reaches the end of the text, the cut row is the
                            // bitmap's last row and this is the note's last page.
                            if (intRtySizeWithFoundRange >= xx2.Y)
                            {
                                intRtySizeWithFoundRange = bmpRtxMask.Height - 1;
                                bolFinished_NextRange = true;
                            }
                            else
                            {

                                try
                                {
                                    // Walks the slice's bottom row; on any non-background pixel
                                    // the row moves up one and the scan restarts, so the cut lands
                                    // on a blank row between text lines instead of through one.
                                    for (int i = 0; i < bmpRtxMask.Width; i++)
                                    {
                                        if (intRtySizeWithFoundRange < 0) break;
                                        pb5 = new Point(i, intRtySizeWithFoundRange);
                                        Color colorTest = bmpRtxMask.GetPixel(pb5.X, pb5.Y);
                                        if (!Color_Compare(colorTest, colorClear))
                                        {
                                            intRtySizeWithFoundRange--;
                                            i = 0;
                                        }
                                    }
                                    // The slice is shortened to end at the blank row that was
                                    // found.
                                    rec_clipper.Height = (intRtySizeWithFoundRange - rec_clipper.Top);
                                }
                                catch (Exception)
                                {
                                }
                            }
                            using (Bitmap bmpOut = new Bitmap(szRtx.Width, szRtx.Height))
                            {
                                using (Graphics gOut = Graphics.FromImage(bmpOut))
                                {
                                    gOut.FillRectangle(Brushes.White, new RectangleF(0.0F, 0.0F, (float)bmpRtxMask.Width, (float)bmpRtxMask.Height));
                                    // The slice is copied into a rectangle inset 10 pixels on
                                    // every side, which scales it down slightly. Example: a
                                    // 500x640 slice lands in 480x620 at (10,10).
                                    Rectangle rec_clipper_with_margins = new Rectangle(10, 10, (rec_clipper.Width - 20), (rec_clipper.Height - 20));
                                    gOut.DrawImage(bmpRtxMask, rec_clipper_with_margins, rec_clipper, GraphicsUnit.Pixel);
                                }
                                // The character at the left end of the cut row becomes the next
                                // slice's start. When the scan did not run, pb5 is still (0,0),
                                // but the note is then finished, so this value is not used.
                                intTL_Last = rtxWorker.GetCharIndexFromPosition(new Point(0, pb5.Y));
                                int intTL_Next = rtxWorker.GetCharIndexFromPosition(new Point(bmpRtxMask.Width, pb5.Y));

                                XImage img = XImage.FromStream(ToMemoryStream(bmpOut));
                                PdfPage page = document.AddPage();
                                // 20 points narrower and shorter than the cover page.
                                page.Width = (dblPageWidth - 20);
                                page.Height = (dblPageHeight - 20);
                                XGraphics gfx = XGraphics.FromPdfPage(page);
                                XRect recDest = new XRect();
                                recDest.X = 0;
                                recDest.Y = 0;
                                recDest.Width = img.Width;
                                recDest.Height = img.Height;
                                XRect recSrc = new XRect();
                                recSrc.Width = (double)(page.Width);
                                recSrc.Height = (double)(page.Height);
                                // The first rectangle is the destination, so the slice image is
                                // stretched to fill the whole page.
                                gfx.DrawImage(img, recSrc, recDest, XGraphicsUnit.Millimeter);
                                img.Dispose();

                                // -1 sends the next tick to load the next note.
                                intPdfWrite_TextIndex = bolFinished_NextRange ? -1 : intTL_Last;
                            }
                        }
                        // Progress inside a note is measured by characters consumed, capped at 1.
                        // Example: note 1 of 3, offset 500 of 2000 gives 10000 + 2500 = 12500; a
                        // finished note 1 gives 20000.
                        float fltCountRatio = ((float)intPdfWrite_TextIndex / (float)rtxWorker.Text.Length);
                        if (fltCountRatio > 1.0F) fltCountRatio = 1.0F;
                        int intProbarValue = 0;
                        if (intPdfWrite_TextIndex > 0)
                        {
                            intProbarValue = (intPdfWrite_FileIndex * intProBarValueChangePerNote) + (int)(fltCountRatio * intProBarValueChangePerNote);
                        }
                        else
                        {
                            intProbarValue = ((intPdfWrite_FileIndex + 1) * intProBarValueChangePerNote);
                        }
                        probarRefresh(intProbarValue);
                    }
                }
                cEventTicket_MakePdf.Reschedule();
            }
            catch (Exception ex)
            {
                proBar.Hide();
                cEventTicket_MakePdf.quit();
                groupboxMessages.Message("Pdf creation stopped: " + ex.Message);
            }
        }
        /// <summary>
        /// Compares only the four ARGB channels, so a named colour and an unnamed one with the same
        /// values still match, which Color's own equality would not do.
        /// </summary>
        public static bool Color_Compare(Color clr1, Color clr2)
        {
            return (clr1.A == clr2.A && clr1.R == clr2.R && clr1.G == clr2.G && clr1.B == clr2.B);
        }
        /// <summary>
        /// Pairs a filename with a clip position; every instance shares the static frame size.
        /// </summary>
        public class classFileInfo
        {
            public classFileInfo()
            {
            }
            public classFileInfo(string Filename)
            {
                this.Filename = Filename;
            }
            public classFileInfo(string Filename, Rectangle rec)
            {
                this.Filename = Filename;
                recClip = rec;
            }
            private string _strFilename = "";
            public string Filename { get { return _strFilename; } set { _strFilename = value; } }
            private Point ptLocation = new Point();

            /// <summary>
            /// Get combines the stored location with the shared szFrameStandard; set keeps only the
            /// location and drops the size.
            /// </summary>
            public Rectangle recClip
            {
                get { return new Rectangle(ptLocation, szFrameStandard); }
                set 
                { 
                    ptLocation = value.Location; 
                }
            }
            private static bool _bolFrameToggle = false;
            public static bool FrameToggle { get { return _bolFrameToggle; } set { _bolFrameToggle = value; } }
            private bool bolFrame_Initialized = false;
            private static Size _szFrameStandard = new Size();
            public static bool bolIgnoreSizeChange = false;
            /// <summary>
            /// While bolIgnoreSizeChange is true, assignments are silently discarded.
            /// </summary>
            public static Size szFrameStandard
            {
                get { return _szFrameStandard; }
                set 
                {
                    if (bolIgnoreSizeChange) return;
                    _szFrameStandard = value;
                }
            }
        }
        bool _bolFrames_Use = false;
        bool _bolFrames_Split = false;
        public bool Frames_Use { get { return _bolFrames_Use; } set { _bolFrames_Use = value; } }
        public bool Frames_Split { get { return _bolFrames_Split; } set { _bolFrames_Split = value; } }
    }
}
