/*
 * Numeric up-down drawn into the SweepPrune_Object image: Value shows as right-aligned digits, one
 * digit position can be highlighted from a mouse point, and scrolling changes Value by that
 * position's power of ten. Min and Max keep each other ordered, clamp Value and recompute
 * intNumPlaces, the digit count of the larger absolute bound, which limits highlight positions.
 * Cell size comes from measuring '#' with the static helpers and is refreshed when Font changes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace IxnoBex
{
	public class numericUpDown : SweepPrune_Object
	{
		private string strHeading = "";

		private bool bolAllowLooping = false;

		private int intValue = 0;
		private EventHandler _eventValueChanged = null;
		private int intMin = 0;
		private int intMax = 100;
		private int intHighlightIndex = -1;

		private int intRightTab = 5;
		private int _intNumPlaces = 0;
		private Size _szChar = new Size(10, 10);

		public numericUpDown(ref SPContainer SPContainer) : base(ref SPContainer)
		{
			this.SPContainer = SPContainer;
			numericUpDown nudThis = this;
			// Registers with the container before the digit count and cell size are computed.
			this.SPContainer.Add(ref nudThis);
			NumPlaces_Set();
			szChar_Set();
		}

		public string Heading
		{
			get
			{
				return (strHeading);
			}

			set
			{
				// Drawn at the left edge, vertically centred, on every Draw.
				strHeading = value;
				cEle.NeedsToBeRedrawn = true;
			}
		}

		public bool AllowLooping
		{
			get
			{
				return (bolAllowLooping);
			}

			set
			{
				// When set, stepping past one bound lands on the other.
				bolAllowLooping = value;
			}
		}

		public override Font Font
		{
			get
			{
				return (_Font);
			}

			set
			{
				// Recomputes the cell size but, unlike the base setter, does not flag a redraw.
				_Font = value;
				szChar_Set();
			}
		}

		public int Value
		{
			get
			{
				return (intValue);
			}
			set
			{
				if (value < Min)
					value = Min;
				else if (value > Max)
					value = Max;

				if (intValue != value)
				{
					// ValueChanged fires before the redraw flag is set.
					intValue = value;
					if (_eventValueChanged != null)
						_eventValueChanged(this, new EventArgs());
					cEle.NeedsToBeRedrawn = true;
				}
			}
		}

		public EventHandler ValueChanged
		{
			get
			{
				return(_eventValueChanged);
			}

			set
			{
				_eventValueChanged = value;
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
				// Raising Min to or above Max first pushes Max to value + 1, e.g. Max 100 and Min
				// = 100 gives Max 101; Value is then raised to Min if below it.
				if (value >= Max)
					Max = value + 1;
				intMin = value;
				if (Value < Min)
					Value = Min;
				NumPlaces_Set();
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
				if (value <= Min)
					Min = value - 1;
				intMax = value;
				if (Value > Max)
					Value = Max;
				NumPlaces_Set();
			}
		}

		public override string Text
		{
			get
			{
				// Reads as Value's decimal string, not the stored text.
				return (Value.ToString());
			}
		}

		public void Highlight(Point ptMouse)
		{
			HighlightIndex = IndexFromPoint(ptMouse);
		}

		private int HighlightIndex
		{
			get
			{
				return (intHighlightIndex);
			}

			set
			{
				if (intHighlightIndex != value)
				{
					// Positions count from the right, 0 being the units; values from 0 to
					// intNumPlaces inclusive are kept, anything else becomes -1.
					if (value <= intNumPlaces && value >= 0)
					{
						intHighlightIndex = value;
					}
					else
						intHighlightIndex = -1;
					cEle.NeedsToBeRedrawn = true;
				}
			}
		}

		public void Scroll_Down()
		{
			if (intHighlightIndex < 0)
				return;
			// Steps by 10^index, e.g. index 1 turns 37 into 27; going below Min lands on Max when
			// looping, else Min.
			int intX = (int)(Math.Pow(10.0, (double)intHighlightIndex));
			int intV = Value - intX;
			if (intV < Min)
				Value = AllowLooping ? (Max) : (Min);
			else
				Value = intV;
		}

		public void Scroll_Up()
		{
			if (intHighlightIndex < 0)
				return;
			int intX = (int)(Math.Pow(10.0, (double)intHighlightIndex));
			int intV = Value + intX;
			if (intV > Max)
				Value = AllowLooping ? (Min) : (Max);
			else
				Value = intV;
		}


		public int intNumPlaces
		{
			get
			{
				return(_intNumPlaces);
			}

			set
			{
				_intNumPlaces = value;
			}
		}

		private void NumPlaces_Set()
		{
			// E.g. Min -250 and Max 100 give 250, so three places.
			int intMinAbs = Math.Abs(Min);
			int intMaxAbs = Math.Abs(Max);
			int intMinMax = (intMinAbs > intMaxAbs) ? intMinAbs : intMaxAbs;
			string strIMM = intMinMax.ToString();
			intNumPlaces = strIMM.Length;
		}

		public Size szChar
		{
			get
			{
				return(_szChar);
			}

			set
			{
				_szChar = value;
			}
		}

		private void szChar_Set()
		{
			szChar = new Size(SweepPrune_Object.getCharWidth('#', Font), SweepPrune_Object.getCharHeight('#', Font));
		}

		private int IndexFromPoint(Point pt)
		{
			// Counts cells leftward from the right edge less intRightTab; with Width 100 and cells
			// 10 wide, x = 90 gives (100-90-5)/10 = 0 and x = 80 gives 1. Truncation toward zero
			// also maps points just right of the margin to 0.
			int indx = (Width - pt.X - intRightTab) / szChar.Width;
			if (indx >= intNumPlaces || indx < 0)
				indx = -1;
			return (indx);
		}

		public override void Draw()
		{
			// Unlike the base Draw, nothing is drawn unless flagged, and the minimum size is
			// 10×10.
			if (!cEle.NeedsToBeRedrawn || this.SPContainer.BuildingInProgress) return;
			if (recSP.Width < 10 || recSP.Height < 10) return;
			Bitmap bmp = new Bitmap(recSP.Width, recSP.Height);
			int digit = 0;
			bool bolNeg = Value < 0;
			int intVal = Math.Abs(Value);


			using (Graphics G = Graphics.FromImage(bmp))
			{
				if (BackgroundImage != null)
					G.DrawImage(BackgroundImage, new Rectangle(0, 0, bmp.Width, bmp.Height),
						new Rectangle(0, 0, BackgroundImage.Width, BackgroundImage.Height), GraphicsUnit.Pixel);
				else					
					G.FillRectangle(sbrBackColor, new RectangleF(0.0f, 0.0f, bmp.Width, bmp.Height));

				// The do-while draws at least one digit, so zero shows as "0"; each pass takes the
				// lowest digit and draws it inverted when its cell is highlighted.
				do
				{
					int intX = intVal % 10;
					if (Heading.Length > 0)
					{
						Size szHeading = TextRenderer.MeasureText(Heading, Font);
						Point ptHeading = new Point(0, (Height - szHeading.Height) / 2);
						G.DrawString(Heading, Font, sbrForeColor, ptHeading);
					}
					// Cell x is Width - (1 + digit) × cell width - intRightTab; with Width 100 and
					// cell 10, digit 0 sits at 85 and digit 1 at 75.
					Point pt = new Point(Width - (1 + digit) * szChar.Width - intRightTab, (bmp.Height - szChar.Height) / 2);
					G.FillRectangle((digit == intHighlightIndex) ? sbrForeColor : sbrBackColor,
						new RectangleF(pt.X, 0.0f, szChar.Width, bmp.Height));
					string str = intX.ToString();

					G.DrawString(str, Font, (digit == intHighlightIndex) ? sbrBackColor : sbrForeColor, pt);
					intVal /= 10;
					++digit;
				}
				while (intVal > 0);
				// A highlighted position left of the last drawn digit still gets its filled cell,
				// up to intNumPlaces.
				for (int i = digit; i <= intNumPlaces; i++)
				{
					if (i == intHighlightIndex)
					{
						Point pt = new Point(Width - (1 + i) * szChar.Width - intRightTab, (bmp.Height - szChar.Height) / 2);
						G.FillRectangle(sbrForeColor, new RectangleF(pt.X, 0.0f, szChar.Width, bmp.Height));
					}
				}
				if (bolNeg)
				{
					// The minus sits one cell left of the last digit with a 4 pixel offset, e.g.
					// Width 100, cell 10 and two digits give x = 66.
					Point ptMinus = new Point(Width - (1 + digit) * szChar.Width - 4, (bmp.Height - szChar.Height) / 2);
					G.DrawString("-", Font, sbrForeColor, ptMinus);
				}
			}

			MyImage = bmp;
		}
	}
}
