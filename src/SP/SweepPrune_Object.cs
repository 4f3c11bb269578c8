/*
 * Wraps a classSweepAndPrune_Element held in cEle, and caches a rendered bitmap of it. Most
 * geometry, color, visibility and menu members read or write that element, and each visible change
 * sets cEle.NeedsToBeRedrawn. The MyImage getter is the redraw point: when the cache is empty or
 * flagged, it calls the virtual Draw, which paints a new bitmap and stores it through the MyImage
 * setter, clearing the flag. Location and Size changes also call Reset on the element's
 * SPContainer. The constructor leaves cEle null, so it must be assigned before any member that
 * reads it is used.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace IxnoBex
{
	public class SweepPrune_Object
	{
		/// <summary>
		/// Shared by every instance; each new object takes the next value when its intID field
		/// initializer runs.
		/// </summary>
		private static int intIDCounter = 0;

		public int ID { get { return(intID); } }

		/// <summary>
		/// Measures one character by rendering 2^15 = 32768 copies and dividing the total width by
		/// that count, which spreads per-string padding and rounding across all copies; integer
		/// division truncates, e.g. 229376 / 32768 = 7.
		/// </summary>
		public static int getCharWidth(char c, Font fnt)
		{
			int intP = (int)(Math.Pow(2.0, 15.0));
			string str = "".PadRight(intP, c);
			int w = TextRenderer.MeasureText(str, fnt).Width / intP;
			return (w);
		}

		/// <summary>
		/// Doubling the string 15 times yields 2^15 copies, matching the divisor intP2, so the loop
		/// count and the divisor must change together; the padded length is str.Length × 32768
		/// characters.
		/// </summary>
		public static int getStringWidth(string str, Font fnt)
		{
			int intP = 15;
			int intP2 = (int)(Math.Pow(2.0, (double)intP));
			string strPadded = str;
			for (int i = 0; i < intP; i++)
				strPadded += strPadded;
			int w = TextRenderer.MeasureText(strPadded, fnt).Width / intP2;
			return (w);
		}

		/// <summary>
		/// Appending a line break and doubling 12 times gives 4096 lines, so dividing the measured
		/// height by 4096 yields one line's height including line spacing.
		/// </summary>
		public static int getCharHeight(char c, Font fnt)
		{
			string strX = c.ToString() + "\r\n";
			string str = strX;
			int intP = 12;
			int intP2 = (int)(Math.Pow(2.0, (double)(intP)));
			for (int i = 0; i < intP; i++)
				str += str;
			int h = TextRenderer.MeasureText(str, fnt).Height / intP2;
			return (h);
		}

		/// <summary>
		/// Same as getCharHeight but for a whole string; a string that holds its own line breaks
		/// yields the height of all its lines per copy.
		/// </summary>
		public static int getStringHeight(string str, Font fnt)
		{
			string strX = str + "\r\n";
			string str1 = strX;
			int intP = 12;
			int intP2 = (int)(Math.Pow(2.0, (double)(intP)));
			for (int i = 0; i < intP; i++)
			{
				str1 += str1;
			}
			int h = TextRenderer.MeasureText(str1, fnt).Height / intP2;
			return (h);
		}

		public SPContainer SPContainer = null;

		private int intID = intIDCounter++;

		public classSweepAndPrune_Element cEle = null;
		
		public System.Object Tag = null;
		public System.Object obj = null;


		private enuSweepPrune_ObjectType _eSP_ObjectType = enuSweepPrune_ObjectType._num;

		private Color clrForeColor_Dull = Color.Black;
		/// <summary>
		/// Kept in step with clrForeColor_Dull by the ForeColor_Dull setter and returned by
		/// sbrForeColor for drawing.
		/// </summary>
		private SolidBrush sbrForeColor_Dull = new SolidBrush(Color.Black);

		private Color clrForeColor_Highlight = Color.White;
		private SolidBrush sbrForeColor_Highlight = new SolidBrush(Color.White);


		private bool bolBackTransSPContainer = false;


		private Bitmap _bmpDull = null;
		private Bitmap _bmpHighlight = null;

		private EventHandler _GotFocus = null;
		private EventHandler _LostFocus = null;
		private EventHandler _Forecolor_Change = null;
		private EventHandler _Backcolor_Change = null;
		private MouseEventHandler _MouseEnter = null;
		private MouseEventHandler _MouseLeave = null;
		private MouseEventHandler _MouseMove = null;
		private MouseEventHandler _MouseDown = null;
		private MouseEventHandler _MouseUp = null;
		private MouseEventHandler _MouseClick = null;
		private MouseEventHandler _MouseDoubleClick = null;
		private MouseEventHandler _MouseWheel = null;
		private EventHandler _SizeChanged = null;
		private EventHandler _LocationChanged = null;
		private EventHandler _MyImage_Changed = null;
		private EventHandler _eventhandler_VisibilityChanged = null;

		private bool bolHighlight = false;


		private bool bolBlendIntoSPContainer = false;

		public string strText = "";
		public Font _Font = new Font("_", 8.0f);
		public Bitmap _MyImage = null;

		private Bitmap _bmpBackgroundImage = null;


		public static Size szDefault = new Size(100, 30);





		/// <summary>
		/// Only the container is stored; cEle must be set separately before colors, geometry or
		/// visibility are touched.
		/// </summary>
		public SweepPrune_Object(ref SPContainer SPContainer)
		{
			this.SPContainer = SPContainer;
		}

		public System.Windows.Forms.ContextMenu ContextMenu
		{
			get
			{
				return (cEle.ContextMenu);
			}

			set
			{
				cEle.ContextMenu = value;
			}
		}

		public enuSweepPrune_ObjectType eSP_ObjectType
		{
			get
			{
				return(_eSP_ObjectType);
			}

			set
			{
				_eSP_ObjectType = value;
			}
		}

		public Color ForeColor_Dull
		{
			get
			{
				return (clrForeColor_Dull);
			}

			set
			{
				// Comparing first keeps a repeated assignment of the same color from raising
				// Forecolor_Change or forcing a redraw.
				if (ForeColor_Dull != value)
				{
					sbrForeColor_Dull = new SolidBrush(value);
					clrForeColor_Dull = value;
					if (Forecolor_Change != null)
						Forecolor_Change(this, new EventArgs());

					cEle.NeedsToBeRedrawn = true;
				}
			}
		}

		public Color ForeColor_Highlight
		{
			get
			{
				return (clrForeColor_Highlight);
			}

			set
			{
				// Unlike ForeColor_Dull, this setter raises no change event.
				if (ForeColor_Highlight != value)
				{
					sbrForeColor_Highlight = new SolidBrush(value);
					clrForeColor_Highlight = value;

					cEle.NeedsToBeRedrawn = true;
				}
			}
		}

		/// <summary>
		/// Returns the dull brush whatever the Highlight state is.
		/// </summary>
		public SolidBrush sbrForeColor { get { return (sbrForeColor_Dull); } }

		public virtual Color ForeColor
		{
			get
			{
				return(ForeColor_Dull);
			}

			set
			{
				if (ForeColor != value)
				{
					ForeColor_Dull = value;

					// The color goes onto the element itself only for UserDefined objects, but
					// onto every child element in cEle.lstEle whatever the type.
					if (eSP_ObjectType == enuSweepPrune_ObjectType.UserDefined)
						cEle.ForeColor = value;

					for (int i = 0; i < cEle.lstEle.Count; i++)
					{
						classSweepAndPrune_Element cElex = cEle.lstEle.lst[i];
						cElex.ForeColor = value;
					}
					
					cEle.NeedsToBeRedrawn = true;
				}
			}
		}

		public bool BackTransSPContainer
		{
			get
			{
				return (bolBackTransSPContainer);
			}

			set
			{
				if (bolBackTransSPContainer != value)
				{
					bolBackTransSPContainer = value;
					cEle.NeedsToBeRedrawn = true;
				}
			}
		}

		/// <summary>
		/// The dull back color is stored on the element, not on this object, and its brush comes
		/// from cEle.sbrBackColor_Dull.
		/// </summary>
		public Color BackColor_Dull
		{
			get
			{
				return (cEle.BackColor);
			}

			set
			{
				if (cEle.BackColor != value)
				{
					cEle.BackColor = value;
					if (Backcolor_Change != null)
						Backcolor_Change(this, new EventArgs());

					cEle.NeedsToBeRedrawn = true;
				}
			}
		}

		public Color BackColor_Highlight
		{
			get
			{
				return (cEle.BackColor_Highlight);
			}

			set
			{
				if (BackColor_Highlight != value)
				{
					cEle.BackColor_Highlight = value;
					cEle.NeedsToBeRedrawn = true;
				}
			}
		}

		public SolidBrush sbrBackColor { get { return (cEle.sbrBackColor_Dull); } }

		public virtual Color BackColor
		{
			get
			{
				return(BackColor_Dull);
			}

			set
			{
				if (BackColor != value)
				{
					// Goes through BackColor_Dull so Backcolor_Change fires, then copies the color
					// to every child element.
					BackColor_Dull = value;
					for (int i = 0; i < cEle.lstEle.Count; i++)
					{
						classSweepAndPrune_Element cElex = cEle.lstEle.lst[i];
						cElex.BackColor = value;
					}
					
					cEle.NeedsToBeRedrawn = true;
				}
			}
		}

		public Bitmap bmpDull
		{
			get
			{
				return (_bmpDull);
			}

			// The previous bitmap is disposed before the new one is stored, so callers must not
			// keep using a replaced bitmap; assigning the bitmap already held disposes it.
			set
			{
				if (_bmpDull != null)
					_bmpDull.Dispose();
				_bmpDull = value;
			}
		}

		public Bitmap bmpHighlight
		{
			get
			{
				return (_bmpHighlight);
			}

			set
			{
				if (_bmpHighlight != null)
					_bmpHighlight.Dispose();
				_bmpHighlight = value;
			}
		}

		/// <summary>
		/// These handler properties only store a delegate; plain assignment replaces any earlier
		/// handler, while += on the property combines them.
		/// </summary>
		public EventHandler GotFocus
		{
			get
			{
				return (_GotFocus);
			}

			set
			{
				_GotFocus = value;
			}
		}

		public EventHandler LostFocus
		{
			get
			{
				return (_LostFocus);
			}

			set
			{
				_LostFocus = value;
			}
		}

		public EventHandler Forecolor_Change
		{
			get
			{
				return (_Forecolor_Change);
			}

			set
			{
				_Forecolor_Change = value;
			}
		}

		public EventHandler Backcolor_Change
		{
			get
			{
				return (_Backcolor_Change);
			}

			set
			{
				_Backcolor_Change = value;
			}
		}

		public MouseEventHandler MouseEnter
		{
			get
			{
				return (_MouseEnter);
			}

			set
			{
				_MouseEnter = value;
			}
		}

		public MouseEventHandler MouseLeave
		{
			get
			{
				return (_MouseLeave);
			}

			set
			{
				_MouseLeave = value;
			}
		}

		public MouseEventHandler MouseMove
		{
			get
			{
				return (_MouseMove);
			}

			set
			{
				_MouseMove = value;
			}
		}

		public MouseEventHandler MouseDown
		{
			get
			{
				return (_MouseDown);
			}

			set
			{
				_MouseDown = value;
			}
		}

		public MouseEventHandler MouseUp
		{
			get
			{
				return (_MouseUp);
			}

			set
			{
				_MouseUp = value;
			}
		}

		public MouseEventHandler MouseClick
		{
			get
			{
				return (_MouseClick);
			}

			set
			{
				_MouseClick = value;
			}
		}

		public MouseEventHandler MouseDoubleClick
		{
			get
			{
				return (_MouseDoubleClick);
			}

			set
			{
				_MouseDoubleClick = value;
			}
		}

		public MouseEventHandler MouseWheel
		{
			get
			{
				return (_MouseWheel);
			}

			set
			{
				_MouseWheel = value;
			}
		}

		public EventHandler Sizechanged
		{
			get
			{
				return (_SizeChanged);
			}

			set
			{
				_SizeChanged = value;
			}
		}

		public EventHandler LocationChanged
		{
			get
			{
				return (_LocationChanged);
			}

			set
			{
				_LocationChanged = value;
			}
		}

		public EventHandler MyImage_Changed
		{
			get
			{
				return (_MyImage_Changed);
			}

			set
			{
				_MyImage_Changed = value;
			}
		}

		public EventHandler eventhandler_VisibilityChanged
		{
			get
			{
				return (_eventhandler_VisibilityChanged);
			}

			set
			{
				_eventhandler_VisibilityChanged = value;
			}
		}

		public void BringToFront()
		{
			cEle.BringToFront();
		}

		public void SendToBack()
		{
			cEle.SendToBack();
		}

		public void Show()
		{
			Visible = true;
		}

		public void Hide()
		{
			Visible = false;
		}

		public Rectangle recSP
		{
			get
			{
				return (cEle.rec);
			}
		}

		public Rectangle recDraw
		{
			get
			{
				return (cEle.recDraw);
			}
		}

		/// <summary>
		/// Built from Location and Size, both read from cEle.rec, so its value matches recSP.
		/// </summary>
		public Rectangle recVisible
		{
			get
			{
				Rectangle rec = new Rectangle()
				{
					Location = Location,
					Size = Size
				};
				return(rec);
			}
		}

		public Point Location
		{
			get
			{
				return (cEle.rec.Location);
			}

			set
			{
				// Updates the rectangle and redraw flag before raising LocationChanged, so
				// handlers see the new position, and only then resets the container.
				if (cEle.rec.Location.X != value.X || cEle.rec.Top != value.Y)
				{
					cEle.rec = new Rectangle(value, cEle.rec.Size);
					cEle.NeedsToBeRedrawn = true;
					if (LocationChanged != null)
						LocationChanged(this, new EventArgs());
					cEle.SPContainer.Reset();
				}
			}

		}

		public int Left
		{
			get
			{
				return (cEle.rec.Left);
			}

			set
			{
				// Left and Top route through Location so the change event and container reset
				// still fire.
				Location = new Point(value, cEle.rec.Top);
			}
		}

		public int Right
		{
			get
			{
				return (cEle.rec.Right);
			}
		}

		public int Top
		{
			get
			{
				return (cEle.rec.Top);
			}

			set
			{
				Location = new Point(cEle.rec.Left, value);
			}
		}

		public int Bottom
		{
			get
			{
				return (cEle.rec.Bottom);
			}
		}

		public virtual int Width
		{
			get
			{
				return(cEle.rec.Width);
			}

			set
			{
				if (cEle.rec.Width != value)
				{
					// Width and Height route through Size for the same event, cache and reset
					// handling.
					Size = new Size(value, cEle.rec.Height);
				}
			}
		}

		public virtual int Height
		{
			get
			{
				return (cEle.rec.Height);
			}

			set
			{
				if (cEle.rec.Height != value)
				{
					Size = new Size(cEle.rec.Width, value);
				}
			}
		}

		public virtual Size Size
		{
			get
			{
				return (cEle.rec.Size);
			}

			set
			{
				if (cEle.rec.Width != value.Width || cEle.rec.Height != value.Height)
				{
					cEle.rec = new Rectangle(cEle.rec.Location, value);
					if (Sizechanged != null)
						Sizechanged(this, new EventArgs());
					// Dropping the cached image makes the next MyImage read redraw at the new
					// size.
					_MyImage = null;

					cEle.NeedsToBeRedrawn = true;

					cEle.SPContainer.Reset();
				}
			}
		}

		public bool Visible
		{
			get
			{
				return (cEle.Visible);
			}

			set
			{
				if (cEle.Visible != value)
				{
					// ListBox objects are brought to front on every visibility change, hiding as
					// well as showing.
					switch (cEle.eSP_ObjectType)
					{
						case (enuSweepPrune_ObjectType.ListBox):
							{
								BringToFront();
								break;
							}

						default:
							{
								break;
							}
					}
					// Raised before cEle.Visible changes, so a handler reading Visible still sees
					// the old value.
					if (eventhandler_VisibilityChanged != null)
					{
						eventhandler_VisibilityChanged(this, new EventArgs());
					}
					cEle.Visible = value;

					if (cEle.Visible)
					{
						switch (cEle.eSP_ObjectType)
						{
							// Showing a TextBox moves keyboard focus to the container's rtxFocus
							// control.
							case (enuSweepPrune_ObjectType.TextBox):
								{
									this.SPContainer.rtxFocus.Focus();
									break;
								}

							default:
								{
									break;
								}
						}
					}
				}
			}
		}

		public virtual bool Highlight
		{ 
			get
			{
				return (bolHighlight);
			}

			set
			{
				if (bolHighlight != value)
				{
					// Only marks for redraw; the base Draw does not read the highlight state.
					bolHighlight = value;
					cEle.NeedsToBeRedrawn = true;
				}
			}

		}

		public bool BlendIntoSPContainer
		{
			get
			{
				return (bolBlendIntoSPContainer);
			}

			set
			{
				if (bolBlendIntoSPContainer != value)
				{
					bolBlendIntoSPContainer = value;
					cEle.NeedsToBeRedrawn = true;
					// Walks the Parent chain so each enclosing element is redrawn as well.
					for (classSweepAndPrune_Element cElex = cEle.Parent; cElex != null; cElex = cElex.Parent)
						cElex.NeedsToBeRedrawn = true;
				}
			}
		}

		public virtual string Text
		{
			get
			{
				return (strText);
			}

			set
			{
				// A null value is ignored and the previous text kept.
				if (value != null)
				{
					strText = value;
					cEle.NeedsToBeRedrawn = true;
				}
			}
		}

		public virtual Font Font
		{
			get
			{
				return (_Font);
			}

			set
			{
				_Font = value;
				cEle.NeedsToBeRedrawn = true;
			}
		}

		public virtual Bitmap MyImage
		{
			get
			{
				// Redraws when nothing is cached or the element is flagged; MyImage_Changed fires
				// after any redraw attempt, even one where Draw returned early without a new
				// bitmap.
				if (_MyImage == null || ((cEle != null) && cEle.NeedsToBeRedrawn))
				{
					Draw();
					if (cEle != null)
						cEle.ImageRefreshed = true;

					if (MyImage_Changed != null)
						MyImage_Changed(this, new EventArgs());
				}

				return (_MyImage);
			}

			set
			{
				// Storing an image counts as a completed redraw, which is how Draw commits its
				// result.
				_MyImage = value;
				cEle.ImageRefreshed = true;
				cEle.NeedsToBeRedrawn = false;
			}
		}

		public Bitmap BackgroundImage
		{
			get
			{
				return (_bmpBackgroundImage);
			}

			set
			{
				// Copies the given bitmap, so the caller keeps ownership of its own; the copy also
				// becomes the cached image until the redraw flag set next causes a fresh Draw.
				if (_bmpBackgroundImage != null)
					_bmpBackgroundImage.Dispose();
				_bmpBackgroundImage = new Bitmap(value);
				MyImage = _bmpBackgroundImage;
				cEle.NeedsToBeRedrawn = true;
			}
		}



		public virtual void Draw()
		{
			// Exits while the container is building, when a cached image is still current, or when
			// the rectangle is narrower than 10 or has zero height, leaving any earlier image in
			// place.
			if (this.SPContainer.BuildingInProgress)
				return;
			if (!cEle.NeedsToBeRedrawn && _MyImage != null)
				return;
			if (cEle.rec.Width < 10 || cEle.rec.Height < 1)
				return;

			Bitmap bmp = new Bitmap(recSP.Width, recSP.Height);

			using (Graphics G = Graphics.FromImage(bmp))
			{
				// When blending, nothing is painted, so the new bitmap stays transparent and the
				// container shows through; otherwise the background image is drawn unscaled at the
				// origin or the back color fills the area.
				if (!BlendIntoSPContainer)
				{
					if (BackgroundImage != null)
						G.DrawImage(BackgroundImage, new Point(0, 0));
					else
						G.FillRectangle(sbrBackColor, new RectangleF(0.0f, 0.0f, bmp.Width, bmp.Height));
				}
			}

			MyImage = bmp;
		}
	}
}
