/*
 * Caches two small bitmaps per character, one drawn in the idle colors and one in the highlight
 * colors, so text can be built by copying images instead of drawing strings each time. Cached
 * entries live in a static binary tree rooted at cTree. get searches that tree and, on a miss,
 * measures the character with the shared font, renders both bitmaps and inserts the new node.
 * Every font or color setter that actually changes a value sets cTree to null, so later get calls
 * render characters again with the new settings. All of this state is static and shared by every
 * caller.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FileDialog_GUI
{
    /// <summary>
    /// Summary description for classCharImage.
    /// </summary>
    public class classCharImage
    {
        #region Static Functions
        /// <summary>
        /// Returns the node for a character, creating it on first request. The returned node is the
        /// one held in the tree, so its bitmaps are shared with every later call for the same
        /// character.
        /// </summary>
        public static classCharImage get(char chrSearch)
        {
            classCharImage cCI = search(chrSearch);

            if (cCI == null)
            {
                // Width is measured over 64 copies and divided back down so a single glyph's
                // rounding has little effect. For example, if the barred string measures 452 px
                // and "||" measures 4 px, the 448 px left gives 448 / 64 = 7, and the +1 makes the
                // cell 8 px wide.
                int MeasureTextForCharLength = 64;
                // between two bars, so that trailing spaces are measured too (Mono drops them)
                Size sizText = TextRenderer.MeasureText("|" + "".PadRight(MeasureTextForCharLength, chrSearch) + "|", font);
                // Subtracting the width of the two bars on their own leaves only the width of the
                // 64 repeated characters.
                sizText.Width -= TextRenderer.MeasureText("||", font).Width;
                Size sizRec = new Size(sizText.Width / MeasureTextForCharLength + 1, sizText.Height); 
                   
                cCI = new classCharImage();
                cCI.chr = chrSearch;
                cCI.bmp = new Bitmap(sizRec.Width, sizRec.Height);
                using (Graphics gfx = Graphics.FromImage(cCI.bmp))
                {
                    // Each bitmap is filled with its background first and the glyph is then drawn
                    // at the top-left corner. The idle and highlight versions differ only in their
                    // brushes.
                    gfx.FillRectangle(brBackgroundIdle, 0, 0, sizRec.Width, sizRec.Height);
                    gfx.DrawString(chrSearch.ToString(), font, brForegroundIdle, new Point(0, 0));
                }

                cCI.bmpHighlight = new Bitmap(sizRec.Width, sizRec.Height);
                using (Graphics gfx = Graphics.FromImage(cCI.bmpHighlight))
                {
                    gfx.FillRectangle(brBackgroundHighlight, 0, 0, sizRec.Width, sizRec.Height);
                    gfx.DrawString(chrSearch.ToString(), font, brForegroundHighlight, new Point(0, 0));
                }

                // Insert only runs after search has missed, so the character is not yet in the
                // tree.
                Insert(ref cCI);
            }
            return cCI;
        }

        /// <summary>
        /// Walks down from cTree. A node whose character is greater than the key sends the search
        /// right, and a smaller one sends it left. This is the same rule Insert uses, so the two
        /// stay consistent. Returns null when the tree is empty or the key is absent.
        /// </summary>
        private static classCharImage search(char chrSearch)
        {
            classCharImage cCI = cTree;
            while (cCI != null)
	        {
                if (cCI.chr > chrSearch)
                    cCI = cCI.cLinks.right;
	            else if (cCI.chr < chrSearch)
                    cCI = cCI.cLinks.left;
                else
                    return cCI;
            }
            return null;          
        }

        /// <summary>
        /// Adds the node as a leaf using the same ordering as search: keys smaller than a node's
        /// character go right and larger ones go left. An empty tree makes the node the root. The
        /// loop only exits by attaching the node, so it relies on the key not already being
        /// present.
        /// </summary>
        private static void Insert(ref classCharImage cCI_Insert)
        {
            if (cTree == null)
                cTree = cCI_Insert;
            else
            {
                classCharImage cCI = cTree;
                while (true)
                {
                    if (cCI.chr > cCI_Insert.chr)
                    {
                        if (cCI.cLinks.right == null)
                        {
                            cCI.cLinks.right = cCI_Insert;
                            break;
                        }
                        else
                            cCI = cCI.cLinks.right;
                    }
                    else if (cCI.chr < cCI_Insert.chr)
                    {
                        if (cCI.cLinks.left == null)
                        {
                            cCI.cLinks.left = cCI_Insert;
                            break;
                        }
                        else
                            cCI = cCI.cLinks.left;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Child links of this node in the static tree.
        /// </summary>
        public classCharImageTreeLink cLinks = new classCharImageTreeLink();

        public class classCharImageTreeLink
        {
            public classCharImage left = null;
            public classCharImage right = null;
        }
        /// <summary>
        /// Key of this node; the tree is ordered by it.
        /// </summary>
        public char chr = ' ';
        /// <summary>
        /// Glyph rendered with the idle background and foreground brushes.
        /// </summary>
        public Bitmap bmp = null;
        /// <summary>
        /// The same glyph rendered with the highlight brushes.
        /// </summary>
        public Bitmap bmpHighlight = null;

        /// <summary>
        /// Root of the shared cache; setting it to null drops every cached character at once.
        /// </summary>
        public static classCharImage cTree = null;

        /// <summary>
        /// Font used both to measure and to draw every cached glyph.
        /// </summary>
        private static Font fnt = new System.Drawing.Font("ms san-serif", 8, FontStyle.Regular);

        public static Font font
        {
            get
            {
                return fnt;
            }
            set
            {
                // Fonts are compared by style, size and family name, not by reference, so
                // assigning an equivalent font keeps the cache. Any difference replaces the font
                // and clears the tree.
                if (fnt.Style != value.Style || fnt.Size != value.Size || String.Compare(fnt.FontFamily.Name, value.FontFamily.Name) != 0)
                {
                    fnt = value;                  
                    cTree = null;
                }
            }
        }

        /// <summary>
        /// The brush is created lazily from its color and reset to null when that color changes, so
        /// the next use builds a brush with the new color.
        /// </summary>
        static SolidBrush _brForegroundIdle = null;
        static Color _clrForegroundIdle = Color.Black;
        private static SolidBrush brForegroundIdle
        {
            get
            {
                if (_brForegroundIdle == null)
                    _brForegroundIdle = new SolidBrush(_clrForegroundIdle);
                return _brForegroundIdle;
            }
        }
        public static Color clrForegroundIdle
        {
            get
            {
                return _clrForegroundIdle;
            }
            set
            {
                // A change in any of the four channels, alpha included, counts as a change. A new
                // color invalidates this brush and all cached glyphs.
                if (_clrForegroundIdle.R != value.R || _clrForegroundIdle.G != value.G || _clrForegroundIdle.B != value.B | _clrForegroundIdle.A != value.A)
                {
                    _clrForegroundIdle = value;
                    _brForegroundIdle = null;
                    cTree = null;
                }
            }
        }
        
        static SolidBrush _brForegroundHighlight = null;
        static Color _clrForegroundHighlight = Color.White;
        private static SolidBrush brForegroundHighlight
        {
            get
            {
                if (_brForegroundHighlight == null)
                    _brForegroundHighlight = new SolidBrush(_clrForegroundHighlight);
                return _brForegroundHighlight;
            }
        }
        public static Color clrForegroundHighlight
        {
            get
            {
                return _clrForegroundHighlight;
            }
            set
            {
                if (_clrForegroundHighlight.R != value.R || _clrForegroundHighlight.G != value.G || _clrForegroundHighlight.B != value.B | _clrForegroundHighlight.A != value.A)
                {
                    _clrForegroundHighlight = value;
                    _brForegroundHighlight = null;
                    cTree = null;
                }
            }
        }

        static SolidBrush _brBackgroundIdle = null;
        static Color _clrBackgroundIdle = Color.White;
        private static SolidBrush brBackgroundIdle
        {
            get
            {
                if (_brBackgroundIdle == null)
                    _brBackgroundIdle = new SolidBrush(_clrBackgroundIdle);
                return _brBackgroundIdle;
            }
        }
        public static Color clrBackgroundIdle
        {
            get
            {
                return _clrBackgroundIdle;
            }
            set
            {
                // Besides its own brush, this also drops the highlight foreground brush, which its
                // getter rebuilds from its unchanged color on next use.
                if (_clrBackgroundIdle.R != value.R || _clrBackgroundIdle.G != value.G || _clrBackgroundIdle.B != value.B | _clrBackgroundIdle.A != value.A)
                {
                    _clrBackgroundIdle = value;
                    _brBackgroundIdle = null;
                    _brForegroundHighlight = null;
                    cTree = null;
                }
            }
        }

        static SolidBrush _brBackgroundHighlight = null; 
        static Color _clrBackgroundHighlight = Color.Black;
        private static SolidBrush brBackgroundHighlight
        {
            get
            {
                if (_brBackgroundHighlight == null)
                    _brBackgroundHighlight = new SolidBrush(_clrBackgroundHighlight);
                return _brBackgroundHighlight;
            }
        }
        public static Color clrBackgroundHighlight
        {
            get
            {
                return _clrBackgroundHighlight;
            }
            set
            {
                // Likewise drops the idle foreground brush along with its own; that brush is
                // rebuilt from its current color when next needed.
                if (_clrBackgroundHighlight.R != value.R || _clrBackgroundHighlight.G != value.G || _clrBackgroundHighlight.B != value.B | _clrBackgroundHighlight.A != value.A)
                {
                    _clrBackgroundHighlight = value;
                    _brBackgroundHighlight = null;
                    _brForegroundIdle = null;
                    cTree = null;
                }
            }
        }
    }
}
