using System;
using System.Windows.Forms;
using System.Collections.Generic;


namespace Wordinator
{
	#region class: classTabPage_Address
	/// <summary>
	/// Holds only the tab page. Column and Row are worked out from where the page sits at the
	/// moment they are read, so moving the page to another panel or column changes them.
	/// </summary>
	public class classTabPage_Address
	{
		#region prop: Column
		public int Column
		{
			get
			{
				try
				{
					// first, we get the tabpage's parent, which is the tabcontrol
					classTabPageManager.ck_TabControl tc = ((classTabPageManager.ck_TabControl)_tbPg.Parent);
					if (tc != null)
					{
						// the tabcontrol's parent is either panel1 or panel2, both of which are inside a splitcontainer within a groupboxColumn
						System.Windows.Forms.SplitterPanel panel1_or_2 = (System.Windows.Forms.SplitterPanel)tc.Parent;
						if (panel1_or_2 != null)   // both panel1 and panel2 have the same parent, the splitcontainer in the groupboxColumn
						{
							System.Windows.Forms.SplitContainer sc = (System.Windows.Forms.SplitContainer)panel1_or_2.Parent;
							if (sc != null)
							{
								groupboxColumn parent_group_column = (groupboxColumn)sc.Parent;
								if (parent_group_column != null)
								{
									List<groupboxColumn> cols = groupboxColumn.lstColumns;
									// IndexOf gives -1 if the groupboxColumn is not in lstColumns.
									int iColumn = cols.IndexOf(parent_group_column);   // first column is 0
									return iColumn;
								}
							}
						}
					}
				}
				catch (Exception)
				{
				}

				// A cast to an unexpected parent type throws and is caught here. That, a null
				// page, or a page with no parent all read as column 0.
				return 0; // first column
			}
		}
		#endregion
		#region prop: Row
		public int Row
		{
			get
			{
				try
				{
					// first, we get the tabpage's parent, which is the tabcontrol
					classTabPageManager.ck_TabControl tc = ((classTabPageManager.ck_TabControl)_tbPg.Parent);
					if (tc != null)
					{
						// the tabcontrol's parent is either panel1 or panel2, both of which are inside a splitcontainer within a groupboxColumn
						System.Windows.Forms.SplitterPanel panel1_or_2 = (System.Windows.Forms.SplitterPanel)tc.Parent;
						if (panel1_or_2 != null)   // both panel1 and panel2 have the same parent, the splitcontainer in the groupboxColumn
						{
							System.Windows.Forms.SplitContainer sc = (System.Windows.Forms.SplitContainer)panel1_or_2.Parent;
							if (sc != null)
							{
								// panel1 is the top panel,  panel2 is the bottom panel
								if (sc.Panel1 == panel1_or_2) return 0; // first row
								else return 1;  // second row
							}
						}
					}
				}
				catch (Exception)
				{
				}

				// A detached or unexpected parent chain reads as the top row.
				return 0; // first row
			}
		}
		#endregion

		#region prop: tbPg
		public classTabPageManager.ck_TabPage tbPg
		{
			get { return _tbPg; }
		}
		private classTabPageManager.ck_TabPage _tbPg = null;
		#endregion

		#region ctor

		public classTabPage_Address(ref classTabPageManager.ck_TabPage tbPg)
		{
			_tbPg = tbPg;
		}
		#endregion
	}
	#endregion
}
