/*
 * Keeps one memory cell: a heading plus an ordered list of stored RTF entries, each with a
 * timestamp, a source and an edit flag. SubIndex is the cursor into that list. Scroll, Push,
 * Delete, Peek and Edit all move or use it, and each real change of SubIndex is passed to
 * groupboxMemoryRestore. Push appends at the end while Pull takes from the front, so Pull returns
 * the oldest entry. The static Loading flag starts true and, while set, stops heading changes from
 * redrawing the selector and stops Push and Pull from posting messages. Search returns the entries
 * whose text holds every given word.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Wordinator
{
    #region Class Declarations
    public class classMemoryCell
    {
        #region Shared Variables
        /// <summary>
        /// Shared by all instances so that each new cell takes the next number.
        /// </summary>
        private static int intID_Counter = 0;
        /// <summary>
        /// Starts true, so no redraws or messages happen until Loading is set to false.
        /// </summary>
        private static bool bolLoading = true;
        #endregion

        #region Local Variables (non-serialized)
        /// <summary>
        /// Taken from the shared counter at construction, so IDs rise in creation order: 0, 1, 2
        /// and so on.
        /// </summary>
        private int intID = intID_Counter++;
        #endregion
        #region Local Variables (serialized)
        private string strHeading = "";
        private List<classMemCell_entry> lst = new List<classMemCell_entry>();
        #endregion

        [XmlIgnore]
        static public bool Loading { get { return bolLoading; } set { bolLoading = value; } }
        #region Form Events
        #region Variables
        int _intSubIndex = 0;
        #endregion

        [XmlIgnore]
        public int ID { get { return intID; } }

        #endregion
        /// <summary>
        /// Finds the entries that contain every word: an AND search, case-insensitive because both
        /// sides are upper-cased. The candidate list starts as every index and is narrowed one word
        /// at a time. The loop index only advances when an entry is kept, because RemoveAt shifts
        /// the later items down. Example: entries "Apple pie", "apple tart", "pear" with words
        /// "APPLE", "pie" leave 0 and 1 after the first word and only 0 after the second. An empty
        /// word list returns every entry.
        /// </summary>
        public List<classMemoryRestore_SearchResult> Search(List<string> lstWords)
        {
            List<int> lstOutputIndices = new List<int>();
            for (int intSubCell = 0; intSubCell < lst.Count; intSubCell++)
            {
                lstOutputIndices.Add(intSubCell);
            }
            for (int intWordIndex = 0; intWordIndex < lstWords.Count; intWordIndex++)
            {
                string strWord_Upper = lstWords[intWordIndex].ToUpper();
                for (int intCurrentSearchIndex = 0; intCurrentSearchIndex < lstOutputIndices.Count;)
                {
                    int intCurrentSubCell = lstOutputIndices[intCurrentSearchIndex];
                    if (intCurrentSubCell >= 0 && intCurrentSubCell < lst.Count)
                    {
                        // The match runs against the stored Rtf string itself, not text extracted
                        // from it.
                        string strCurrentSubCell_Text_Upper = lst[intCurrentSubCell].Rtf.ToUpper();

                        if (strCurrentSubCell_Text_Upper.Contains(strWord_Upper))
                        {
                            intCurrentSearchIndex++;
                        }
                        else lstOutputIndices.RemoveAt(intCurrentSearchIndex);
                    }
                    else
                    {
                        lstOutputIndices.RemoveAt(intCurrentSearchIndex);
                    }

                }
            }
            List<classMemoryRestore_SearchResult> lstOutput = new List<classMemoryRestore_SearchResult>();
            // Copied into a local because `this` cannot be passed by ref to the result
            // constructor.
            classMemoryCell cMemCell_this = this;
            for (int intResult = 0; intResult < lstOutputIndices.Count; intResult++)
            {
                lstOutput.Add(new classMemoryRestore_SearchResult(ref cMemCell_this, lstOutputIndices[intResult]));
            }

            return lstOutput;
        }

        [XmlElement]
        public string Heading
        {
            get
            {
                return strHeading;
            }
            set
            {
                strHeading = value;
                // Redraws the selector strip so the new heading and its width show at once;
                // skipped while loading.
                if (!Loading)
                    if (pictureboxMemoryRestore_Selector.instance != null)
                        pictureboxMemoryRestore_Selector.instance.DrawBaseImage();
            }
        }
        [XmlIgnore]
        public int Index { get { return groupboxMemoryRestore.lstMemoryCells.IndexOf(this); } }
        /// <summary>
        /// Clear the list of entries
        /// </summary>
        public void clear()
        {
            lst.Clear();
        }
        [XmlIgnore]
        public int SubIndex
        {
            get
            {
                return _intSubIndex;
            }
            set
            {
                // Only a real change notifies the group box, so setting the same value again
                // causes no Write or redraw.
                if (_intSubIndex != value)
                {
                    _intSubIndex = value;

                    if (groupboxMemoryRestore.instance != null)
                    {
                        if (groupboxMemoryRestore.instance.Initialized) groupboxMemoryRestore.LoadValue_SubIndex = value;
                        groupboxMemoryRestore.instance.Write();
                        groupboxMemoryRestore.instance.picHeading_Draw();
                    }
                }
            }
        }

        /// <summary>
        /// Go up one in the SubIndex
        /// </summary>
        public void Scroll_Up()
        {
            // Wraps forward: with Count 3, SubIndex 2 becomes 0.
            if (lst.Count > 0) SubIndex = (SubIndex + 1) % lst.Count;
            else SubIndex = 0;
        }
        /// <summary>
        /// Go down one in the SubIndex
        /// </summary>
        public void Scroll_Down()
        {
            // Adds Count before subtracting so the left side of % never goes negative, since C# %
            // keeps the sign. With Count 3, SubIndex 0 becomes (0+3-1)%3 = 2.
            if (lst.Count > 0) SubIndex = (SubIndex + lst.Count - 1) % lst.Count;
            else SubIndex = 0;
        }
        /// <summary>
        /// Insert the item at the selected SubIndex into the current body
        /// </summary>
        public void Recall()
        {
            groupboxMemoryRestore.instance.Recall(Index);
        }
        /// <summary>
        /// Delete the selected SubIndex cell
        /// </summary>
        public void Delete()
        {

            // Out-of-range SubIndex (for example after Pull shortened the list) makes Delete do
            // nothing.
            if (SubIndex >= 0 && SubIndex < lst.Count)
            {
                lst.RemoveAt(SubIndex);
                // Keeps the cursor on the new last entry when the last one was removed. When the
                // list becomes empty, SubIndex is left as it was.
                if (SubIndex >= lst.Count && lst.Count > 0) SubIndex = lst.Count - 1;
                groupboxMemoryRestore.instance.Write();
            }
        }
        public void Focus()
        {
            groupboxMemoryRestore.instance.Index = Index;
        }
        /// <summary>
        /// Add the parameter text to the list of text options, as well as timestamp and source
        /// </summary>
        public void Push(string strRtfNew, string strTimeStamp, string strSource, bool bolCanBeEdited)
        {
            // Empty text is not stored, so no blank entries appear.
            if (strRtfNew.Length == 0) return;
            var tempVar = new classMemCell_entry(strRtfNew, strTimeStamp, strSource, bolCanBeEdited);
            lst.Add(tempVar);
            // Points the cursor at the newly added entry. If it already pointed at that index, the
            // setter sends no notification.
            SubIndex = lst.Count - 1;
            // The message style depends on whether the main form has finished initialising.
            if (!Loading) groupboxMessages.Message("Mem Push -> " + Heading, formWordinator.bolInit ? groupboxMessages.classMessage.enuMessageTypeNew.FlickerRed : groupboxMessages.classMessage.enuMessageTypeNew.AlwaysRed);
        }
        public classMemCell_entry Pull()
        {
            // Removes from the front, the oldest entry. SubIndex is not adjusted and may then
            // point past the end or at a different entry. Returns null on an empty list.
            if (lst.Count > 0)
            {
                classMemCell_entry cOutput = lst[0];
                lst.RemoveAt(0);
                if (!Loading) groupboxMessages.Message("Mem Pull <- " + Heading, formWordinator.bolInit ? groupboxMessages.classMessage.enuMessageTypeNew.FlickerRed : groupboxMessages.classMessage.enuMessageTypeNew.AlwaysRed);
                return cOutput;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Updates the text at the selected SubIndex
        /// </summary>
        /// <param name="strRtf_New">Rtf to be stored</param>
        public void Edit(string strRtf_New)
        {
            Edit(SubIndex, strRtf_New);
        }
        /// <summary>
        /// Updates the text at the specified SubIndex
        /// </summary>
        /// <param name="intSubIndex">Which MemCell entry to update</param>
        /// <param name="strRtf_New">Rtf to be stored</param>
        public void Edit(int intSubIndex, string strRtf_New)
        {
            if (intSubIndex >= 0 && intSubIndex < lst.Count)
            {
                classMemCell_entry cMemEntry = lst[intSubIndex];
                // Entries created with bolCanBeEdited false keep their text; the call is silently
                // ignored.
                if (cMemEntry.CanBeEdited) cMemEntry.Rtf = strRtf_New;
            }
        }

        /// <summary>
        /// Return the entry at the selected SubIndex
        /// </summary>
        /// <returns>The entry at the selected SubIndex</returns>
        public classMemCell_entry Peek()
        {
            return Peek(SubIndex);
        }
        /// <summary>
        /// Return the entry at the specified SubIndex
        /// </summary>
        /// <param name="intSubIndex">The specified SubIndex</param>
        /// <returns>The entry at the specified SubIndex</returns>
        public classMemCell_entry Peek(int intSubIndex)
        {
            // Clamps instead of failing: with Count 3, index 5 becomes 2 and -1 becomes 0. With
            // Count 0 it becomes -1, then 0, fails the range test and returns null.
            if (intSubIndex >= lst.Count)
                intSubIndex = lst.Count - 1;
            if (intSubIndex < 0)
                intSubIndex = 0;
            if (intSubIndex >= 0 && intSubIndex < lst.Count)
            {
                classMemCell_entry output = lst[intSubIndex];
                return output;
            }
            return null;
        }

        public int Count { get { return lst.Count; } }
        #region Helper Classes
        /// <summary>
        /// A single stored item. Only Rtf can change after construction; Source, TimeStamp and
        /// CanBeEdited are fixed by the constructor.
        /// </summary>
        public class classMemCell_entry
        {
            private string strSource = "";
            private string strTimeStamp = "";
            private bool _bolCanBeEdited = false;
            private string strRtf = "";



            public classMemCell_entry(string strRtf, string strTimeStamp, string strSource, bool bolCanBeEdited)
            {
                this.strSource = strSource;
                Rtf = strRtf;
                this.strTimeStamp = strTimeStamp;
                this._bolCanBeEdited = bolCanBeEdited;
            }

            public string Source { get { return strSource; } }
            public string TimeStamp { get { return strTimeStamp; } }
            public bool CanBeEdited { get { return _bolCanBeEdited; } }
            public string Rtf { get { return strRtf; } set { strRtf = value; } }
        }
        #endregion

    }
    #endregion
}
