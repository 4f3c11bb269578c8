/*
 * Shows the child notes of a parent note as a zoomable grid of field buttons, with one row per
 * note and one column per enuNotesButtons value. The outer panelFileExplorer sizes the inner
 * container pnlSP to its own size divided by ZoomFactor and parks it below its visible area. A
 * PictureBox veneer covers the outer panel, displays pnlSP's rendered image stretched back to full
 * size, and forwards each mouse event to pnlSP with coordinates divided by the zoom. The inner
 * panelSPFileExplorer builds rows from cParent and its TabWidths and keeps a slide ruler header
 * whose tabs set column widths and sort order. A right click opens the shared rtxEditNote box to
 * edit one field, and Enter commits that field back to the note. Shared state (cParent, the edited
 * field and button, rebuild flags, the update queue) is static or lives on groupboxFileExplorer,
 * and most drawing runs between Building_Start and Building_Complete before picVeneer_SetImage
 * refreshes the veneer.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Wordinator;
using StringLibrary; 



namespace Wordinator
{
	/// <summary>
	/// Hosts the zoom layer: pnlSP does the layout and hit-testing at unscaled size, while
	/// picVeneer, docked over it, receives the mouse input and shows a scaled copy of pnlSP's
	/// image. ZoomFactor links the two: pnlSP is sized to this panel's size divided by it, and
	/// every forwarded point is divided by it.
	/// </summary>
	public class panelFileExplorer:Panel
	{
		#region VARIABLES
		/// <summary>
		/// Set by the constructor, so it refers to the most recently constructed panel; the inner
		/// class's lbxPOV_Show uses it to refresh the veneer.
		/// </summary>
		public static panelFileExplorer instance = null;
		/// <summary>
		/// The panel that lays out and draws the note rows; the constructor points its pnlParent
		/// back here so its drawing methods can call picVeneer_SetImage.
		/// </summary>
		public panelSPFileExplorer pnlSP = new panelSPFileExplorer("panelSPFileExplorer");
		/// <summary>
		/// Docked to fill this panel and brought in front of pnlSP, so it is the control the user
		/// sees and clicks; its Image is the bitmap returned by bmpPicVeneer.
		/// </summary>
		PictureBox picVeneer = new PictureBox();
		/// <summary>
		/// Created in the constructor through the form's event controller; CallingPopup reschedules
		/// or quits it, and when it comes due tmrPopUpDelay_Tick asks the note under the mouse for
		/// its view.
		/// </summary>
		classEventController.classEventTicket _cEventTicket_PopUpDelay = null;
		ContextMenu cmnu = new ContextMenu();
		#endregion

		#region Statics
		/// <summary>
		/// These static getters only forward to the form, the note list and the group box;
		/// classNotesInfo.lst[0] is taken as the root, and cRoot is null while that list is empty.
		/// </summary>
		public static enuUserType eUserType { get { return formWordinator.eUserType; } }
		public static classProject cProject { get { return formWordinator.cProject; } }
		public static classNotesInfo cRoot { get { return classNotesInfo.lst.Count > 0 ? classNotesInfo.lst[0] : null; } }
		public static groupboxFileExplorer.panelSPFileExplorer_Controls pnlFileExplorer_Controls { get { return groupboxFileExplorer.panelSPFileExplorer_Controls.instance; } }
		public static RichTextBox rtxEditNote { get { return groupboxFileExplorer.rtxEditNote; } }
		#endregion

		/// <summary>
		/// The field of a note being edited in rtxEditNote, stored statically on
		/// groupboxFileExplorer so this panel, the inner panel and the group box share one value.
		/// </summary>
		public enuNotesButtons eBtnEdited
		{
			get
			{
				return groupboxFileExplorer.eBtnEdited;
			}
			set
			{
				groupboxFileExplorer.eBtnEdited = value;
			}
		}
		/// <summary>
		/// The button whose field is being edited, also shared through groupboxFileExplorer; the
		/// inner _MouseDown sets it from the button under the mouse, and the Time commit resizes
		/// it.
		/// </summary>
		public panelSPFileExplorer.NotesButton btnNoteDateTree_Edited { get { return groupboxFileExplorer.btnNoteDateTree_Edited; } set { groupboxFileExplorer.btnNoteDateTree_Edited = value; } }

		/// <summary>
		/// Read-only access to this panel's own popup ticket; the inner panel keeps a separate
		/// ticket of its own.
		/// </summary>
		public classEventController.classEventTicket cEventTicket_PopUpDelay
		{
			get
			{
				return _cEventTicket_PopUpDelay;
			}
		}

		#region FUNCTIONS
		// Constructors
		public panelFileExplorer(String Name)
		{
			// Publishes this instance, adds pnlSP and the veneer as children, and links pnlSP back
			// through pnlParent. Only after that are the veneer's handlers, the popup ticket and
			// the size handler attached.
			instance = this;
			this.Name = Name;
			this.BackColor = Color.Yellow;
			this.Controls.Add(pnlSP);
			pnlSP.pnlParent = this;
			this.Controls.Add(picVeneer);

			#region PICVENEER SETUP
			picVeneer.Dock = DockStyle.Fill;
			#region Event Handlers
			picVeneer.MouseMove += PicVeneer_MouseMove;
			picVeneer.MouseDown += PicVeneer_MouseDown;
			picVeneer.MouseUp += PicVeneer_MouseUp;
			picVeneer.MouseClick += PicVeneer_MouseClick;
			picVeneer.MouseDoubleClick += PicVeneer_MouseDoubleClick;
			picVeneer.MouseWheel += PicVeneer_MouseWheel;
			picVeneer.MouseEnter += PicVeneer_MouseEnter;
			picVeneer.MouseLeave += PicVeneer_MouseLeave;
			picVeneer.GotFocus += PicVeneer_GotFocus;
			pnlSP.rtxFocus.MouseWheel += RtxFocus_MouseWheel;
			#endregion
			// Puts the veneer above pnlSP in z-order so pnlSP does not receive mouse input
			// directly; the size handler repeats this on every resize.
			picVeneer.BringToFront();
			#endregion

            // The delay value and the callback are handed to the form's event controller, which
            // calls tmrPopUpDelay_Tick when the ticket comes due.
            _cEventTicket_PopUpDelay = formWordinator.cEventController.Ticket("pnlFileExplorer_PopUpDelay", 150, tmrPopUpDelay_Tick);

            this.SizeChanged += panelFileExplorer_SizeChanged;

		}
		#endregion

        #region EVENTS

        private void PicVeneer_BackgroundImageChanged(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// The handlers from here down pass each veneer event to the matching pnlSP handler, with
        /// mouse coordinates divided by ZoomFactor. Most of them then call picVeneer_SetImage so
        /// the veneer shows what pnlSP drew in response; the focus handler only forwards.
        /// </summary>
        private void PicVeneer_GotFocus(object sender, EventArgs e)
        {
            pnlSP.Pic_GotFocus(pnlSP, e);
        }
        private void PicVeneer_SizeChanged(object sender, EventArgs e)
        {
        }
        private void PicVeneer_MouseLeave(object sender, EventArgs e)
        {
            pnlSP.pic_MouseLeave(pnlSP, e);
            picVeneer_SetImage();
        }
        private void PicVeneer_MouseEnter(object sender, EventArgs e)
        {
            pnlSP.pic_MouseEnter(pnlSP, e);
            picVeneer_SetImage();
        }
        Semaphore semMouseWheel = new Semaphore(1, 1);
        bool bolMouseWheelBusy = false;
        /// <summary>
        /// Ctrl+wheel zooms: with the left button up it changes this panel's ZoomFactor, and with
        /// it down and the editor popup visible it zooms the popup's text instead. Every other
        /// wheel event goes to pnlSP in unscaled coordinates. Ctrl must be the only modifier,
        /// because ModifierKeys is compared for equality.
        /// </summary>
        private void PicVeneer_MouseWheel(object sender, MouseEventArgs e)
        {
            // Re-entry guard: a wheel event raised while another is being handled is dropped
            // rather than nested. RtxFocus_MouseWheel calls this method directly.
            if (bolMouseWheelBusy) return;
            bolMouseWheelBusy = true;

            try
            {
                Keys kMods = Control.ModifierKeys;
                bool bolHandled = false;
                if (kMods == Keys.Control)
                {
                    if (Control.MouseButtons != MouseButtons.Left)
                    {
                        // Each notch multiplies or divides by 1.1: from 1.0, two notches up give
                        // 1.21, and two down return to 1.0 up to float rounding. No bound is
                        // applied to the result.
                        float fltStep = 1.1f;
                        if (e.Delta > 0) ZoomFactor *= fltStep;
                        else ZoomFactor /= fltStep;
                        bolHandled = true;
                    }
                    else if (panelEditor_PopUp.instance.Visible)
                    {
                        float fltStep = 1.1f;
                        if (e.Delta > 0) panelEditor_PopUp.instance.rtxZoomFactor *= fltStep;
                        else panelEditor_PopUp.instance.rtxZoomFactor /= fltStep;
                        bolHandled = true;
                    }
                }

                // Reached for a plain wheel, for Ctrl+wheel with the left button down while the
                // popup is hidden, and for any other modifier combination.
                if (!bolHandled)
                {
                    Point pt1 = new Point(e.X, e.Y);
                    Point pt2 = ptTranslate_picVeneer_To_pnlSP(pt1);
                    pnlSP.pic_MouseWheel(pnlSP, new MouseEventArgs(e.Button, e.Clicks, pt2.X, pt2.Y, e.Delta));
                    picVeneer_SetImage();
                }
            }
            catch (Exception)
            {

            }
            // Reset after the catch, so an exception thrown by a handler cannot leave the guard
            // set and block all later wheel events.
            bolMouseWheelBusy = false;
        }
        private void PicVeneer_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            Point pt = ptTranslate_picVeneer_To_pnlSP( new Point(e.X, e.Y));
            pnlSP.pic_MouseDoubleClick(pnlSP, new MouseEventArgs(e.Button, e.Clicks, pt.X, pt.Y, e.Delta));
            picVeneer_SetImage();
        }
        private void PicVeneer_MouseClick(object sender, MouseEventArgs e)
        {
            Point pt = ptTranslate_picVeneer_To_pnlSP(new Point(e.X, e.Y));
            pnlSP.pic_MouseClick(pnlSP, new MouseEventArgs(e.Button, e.Clicks, pt.X, pt.Y, e.Delta));
            picVeneer_SetImage();
        }
        private void PicVeneer_MouseUp(object sender, MouseEventArgs e)
        {
            Point pt = ptTranslate_picVeneer_To_pnlSP(new Point(e.X, e.Y));
            pnlSP.pic_MouseUP(pnlSP, new MouseEventArgs(e.Button, e.Clicks, pt.X, pt.Y, e.Delta));
            picVeneer_SetImage();
        }
        /// <summary>
        /// Mono sends the wheel to the focused control : a click on the veneer gives the focus to pnlSP.rtxFocus, which hands its wheel on
        /// </summary>
        private void RtxFocus_MouseWheel(object sender, MouseEventArgs e)
        {
            // The incoming coordinates belong to rtxFocus. The cursor's screen position is
            // therefore mapped into veneer coordinates, and the wheel is passed on only while the
            // cursor lies over the veneer.
            Point pt = picVeneer.PointToClient(Control.MousePosition);
            if (picVeneer.ClientRectangle.Contains(pt))
                PicVeneer_MouseWheel(picVeneer, new MouseEventArgs(e.Button, e.Clicks, pt.X, pt.Y, e.Delta));
        }
        private void PicVeneer_MouseDown(object sender, MouseEventArgs e)
        {
            // Giving pnlSP.rtxFocus the focus on each press is what lets later wheel events come
            // back through RtxFocus_MouseWheel.
            if (!pnlSP.rtxFocus.Focused) pnlSP.rtxFocus.Focus();
            Point pt1 = new Point(e.X, e.Y);
            Point pt2 = ptTranslate_picVeneer_To_pnlSP(pt1);
            pnlSP.pic_MouseDown(pnlSP, new MouseEventArgs(e.Button, e.Clicks, pt2.X, pt2.Y, e.Delta));
            picVeneer_SetImage();
        }
        Semaphore semMouseMove = new Semaphore(1,1);
        /// <summary>
        /// The single-slot semaphore serialises move handling. The catch swallows every exception,
        /// so Release is always reached and the slot is not left taken.
        /// </summary>
        private void PicVeneer_MouseMove(object sender, MouseEventArgs e)
        {

            semMouseMove.WaitOne();

            try
            {
               Point pt1 = new Point(e.X, e.Y);
               Point pt2 = ptTranslate_picVeneer_To_pnlSP(pt1);
               pnlSP.pic_MouseMove(pnlSP, new MouseEventArgs(e.Button, e.Clicks, pt2.X, pt2.Y, e.Delta));
               picVeneer_SetImage();
            }
            catch (Exception err)
            {

            }
            semMouseMove.Release();

        }
        /// <summary>
        /// pnlSP.Top is set to this panel's height so pnlSP sits just below the visible client
        /// area, where it is still laid out and drawn but seen only through the veneer. pnlSP is
        /// then resized for the current zoom and the veneer is redrawn at its new size.
        /// </summary>
        private void panelFileExplorer_SizeChanged(object sender, EventArgs e)
        {
            picVeneer.BringToFront();
            pnlSP.Top = this.Height;
            pnlSP_ResizeToFit();
            picVeneer_SetImage();
        }
        #endregion

        #region Zoom
        private float _zoomFactor = 1.0f;
        /// <summary>
        /// Ratio of veneer pixels to pnlSP pixels, where 1.0 means no scaling. Setting a different
        /// value resizes pnlSP and redraws the veneer; setting the same value does nothing.
        /// </summary>
        public float ZoomFactor
        {
            get { return _zoomFactor; }
            set
            {
                if (_zoomFactor != value)
                {
                    _zoomFactor = value;
                    pnlSP_ResizeToFit();
                    picVeneer_SetImage();
                }
            }
        }
        /// <summary>
        /// Divides by the zoom and truncates toward zero: a veneer point (221, 55) at zoom 1.1
        /// becomes (200, 50).
        /// </summary>
        private Point ptTranslate_picVeneer_To_pnlSP(Point ptPicVeneer)
        {
            return new Point() { X = (int)(ptPicVeneer.X / ZoomFactor), Y = (int)(ptPicVeneer.Y / ZoomFactor) };
        }
        /// <summary>
        /// Inverse mapping that multiplies and truncates: at zoom 1.1 the pnlSP point (200, 50)
        /// becomes (220, 55).
        /// </summary>
        private Point ptTranslate_pnlSP_To_picVeneer(Point ptPnlSP)
        {
            return new Point() { X = (int)(ptPnlSP.X * ZoomFactor), Y = (int)(ptPnlSP.Y * ZoomFactor) };
        }
        #endregion

        #region Picture Veneer
        Bitmap _bmpPicVeneer = null;
        /// <summary>
        /// Returns a bitmap matching the veneer's current size, reusing the cached one until the
        /// veneer is resized, then disposing it and creating a new one. A veneer of zero width or
        /// height makes the Bitmap constructor throw, and picVeneer_SetImage catches that.
        /// </summary>
        private Bitmap bmpPicVeneer
		{
			get
			{
                if (_bmpPicVeneer != null)
                {
                    if (_bmpPicVeneer.Width != picVeneer.Width || _bmpPicVeneer.Height != picVeneer.Height)
                    {
                        _bmpPicVeneer.Dispose();
                        _bmpPicVeneer = null;
                    }
                }

				if (_bmpPicVeneer == null)
				{
					_bmpPicVeneer = new Bitmap(picVeneer.Width, picVeneer.Height);
				}

				return _bmpPicVeneer;
			}
		}
		/// <summary>
		/// Stretches pnlSP's whole client area, taken from its MyImage, onto the veneer bitmap.
		/// pnlSP is the veneer size divided by ZoomFactor, so this scales the drawing up by the
		/// zoom. Nothing happens until pnlSP has an image, and a drawing exception is swallowed
		/// before the veneer's Image is replaced.
		/// </summary>
		public void picVeneer_SetImage()
		{
			try
			{
				if (pnlSP != null && pnlSP.MyImage != null)
				{
					using (Graphics g = Graphics.FromImage(bmpPicVeneer))
					{
						Rectangle recSrc = new Rectangle(0, 0, pnlSP.Width, pnlSP.Height);
						Rectangle recDest = new Rectangle(0, 0, bmpPicVeneer.Width, bmpPicVeneer.Height);
						g.DrawImage(pnlSP.MyImage, recDest, recSrc, GraphicsUnit.Pixel);
					}
					picVeneer.Image = bmpPicVeneer;
					// Refresh repaints at once, so the new image appears before the calling mouse
					// handler returns.
					this.Refresh();
				}
			}
			catch(Exception e)
			{

			}

		}
        /// <summary>
        /// Example: an 800 by 600 panel at zoom 1.25 gives pnlSP 640 by 480, which
        /// picVeneer_SetImage later stretches back to 800 by 600.
        /// </summary>
        void pnlSP_ResizeToFit()
        {
            Size sz = new Size((int)(Width / ZoomFactor), (int)(Height / ZoomFactor));
            pnlSP.Size = sz;
        }
		#endregion

		#region STATICS
        private static classNotesInfo _cParent = null;
        /// <summary>
        /// Forwards to the inner class's static cParent, so setting it here runs that setter's
        /// guest check and rebuild logic.
        /// </summary>
        public static classNotesInfo cParent
        {
            get { return panelSPFileExplorer.cParent; }
            set { panelSPFileExplorer.cParent = value; }
        }
		/// <summary>
		/// Moves cParent one level up to the current parent's own parent, or to
		/// classNotesInfo.cRoot when no parent is set. The assignment goes through the inner
		/// setter, so a guest user's move is ignored unless the target is one of the two notes that
		/// setter accepts.
		/// </summary>
		public static void Parent_Back()
		{
			if(cParent!=null)
			{
				classNotesInfo cTemp = cParent;
				cParent = cParent.cParent;
			}
			else
			{
				cParent = classNotesInfo.cRoot;
			}
		}
		/// <summary>
		/// These two statics belong to this outer class and are separate from the same-named
		/// statics in panelSPFileExplorer, which are the ones its Draw reads and clears. The outer
		/// fntNotes setter raises this outer flag.
		/// </summary>
		public static List<panelSPFileExplorer.NotesButton> lstButtonsNeedUpdating = new List<panelSPFileExplorer.NotesButton>();
		public static bool bolNeedsCompleteRebuild = true;
		#endregion



		#region POV Highlight
		bool bolPOV_Highlight = false;
		public bool POV_Highlight
		{
			get
			{
				return bolPOV_Highlight;
			}
			set
			{

				bolPOV_Highlight = value;
			}
		}
		#endregion
		public formWordinator frmWords { get { return formWordinator.instance; } }

		#region POV Timer Stuff
		/// <summary>
		/// Fires when the popup delay ticket comes due. It does nothing until the form reports
		/// bolInit, and otherwise calls getView on the note under the mouse, passing the group
		/// box's search text.
		/// </summary>
		private void tmrPopUpDelay_Tick(object sender, EventArgs e)
		{
			if (!formWordinator.bolInit) return;

			if (cBtnUnderMouse != null && cBtnUnderMouse.Note != null)
				cBtnUnderMouse.Note.getView(groupboxFileExplorer.panelSPFileExplorer_Controls.SearchText);
		}
		/// <summary>
		/// Converts this panel's top-left corner to screen coordinates and tests the cursor's
		/// screen position against the rectangle of this panel's size placed there.
		/// </summary>
		public bool MouseIsOverMe
		{
			get
			{
				Point pt = Control.MousePosition;
				Point ptParent = this.PointToScreen(new Point(0, 0));
				return Math3.classMath3.PointIsInsideARectangle(pt, new Rectangle(ptParent, this.Size));
			}
		}
		bool bolCallingPopup = false;
		/// <summary>
		/// Setting true cancels the popup's pending hide and restarts the popup delay; setting
		/// false cancels the delay and clears cNoteBeingEdited. The inner class runs the same logic
		/// against its own ticket.
		/// </summary>
		public bool CallingPopup
		{
			get
			{
				return bolCallingPopup;
			}
			set
			{
				bolCallingPopup = value;
				if (bolCallingPopup)
				{
					panelEditor_PopUp.cEventTicket_HideDelay.quit();
					cEventTicket_PopUpDelay.Reschedule();
				}
				else
				{
					if (cEventTicket_PopUpDelay != null) cEventTicket_PopUpDelay.quit();
					cNoteBeingEdited = null;
				}
			}
		}
		classNotesInfo _cNoteBeingEdited = null;
		public classNotesInfo cNoteBeingEdited
		{
			get
			{
				return _cNoteBeingEdited;
			}
			set
			{
				_cNoteBeingEdited = value;
			}
		}
		#endregion

		#region ACCESSORS
		public void Reorder()
		{
			pnlSP.Reorder();
		}
		public panelEditor pnlEditor_Focused { get { return formWordinator.pnlEditor_Focused; } }
		/// <summary>
		/// Null when no button is under the mouse or when that button has no note.
		/// </summary>
		public classNotesInfo NoteUnderMouse
		{
			get
			{
				if (cBtnUnderMouse == null) return null;
				else if (cBtnUnderMouse.Note == null) return null;
				else return cBtnUnderMouse.Note;
			}
		}
		/// <summary>
		/// Stored on pnlSP, whose setter repaints on every assignment.
		/// </summary>
		public panelSPFileExplorer.NotesButton cBtnUnderMouse
		{
			get
			{
				return pnlSP.cBtnUnderMouse;
			}
			set
			{
				pnlSP.cBtnUnderMouse = value;
			}
		}
		public void Repaint()
		{
			pnlSP.Repaint();
		}
		public void Draw()
		{
			pnlSP.Draw();
		}
		/// <summary>
		/// Forwards to pnlSP, which drains its own static queue rather than the list passed here.
		/// </summary>
		public void Buttons_Update(ref List<panelSPFileExplorer.NotesButton> lstBtnsToUpdate)
		{
			pnlSP.Buttons_Update(ref lstBtnsToUpdate);
		}
		public void Buttons_Rebuild()
		{
			pnlSP.Buttons_Rebuild();
		}
		public void ScrollToCaret()
		{
			pnlSP.ScrollToCaret();
		}
		/// <summary>
		/// Shared through the group box's controls panel, so this panel, the inner panel and the
		/// group box all see the same note.
		/// </summary>
		public classNotesInfo NoteEdit
		{
			get
			{
				return groupboxFileExplorer.panelSPFileExplorer_Controls.NoteEdit;
			}
			set
			{
				groupboxFileExplorer.panelSPFileExplorer_Controls.NoteEdit = value;
			}
		}
		#endregion

		#region FONT
		/// <summary>
		/// Default note font. Font does not overload !=, so the comparison is by reference, and
		/// assigning an equal but distinct Font still raises the outer rebuild flag.
		/// </summary>
		static Font _fntNotes = new Font("courier", 72);
		public static Font fntNotes
		{
			get
			{
				return _fntNotes;
			}
			set
			{
				if (_fntNotes != value)
				{
					_fntNotes = value;
					bolNeedsCompleteRebuild = true;
				}
			}
		}
		#endregion

		#region CLASSES
        #region panelSPFileExplorer
        /// <summary>
        /// The sweep-and-prune container that holds the slide ruler, the POV list and one
        /// NotesButton per field for each child of cParent. Buttons_Rebuild lays everything out in
        /// SP-area coordinates, and recVisible is the window onto that area that the vertical
        /// scroll bar moves. Repaint and Building_Complete draw the window, and the outer panel
        /// then copies MyImage onto its veneer.
        /// </summary>
        public class panelSPFileExplorer:IxnoBex.SPContainer
		{
            #region Statics
            public static enuUserType eUserType { get { return formWordinator.eUserType; } }
            public static classProject cProject { get { return formWordinator.cProject; } }
            public static classNotesInfo cRoot { get { return classNotesInfo.lst.Count > 0 ? classNotesInfo.lst[0] : null; } }
            public static groupboxFileExplorer.panelSPFileExplorer_Controls pnlFileExplorer_Controls { get { return groupboxFileExplorer.panelSPFileExplorer_Controls.instance; } }
            #endregion

            /// <summary>
            /// Set by the constructor. The static cParent setter calls setTabs_byWidths and
            /// Buttons_Rebuild through it and NotesButton.eventDraw draws through it, so a panel
            /// must exist before cParent is set to a non-null note.
            /// </summary>
            public static panelSPFileExplorer instance = null;
            private static classNotesInfo _cParent = null;
            /// <summary>
            /// Empties the container's element list; Buttons_Rebuild refills it.
            /// </summary>
            public void init()
            {
                lstElements.Clear();
            }

            /// <summary>
            /// When the edit box appears, it takes a font two points larger than fntNotes, capped
            /// at 72, so the default 72-point font stays at 72. Its size comes from its text: text
            /// measuring 40 by 20 gives an 80 by 26 box, narrowed if it would pass this panel's
            /// right edge. The POV list shows only while the POV field is edited and is hidden
            /// whenever the box is hidden.
            /// </summary>
            public void RtxEditNote_VisibleChanged(object sender, EventArgs e)
            {
                if (rtxEditNote != null)
                {
                    if (rtxEditNote.Visible)
                    {
                        float fltNewSize = fntNotes.Size + 2;
                        if (fltNewSize > 72) fltNewSize = 72;
                        rtxEditNote.Font = new Font(fntNotes.Name, fltNewSize);

                        string strText = rtxEditNote.Text;
                        // An empty box is measured as if it held the text POV.
                        if (strText.Length == 0) strText = "POV";
                        Size sz = TextRenderer.MeasureText(strText, rtxEditNote.Font);
                        Size szNew = new Size((int)(sz.Width * 2), (int)(sz.Height * 1.3));
                        if (szNew.Width > this.Width - rtxEditNote.Left) szNew.Width = this.Width - rtxEditNote.Left;
                        rtxEditNote.Size = szNew;

                        switch (eBtnEdited)
                        {
                            case enuNotesButtons.POV:

                                lbxPOV_Show();
                                break;

                            default:
                                lbxPOV_Hide();
                                break;

                        }

                        rtxEditNote.Focus();

                    } else lbxPOV_Hide();
                }
            }
            /// <summary>
            /// Allowed characters per field: digits for the chapter, digits plus '/' and '¿' for
            /// the date, digits plus H or h for the time. The title allows letters, digits, '_',
            /// '-' and space, and POV allows the same plus the apostrophe. WordCount and any
            /// unlisted value get an empty set, so no character is accepted while one of them is
            /// the edited field.
            /// </summary>
            static string CharAllowedPerButton(enuNotesButtons eBtnType)
            {
                string strRet = "";
                switch (eBtnType)
                {
                    case enuNotesButtons.ChapterNumber:
                        strRet = "0123456789";
                        break;
                    case enuNotesButtons.Date:
                        strRet = "0123456789/¿";
                        break;
                    case enuNotesButtons.Time:
                        strRet = "0123456789Hh";
                        break;
                    case enuNotesButtons.Title:
                        strRet = "0123456789_abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ- ";
                        break;
                    case enuNotesButtons.POV:
                        strRet = "0123456789_abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ-' ";
                        break;
                    case enuNotesButtons.WordCount:
                        break;
                }
                return strRet;
            }
            /// <summary>
            /// Removes every character from rtxEditNote that the edited field does not allow, then
            /// restores the caret and selection clamped to the new length. The scan advances only
            /// past allowed characters; on a disallowed one, Replace removes every occurrence and
            /// the same index is read again. Example with the chapter field: in "12a3a", '1' and
            /// '2' are kept, both 'a' are dropped at index 2 leaving "123", and a caret at 5 moves
            /// to 3.
            /// </summary>
            void rtxEditNote_CleanText()
            {
                string strCharAllowed = CharAllowedPerButton(eBtnEdited);
                if (rtxEditNote != null)
                {
                    string rtx = rtxEditNote.Text;
                    int intStart = rtxEditNote.SelectionStart;
                    int intLength = rtxEditNote.SelectionLength;
                    int i = 0;
                    while (rtx.Length > 0 && i < rtx.Length)
                    {
                        char ch = rtx[i];
                        // This loop finishes after one pass, because Replace leaves no copy of ch
                        // behind.
                        while (!strCharAllowed.Contains(ch) && rtx.Contains(ch))
                        {
                            rtx = rtx.Replace(ch.ToString(), "");
                        }
                        if (rtx.Length == 0 || !(i < rtx.Length))
                        {
                            break;
                        }
                        if (strCharAllowed.Contains(ch)) i++;
                    }
                    // When characters were removed, assigning the new text raises TextChanged,
                    // which runs this method again on text that is already filtered.
                    rtxEditNote.Text = rtx;
                    // Clamping runs in order: the start is limited to the new length, then the
                    // length to what remains after the start, and finally the length is kept at
                    // zero or above.
                    if (!(intStart < rtxEditNote.Text.Length)) intStart = rtxEditNote.Text.Length;
                    if (intStart + intLength > rtxEditNote.Text.Length) intLength = rtxEditNote.Text.Length - intStart;
                    if (intLength < 0) intLength = 0;

                    rtxEditNote.Select(intStart, intLength);
                }
            }
            /// <summary>
            /// Every text change is filtered, including text that reaches the box without passing
            /// through KeyDown.
            /// </summary>
            public void RtxEditNote_TextChanged(object sender, EventArgs e)
            {
                if (rtxEditNote != null)
                {
                    rtxEditNote_CleanText();
                }
            }
            public void RtxEditNote_LosttFocus(object sender, EventArgs e)
            {

            }
            public void RtxEditNote_GotFocus(object sender, EventArgs e)
            {

            }
            /// <summary>
            /// The same shared field as the outer class's eBtnEdited.
            /// </summary>
            public enuNotesButtons eBtnEdited
            {
                get
                {
                    return groupboxFileExplorer.eBtnEdited;
                }
                set
                {
                    groupboxFileExplorer.eBtnEdited = value;
                }
            }
            public NotesButton btnNoteDateTree_Edited { get { return groupboxFileExplorer.btnNoteDateTree_Edited; } set { groupboxFileExplorer.btnNoteDateTree_Edited = value; } }
            public void RtxEditNote_SelectionChanged(object sender, EventArgs e)
            {

            }
            public void RtxEditNote_KeyUp(object sender, KeyEventArgs e)
            {
            }
            /// <summary>
            /// Editing, navigation and modifier keys and the number-pad digits pass through
            /// untouched. Enter commits the edit and is suppressed, so no line break reaches the
            /// box. Any other key is suppressed unless the character returned by
            /// classStringLibrary.KeyEventArgs_GetChar is in the edited field's allowed set.
            /// </summary>
            public void RtxEditNote_KeyDown(object sender, KeyEventArgs e)
            {
                switch (e.KeyCode)
                {
                    case Keys.Back:
                    case Keys.ShiftKey:
                    case Keys.Escape:
                    case Keys.End:
                    case Keys.Home:
                    case Keys.Left:
                    case Keys.Right:
                    case Keys.Insert:
                    case Keys.Delete:

                    case Keys.NumPad0:
                    case Keys.NumPad1:
                    case Keys.NumPad2:
                    case Keys.NumPad3:
                    case Keys.NumPad4:
                    case Keys.NumPad5:
                    case Keys.NumPad6:
                    case Keys.NumPad7:
                    case Keys.NumPad8:
                    case Keys.NumPad9:

                    case Keys.LShiftKey:
                    case Keys.RShiftKey:
                    case Keys.Shift:
                    case Keys.Control:
                        break;
                    case Keys.Enter:
                        if (rtxEditNote != null)
                        {
                            RtxEditNote_KeyPress(rtxEditNote, new KeyPressEventArgs('\r'));
                        }
                        e.SuppressKeyPress = true;
                        break;
                    default:
                        char ch = classStringLibrary.KeyEventArgs_GetChar(e);
                        string strCharsAllowed = CharAllowedPerButton(eBtnEdited);
                        e.SuppressKeyPress = !strCharsAllowed.Contains(ch);
                        break;
                }
            }

            /// <summary>
            /// Commits or cancels the edit in rtxEditNote, which needs both NoteEdit and the box;
            /// the text is filtered first, so the commit sees only allowed characters. Escape only
            /// resets the edited field to WordCount. A carriage return writes the text into the
            /// field named by eBtnEdited, hides the box and rebuilds, then resets eBtnEdited to
            /// WordCount whether or not parsing succeeded.
            /// </summary>
            public void RtxEditNote_KeyPress(object sender, KeyPressEventArgs e)
            {
                if (NoteEdit == null) return;
                if (rtxEditNote == null) return;

                char ch = e.KeyChar;

                rtxEditNote_CleanText();

                switch (ch)
                {
                    case '\u001B':
                        eBtnEdited = enuNotesButtons.WordCount;
                        break;

                  case '\r':
                        switch (eBtnEdited)
                        {

                            // Convert.ToInt32 throws on text that is not a whole number, such as
                            // an empty box. The catch swallows that, so the note keeps its chapter
                            // and the box stays open.
                            case enuNotesButtons.ChapterNumber:
                                try
                                {
                                    NoteEdit.Chapter = Convert.ToInt32(rtxEditNote.Text);
                                    rtxEditNote.Hide();
                                    Buttons_Rebuild();

                                    Repaint();
                                }
                                catch (Exception ee)
                                {
                                }
                                break;
                            // Needs exactly three parts separated by '/', read as year, month and
                            // day: 1/2/3 sets Year 1, Month 2 and Day 3. Any other count leaves
                            // the note and the box unchanged. A part that does not parse throws
                            // into the empty catch, possibly after Year or Month has already been
                            // stored.
                            case enuNotesButtons.Date:
                                try
                                {
                                    char[] chSeparator_Slash = { '/' };
                                    String[] strValue = rtxEditNote.Text.Split(chSeparator_Slash);
                                    if (strValue.Length == 3)
                                    {
                                        NoteEdit.Year = Convert.ToInt32(strValue[0]);
                                        NoteEdit.Month = Convert.ToInt32(strValue[1]);
                                        NoteEdit.Day = Convert.ToInt32(strValue[2]);
                                        rtxEditNote.Hide();

                                        // Indexing lstButtons by the enum value relies on
                                        // Buttons_Rebuild placing the button for field j at index
                                        // j.
                                        int intBtnIndex = (int)eBtnEdited;
                                        NoteEdit.lstButtons[intBtnIndex].Draw(true);
                                        NoteEdit.lstButtons[(int)eBtnEdited].cEle .NeedsToBeRedrawn  = true;

                                        Buttons_Rebuild();
                                        Repaint();
                                    }
                                }
                                catch (Exception ee)
                                {
                                }
                                break;
                            // Needs exactly two parts split on 'h' or 'H': 9h30 sets Hour 9 and
                            // Minute 30, while 930 gives one part and changes nothing.
                            case enuNotesButtons.Time:
                                try
                                {
                                    char[] chSeparator_Dash = { 'h', 'H' };
                                    String[] strValue = rtxEditNote.Text.Split(chSeparator_Dash);
                                    if (strValue.Length == 2)
                                    {
                                        NoteEdit.Hour = Convert.ToInt32(strValue[0]);
                                        NoteEdit.Minute = Convert.ToInt32(strValue[1]);
                                        rtxEditNote.Hide();

                                        int intBtnIndex = (int)eBtnEdited;
                                        // The edited button's rectangle is reset to its column
                                        // width from cParent.TabWidths and a height of 15, keeping
                                        // its location.
                                        int intWidth = cParent.TabWidths[intBtnIndex];

                                        btnNoteDateTree_Edited.cEle.rec = new Rectangle(btnNoteDateTree_Edited.cEle.rec.Location, new Size(intWidth, 15));

                                        NoteEdit.lstButtons[intBtnIndex].Draw(true);
                                        NoteEdit.lstButtons[(int)eBtnEdited].cEle.NeedsToBeRedrawn = true;

                                        Buttons_Rebuild();
                                        Repaint();

                                    }
                                }
                                catch (Exception ee)
                                {
                                }
                                break;
                            case enuNotesButtons.Title:
                                try
                                {
                                    // Carriage returns, tabs and line feeds are stripped and the
                                    // ends trimmed before storing; the note's editor tab page,
                                    // when it exists, is retitled to match.
                                    NoteEdit.Title = rtxEditNote.Text.Replace("\r", "").Replace("\t", "").Replace("\n", "").Trim();
                                    rtxEditNote.Hide();
                                    Buttons_Rebuild();


                                    Repaint();

                                    if (NoteEdit != null)
                                    {
                                        
                                        if(NoteEdit.pnlEditor != null)
                                            {
                                            if(NoteEdit.pnlEditor.tbPage != null)
                                            {
                                                NoteEdit.pnlEditor.tbPage.Text = NoteEdit.Title;
                                            }
                                        }

                                    }


                                }
                                catch (Exception ee)
                                {
                                }

                                break;
                            case enuNotesButtons.POV:
                                try
                                {
                                    // Strips the same characters as the title but does not trim,
                                    // so leading or trailing spaces stay in the stored POV;
                                    // POV_Gather later compares POVs trimmed and upper-cased.
                                    NoteEdit.POV = rtxEditNote.Text.Replace("\r", "").Replace("\t", "").Replace("\n", "");
                                    rtxEditNote.Hide();
                                    Buttons_Rebuild();

                                    Repaint();
                                }
                                catch (Exception ee)
                                {
                                }
                                break;
                            case enuNotesButtons.WordCount:

                                break;
                        }
                        // Runs after every carriage return, including commits whose parsing
                        // failed.
                        eBtnEdited = enuNotesButtons.WordCount;
                        break;
                }
            }
            /// <summary>
            /// Replaces the edit box's text and commits it as though Enter were pressed; the POV
            /// list and pic_KeyDown use it to apply a value.
            /// </summary>
            public void rtxEdit_setText(string strText)
            {
                if (rtxEditNote != null)
                {
                    rtxEditNote.Text = strText;
                    RtxEditNote_KeyPress(rtxEditNote, new KeyPressEventArgs('\r'));
                }
            }
            public void rtxEdit_Hide()
            {
                if (rtxEditNote != null)
                {
                    rtxEditNote.Hide();
                }
            }

            public static RichTextBox rtxEditNote { get { return groupboxFileExplorer.rtxEditNote; } }
            classEventController.classEventTicket _cEventTicket_PopUpDelay = null;
            /// <summary>
            /// Changing the parent note drives the whole view: it flags a complete rebuild, copies
            /// the parent's widths onto the ruler, rebuilds the buttons and notifies the controls
            /// panel. For a guest user, only the controls panel's cNoteProject_Recall and
            /// classNoteSearch.NoteInfo are accepted; any other value, null included, is ignored.
            /// </summary>
            public static classNotesInfo cParent
            {

                get { return _cParent; }
                set
                {
                    if (eUserType == enuUserType.guest)
                    {
                        if (value != groupboxFileExplorer.panelSPFileExplorer_Controls.cNoteProject_Recall &&
                            value != classNoteSearch.NoteInfo) return;
                    }

                    if (_cParent != value)
                    {
                        _cParent = value;

                        bolNeedsCompleteRebuild = true;
                        if (_cParent != null)
                        {
                            formWordinator.pnlFileExplorer.RecVisible_Changed = true;
                            instance.setTabs_byWidths();

                            instance.Buttons_Rebuild();

                            pnlFileExplorer_Controls.cParent_Changed();

                            // When the root becomes the parent, the notes of classBackUp,
                            // classBackUp_KeepText and classNoteSearch are appended as its
                            // children if they are missing, and the buttons are rebuilt again so
                            // they appear as rows.
                            if ((object)_cParent == (object)classNotesInfo.cRoot)
                            {
                                classNotesInfo cBackUp = classBackUp.cNote;
                                if (!classNotesInfo.cRoot.lstChildNotes.Contains(cBackUp))
                                    _cParent.ChildNodes_Add(ref cBackUp);

                                classNotesInfo cBackUp_KeepText = classBackUp_KeepText.cNote;
                                if (!classNotesInfo.cRoot.lstChildNotes.Contains(cBackUp_KeepText))
                                    _cParent.ChildNodes_Add(ref cBackUp_KeepText);

                                classNotesInfo cSearch = classNoteSearch.NoteInfo;
                                if (!classNotesInfo.cRoot.lstChildNotes.Contains(cSearch))
                                    _cParent.ChildNodes_Add(ref cSearch);
                                instance.Buttons_Rebuild();
                            }


                            // Folders are re-sorted by their stored eOrderBy; other note types
                            // keep their child order.
                            if (_cParent != null)
                            {
                                switch (_cParent.eNoteType)
                                {
                                    case enuNoteType.Folder:
                                        instance.Reorder();
                                        break;
                                    default:
                                        break;
                                }
                            }

                        }
                        if (groupboxFileExplorer.instance != null) groupboxFileExplorer.instance.Parent_Text_Draw();
                    }

                    // Runs on every assignment that passes the guest check, whether or not the
                    // parent changed.
                    classTabPageManager.ck_TabPage.tbPg_File_Explorer.BringToFront();
                }
            }
            #region Delay Timer
            public classEventController.classEventTicket cEventTicket_PopUpDelay
            {
                get
                {
                    return _cEventTicket_PopUpDelay;
                }
            }
            
            #endregion

            /// <summary>
            /// Header row whose tabs hold one width per field and feed TabWidths through
            /// event_TabsChanged; clicking a tab sets the sort order.
            /// </summary>
            IxnoBex.SlideRuler slideRuler = null;
            /// <summary>
            /// Drop-down of known POVs shown beside the edit box while the POV field is edited;
            /// lbxPOVList_Init creates it hidden.
            /// </summary>
            IxnoBex.ListBox lbxPOVList = null;
            ContextMenu cmnu = new ContextMenu();
            /// <summary>
            /// Set by the outer constructor. Several methods here call pnlParent.picVeneer_SetImage
            /// without a null check, so it must be set before they run.
            /// </summary>
            public panelFileExplorer pnlParent = null;

            #region POV Highlight
            bool bolPOV_Highlight = false;
            public bool POV_Highlight
            {
                get
                {
                    return bolPOV_Highlight;
                }
                set
                {

                    bolPOV_Highlight = value;
                }
            }
            #endregion
            public formWordinator frmWords { get { return formWordinator.instance; } }

            // CONSTRUCTORS
            public panelSPFileExplorer(String Name)
                : base(Name)
            {

                // Publishes instance, hooks the container's mouse callbacks and creates this
                // panel's own popup delay ticket. It then shows only the vertical scroll bar and
                // creates the ruler and the POV list before subscribing to size changes.
                instance = this;
                this.BackColor = Color.Yellow;

                // Set Event Handlers
                for (int i = 0; i < 2; i++)
                {
                    // Runs twice; each pass subscribes Pic_MouseClick on the current pic and then
                    // calls the base class's Pic_Cycle.
                    pic.MouseClick += Pic_MouseClick;
                    Pic_Cycle();
                }

                // Assigned rather than added with +=, so each assignment replaces whatever
                // callback the base held.
                MouseWheel = _MouseWheel;
                MouseDown = _MouseDown;
                MouseUp = _MouseUp;
                MouseLeave = _MouseLeave;

                #region POV Popup List
                classEventController cEventController = formWordinator.cEventController;

                // Separate from the outer panel's ticket, although both are requested under the
                // same name and delay; this panel's CallingPopup controls this one.
                _cEventTicket_PopUpDelay = cEventController.Ticket("pnlFileExplorer_PopUpDelay", 150, tmrPopUpDelay_Tick);

                #endregion

                cEleUnderMouseChange = cEleUnderMouse_Change;

                ToolTip_Enabled = false;
                VScrollBar.Visible = true;
                HScrollBar.Visible = false;
                // Both bars report to scrollBar_ValueChanged, which moves recVisible; only the
                // vertical bar is visible.
                VScrollBar.ValueChanged = scrollBar_ValueChanged;
                HScrollBar.ValueChanged = scrollBar_ValueChanged;

                slideRuler_Init();
                lbxPOVList_Init();

                this.SizeChanged += panelSPFileExplorer_SizeChanged;
            }

            /// <summary>
            /// While the edit box is visible, copies rtxFocus's text into it, filters it, and
            /// copies the filtered text back so both hold the same allowed characters.
            /// </summary>
            private void pic_KeyUp(object sender, KeyEventArgs e)
            {

                if (rtxEditNote.Visible)
                {
                    rtxEditNote.Text = rtxFocus.Text;
                    rtxEditNote_CleanText();

                    rtxFocus.Text = rtxEditNote.Text;
                }
            }
            /// <summary>
            /// Enter commits a visible edit box through rtxEdit_setText and is suppressed whether
            /// or not the box is visible.
            /// </summary>
            private void pic_KeyDown(object seneder, KeyEventArgs e)
            {
                switch (e.KeyCode)
                {
                    case Keys.Enter:
                        if (rtxEditNote != null && rtxEditNote.Visible)
                            rtxEdit_setText(rtxEditNote.Text);
                        e.SuppressKeyPress = true;
                        break;

                }
            }

            #region Parent
            /// <summary>
            /// Same behaviour as the outer Parent_Back.
            /// </summary>
            public static void Parent_Back()
            {
                if (cParent != null)
                {
                    classNotesInfo cTemp = cParent;
                    cParent = cParent.cParent;
                }
                else
                {
                    cParent = classNotesInfo.cRoot;
                }
            }
            #endregion
            /// <summary>
            /// Copies tab widths from the ruler into cParent.TabWidths and onto each child's button
            /// for that column, then rebuilds. bolIgnoreTabChanges stays raised meanwhile, so the
            /// rebuild cannot re-enter through event_TabsChanged. The same flag makes this method
            /// do nothing until setTabs_byWidths has cleared it.
            /// </summary>
            public void setWidths_byTabs()
            {

                if (bolIgnoreTabChanges) return;
                bolIgnoreTabChanges = true;

                // Records whether a build batch was already open, so Building_Complete and the
                // veneer refresh run only when this call opened the outermost batch; the same
                // pattern recurs throughout the class.
                bool bolInProgress = BuildingInProgress;

                if (cParent == null) return;

                Building_Start();

                for (int i = 0; i < slideRuler.lstTabs.Count; i++)
                {
                    IxnoBex.SlideRuler.Tab t = slideRuler.lstTabs[i];
                    // TabWidths is indexed by tab position with no length check, so it needs at
                    // least as many entries as the ruler has tabs. Only columns whose width
                    // actually differs touch the child buttons.
                    if (cParent.TabWidths[i] != t.Width)
                    {
                        bolNeedsCompleteRebuild = bolNeedsCompleteRebuild || cParent.TabWidths[i] != t.Width;
                        cParent.TabWidths[i] = t.Width;
                        for (int j = 0; j < cParent.lstChildNotes.Count; j++)
                        {
                            classNotesInfo c = cParent.lstChildNotes[j];
                            if (i >= 0 && i < c.lstButtons.Count)
                            {
                                NotesButton btn = c.lstButtons[i];
                                btn.Width = cParent.TabWidths[i];
                            }

                        }
                    }
                }

                Buttons_Rebuild();
                bolIgnoreTabChanges = false;

                if (!bolInProgress)
                {
                    Building_Complete();
                    pnlParent.picVeneer_SetImage();
                }

            }
            /// <summary>
            /// Copies cParent.TabWidths onto the ruler tabs, stopping at whichever list is shorter.
            /// The flag stays raised meanwhile, so any TabsChanged raised by these assignments is
            /// ignored.
            /// </summary>
            public void setTabs_byWidths()
            {
                bolIgnoreTabChanges = true;

                if (cParent == null) return;

                for (int i = 0; i < slideRuler.lstTabs.Count && i < cParent.TabWidths.Length; i++)
                {
                    IxnoBex.SlideRuler.Tab t = slideRuler.lstTabs[i];
                    t.Width = cParent.TabWidths[i];

                }

                bolIgnoreTabChanges = false;
                pnlParent.picVeneer_SetImage();

            }
            #region slideRuler
            /// <summary>
            /// Creates the ruler once, with one tab per enuNotesButtons value named after it.
            /// Widths come from cParent.TabWidths when a parent exists, with entry 0 for tabs past
            /// its length. Otherwise they come from the default table, with its last entry as
            /// fallback: with nine defaults, a tenth tab gets 100. Exceptions during creation are
            /// swallowed, keeping whatever tabs were made.
            /// </summary>
            private void slideRuler_Init()
            {
                IxnoBex.SPContainer cCont = this;
                if (slideRuler == null)
                {
                    IxnoBex.SlideRuler cSlideRuler = new IxnoBex.SlideRuler(ref cCont);

                    slideRuler = cSlideRuler;

                    IxnoBex.SlideRuler.Tab tab = null;

                    int intNumTabs = Enum.GetNames(typeof(enuNotesButtons)).Length;

                    int[] intWidths = new int[] { 20, 56, 44, 110, 200, 100, 110, 100, 100 };

                    try
                    {
                        for (int i = 0; i < intNumTabs; i++)
                        {
                            enuNotesButtons eButton = (enuNotesButtons)i;

                            IxnoBex.SlideRuler.Tab t = new IxnoBex.SlideRuler.Tab(ref cSlideRuler);
                            int intWidth = 0;

                            if (cParent != null)
                            {
                                int intCheckedIndex = i < cParent.TabWidths.Length ? i : 0;
                                intWidth = cParent.TabWidths[intCheckedIndex];
                            }
                            else
                            {
                                int intCheckedIndex = i < intWidths.Length ? i : intWidths.Length - 1;
                                intWidth = intWidths[intCheckedIndex];
                            }

                            t.Width = intWidth;
                            t.Name = eButton.ToString();

                            tab = t;
                        }
                    }
                    catch (Exception except)
                    {
                    }
                    // The callbacks are assigned only after all the tabs exist.
                    cSlideRuler.TabsChanged = event_TabsChanged;
                    cSlideRuler.MouseClick = slideRuler_MouseClick;
                }
            }
            #region Tabs Changed
            /// <summary>
            /// Starts true, so ruler changes are ignored until setTabs_byWidths first runs with a
            /// parent; setWidths_byTabs and setTabs_byWidths raise it while they work.
            /// </summary>
            bool bolIgnoreTabChanges = true;
            /// <summary>
            /// When the ruler reports changed tabs, the new widths go to cParent and the rows are
            /// rebuilt, repainted and copied to the veneer.
            /// </summary>
            private void event_TabsChanged(object sender, EventArgs e)
            {
                if (bolIgnoreTabChanges) return;
                setWidths_byTabs();
                Repaint();
                pnlParent.picVeneer_SetImage();
            }
            #endregion
            /// <summary>
            /// Refreshes the container's own picture and, when the outer panel is linked, the
            /// veneer.
            /// </summary>
            private void event_MyImage_Changed(object sender, EventArgs e)
            {
                pic.Refresh();
                if (pnlParent != null) pnlParent.picVeneer_SetImage();
            }
            #region TabClick
            /// <summary>
            /// A click on a ruler tab sorts by that column: the tab's position is stored in
            /// cParent.eOrderBy as an enuNotesButtons value. The click is ignored without a parent,
            /// when the parent has no children, or while the ruler's tabGrab is set.
            /// </summary>
            private void slideRuler_MouseClick(object sender, MouseEventArgs e)
            {
                IxnoBex.SlideRuler cSlideRuler = (IxnoBex.SlideRuler)sender;
                IxnoBex.SlideRuler.Tab tabClicked = cSlideRuler.tabUnderMouse;

                if (cParent == null || cParent.lstChildNotes.Count == 0) return;

                if (cSlideRuler.tabGrab != null) return;

                if (tabClicked != null)
                {
                    cParent.eOrderBy = (enuNotesButtons)cSlideRuler.lstTabs.IndexOf(tabClicked);

                    Reorder();
                }
            }
            #endregion
            #endregion
            #region POV List
            /// <summary>
            /// Creates the POV list once and hides it, routing its selection to
            /// lbxPOVList_SelectedIndexChanged.
            /// </summary>
            void lbxPOVList_Init()
            {
                IxnoBex.SPContainer cParent = this;

                if (lbxPOVList == null)
                {
                    IxnoBex.ListBox cPOV_List = new IxnoBex.ListBox(ref cParent);
                    lbxPOVList = cPOV_List;

                    lbxPOVList.SelectedIndexChanged = lbxPOVList_SelectedIndexChanged;
                    lbxPOVList.eventhandler_VisibilityChanged = lbxPOVList_VisiblityChanged;
                    lbxPOVList.LocationChanged = lbxPOVList_LocationChanged;

                    lbxPOVList.Hide();
                }
            }



            /// <summary>
            /// Collects each distinct POV across every note in classNotesInfo.lst, not only
            /// cParent's children, comparing trimmed upper-cased values and keeping the first
            /// spelling met. Seen keys go into a dot-delimited string: after "Ann" it ends with
            /// ".ANN.", so a later " ann " is skipped. Returns an empty list when there is no
            /// parent.
            /// </summary>
            private List<String> POV_Gather()
            {
                if (cParent == null) return new List<string>();
                else
                {
                    List<String> lstPOV = new List<string>();

                    string strList = ".";
                    for (int i = 0; i < classNotesInfo.lst.Count; i++)
                    {
                        classNotesInfo cNote = classNotesInfo.lst[i];
                        string strToCheck = "." + POV_Standardized(cNote.POV) + ".";
                        if (!strList.Contains(strToCheck))
                        {
                            strList += strToCheck;
                            lstPOV.Add(cNote.POV);
                        }
                    }

                    lstPOV = lstPOV.Alphabetize_Words();

                    return lstPOV;
                }
            }
            /// <summary>
            /// Comparison key for POVs: trimmed and upper-cased, so " ann " and "Ann" match.
            /// </summary>
            String POV_Standardized(string strPOV)
            {
                return strPOV.Trim().ToUpper();
            }
            List<String> lstPOVs = new List<string>();
            bool bolIgnoreSelectionChange = false;
            /// <summary>
            /// Hides the list inside a build batch so the container redraws without it.
            /// </summary>
            public void lbxPOV_Hide()
            {
                bool bolInProgress = BuildingInProgress;
                Building_Start();

                lbxPOVList.Hide();

                if (!bolInProgress) Building_Complete();
            }
            /// <summary>
            /// Fills and places the POV list for the focused element, and does nothing when no
            /// element is focused. Empty POVs are skipped, and the index of the entry matching the
            /// box's text, compared upper-cased and trimmed, is chosen for preselection.
            /// </summary>
            public void lbxPOV_Show()
            {
                if (cEleFocused == null) return;

                lbxPOVList.Items.Clear();

                lstPOVs = POV_Gather();

                bool bolInProgress = BuildingInProgress;
                Building_Start();

                int intMaxWidth = 0;
                int intSelectedIndex = 0;
                string strText = rtxEditNote.Text.ToUpper().Trim();
                for (int i = 0; i < lstPOVs.Count; i++)
                {

                    string strPOV = lstPOVs[i].Trim();
                    if (strPOV.Length > 0)
                    {
                        if (strPOV.ToUpper().Trim() == strText) intSelectedIndex = i;
                        Size sz = TextRenderer.MeasureText(strPOV, lbxPOVList.Font);
                        if (sz.Width > intMaxWidth) intMaxWidth = sz.Width;
                        lbxPOVList.Items.Add(strPOV);
                    }

                }

                lbxPOVList.BackColor = Color.LightYellow;
                lbxPOVList.ForeColor = Color.Blue;
                lbxPOVList.DrawBorder = true;

                // Set Size
                {
                    // Height is 300, or the panel height minus 20 when the panel is shorter than
                    // that, and never less than 10; width is the widest entry plus 15.
                    int intHeight = 300;
                    if (intHeight > this.Height) intHeight = this.Height - 20;
                    if (intHeight < 10) intHeight = 10;
                    int intMin = 15;
                    lbxPOVList.Size = new Size(intMaxWidth + intMin, intHeight);
                }

                // Set Location
                {
                    NotesButton btnEdited = groupboxFileExplorer.btnNoteDateTree_Edited;
                    Point ptLoc = new Point();
                    if (btnEdited != null) ptLoc = btnEdited.Location;


                    Rectangle recList = new Rectangle(new Point(), lbxPOVList.Size);
                    // Tries up to nine placements. For each horizontal choice (left of the edited
                    // button, right of the focused element, then centred), it tries above, below
                    // and centred vertically. The first rectangle wholly inside recVisible wins;
                    // if none fits, the last one tried, centred both ways, is used.
                    int[] intX = new int[3];
                    int[] intY = new int[3];
                    intX[0] = ptLoc.X - lbxPOVList.Width;
                    intX[1] = ptLoc.X + cEleFocused.rec.Width;
                    intX[2] = (this.Width - lbxPOVList.Width) / 2;

                    intY[0] = ptLoc.Y - lbxPOVList.Height;
                    intY[1] = ptLoc.Y + cEleFocused.rec.Height;
                    intY[2] = (this.Height - lbxPOVList.Height) / 2;
                    bool bolLocFound = false;
                    for (int i = 0; i < 3 && !bolLocFound; i++)
                    {
                        for (int j = 0; j < 3 && !bolLocFound; j++)
                        {
                            recList.X = intX[i];
                            recList.Y = intY[j];
                            bolLocFound = recList.Top >= recVisible.Top &&
                                recList.Bottom <= recVisible.Bottom &&
                                recList.Left >= recVisible.Left &&
                                recList.Right <= recVisible.Right;
                        }
                    }
                    lbxPOVList.Location = recList.Location;


                }

                Reset();



                // The selection is set with bolIgnoreSelectionChange raised, so the preselection
                // does not count as a user choice and is not committed.
                bolIgnoreSelectionChange = true;
                try
                {
                    if (lbxPOVList.Items.Count > 0 &&
                   intSelectedIndex >= 0 &&
                   intSelectedIndex < lbxPOVList.Items.Count) lbxPOVList.SelectedIndex = intSelectedIndex;
                }
                catch (Exception ex) { }



                bolIgnoreSelectionChange = false;

                lbxPOVList.Show();
                lbxPOVList.BringToFront();

                if (!bolInProgress) Building_Complete();

                if (panelFileExplorer.instance != null) panelFileExplorer.instance.picVeneer_SetImage();
            }

            private void lbxPOVList_LocationChanged(object sender, EventArgs e)
            {

            }

            private void lbxPOVList_VisiblityChanged(object sender, EventArgs e)
            {
            }



            /// <summary>
            /// A user selection applies the entry under the mouse, read from WordsPaintedUnderMouse
            /// rather than from the selected index. It is committed as the POV through
            /// rtxEdit_setText, and then the list is hidden.
            /// </summary>
            private void lbxPOVList_SelectedIndexChanged(object sender, EventArgs e)
            {
                if (bolIgnoreSelectionChange) return;

                string strSelected = lbxPOVList.WordsPaintedUnderMouse;
                if (strSelected != null && strSelected.Length > 0)
                {
                    rtxEdit_setText(strSelected);

                    bool bolInProgress = BuildingInProgress;
                    Building_Start();
                    {
                        lbxPOVList.Hide();
                        Reset();
                    }
                    if (!bolInProgress) Building_Complete();
                }
            }
            #endregion
            #region POV Timer Stuff
            /// <summary>
            /// Clears the button under the mouse only when the cursor's screen position lies
            /// outside pic's screen rectangle; a leave reported while the cursor is still over pic
            /// keeps it.
            /// </summary>
            public void _MouseLeave(object sender, EventArgs e)
            {
                Point pt = Control.MousePosition;
                Point ptParent = pic.PointToScreen(new Point(0, 0));
                Rectangle rec = new Rectangle(ptParent, pic.Size);
                if (!Math3.classMath3.PointIsInsideARectangle(pt, rec))
                {
                    cBtnUnderMouse = null;
                }

            }
            /// <summary>
            /// On release, the editor popup is closed, and the note's edit session ends unless its
            /// editor is the active one. CallingPopup is then cleared, which cancels the popup
            /// delay and forgets cNoteBeingEdited.
            /// </summary>
            public void _MouseUp(object sender, MouseEventArgs e)
            {

                panelEditor_PopUp.quit();

                if (NoteEdit != null)
                {
                    if (NoteEdit.pnlEditor != null && !NoteEdit.pnlEditor.IsDisposed)
                    {
                        if (!NoteEdit.pnlEditor.IAmActive)
                            NoteEdit.Edit_Quit();
                    }
                }




                CallingPopup = false;

            }

            /// <summary>
            /// Same as the outer tick handler, but driven by this panel's ticket.
            /// </summary>
            private void tmrPopUpDelay_Tick(object sender, EventArgs e)
            {

                if (!formWordinator.bolInit) return;

                if (cBtnUnderMouse != null && cBtnUnderMouse.Note != null)
                    cBtnUnderMouse.Note.getView(groupboxFileExplorer.panelSPFileExplorer_Controls.SearchText);
            }
            public bool MouseIsOverMe
            {
                get
                {
                    Point pt = Control.MousePosition;
                    Point ptParent = this.PointToScreen(new Point(0, 0));
                    return Math3.classMath3.PointIsInsideARectangle(pt, new Rectangle(ptParent, this.Size));
                }
            }
            bool bolCallingPopup = false;
            /// <summary>
            /// Same logic as the outer CallingPopup; a left press on a note button sets it true and
            /// a release sets it false.
            /// </summary>
            public bool CallingPopup
            {
                get
                {

                    return bolCallingPopup;                    
                }
                set
                {

                    bolCallingPopup = value;
                    if (bolCallingPopup)
                    {
                        panelEditor_PopUp.cEventTicket_HideDelay.quit();
                        cEventTicket_PopUpDelay.Reschedule();
                     }
                    else
                    {
                        if (cEventTicket_PopUpDelay != null) cEventTicket_PopUpDelay.quit();
                        cNoteBeingEdited = null;
                    }
                }
            }
            classNotesInfo _cNoteBeingEdited = null;
            public classNotesInfo cNoteBeingEdited
            {
                get
                {
                    return _cNoteBeingEdited;
                }
                set
                {
                    _cNoteBeingEdited = value;
                }
            }
            #endregion

            /// <summary>
            /// Plain flag with no behaviour attached in this class.
            /// </summary>
            bool bolSliderInUser = false;
            public bool SliderInUser
            {
                get
                {
                    return bolSliderInUser;
                }
                set
                {
                    bolSliderInUser = value;
                }
            }

            #region Events
            /// <summary>
            /// Mouse coordinates arrive relative to the visible window, so recVisible's offset is
            /// added to get SP-area coordinates, and presses on the ruler are left to the ruler.
            /// Every other press first records the button under the mouse as the edited button and
            /// hides the edit box.
            /// </summary>
            public void _MouseDown(object sender, MouseEventArgs e)
            {

                Point pt = new Point(e.X + this.recVisible.X, e.Y + this.recVisible.Y);
                if (Math3.classMath3.PointIsInsideARectangle(pt, slideRuler.recVisible))
                {
                    return;
                }

                if (groupboxFileExplorer.instance != null)
                {
                    groupboxFileExplorer.btnNoteDateTree_Edited = groupboxFileExplorer.pnlFileExplorer.cBtnUnderMouse;
                }

                rtxEdit_Hide();

                switch (e.Button)
                {
                    case MouseButtons.Left:
                        // A left press on the POV list is left to the list; a left press on a note
                        // button starts the popup delay for its note.
                        if (cEleUnderMouse == lbxPOVList.cEle)
                        {
                            return;
                        }

                        if (cBtnUnderMouse != null)
                        {

                            if (cBtnUnderMouse.Note != null)
                            {
                                CallingPopup = true;
                                cNoteBeingEdited = cBtnUnderMouse.Note;
                            }

                        }
                        break;

                    case MouseButtons.Right:
                        if (cBtnUnderMouse != null)
                        {
                            if (cBtnUnderMouse.Note != null)
                            {
                                // A right press on any field except WordCount opens the edit box
                                // for that note and field, and the group box's placeObjects is
                                // called once the box is shown.
                                switch (cBtnUnderMouse.eButtonType)
                                {
                                    case enuNotesButtons.WordCount:
                                        break;
                                    default:

                                        if (cBtnUnderMouse != null)
                                        {
                                            NoteEdit = cBtnUnderMouse.Note;
                                            eBtnEdited = cBtnUnderMouse.eButtonType;
                                            rtxEditNote.Show();
                                            rtxEditNote.BringToFront();

                                            groupboxFileExplorer.instance.placeObjects();

                                        }
                                        break;
                                }
                            }
                        }
                        break;
                }
            }
            /// <summary>
            /// Ctrl+wheel does nothing here.
            /// </summary>
            public void _MouseWheel(object sender, MouseEventArgs e)
            {

                Keys kMods = Control.ModifierKeys;
                switch (kMods)
                {
                    case Keys.Control:

                        break;

                    default:

                        Point ptClick = new Point(e.X + this.recVisible.X, e.Y + this.recVisible.Y);

                        // With the left button held over the ruler's first column, the wheel calls
                        // classNotesInfo.ProjectRecall_LevelCompletion_UniversalScroll, passing
                        // true for a positive delta.
                        if (Control.MouseButtons == MouseButtons.Left && Math3.classMath3.PointIsInsideARectangle(ptClick, slideRuler.recVisible))
                        {
                            if (ptClick.X < slideRuler.lstTabs[0].Width)
                            {
                                if (e.Delta < 0)
                                {
                                    classNotesInfo.ProjectRecall_LevelCompletion_UniversalScroll();

                                }
                                else
                                {
                                    classNotesInfo.ProjectRecall_LevelCompletion_UniversalScroll(true);
                                }
                            }
                        }

                        if (cBtnUnderMouse != null)
                        {
                            classNotesInfo cNoteInfo = cBtnUnderMouse.Note;

                            // With the left button held over a note button, the wheel scrolls that
                            // note's view, down for a negative delta, and sets
                            // MouseWheel_AbortAfterParentEventHandler before returning.
                            if (Control.MouseButtons == MouseButtons.Left)
                            {
                                if (e.Delta < 0)// Scroll Down
                                    cNoteInfo.getView_Scroll_Down();
                                else            // Scroll Up
                                    cNoteInfo.getView_Scroll_Up();

                                MouseWheel_AbortAfterParentEventHandler = true;
                                return;
                            }





                            switch (cBtnUnderMouse.eButtonType)
                            {
                                // Without the button held, the wheel over a chapter button steps
                                // the note's Completion_Level through the highlighter items, up
                                // for a positive delta, and then redraws.
                                case enuNotesButtons.ChapterNumber:
                                    if (e.Delta > 0)
                                    {
                                        cNoteInfo.Completion_Level = pictureboxEditor_UI.HighlighterItems_ScrollUp(cNoteInfo.Completion_Level);
                                    }
                                    else
                                    {
                                        cNoteInfo.Completion_Level = pictureboxEditor_UI.HighlighterItems_ScrollDown(cNoteInfo.Completion_Level);
                                    }

                                    Draw();

                                    MouseWheel_AbortAfterParentEventHandler = true;
                                    break;
                                default:
                                    break;

                            }
                        }
                        break;

                }
            }
            private void slideRuler_MouseDown(object sender, MouseEventArgs e)
            {

            }
            /// <summary>
            /// Re-sorts cParent's children by its eOrderBy column: Date and Time both use
            /// keyDateTime, and Title uses default string ordering. The sorted copy replaces
            /// _lstChildNotes before the rows are rebuilt. OrderBy is stable, so notes with equal
            /// keys keep their relative order.
            /// </summary>
            public void Reorder()
            {
                IEnumerable<classNotesInfo> lst = null;

                if (cParent != null)
                {
                    switch (cParent.eOrderBy)
                    {
                        case enuNotesButtons.Date:
                        case enuNotesButtons.Time:
                            lst = cParent.lstChildNotes.OrderBy(note => note.keyDateTime);
                            break;
                        case enuNotesButtons.ChapterNumber:
                            lst = cParent.lstChildNotes.OrderBy(note => note.Chapter);
                            break;
                        case enuNotesButtons.Title:
                            lst = cParent.lstChildNotes.OrderBy(note => note.Title);
                            break;
                        case enuNotesButtons.POV:
                            lst = cParent.lstChildNotes.OrderBy(note => note.POV);
                            break;
                        case enuNotesButtons.WordCount:
                            lst = cParent.lstChildNotes.OrderBy(note => note.Words_Count);
                            break;
                    }
                    cParent._lstChildNotes = lst.ToList<classNotesInfo>();
                }

                Buttons_Rebuild();
                Repaint();
            }
            /// <summary>
            /// A left click on a note button makes its note the note being edited.
            /// </summary>
            private void Pic_MouseClick(object sender, MouseEventArgs e)
            {
                switch (e.Button)
                {

                    case MouseButtons.Left:

                        if (cEleUnderMouse != null)
                        {
                            switch (cEleUnderMouse.eSP_ObjectType)
                            {
                                case IxnoBex.enuSweepPrune_ObjectType.UserDefined:
                                    NotesButton btn = cBtnUnderMouse;
                                    if (btn != null)
                                    {
                                        classNotesInfo note = btn.Note;
                                        NoteEdit = note;

                                    }
                                    break;
                                default:
                                    break;
                            }
                        }

                        break;
                }
            }
            /// <summary>
            /// Installed on each new button by Buttons_Rebuild in place of the button's own click
            /// handler: a left click selects the note and toggles the button when it can be
            /// toggled.
            /// </summary>
            private void btn_Click(object sender, MouseEventArgs e)
            {
                if (e.Button != MouseButtons.Left) return;

                NotesButton btn = (NotesButton)sender;
                NoteEdit = btn.Note;
                if (btn.CanBeToggled) btn.Toggle();
            }
            #endregion
            #region ACCESSORS
            /// <summary>
            /// Returns the part after the last backslash without its extension, e.g.
            /// C:\docs\ch1.txt gives ch1. A path with no backslash, or whose only backslash is its
            /// first character, is returned whole with its extension. A name part that starts with
            /// its only dot becomes empty.
            /// </summary>
            public static string FilenameGet(string strPath)
            {
                string strName = "";
                int lastSlash = strPath.LastIndexOf("\\");
                if (lastSlash > 0) strName = strPath.Substring(lastSlash + 1);
                else return strPath;

                int lstDot = strName.LastIndexOf(".");
                if (lstDot >= 0) strName = strName.Substring(0, lstDot);

                return strName;
            }
            public panelEditor pnlEditor_Focused { get { return formWordinator.pnlEditor_Focused; } }

            #region NoteUnderMouse
            public classNotesInfo NoteUnderMouse
            {
                get
                {
                    if (cBtnUnderMouse == null) return null;
                    else if (cBtnUnderMouse.Note == null) return null;
                    else return cBtnUnderMouse.Note;
                }
            }
            #endregion

            NotesButton _cBtnUnderMouse = null;
            /// <summary>
            /// Every assignment repaints, even when the same button is assigned again.
            /// </summary>
            public NotesButton cBtnUnderMouse
            {
                get
                {
                    return _cBtnUnderMouse;
                }
                set
                {

                    _cBtnUnderMouse = value;

                    Repaint();

                }
            }
            #endregion
            /// <summary>
            /// Searches the elements lying between the visible window's top-left corner and the
            /// point at x 4 on its bottom edge, and calls btns_Paint on the note of each note
            /// button found. A visible POV list missing from the results is marked for redraw, and
            /// a visible edit box is kept in front.
            /// </summary>
            public void Repaint()
            {
                bool bolInProgress = BuildingInProgress;
                Building_Start();



                List<IxnoBex.classSweepAndPrune_Element> lstResults = Search(recVisible.Location, new Point(4, recVisible.Bottom));
                for (int i = 0; i < lstResults.Count; i++)
                {
                    IxnoBex.classSweepAndPrune_Element z = lstResults[i];

                    if (z == null) continue;

                    if (z.obj != null)
                        try
                        {
                            switch (z.eSP_ObjectType)
                            {
                                case IxnoBex.enuSweepPrune_ObjectType.Button:
                                case IxnoBex.enuSweepPrune_ObjectType.UserDefined:
                                    try
                                    {
                                        NotesButton o = (NotesButton)z.obj;
                                        if (o != null) o.Note.btns_Paint();
                                    }
                                    catch (Exception rr) { }
                                    break;
                                case IxnoBex.enuSweepPrune_ObjectType.TextBox:
                                    break;
                                case IxnoBex.enuSweepPrune_ObjectType.SlideRuler:
                                    break;
                                case IxnoBex.enuSweepPrune_ObjectType.ListBox:
                                    break;

                                case IxnoBex.enuSweepPrune_ObjectType.TextDisplay:
                                    break;

                                case IxnoBex.enuSweepPrune_ObjectType.TrackBar:
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {

                        }

                }

                if (lbxPOVList.Visible && !lstResults.Contains(lbxPOVList.cEle))
                {
                    lbxPOVList.cEle.NeedsToBeRedrawn = true;
                }
                if (rtxEditNote.Visible)
                {
                    rtxEditNote.BringToFront();
                }

                if (!bolInProgress)
                {
                    Building_Complete();
                    pnlParent.picVeneer_SetImage();
                }
            }
            /// <summary>
            /// Called by the container when the element under the mouse changes. A null element
            /// clears cBtnUnderMouse, and only user-defined elements, which are NotesButtons, set
            /// it; text displays, track bars and unknown types show a message box.
            /// </summary>
            private void cEleUnderMouse_Change(object sender, EventArgs e)
            {
                IxnoBex.classSweepAndPrune_Element cEle = (IxnoBex.classSweepAndPrune_Element)sender;
                if (cEle == null)
                {
                    cBtnUnderMouse = null;
                }
                else
                {
                    switch (cEle.eSP_ObjectType)
                    {
                        case IxnoBex.enuSweepPrune_ObjectType.Button:
                            break;

                        case IxnoBex.enuSweepPrune_ObjectType.SlideRuler:
                            break;

                        case IxnoBex.enuSweepPrune_ObjectType.ListBox:
                            break;

                        case IxnoBex.enuSweepPrune_ObjectType.UserDefined:
                            // The button is read from the container's cEleUnderMouse rather than
                            // from the sender.
                            if (cEleUnderMouse != null) cBtnUnderMouse = (NotesButton)cEleUnderMouse.obj;
                            else cBtnUnderMouse = null;
                            break;

                        case IxnoBex.enuSweepPrune_ObjectType.TextBox:
                            break;
                        case IxnoBex.enuSweepPrune_ObjectType.TextDisplay:
                        case IxnoBex.enuSweepPrune_ObjectType.TrackBar:
                        default:
                            MessageBox.Show("This should not happen");
                            break;
                    }
                }
            }
            /// <summary>
            /// Widens the ruler to the panel when the panel grows but never narrows it, and resizes
            /// recVisible to the panel. The scrollable area ends at the last child's first button
            /// when there are at least two children, and matches the panel otherwise. A complete
            /// rebuild is then flagged for the next Draw.
            /// </summary>
            private void panelSPFileExplorer_SizeChanged(object sender, EventArgs e)
            {
                bool bolInProgress = BuildingInProgress;
                Building_Start();
                {

                    if (slideRuler.Width < this.Width)
                    {
                        slideRuler.Width = this.Width;
                        slideRuler._Draw(true);
                    }
                    recVisible = new Rectangle(recVisible.Left, recVisible.Top, this.Width, this.Height);

                    if (cParent != null &&
                        cParent.lstChildNotes.Count > 1 &&
                        cParent.lstChildNotes[cParent.lstChildNotes.Count - 1].lstButtons.Count > 0)
                        recSPArea = new Rectangle(0, 0, this.Width, cParent.lstChildNotes[cParent.lstChildNotes.Count - 1].lstButtons[0].recSP.Bottom);
                    else
                        recSPArea = new Rectangle(0, 0, this.Width, this.Height);

                    recVisible = new Rectangle(recVisible.Left, recVisible.Top, this.Width, this.Height);
                }
                if (!bolInProgress) Building_Complete();

                bolNeedsCompleteRebuild = true;
                NeedsToBeRedrawn = true;
                this.Refresh();
            }

            /// <summary>
            /// Moves the visible window's top to the scroll value, never above 0, and keeps the
            /// ruler at the top of that window so the header stays in view as rows scroll. This
            /// method opens and completes its own batch unconditionally, and placeObjects needs the
            /// group box instance.
            /// </summary>
            private void scrollBar_ValueChanged(object sender, EventArgs e)
            {

                if (slideRuler != null)
                {
                    Building_Start();
                    {
                        IxnoBex.classScrollBar sb = (IxnoBex.classScrollBar)sender;
                        recVisible = new Rectangle(recVisible.Left, sb.Value, recVisible.Width, recVisible.Height);
                        if (recVisible.Top < 0) recVisible = new Rectangle(recVisible.Left, 0, recVisible.Width, recVisible.Height);

                        slideRuler.cEle.rec = new Rectangle(recVisible.Left, recVisible.Top, this.Width, slideRuler.recDraw.Height);

                        slideRuler.BringToFront();
                        Repaint();
                    }
                    Building_Complete();
                }
                groupboxFileExplorer.instance.placeObjects();
            }
            #region FONT
            static Font _fntNotes = new Font("courier", 72);
            public static Font fntNotes
            {
                get
                {
                    return _fntNotes;
                }
                set
                {
                    if (_fntNotes != value)
                    {
                        _fntNotes = value;
                        bolNeedsCompleteRebuild = true;
                    }
                }
            }
            #endregion

            #region Draw
            /// <summary>
            /// Chooses between a full rebuild, when the static flag is set, and draining the queue
            /// of buttons that need new text, then repaints either way. A full rebuild sets every
            /// button's text, so the queue is discarded with it.
            /// </summary>
            public void Draw()
            {

                if (bolNeedsCompleteRebuild)
                {
                    Buttons_Rebuild();
                    lstButtonsNeedUpdating.Clear();
                    bolNeedsCompleteRebuild = false;
                }
                else if (lstButtonsNeedUpdating.Count > 0)
                {
                    Buttons_Update(ref lstButtonsNeedUpdating);
                }
                Repaint();
            }
            /// <summary>
            /// Filled by Button_NeedsUpdating and drained in order by Buttons_Update; a button
            /// queued twice is processed twice.
            /// </summary>
            public static List<NotesButton> lstButtonsNeedUpdating = new List<NotesButton>();
            public static void Button_NeedsUpdating(ref NotesButton btn)
            {
                lstButtonsNeedUpdating.Add(btn);
            }

            public static bool bolNeedsCompleteRebuild = true;
            #endregion
            /// <summary>
            /// Drains the static lstButtonsNeedUpdating queue, the list Draw passes in, removing
            /// each button before updating its text. An exception stops the drain and leaves the
            /// remaining buttons queued. Does nothing without a parent.
            /// </summary>
            public void Buttons_Update(ref List<NotesButton> lstBtnsToUpdate)
            {
                Color colorBackDull = Color.White;
                if (cParent == null) return;
                formWordinator_Flash.instance.TopMost = false;

                #region Do work
                Building_Start();
                {
                    try
                    {
                        while (lstButtonsNeedUpdating.Count > 0)
                        {
                            NotesButton btn = lstButtonsNeedUpdating[0];
                            lstButtonsNeedUpdating.RemoveAt(0);


                            classNotesInfo note = btn.Note;
                            // A button whose note is null or has no Heading leaves the queue
                            // without new text.
                            if (note != null && note.Heading != null)
                            {
                                note.setButtonText(ref btn);
                            }
                        }
                    }
                    catch (System.Exception e)
                    {

                    }

                    slideRuler.BringToFront();
                }
                Building_Complete();

                #endregion
            }
            /// <summary>
            /// Lays out the grid from scratch. The element list is cleared, the ruler is re-added
            /// at the top of the visible window, and each child of cParent gets a row with one
            /// button per enuNotesButtons value, placed left to right. Existing buttons are reused
            /// and missing ones appended, so lstButtons[j] is the button for field j. Does nothing
            /// without a parent.
            /// </summary>
            public void Buttons_Rebuild()
            {
                Color colorBackDull = Color.White;

                if (cParent == null) return;

                // Button height is the height of "BCD" in fntNotes plus one, while rows are spaced
                // by the height measured for "MMM".
                Size szBtn = TextRenderer.MeasureText("BCD", fntNotes);
                IxnoBex.SPContainer cCont = this;
                bool bolInProgress = BuildingInProgress;
                #region Button Height
                Size szText = TextRenderer.MeasureText("MMM", fntNotes);
                int intBtnHeight = szText.Height;
                #endregion
                formWordinator_Flash.instance.TopMost = false;

                int intWidth = 0;

                Building_Start();
                #region Do work
                Point ptLoc;
                ptLoc = new Point();
                try
                {
                    int intNumTabs = Enum.GetNames(typeof(enuNotesButtons)).Length;
                    lstElements.Clear();

                    IxnoBex.classSweepAndPrune_Element cEleButtonUnderMouse = cEleUnderMouse;

                    // The ruler is re-added before any button, so its element comes first in the
                    // list.
                    Add(ref slideRuler);
                    slideRuler.cEle.rec = new Rectangle(recVisible.Left, recVisible.Top, this.Width, intBtnHeight);
                    intWidth = slideRuler.cEle.rec.Width;

                    // Rows start just below the ruler's height.
                    ptLoc = new Point(0, slideRuler.recSP.Height);
                    IxnoBex.classSweepAndPrune_Element cEleFirstInRow = null;
                    for (int i = 0; i < cParent.lstChildNotes.Count; i++)
                    {
                        classNotesInfo cNoteInfoChild = cParent.lstChildNotes[i];
                        ptLoc.X = 0;
                        NotesButton btnNew = null;
                        for (int j = 0; j < intNumTabs; j++)
                        {
                            enuNotesButtons enumBtn = (enuNotesButtons)j;
                            // Buttons are created only for indices past the end of the note's
                            // list, each getting its note, field and btn_Click before it is laid
                            // out.
                            if (j >= cNoteInfoChild.lstButtons.Count)
                            {
                                btnNew = new NotesButton(ref cCont);
                                cNoteInfoChild.lstButtons.Add(btnNew);
                                btnNew.Note = cNoteInfoChild;
                                btnNew.eButtonType = (enuNotesButtons)j;
                                btnNew.MouseClick = btn_Click;
                            }
                            else
                            {
                                btnNew = cNoteInfoChild.lstButtons[j];
                            }

                            #region Button Updating
                            btnNew.Font = fntNotes;
                            btnNew.AutoSize = false;
                            btnNew.eHighLight = cNoteInfoChild.eHighLight;

                            if (cEleFirstInRow == null)
                            {
                                cEleFirstInRow = btnNew.cEle;
                            }
                            lstElements.Add(btnNew.cEle);

                            if (cNoteInfoChild != null && cNoteInfoChild.Heading != null)
                            {
                                cNoteInfoChild.setButtonText(ref btnNew);
                            }

                            btnNew.cEle.Name = cNoteInfoChild.Title + ":" + btnNew.Text;
                            // Column j's width comes from TabWidths[j], so TabWidths needs an
                            // entry for every field.
                            btnNew.Size = new Size(cParent.TabWidths[j], szBtn.Height + 1);

                            #region Work in cParent.TabsWidths
                            btnNew.Location = ptLoc;
                            btnNew.cEle.rec = new Rectangle(ptLoc, btnNew.Size);
                            #endregion

                            // x advances by each column's width: with widths 20, 56 and 44, the
                            // first three buttons start at 0, 20 and 76, and the next at 120.
                            ptLoc.X += cParent.TabWidths[(int)btnNew.eButtonType];
                            #endregion
                        }

                        // The area width is the larger of the ruler width and the widest row.
                        if (ptLoc.X > intWidth) intWidth = ptLoc.X;
                        ptLoc.Y += intBtnHeight;

                    }

                    if (lbxPOVList.Visible) lbxPOVList.BringToFront();
                    if (slideRuler.tabGrab != null) slideRuler.BringToFront();
                }
                catch (Exception ex)
                {

                }
                #endregion
                // The scrollable area ends one row plus one pixel below the last row: rows of
                // height 20 starting at y 20, three of them, give a bottom of 80 + 20 + 1 = 101.
                recSPArea = new Rectangle(0, 0, intWidth, ptLoc.Y + intBtnHeight + 1);
                recVisible = new Rectangle(recVisible.Left, recVisible.Top, this.Width, this.Height);

                if (rtxEditNote.Visible) rtxEditNote.BringToFront();

                slideRuler.BringToFront();
                Building_Complete();
                pnlParent.picVeneer_SetImage();
            }
            /// <summary>
            /// Moves the visible window toward the edited note's first button and marks the
            /// container for redraw. If the button's top plus one window height is still above the
            /// area bottom, the window top becomes the area bottom minus the window height.
            /// Otherwise it becomes 0, or, past the first window height, the button's top minus the
            /// ruler height. Example: bottom 1000, window 300, button at 900 gives 900 minus the
            /// ruler height.
            /// </summary>
            public void ScrollToCaret()
            {
                bool bolInProgress = BuildingInProgress;
                Building_Start();
                {
                    if (groupboxFileExplorer.panelSPFileExplorer_Controls.NoteEdit != null)
                    {
                        IxnoBex.classSweepAndPrune_Element cEle =
                        groupboxFileExplorer.panelSPFileExplorer_Controls.NoteEdit.lstButtons[0].cEle;
                        if (cEle.recSP.Y + recVisible.Height < recSPArea.Bottom)
                        {
                            recVisible = new Rectangle(cEle.recSP.X, recSPArea.Bottom - recVisible.Height, recVisible.Width, recVisible.Height);
                        }
                        else
                        {
                            if (cEle.recSP.Y < recVisible.Height)
                                recVisible = new Rectangle(cEle.recSP.X, 0, recVisible.Width, recVisible.Height);
                            else
                                recVisible = new Rectangle(cEle.recSP.X, cEle.recSP.Y - slideRuler.recSP.Height, recVisible.Width, recVisible.Height);

                        }
                        NeedsToBeRedrawn = true;
                    }

                }
                if (!bolInProgress) Building_Complete();


            }
            #region NoteEdit
            public classNotesInfo NoteEdit
            {
                get
                {
                    return groupboxFileExplorer.panelSPFileExplorer_Controls.NoteEdit;
                }
                set
                {
                    groupboxFileExplorer.panelSPFileExplorer_Controls.NoteEdit = value;
                }
            }
            #endregion

            #region Tab Width
            /// <summary>
            /// An int with a validity flag; a new instance starts valid.
            /// </summary>
            public class classTabWidth
            {
                int intValue = 0;
                bool bolValid = false;
                public int Value
                {
                    get
                    {
                        return intValue;
                    }
                    set
                    {
                        intValue = value;
                    }
                }
                public bool Valid
                {
                    get
                    {
                        return bolValid;
                    }
                    set
                    {
                        bolValid = value;
                    }
                }
                public classTabWidth(int Value)
                {
                    this.Value = Value;
                    bolValid = true;
                }
                /// <summary>
                /// Wraps each width in array order; an empty array gives an empty list.
                /// </summary>
                public static List<classTabWidth> getList(int[] intWidths)
                {
                    List<int> lstWidths = intWidths.ToList();
                    List<classTabWidth> lstRet = new List<classTabWidth>();
                    while (lstWidths.Count > 0)
                    {
                        lstRet.Add(new classTabWidth(lstWidths[0]));
                        lstWidths.RemoveAt(0);
                    }
                    return lstRet;
                }
            }
            #endregion

            #region Button Object
            /// <summary>
            /// One grid cell: a container button tied to a note and a field. Its sweep-and-prune
            /// element is tagged UserDefined and points back at the button, so hit-tests can return
            /// it.
            /// </summary>
            public class NotesButton : IxnoBex.Button
			{
				enuHighlightStyle _eHighlightStyle = enuHighlightStyle.none;
				public enuNotesButtons eButtonType = enuNotesButtons.Title;
				public classNotesInfo Note = null;

				/// <summary>
				/// Chapter buttons take the note's heading colours whatever the style, so they need
				/// a non-null Note. Other fields map the style to a fixed colour pair, with a
				/// border only for search results and the edited note.
				/// </summary>
				public enuHighlightStyle eHighLight
				{
					get
					{
						return _eHighlightStyle;
					}
					set
					{
						_eHighlightStyle = value;
						if (eButtonType == enuNotesButtons.ChapterNumber)
						{
							Colors_Set(false, Note.clrBack_Heading, Note.clrFore_Heading);
						}
						else
						{
							switch (eHighLight)
							{
								case enuHighlightStyle.SearchResult:
									Colors_Set(true, Color.DarkGreen, Color.White);
									break;
								case enuHighlightStyle.EditNote:
									Colors_Set(true, Color.DarkBlue, Color.Yellow);
									break;
								case enuHighlightStyle.Visible:
									Colors_Set(false, Color.Tan, Color.Black);
									break;
								case enuHighlightStyle.POV_Highlight:
									Colors_Set(false, Color.Yellow, Color.DarkBlue);
									break;
								case enuHighlightStyle.FocusedRTX:
									Colors_Set(false, Color.LightBlue, Color.Black);
									break;
								case enuHighlightStyle.underMouse:
									Colors_Set(false, Color.LightGray, Color.Black);
									break;
								default:
									Colors_Set(false, Color.White, Color.Black);
									break;
							}
						}
					}
				}

				/// <summary>
				/// Sets the normal and highlighted colour pairs with the highlight pair swapped, so
				/// the highlight foreground equals the normal background. It runs inside the main
				/// form's pnlFileExplorer build batch and marks the element for redraw; BorderWidth
				/// is set to 2 only when a border is turned on.
				/// </summary>
				void Colors_Set(bool bolDrawBorder, Color clrBack, Color clrFore)
				{
					bool bolInProgress = formWordinator.pnlFileExplorer.BuildingInProgress;
					formWordinator.pnlFileExplorer.Building_Start();

					DrawBorder = bolDrawBorder;
					if (bolDrawBorder) BorderWidth = 2;

					BackColor = ForeColor_Highlight = BackColor_Dull = clrBack;
					ForeColor = ForeColor_Dull = BackColor_Highlight = clrFore;

					cEle.NeedsToBeRedrawn = true;

					if (!bolInProgress) formWordinator.pnlFileExplorer.Building_Complete();
				}

				/// <summary>
				/// Tagging the element UserDefined and storing this button in cEle.obj is what lets
				/// cEleUnderMouse_Change, Pic_MouseClick and Repaint cast hits back to NotesButton.
				/// Buttons_Rebuild later replaces the MouseClick set here with btn_Click.
				/// </summary>
				public NotesButton(ref IxnoBex.SPContainer SPContainer)
					: base(ref SPContainer)
				{
					MouseDoubleClick = MouseDoubleLocal_Click;
					MouseClick = MouseLocal_Click;
					this.SPContainer = SPContainer;

					cEle.eSP_ObjectType = IxnoBex.enuSweepPrune_ObjectType.UserDefined;
					eSP_ObjectType = IxnoBex.enuSweepPrune_ObjectType.UserDefined;

					cEle.obj = this;

					cEle.Name = "Label";
					cEle.eventDraw = eventDraw;

					BackColor = BackColor_Dull = ForeColor_Highlight = Color.White;
					ForeColor = ForeColor_Dull = BackColor_Highlight = Color.Black;
				}

				private void MouseLocal_Click(object sender, EventArgs e)
				{
				}

				/// <summary>
				/// A double-click calls Project_SetParent on this button's note when it has one.
				/// </summary>
				private void MouseDoubleLocal_Click(object sender, EventArgs e)
				{
					if (Note != null) Note.Project_SetParent();
				}

				/// <summary>
				/// Draws the button, then copies its whole image into the container at the
				/// element's draw rectangle through the panel instance.
				/// </summary>
				private void eventDraw(object sender, EventArgs e)
				{
					Draw(true);
					if (MyImage != null)
						panelSPFileExplorer.instance.DrawImage(MyImage, cEle.recDraw, new Rectangle(0, 0, MyImage.Width, MyImage.Height));
				}

				#region Color Stuff
				/// <summary>
				/// Holds a foreground and background colour pair; the constructor takes the
				/// foreground first.
				/// </summary>
				public class classColorDisplay_Item
				{
					public Color BackColor = Color.White;
					public Color ForeColor = Color.Black;
					public classColorDisplay_Item(Color fore, Color back)
					{
						ForeColor = fore;
						BackColor = back;
					}
				}
				#endregion
			}
			#endregion
		}
		#endregion
		#endregion
	}
}
