using System;
using System.Windows.Forms;
using System.Drawing;

namespace IxnoBex
{
    /// A generic class which provides a reference to an object, a string name to appear
    /// in a ListBox, and other classifications
    /// This handler is used for the ListStyle.Normal ListBox.
    public class classItem
    {
        public object obj
        {
            get { return _obj; }
            set { _obj = value; }
        }
        public object _obj = null;// The object to be added to the ListBox
        public string Text = "";// The string to display in the ListBox
        public ItemsHandler itemHandler
        {
            get { return _itemHandler; }
            set { _itemHandler = value; }
        }
        private ItemsHandler _itemHandler = null;// The owner ItemsHandler

        /// Back Color
        public Color backColor
        {
            get { return clrbackColor; }
            set { clrbackColor = value; }
        }
        /// <summary>
        /// Both default colours are LightGray. They apply only when Color_SameAsParent is false.
        /// </summary>
        private Color clrbackColor = Color.LightGray;
        /// Fore Color
        public Color foreColor
        {
            get { return clrforeColor; }
            set { clrforeColor = value; }
        }
        private Color clrforeColor = Color.LightGray;
        /// Color same as parent ?
        public bool Color_SameAsParent
        {
            get { return _bolColor_SameAsParent; }
            set { _bolColor_SameAsParent = value; }
        }
        private bool _bolColor_SameAsParent = true;
        /// <summary>
        /// Computed on each read from the owning ListBox: its Left, and its Top plus index ×
        /// ItemHeight. For example, Top 40, ItemHeight 15 and index 2 give Y = 70. The size is the
        /// measured text, not the row width.
        /// </summary>
        public Rectangle recSP
        {
            get
            {
                if (itemHandler != null)
                {
                    if (itemHandler.lbx != null)
                    {
                        // The index of this item
                        int i = itemHandler.lstItems.IndexOf(this);
                        Rectangle lin = new Rectangle();
                        // Class a top-left corner
                        lin.X = itemHandler.lbx.Left;
                        lin.Y = itemHandler.lbx.Top + (itemHandler.lbx.ItemHeight * i);
                        // LineHeight
                        Size szLine = new Size();
                        // Make this line's rectangle
                        lin.Size = TextRenderer.MeasureText(Text, itemHandler.lbx.Font);
                        return lin;
                    }
                }
                // With no owning handler or ListBox, a 1x1 rectangle at the origin is returned.
                return new Rectangle(0, 0, 1, 1);
            }
        }
        public Rectangle recDraw
        {
            get { return _recDraw; }
            set { _recDraw = value; }
        }
        private Rectangle _recDraw = new Rectangle();

        /// Construct a new object to be added to the ListBox
        public classItem(ref object obj, string Text)
        {
            // The ref argument is only read; the caller's variable is never assigned.
            this.obj = obj;
            this.Text = Text;
        }
    }
}
