/*
 * Holds scroll bar state and draws only its arrow images: Value clamped to Min..Max, small and
 * large steps, thickness, grab state and drawing rectangles set from outside. Changes are
 * announced through two public delegates: ValueChanged for the value, suppressed while
 * SPContainer.Scrolling_Override is set, and NeedsToBeDrawn for anything affecting appearance.
 * Arrow bitmaps are built lazily from the container's colors and cached until Arrow_Reset or a
 * Thickness change. Showing or hiding sets the container's RecVisible_Changed flag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IxnoBex
{
	public class classScrollBar
	{
		private static int intIDCounter = 0;
		public int ID { get { return intID; } }

		public EventHandler NeedsToBeDrawn = null;
		public EventHandler ValueChanged = null;

		private int intID = intIDCounter++;

		public SPContainer SPContainer = null;

		private Bitmap _bmpArrow_Base = null;
		private Bitmap _bmpArrow_Down = null;
		private Bitmap _bmpArrow_Left = null;
		private Bitmap _bmpArrow_Right = null;

		private Rectangle _recArrow_Up = new Rectangle(0, 0, 10, 10);
		private Rectangle _recArrow_Down = new Rectangle(0, 0, 10, 10);
		private Rectangle _recArrow_Left = new Rectangle(0, 0, 10, 10);
		private Rectangle _recArrow_Right = new Rectangle(0, 0, 10, 10);

		private bool bolVisible = false;
		private int intValue = 0;
		private int intMin = 0;
		private int intMax = 100;
		private int intLargeChange = 10;
		private int intSmallChange = 1;
		private int intThickness = 12;

		public Point ptGrab = new Point();
		private bool bolGrabbed = false;

		private Rectangle _recDraw = new Rectangle();
		private Rectangle _recSliderDraw = new Rectangle();

		public classScrollBar(ref SPContainer SPContainer)
		{
			this.SPContainer = SPContainer;
		}

		//
		// Arrow
		//
		private Bitmap bmpArrow_Base
		{
			get
			{
				// Built once as an upward arrow Thickness wide and 10 tall; with Thickness 12 the
				// triangle runs from apex (6,2) to base corners (9,7) and (2,7). Colors are read
				// only at creation, so a container color change shows after Arrow_Reset.
				if (_bmpArrow_Base == null)
				{
					_bmpArrow_Base = new Bitmap(Thickness, 10);
					using (Graphics G = Graphics.FromImage(_bmpArrow_Base))
					{
						G.FillRectangle(new SolidBrush(BackColor), new Rectangle(0, 0, _bmpArrow_Base.Width, _bmpArrow_Base.Height));
						Pen P = new Pen(ForeColor);
						G.DrawRectangle(P, new Rectangle(0, 0, _bmpArrow_Base.Width - 1, _bmpArrow_Base.Height - 1));
						int intStd = 2;
						Point ptA = new Point(_bmpArrow_Base.Width / 2, intStd);
						Point ptB = new Point(intStd, _bmpArrow_Base.Height - intStd - 1);
						Point ptC = new Point(_bmpArrow_Base.Width - intStd - 1, _bmpArrow_Base.Height - intStd - 1);
						Point[] ptAr = { ptA, ptC, ptB, ptA };
						G.DrawPolygon(P, ptAr);
					}
				}

				return (_bmpArrow_Base);
			}
		}

		/// <summary>
		/// The up arrow is the base bitmap itself, not a copy.
		/// </summary>
		public Bitmap bmpArrow_Up { get { return (bmpArrow_Base); } }

		public Bitmap bmpArrow_Down
		{
			get
			{
				if (_bmpArrow_Down == null)
				{
					_bmpArrow_Down = new Bitmap(bmpArrow_Base);
					_bmpArrow_Down.RotateFlip(RotateFlipType.Rotate180FlipNone); // libgdiplus leaves Rotate180FlipX undone
				}

				return (_bmpArrow_Down);
			}
		}

		public Bitmap bmpArrow_Left
		{
			get
			{
				if (_bmpArrow_Left == null)
				{
					// Rotated copies of the base; after a 90 or 270 degree turn the bitmap is 10
					// wide and Thickness tall.
					_bmpArrow_Left = new Bitmap(bmpArrow_Base);
					_bmpArrow_Left.RotateFlip(RotateFlipType.Rotate270FlipNone);
				}

				return (_bmpArrow_Left);
			}
		}

		public Bitmap bmpArrow_Right
		{ get
			{
				if (_bmpArrow_Right == null)
				{
					_bmpArrow_Right = new Bitmap(bmpArrow_Base);
					_bmpArrow_Right.RotateFlip(RotateFlipType.Rotate90FlipNone);
				}

				return (_bmpArrow_Right);
			}
		}

		public Rectangle recArrow_Up { get { return (_recArrow_Up); } set { _recArrow_Up = value; } }
		public Rectangle recArrow_Down { get { return (_recArrow_Down); } set { _recArrow_Down = value; } }
		public Rectangle recArrow_Left { get { return (_recArrow_Left); } set { _recArrow_Left = value; } }
		public Rectangle recArrow_Right { get { return (_recArrow_Right); } set { _recArrow_Right = value; } }

		/// <summary>
		/// Clears the cached arrows so the next access rebuilds them with the current Thickness and
		/// colors.
		/// </summary>
		public void Arrow_Reset()
		{
			_bmpArrow_Base = null;
			_bmpArrow_Left = null;
			_bmpArrow_Right = null;
			_bmpArrow_Down = null;
		}

		//
		// Colors
		//
		private Color BackColor { get { if (this.SPContainer != null) return (this.SPContainer.BackColor); else return (Color.White); } }
		
		/// <summary>
		/// Falls back to black when no container is set, as BackColor falls back to white.
		/// </summary>
		private Color ForeColor { get { if (this.SPContainer != null) return (this.SPContainer.ForeColor); else return (Color.Black); } }

		public bool Visible
		{
			get
			{
				return (bolVisible);
			}

			set
			{
				if (bolVisible != value)
				{
					bolVisible = value;
					this.SPContainer.RecVisible_Changed = true;
				}
			}
		}

		public void ScrollUp()
		{ 
			// Up means a lower Value; all four step methods go through the Value setter, so
			// clamping and events apply.
			Value -= SmallChange;
		}

		public void ScrollDown()
		{ 
			Value += SmallChange;
		}

		public void StepUp()
		{ 
			Value -= LargeChange;
		}

		public void StepDown() 
		{ 
			Value += LargeChange;
		}

		public int Value
		{
			get
			{
				return (intValue);
			}

			set
			{
				// Clamped before comparing, e.g. with Min 0 and Max 100, setting 105 stores 100
				// and fires nothing if Value was already 100. NeedsToBeDrawn still fires while
				// ValueChanged is suppressed.
				if (value < Min)
					value = Min;
				else if (value > Max)
					value = Max;

				if (intValue != value)
				{
					intValue = value;
					if (ValueChanged != null && !this.SPContainer.Scrolling_Override)
						ValueChanged(this, new EventArgs());
					if (NeedsToBeDrawn != null)
						NeedsToBeDrawn(this, new EventArgs());
				}
			}


		}

		public int Min
		{
			get
			{
				return (intMin);
			}

			set
			{
				// Min is always stored; if Max is now below it, Max becomes Min + 1, e.g. Min 150
				// over Max 100 gives Max 151. Value is not re-clamped until its next assignment.
				if (intMin != value)
					intMin = value;
				if (intMax < intMin)
					Max = intMin + 1;
			}
		}

		public int Max
		{
			get
			{
				return (intMax);
			}

			set
			{
				// Mirror of Min: setting Max 50 with Min 80 gives Min 49; Min equal to Max is
				// allowed.
				intMax = value;
				if (intMin > intMax)
					Min = Max - 1;
			}
		}

		public int LargeChange
		{
			get
			{
				return (intLargeChange);
			}

			set
			{
				if (intLargeChange != value)
				{
					intLargeChange = value;
					if (NeedsToBeDrawn != null)
						NeedsToBeDrawn(this, new EventArgs());
				}
					
			}
		}

		public int SmallChange
		{
			get
			{
				return (intSmallChange);
			}

			set
			{
				if (intSmallChange != value)
				{
					intSmallChange = value;
					if (NeedsToBeDrawn != null)
						NeedsToBeDrawn(this, new EventArgs());
				}
			}
		}

		public int Thickness
		{
			get
			{
				return (intThickness);
			}

			set
			{
				if (intThickness != value)
				{
					intThickness = value;
					// The base arrow width comes from Thickness, so the cached arrows are dropped.
					Arrow_Reset();
					if (NeedsToBeDrawn != null)
						NeedsToBeDrawn(this, new EventArgs());
				}
			}
		}

		public bool Grabbed { get { return (bolGrabbed); } set { bolGrabbed = value; } }

		public Rectangle recDraw
		{
			get
			{
				return (_recDraw);
			}

			set
			{
				_recDraw = value;
			}
		}

		public Rectangle recSliderDraw
		{
			get
			{
				return (_recSliderDraw);
			}

			set
			{
				// Each side is raised to at least Thickness, e.g. with Thickness 12 a 12×3 slider
				// becomes 12×12.
				_recSliderDraw = value;
				if (_recSliderDraw.Height < Thickness)
					_recSliderDraw.Height = Thickness;
				if (_recSliderDraw.Width < Thickness)
					_recSliderDraw.Width = Thickness;
			}
		}
	}
}
