/*
 * Shows one map image in a picture box and moves a view over it, the view being a focus point in
 * image pixels plus a zoom where 1 fits the whole image. The view lives in the static cEntryLoaded
 * and the image in the static bmpSource, so the static animation members and the instance drawing
 * code share one state through the last panel built, held in instance. Setting cPolishTableItem
 * picks the entry's first map item, loads its image and sets a timer ticket repeating. Each tick
 * steps Animation_Index, whose setter calls DrawAnimationStep to blend the view and Draw_Refresh
 * to paint it. Dragging, the wheel and loading an image by hand stop playing and may set MapLock,
 * while Animation_Set_Start and Animation_Set_End copy the current view back into an item.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

namespace Wordinator
{
    /// <summary>
    /// Map tab: shows a map picture and plays the map animation of the loaded Polish Table entry,
    /// panning and zooming from each item's start view to its end view over its frames
    /// </summary>
    public class panelMap : Panel
    {
        /// <summary>
        /// Set by the constructor; while it is null, the static members change the view state but
        /// draw nothing.
        /// </summary>
        public static panelMap instance = null;
        public static classTabPageManager.ck_TabPage tbPage { get { return classTabPageManager.ck_TabPage.tbPg_Map; } }

        #region classMapEntry
        /// <summary>
        /// the view now shown: image file, focus centre (image pixels) and zoom (1 = whole image fits the panel)
        /// </summary>
        public class classMapEntry
        {
            public string ImageFilename { get; set; } = "";
            public PointF ptfFocus { get; set; } = new PointF(0, 0);
            /// <summary>
            /// Multiplies the fit-to-panel scale in fltScale: 2 shows half as much of the image on
            /// each axis, 0.5 shows it at half size.
            /// </summary>
            public float fltFocus { get; set; } = 1f;
        }
        #endregion

        #region DATA MEMBERS
        private PictureBox picMap = new PictureBox();
        private RichTextBox rtxFocus = new RichTextBox();
        /// <summary>
        /// The one picture the panel draws from; only bmpMap_Source_Load replaces and disposes it,
        /// and a failed load leaves it as it is.
        /// </summary>
        private static Bitmap bmpSource = null;
        private static classPolishTableItem _cPolishTableItem = null;
        private static int _intAnimation_Index = 0;
        private static bool _bolDrawInfo_Toggle = true;
        private static Font _fntUserSelected = new Font("arial", 15f);
        /// <summary>
        /// True between Animation_Play and Animation_Stop; a tick that arrives while it is false
        /// quits the ticket.
        /// </summary>
        private static bool bolPlaying = false;
        private static classEventController.classEventTicket _cEventTicket_Animation = null;
        /// <summary>
        /// One tick per frame, so an item of 26 frames takes 25 ticks, about one second at 40 ms
        /// each, to reach its end view.
        /// </summary>
        private const int intFrame_Milliseconds = 40;
        /// <summary>
        /// These limits apply to the wheel only; DrawAnimationStep uses an item's zooms as they
        /// are.
        /// </summary>
        private const float fltZoom_Min = 0.1f;
        private const float fltZoom_Max = 100f;
        /// <summary>
        /// The last mouse position of a drag, in picture-box pixels; each move pans by the
        /// difference from it and then replaces it.
        /// </summary>
        private Point ptMouseDrag = new Point();
        private bool bolDragging = false;
        #endregion

        #region PROPERTIES
        public static classMapEntry cEntryLoaded { get; } = new classMapEntry();

        /// <summary>
        /// true when the user has moved the view by hand over the animated item's own image: selecting the item
        /// does not take the view back, and a capture takes the view as it is
        /// </summary>
        public static bool MapLock { get; set; } = false;

        /// <summary>
        /// the Polish Table entry whose map animation is played; a new entry plays from its first item
        /// </summary>
        public static classPolishTableItem cPolishTableItem
        {
            get { return _cPolishTableItem; }
            set
            {
                // Assigning the same entry again does nothing, so a playing animation or a view
                // the user moved is kept.
                if (_cPolishTableItem != value)
                {
                    _cPolishTableItem = value;
                    MapLock = false;
                    Animation_Stop();
                    // An entry without map items only stops playing; the image and view stay as
                    // they were.
                    if (_cPolishTableItem != null && _cPolishTableItem.lstMapDetails.Count > 0)
                    {
                        _cPolishTableItem.MapDetails_Index = 0;
                        // Playing starts only when the item's own image is shown, so a missing
                        // file never animates over another image.
                        if (Animation_LoadImage())
                            Animation_Start();
                    }
                }
            }
        }

        public static classPolishTableItem.classMapAnimation_Item cMapAnimationDetails
        {
            // The item picked by the entry's MapDetails_Index, or null when no entry is loaded.
            get { return cPolishTableItem != null ? cPolishTableItem.cMapAnimation_Selected : null; }
        }

        /// <summary>
        /// frame of the animated item now shown (0 = start view, NumFrames-1 and beyond = end view)
        /// </summary>
        public static int Animation_Index
        {
            get { return _intAnimation_Index; }
            set
            {
                // Negative frames become 0. There is no upper clamp because DrawAnimationStep caps
                // the blend at the end view. Each set redraws at once.
                _intAnimation_Index = value < 0 ? 0 : value;
                if (instance != null)
                    instance.DrawAnimationStep();
            }
        }

        public static bool DrawInfo_Toggle
        {
            get { return _bolDrawInfo_Toggle; }
            set
            {
                _bolDrawInfo_Toggle = value;
                // Redraws so the info text appears or goes away straight away.
                Draw_Refresh();
            }
        }

        public static float fltFontSize_LoadValue
        {
            get { return _fntUserSelected.Size; }
            // Only the size changes: a new Font of the same family replaces the old one.
            set { _fntUserSelected = new Font(_fntUserSelected.Name, value); }
        }

        public static Font fntUserSelected { get { return _fntUserSelected; } }

        private static classEventController.classEventTicket cEventTicket_Animation
        {
            get
            {
                if (_cEventTicket_Animation == null)
                {
                    // Created on first use with the 40 ms interval and tmrAnimation_Tick as its
                    // handler, then quit straight away. Animation_Stop reads the backing field
                    // instead, so stopping never creates it.
                    _cEventTicket_Animation = formWordinator.cEventController.Ticket("pnlMap.Animation", intFrame_Milliseconds, new EventHandler(tmrAnimation_Tick));
                    _cEventTicket_Animation.quit();
                }
                return _cEventTicket_Animation;
            }
        }
        #endregion

        public panelMap()
        {
            // The last panel built becomes the one the static members draw on.
            instance = this;
            tbPage.Controls.Add(this);
            Dock = DockStyle.Fill;
            BackColor = Color.Black;

            Controls.Add(picMap);
            picMap.Dock = DockStyle.Fill;
            picMap.MouseDown += PicMap_MouseDown;
            picMap.MouseMove += PicMap_MouseMove;
            picMap.MouseUp += PicMap_MouseUp;
            picMap.MouseWheel += PicMap_MouseWheel;
            // Placed far outside the visible area: it only holds the focus and passes on wheel
            // events, as RtxFocus_MouseWheel describes.
            rtxFocus.Location = new Point(-1000, -1000);
            rtxFocus.MouseWheel += RtxFocus_MouseWheel;
            Controls.Add(rtxFocus);

            picMap.ContextMenu = new ContextMenu();
            picMap.ContextMenu.MenuItems.Add(new MenuItem("load image", mnuLoadImage_Click));

            // Both events redraw because Draw_Refresh skips its work while the panel is hidden or
            // has no size; a picture skipped then is drawn once the panel can show it.
            SizeChanged += PanelMap_SizeChanged;
            VisibleChanged += PanelMap_VisibleChanged;
        }

        #region ANIMATION
        /// <summary>
        /// Stores the view shown now as the item's start view, and the loaded image's file when
        /// there is one. The reference passed by ref is not replaced.
        /// </summary>
        public void Animation_Set_Start(ref classPolishTableItem.classMapAnimation_Item cMapInfo)
        {
            if (cMapInfo == null) return;
            if (cEntryLoaded.ImageFilename.Length > 0)
                cMapInfo.Filename = cEntryLoaded.ImageFilename;
            cMapInfo.ptfFocusCenter_Start = cEntryLoaded.ptfFocus;
            cMapInfo.ZoomFactor_Start = cEntryLoaded.fltFocus;
        }

        /// <summary>
        /// Does the same as Animation_Set_Start, but for the end view.
        /// </summary>
        public void Animation_Set_End(ref classPolishTableItem.classMapAnimation_Item cMapInfo)
        {
            if (cMapInfo == null) return;
            if (cEntryLoaded.ImageFilename.Length > 0)
                cMapInfo.Filename = cEntryLoaded.ImageFilename;
            cMapInfo.ptfFocusCenter_End = cEntryLoaded.ptfFocus;
            cMapInfo.ZoomFactor_End = cEntryLoaded.fltFocus;
        }

        /// <summary>
        /// sets the view to frame Animation_Index of the animated item (focus moves straight, zoom changes evenly)
        /// </summary>
        public void DrawAnimationStep()
        {
            classPolishTableItem.classMapAnimation_Item cItem = cMapAnimationDetails;
            if (cItem != null)
            {
                // The item's image is loaded first. A new load resets the view to the image
                // middle, which the lines below overwrite at once.
                bmpMap_Source_Load(cItem.Filename);

                int intLastFrame = cItem.NumFrames - 1;
                // t runs from 0 to 1 across the frames: with NumFrames 11 the last frame is 10 and
                // frame 5 gives t = 0.5. An item of one frame or fewer goes straight to its end
                // view.
                float t = intLastFrame > 0 ? (float)Animation_Index / (float)intLastFrame : 1f;
                if (t > 1f) t = 1f;

                // The focus moves in a straight line: from (0, 0) to (100, 50) at t = 0.5 gives
                // (50, 25).
                PointF ptfStart = cItem.ptfFocusCenter_Start, ptfEnd = cItem.ptfFocusCenter_End;
                cEntryLoaded.ptfFocus = new PointF(ptfStart.X + (ptfEnd.X - ptfStart.X) * t,
                                                   ptfStart.Y + (ptfEnd.Y - ptfStart.Y) * t);

                float fltZoomStart = cItem.ZoomFactor_Start, fltZoomEnd = cItem.ZoomFactor_End;
                // With both zooms positive, the zoom changes by the same factor each frame: 1 to 4
                // at t = 0.5 gives 1 × 4^0.5 = 2, not 2.5. A zero or negative zoom makes the ratio
                // unusable, so those fall back to a linear blend.
                if (fltZoomStart > 0 && fltZoomEnd > 0)
                    cEntryLoaded.fltFocus = (float)(fltZoomStart * Math.Pow(fltZoomEnd / fltZoomStart, t));
                else
                    cEntryLoaded.fltFocus = fltZoomStart + (fltZoomEnd - fltZoomStart) * t;

                // The editor's button for the item shows the frame number and is flagged for
                // repainting, but only when the editor exists.
                if (SPC_AnimationEditor.instance != null)
                {
                    cItem.cBtns.btnIndex.Text = Animation_Index.ToString();
                    SPC_AnimationEditor.instance.NeedsToBeRedrawn = true;
                }
            }
            // Runs even with no item animated, so a plain image view is refreshed too.
            Draw_Refresh();
        }

        public static void Animation_Stop()
        {
            bolPlaying = false;
            if (_cEventTicket_Animation != null)
                _cEventTicket_Animation.quit();
        }

        /// <summary>
        /// plays the animated item again from its start view
        /// </summary>
        public static void Animation_Start()
        {
            // Stopping first means a new start never leaves an earlier run going. Setting
            // Animation_Index to 0 draws the start view before the ticket is set repeating.
            Animation_Stop();
            if (cMapAnimationDetails == null) return;
            MapLock = false;
            Animation_Index = 0;
            Animation_Play();
        }

        /// <summary>
        /// pauses a playing animation or plays on from the frame shown (from the start when at the end)
        /// </summary>
        public static void Animation_Toggle()
        {
            if (bolPlaying)
            {
                Animation_Stop();
                return;
            }
            classPolishTableItem.classMapAnimation_Item cItem = cMapAnimationDetails;
            if (cItem == null) return;
            MapLock = false;
            // At or past the last frame, play begins again from frame 0. Otherwise the frame shown
            // is drawn again, which takes the view back from wherever the user moved it.
            if (Animation_Index >= cItem.NumFrames - 1)
                Animation_Index = 0;
            else if (instance != null)
                instance.DrawAnimationStep();
            Animation_Play();
        }

        private static void Animation_Play()
        {
            bolPlaying = true;
            // Uses the property, so the first play creates the ticket.
            cEventTicket_Animation.AutoRepeat = true;
        }

        private static void tmrAnimation_Tick(object sender, EventArgs e)
        {
            classPolishTableItem.classMapAnimation_Item cItem = cMapAnimationDetails;
            // A tick that comes after stopping, or when the entry has no selected item, quits the
            // ticket.
            if (!bolPlaying || cItem == null)
            {
                Animation_Stop();
                return;
            }
            // Frames step one per tick. After the last frame the entry's next map item, if there
            // is one, plays from frame 0. After the last item, playing stops with the end view
            // held.
            if (Animation_Index < cItem.NumFrames - 1)
            {
                Animation_Index = Animation_Index + 1;
            }
            else if (cPolishTableItem.MapDetails_Index < cPolishTableItem.lstMapDetails.Count - 1)
            {
                // storyboard: the entry's next item follows
                cPolishTableItem.MapDetails_Index++;
                // The editor rebuilds its buttons so they show the newly selected item.
                if (SPC_AnimationEditor.instance != null)
                    SPC_AnimationEditor.instance.Buttons_Rebuild();
                Animation_Index = 0;
            }
            else
            {
                Animation_Stop();
            }
        }

        /// <summary>
        /// loads the image of the animated item into the view; true if that image is shown
        /// </summary>
        public static bool Animation_LoadImage()
        {
            classPolishTableItem.classMapAnimation_Item cItem = cMapAnimationDetails;
            if (cItem == null) return false;
            bmpMap_Source_Load(cItem.Filename);
            // A failed or skipped load leaves the earlier file name in cEntryLoaded, so comparing
            // names tells whether the item's own image is shown.
            return bmpSource != null && string.Compare(cEntryLoaded.ImageFilename, cItem.Filename) == 0;
        }
        #endregion

        #region IMAGE
        /// <summary>
        /// loads the map picture from file; a missing or unreadable file leaves the picture shown as it is
        /// </summary>
        public static void bmpMap_Source_Load(string strFilename)
        {
            // Empty names, an image already shown and missing files all return before any reading.
            if (string.IsNullOrEmpty(strFilename)) return;
            // The file already shown is not read again, so its view is kept; this is what lets
            // DrawAnimationStep call this on every frame.
            if (bmpSource != null && string.Compare(strFilename, cEntryLoaded.ImageFilename) == 0) return;
            if (!File.Exists(strFilename)) return;

            Bitmap bmpNew = null;
            try
            {
                // The loaded image is copied into a new Bitmap and then disposed, so the panel
                // keeps no hold on the file, which GDI+ keeps open for an Image.FromFile image.
                using (Image img = Image.FromFile(strFilename))
                {
                    bmpNew = new Bitmap(img);
                }
            }
            catch (Exception)
            {
                // Any read error is reported through Message.Send and leaves the old image and
                // view in place.
                Message.Send("Map: could not load image \"" + strFilename + "\"");
                return;
            }

            // The old bitmap is freed only once the new one is ready.
            if (bmpSource != null) bmpSource.Dispose();
            bmpSource = bmpNew;
            cEntryLoaded.ImageFilename = strFilename;
            // Each newly loaded image starts centred at zoom 1, with the whole image fitted.
            cEntryLoaded.ptfFocus = new PointF(bmpSource.Width / 2f, bmpSource.Height / 2f);
            cEntryLoaded.fltFocus = 1f;
            Draw_Refresh();
        }

        /// <summary>
        /// screen pixels per image pixel for the view now shown
        /// </summary>
        private static float fltScale(Size szView)
        {
            // Without a usable image the scale is 1, so callers never divide by zero.
            if (bmpSource == null || bmpSource.Width == 0 || bmpSource.Height == 0) return 1f;
            // The fit scale makes the whole image fit: an 800 × 600 box on a 1600 × 900 image
            // gives min(0.5, 0.667) = 0.5, and zoom 2 then gives one screen pixel per image pixel.
            float fltFit = Math.Min((float)szView.Width / bmpSource.Width, (float)szView.Height / bmpSource.Height);
            return fltFit * cEntryLoaded.fltFocus;
        }

        public static void Draw_Refresh()
        {
            if (instance == null || !instance.Visible) return;
            PictureBox pic = instance.picMap;
            if (pic.Width < 1 || pic.Height < 1) return;

            // Each refresh draws into a new bitmap of the box's size and swaps it in at the end.
            Bitmap bmp = new Bitmap(pic.Width, pic.Height);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.Black);
                if (bmpSource != null)
                {
                    float fltZoom = fltScale(pic.Size);
                    if (fltZoom > 0)
                    {
                        // The source rectangle is the box's size in image pixels, centred on the
                        // focus. At scale 1 in an 800 × 600 box with focus (800, 450), it spans
                        // (400, 150) to (1200, 750); any part outside the image stays black.
                        float fltW = pic.Width / fltZoom, fltH = pic.Height / fltZoom;
                        RectangleF recSource = new RectangleF(cEntryLoaded.ptfFocus.X - fltW / 2f, cEntryLoaded.ptfFocus.Y - fltH / 2f, fltW, fltH);
                        g.InterpolationMode = InterpolationMode.Bilinear;
                        g.DrawImage(bmpSource, new RectangleF(0, 0, pic.Width, pic.Height), recSource, GraphicsUnit.Pixel);
                    }
                }
                if (DrawInfo_Toggle)
                {
                    string strInfo = Path.GetFileName(cEntryLoaded.ImageFilename)
                                   + "\r\nfocus: " + cEntryLoaded.ptfFocus.X.ToString("0") + ", " + cEntryLoaded.ptfFocus.Y.ToString("0")
                                   + "  zoom: " + cEntryLoaded.fltFocus.ToString("0.00");
                    classPolishTableItem.classMapAnimation_Item cItem = cMapAnimationDetails;
                    if (cItem != null)
                        strInfo += "\r\nframe: " + Animation_Index.ToString() + "/" + (cItem.NumFrames - 1).ToString()
                                 + (MapLock ? "  (locked)" : "");
                    // Black text drawn one pixel down and right, under the yellow, gives a shadow
                    // that keeps the info readable on light maps.
                    g.DrawString(strInfo, fntUserSelected, Brushes.Black, 1, 1);
                    g.DrawString(strInfo, fntUserSelected, Brushes.Yellow, 0, 0);
                }
            }
            // The old picture is disposed only after the box holds the new one.
            Image imgOld = pic.Image;
            pic.Image = bmp;
            if (imgOld != null) imgOld.Dispose();
        }
        #endregion

        #region CONTROL EVENTS
        /// <summary>
        /// the user moves the view: playing stops; the view is locked when it shows the animated item's own image
        /// (a capture then keeps the item's image), otherwise a capture takes the image shown
        /// </summary>
        private static void View_HeldByUser()
        {
            Animation_Stop();
            classPolishTableItem.classMapAnimation_Item cItem = cMapAnimationDetails;
            MapLock = cItem != null && string.Compare(cItem.Filename, cEntryLoaded.ImageFilename) == 0;
        }

        private void PanelMap_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible) Draw_Refresh();
        }

        private void PanelMap_SizeChanged(object sender, EventArgs e)
        {
            Draw_Refresh();
        }

        private void PicMap_MouseDown(object sender, MouseEventArgs e)
        {
            // Gives the focus to the hidden rtxFocus so wheel events reach the map.
            if (!rtxFocus.Focused) rtxFocus.Focus();
            // A drag starts only with the left button and an image loaded.
            if (e.Button == MouseButtons.Left && bmpSource != null)
            {
                bolDragging = true;
                ptMouseDrag = e.Location;
            }
        }

        private void PicMap_MouseMove(object sender, MouseEventArgs e)
        {
            if (!bolDragging) return;
            float fltZoom = fltScale(picMap.Size);
            if (fltZoom <= 0) return;
            View_HeldByUser();
            // The focus moves against the mouse by the move divided by the scale, so the image
            // follows the pointer: 10 screen pixels right at scale 0.5 moves the focus 20 image
            // pixels left.
            cEntryLoaded.ptfFocus = new PointF(cEntryLoaded.ptfFocus.X - (e.X - ptMouseDrag.X) / fltZoom,
                                               cEntryLoaded.ptfFocus.Y - (e.Y - ptMouseDrag.Y) / fltZoom);
            // Storing the new position makes each move pan only by the step since the last one.
            ptMouseDrag = e.Location;
            Draw_Refresh();
        }

        private void PicMap_MouseUp(object sender, MouseEventArgs e)
        {
            bolDragging = false;
        }

        private void PicMap_MouseWheel(object sender, MouseEventArgs e)
        {
            if (bmpSource == null) return;
            View_HeldByUser();
            // Each notch multiplies or divides the zoom by 1.1, kept within 0.1 to 100. The focus
            // stays put, so the zoom centres on the focus, not on the pointer.
            float fltZoom = cEntryLoaded.fltFocus * (e.Delta > 0 ? 1.1f : 1f / 1.1f);
            if (fltZoom < fltZoom_Min) fltZoom = fltZoom_Min;
            if (fltZoom > fltZoom_Max) fltZoom = fltZoom_Max;
            cEntryLoaded.fltFocus = fltZoom;
            Draw_Refresh();
        }

        /// <summary>
        /// Mono sends the wheel to the focused control : a click on the map gives the focus to rtxFocus, which hands its wheel on
        /// </summary>
        private void RtxFocus_MouseWheel(object sender, MouseEventArgs e)
        {
            // The wheel is passed on only while the pointer is over the map, with the pointer's
            // position turned into picture-box coordinates.
            Point pt = picMap.PointToClient(Control.MousePosition);
            if (picMap.ClientRectangle.Contains(pt))
                PicMap_MouseWheel(picMap, new MouseEventArgs(e.Button, e.Clicks, pt.X, pt.Y, e.Delta));
        }

        private void mnuLoadImage_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Filter = "images|*.bmp;*.jpg;*.jpeg;*.png;*.gif;*.tif;*.tiff|all files|*.*";
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    // bmpMap_Source_Load resets the view to the new image. View_HeldByUser then
                    // locks only if the chosen file is the animated item's image.
                    Animation_Stop();
                    bmpMap_Source_Load(ofd.FileName);
                    View_HeldByUser();
                }
            }
        }
        #endregion
    }
}
