/*
 * Uses one static CheckedListBox, built once with one item per enuTabPages value, that every
 * instance of this group box docks into itself. Checking an item puts that tab page back into a
 * column's tab control if the page has no parent; unchecking does nothing. Reset clears every
 * check. Each item's index is cast back to enuTabPages, so items match enum values only while
 * those values run 0, 1, 2 and so on.
 */
using System;
using System.Windows.Forms;

namespace Wordinator
{
    public class groupboxOptions_Features : GroupBox
    {
        public static CheckedListBox chxTbPg = chxTbPg_Init();

        static CheckedListBox chxTbPg_Init()
        {
            CheckedListBox chx = new CheckedListBox();
            chx.CheckOnClick = true;
            chx.IntegralHeight = false;
            int intCount_TabPage = Enum.GetNames(typeof(enuTabPages)).Length;
            for (int intType = 0; intType < intCount_TabPage; intType++)
                chx.Items.Add(((enuTabPages)intType).ToString());
            chx.ItemCheck += ChxTbPg_ItemCheck;
            return chx;
        }

        public groupboxOptions_Features()
        {
            Text = "Features";
            // A control has only one parent, so adding the shared list here takes it away from any
            // earlier instance.
            Controls.Add(chxTbPg);
            chxTbPg.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// SetItemChecked raises ItemCheck with NewValue Unchecked, which the handler ignores, so
        /// Reset leaves placed pages where they are.
        /// </summary>
        public static void Reset()
        {
            for (int intItem = 0; intItem < chxTbPg.Items.Count; intItem++)
                chxTbPg.SetItemChecked(intItem, false);
        }

        /// <summary>
        /// checking a feature brings its tab page back into the workspace
        /// </summary>
        static void ChxTbPg_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (e.NewValue != CheckState.Checked) return;
            classTabPageManager.ck_TabPage tbPg = classTabPageManager.ck_TabPage.getByType((enuTabPages)e.Index);
            if (tbPg == null || tbPg.Parent != null || groupboxColumn.lstColumns.Count == 0) return;

            classTabPageManager.ck_TabControl tbCtrl = tbPg.cTbCtrl_Default;
            // Falls back to the first column's Panel1 tab control when the page has no default or
            // its default's column (its Tag) is no longer in lstColumns.
            if (tbCtrl == null || !groupboxColumn.lstColumns.Contains(tbCtrl.Tag as groupboxColumn))
                tbCtrl = groupboxColumn.lstColumns[0].tbCtrl_Panel1;

            tbCtrl.Controls.Add(tbPg);
            tbPg.cTbCtrl_Default = tbCtrl;
            tbPg.BringToFront();
        }
    }
}
