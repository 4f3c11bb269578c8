using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace IxnoBex
{
    /// A generic class which handles the management of a list of items that are 
    /// to be displayed in a ListBox.
    /// This handler is used for the ListStyle.Normal ListBox.
    public class ItemsHandler
    {
        public ListBox lbx { get { return cListBox; } }
        /// The current collection of items
        public System.Collections.Generic.List<classItem> lstItems = new System.Collections.Generic.List<classItem>();
        /// The parent ListBox
        private ListBox cListBox = null;

        /// Construct a new list of items. Specify the parent ListBox
        public ItemsHandler(ref ListBox ListBox)
        {
            cListBox = ListBox;
        }

        #region Sub-Classed methods
        /// Refresh ListBox
        private void Refresh()
        {
            // Only marks the ListBox for redraw.
            cListBox.cEle.NeedsToBeRedrawn = true;
        }
        #endregion

        // Methods ...
        /// Get an item with the specified index
        public classItem Get(int index)
        {
            // Out of range gives null instead of throwing.
            if (index >= 0 && index < lstItems.Count) return lstItems[index]; else { return null; }
        }

        /// Add an item with a specific string
        public void Add(string strAdd)
        {
            object obj = null;
            Add(strAdd, ref obj);
        }

        /// Add an item with a specific object and string
        public void Add(string strAdd, ref object obj)
        {
            classItem cItem = new classItem(ref obj, strAdd);
            lstItems.Add(cItem);
            // The back-reference lets classItem.recSP find its row. It is cleared on removal, so a
            // removed item falls back to the 1x1 rectangle.
            cItem.itemHandler = this;
            Refresh();
        }

        /// Remove and item with a specified string
        public void Remove(string strRemove)
        {
            // The position comes from the ListBox's IndexOf and is range-checked against this list
            // before removal.
            int i = lbx.IndexOf(strRemove);
            if (i >= 0 && i < lstItems.Count)
            {
                classItem cItem = lstItems[i];
                lstItems.RemoveAt(i);
                cItem.itemHandler = null;
                Refresh();
            }
        }

        /// Remove an item at a specified index
        public void RemoveAt(int index)
        {
            if (index >= 0 && index < lstItems.Count)
            {
                classItem cItem = lstItems[index];
                lstItems.RemoveAt(index);
                cItem.itemHandler = null;
                Refresh();
            }
        }

        /// Insert an item at a specified index
        public void Insert(int index, string strValue)
        {
            object obj = null;
            Insert(index, strValue, ref obj);
        }
        /// Insert an item at a specified index
        public void Insert(int index, string strValue, ref object obj)
        {
            // An index equal to Count appends. Other out-of-range indexes are ignored without
            // error.
            if (index >= 0 && index <= lstItems.Count)
            {
                classItem itemInsert = new classItem(ref obj, strValue);
                lstItems.Insert(index, itemInsert);
                itemInsert.itemHandler = this;
                Refresh();
            }
        }

        /// Get items count
        public int Count { get { return lstItems.Count; } }

        /// Clear all items
        public void Clear()
        {
            if (lstItems.Count > 0)
            {
                lstItems.Clear();
                Refresh();
            }
        }

        // Return true if string of gilven name is present
        public bool Contains(string strItem)
        {
            for (int i = 0; i < lstItems.Count; i++)
            {
                // Plain == comparison: ordinal and case-sensitive. The first match ends the scan.
                if (strItem == lstItems[i].Text) return true;
            }
            // Not found
            return false;
        }
    }
}
