/*
 * Keeps a list of words, each paired with a dictionary heading, shown as buttons in one static
 * classMultiButtonPic. The button list, the saved list and the button control are static, so all
 * instances share them, and each constructor moves the control into the new instance. Inserting
 * skips a word already present (ignoring case), records it in the saved list unless a load is
 * running, re-sorts, and rebuilds every button through Buttons_Place. Removing a word drops it
 * from both lists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ObdeRen;

namespace Wordinator
{
    /// <summary>
    /// Words parked with their dictionary (tab Words_Never_Searched), kept in WordsNeverSearched.txt in the dictionaries root.
    /// One button per word: left click puts the word into the editor, middle click looks it up in its dictionary,
    /// right click removes it. Ctrl+wheel changes the font size.
    /// </summary>
    public class groupboxWordsNeverSearched : GroupBox
    {
        public static groupboxWordsNeverSearched instance = null;

        /// <summary>
        /// the words kept (written to the settings file); new buttons are added to it unless bolMBPDefPort_IgnoreNewButton
        /// </summary>
        public static List<classMBPDefPort_Item> _lstmbpDefPort_ButtonList_Backup = new List<classMBPDefPort_Item>();
        /// <summary>
        /// true while the saved list is being loaded: its buttons are not added to the list again
        /// </summary>
        public static bool bolMBPDefPort_IgnoreNewButton = false;
        /// <summary>
        /// Shared by all instances; each constructor adds it to its own Controls and attaches its
        /// mouse handlers to it.
        /// </summary>
        public static classMultiButtonPic mbpDevNav_ButtonList = new classMultiButtonPic();

        /// <summary>
        /// Stored in each button's Tag; the click handlers read the word and dictionary heading
        /// from there.
        /// </summary>
        public class classMBPDefPort_Item
        {
            public string strSearchFind = "";
            public string strDictionary = "";
            public classMBPDefPort_Item(string strWord, string strDict)
            {
                strSearchFind = strWord;
                strDictionary = strDict;
            }
        }

        public groupboxWordsNeverSearched()
        {
            instance = this;
            Text = "Words Never Searched";
            BackColor = Color.Blue;
            ForeColor = Color.White;

            mbpDevNav_ButtonList.Formation = classMultiButtonPic.enuButtonFormation.contiguous;
            mbpDevNav_ButtonList.Dock = DockStyle.Fill;
            mbpDevNav_ButtonList.BackColor = Color.LightSteelBlue;
            mbpDevNav_ButtonList.MouseDown += mbpDevNav_ButtonList_MouseDown;
            mbpDevNav_ButtonList.MouseWheel += mbpDevNav_ButtonList_MouseWheel;
            Controls.Add(mbpDevNav_ButtonList);

            classTabPageManager.ck_TabPage tbPg = classTabPageManager.ck_TabPage.tbPg_Words_Never_Searched;
            tbPg.Controls.Add(this);
            Dock = DockStyle.Fill;
        }

        /// <summary>
        /// parks the entry shown in the port (its heading and dictionary)
        /// </summary>
        public void mbpDefPort_ButtonList_Insert(ref panelDefinitionPort pnlDefPort)
        {
            // Nothing is parked when the port or its search result is null.
            if (pnlDefPort == null || pnlDefPort.cSearchResult == null) return;
            // Uses the result's dictionary first and falls back to the port's own dictionary; with
            // neither, the heading is "NULL".
            classDictionary cDictionary = pnlDefPort.cSearchResult.cDictionary ?? pnlDefPort.cDictionary;
            mbpDefPort_ButtonList_Insert(pnlDefPort.cSearchResult.Find, cDictionary != null ? cDictionary.Heading.Trim() : "NULL");
        }

        /// <summary>
        /// parks a word with the heading of its dictionary ("NULL" or any text when none); a word already parked is not added again
        /// </summary>
        public void mbpDefPort_ButtonList_Insert(string strWord, string strDictionary)
        {
            if (strWord == null) return;
            strWord = strWord.Trim();
            if (strWord.Length == 0) return;
            // The duplicate check uses the buttons, ignoring case: "Apple" is not added when
            // "apple" is already a button.
            if (lstButtons.Exists(b => string.Compare(((classMBPDefPort_Item)b.Tag).strSearchFind, strWord, StringComparison.OrdinalIgnoreCase) == 0)) return;

            classMBPDefPort_Item cItem = new classMBPDefPort_Item(strWord, (strDictionary ?? "NULL").Trim());
            if (!bolMBPDefPort_IgnoreNewButton) _lstmbpDefPort_ButtonList_Backup.Add(cItem);

            classMultiButtonPic mbp = mbpDevNav_ButtonList;
            // The button constructor takes its parent by ref, so a local copy of the static field
            // is passed.
            classMultiButtonPic.classButton cButton = new classMultiButtonPic.classButton(ref mbp);
            cButton.Text = strWord;
            cButton.Tag = cItem;
            cButton.AutoSize = true;
            cButton.Backcolor_Idle = Color.White;
            cButton.Backcolor_Highlight = Color.Yellow;
            lstButtons.Add(cButton);
            // Sorted ignoring case, so "apple" comes before "Banana".
            lstButtons.Sort((a, b) => string.Compare(a.Text, b.Text, StringComparison.OrdinalIgnoreCase));
            Buttons_Place();
        }

        /// <summary>
        /// The order source for Buttons_Place; static like the control it fills.
        /// </summary>
        static List<classMultiButtonPic.classButton> lstButtons = new List<classMultiButtonPic.classButton>();

        static void Buttons_Place()
        {
            // Clears and re-adds every button, so the sort order and the current standard font
            // apply to all of them.
            mbpDevNav_ButtonList.ClearButtons();
            for (int i = 0; i < lstButtons.Count; i++)
            {
                classMultiButtonPic.classButton cButton = lstButtons[i];
                cButton.Font = mbpDevNav_ButtonList.fntStandard;
                mbpDevNav_ButtonList.Button_Add(ref cButton);
            }
            mbpDevNav_ButtonList.placeButtons();
            mbpDevNav_ButtonList.Refresh();
        }

        void mbpDevNav_ButtonList_MouseDown(object sender, MouseEventArgs e)
        {
            // Clicks that land on no button are ignored.
            classMultiButtonPic.classButton cButton = mbpDevNav_ButtonList.ButtonUnderMouse;
            if (cButton == null) return;
            classMBPDefPort_Item cItem = (classMBPDefPort_Item)cButton.Tag;
            switch (e.Button)
            {
                case MouseButtons.Left:
                    // Uses the polish table's editor while that table keeps focus, otherwise the
                    // focused editor.
                    panelEditor pnlEditor = groupboxPolishTable.PolishTable_RetainsFocus ? groupboxPolishTable.pnlEditor : formWordinator.pnlEditor_Focused;
                    if (pnlEditor != null)
                    {
                        pnlEditor.rtx.Word_Insert(cItem.strSearchFind);
                        pnlEditor.rtx.Focus();
                    }
                    break;
                case MouseButtons.Middle:
                    // The dictionary is looked up by its saved heading; when get returns null,
                    // nothing is searched.
                    classDictionary cDictionary = classDictionary.get(cItem.strDictionary);
                    if (cDictionary != null)
                    {
                        List<string> lstWords = new List<string>();
                        lstWords.Add(cItem.strSearchFind);
                        List<classSearchParameters> lstSearchParameters = new List<classSearchParameters>();
                        // One heading search for the single parked word, sent as a definition
                        // click.
                        lstSearchParameters.Add(new classSearchParameters(ref cDictionary, ref lstWords, enuSearchType.Heading));
                        classDictionarySearchEngine.Search(ref lstSearchParameters, enuSearchRequestor.definition_Click);
                    }
                    break;
                case MouseButtons.Right:
                    lstButtons.Remove(cButton);
                    // Removes every saved entry with the same word, ignoring case, so no duplicate
                    // saved copies are left.
                    _lstmbpDefPort_ButtonList_Backup.RemoveAll(c => string.Compare(c.strSearchFind, cItem.strSearchFind, StringComparison.OrdinalIgnoreCase) == 0);
                    Buttons_Place();
                    break;
            }
        }

        void mbpDevNav_ButtonList_MouseWheel(object sender, MouseEventArgs e)
        {
            // Only Ctrl by itself counts; Ctrl+Shift with the wheel does nothing.
            if (Control.ModifierKeys != Keys.Control) return;
            // Each wheel event changes the size by one point whatever the size of the delta. The
            // floor is 7, so 8 becomes 7 and then stays 7; there is no upper limit.
            float fltSize = mbpDevNav_ButtonList.fntStandard.Size + (e.Delta > 0 ? 1 : -1);
            if (fltSize < 7) fltSize = 7;
            mbpDevNav_ButtonList.LoadInfo_FontSize = fltSize;
            Buttons_Place();
        }
    }
}
