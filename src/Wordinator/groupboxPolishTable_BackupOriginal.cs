/*
 * Lets the user browse backup copies of the PolishTable collection and bring back either one entry
 * or a whole file. Showing the control lists the Backup_*.Expand files in the backup directory,
 * newest first. Choosing one loads its XML into xDocLoaded and fills the key list with the entries
 * sorted by their second child's text, while lstEntriesAlphabetized maps each list row back to the
 * entry's position in the document. Clicking a key shows that entry's expand texts. The buttons
 * then hand the viewed entry to groupboxPolishTable, copy the whole file over the main PolishTable
 * file, or, in debug mode, delete the entry from the backup and save it.
 */
using ObdeRen;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace Wordinator {

	/// <summary>
	/// Control to recall a backup of the PolishTable Collection
	/// </summary>
	public class groupboxPolishTable_Backup : GroupBox {

		/// <summary>
		/// Set by the constructor, so it refers to the most recently created instance.
		/// </summary>
		public static groupboxPolishTable_Backup instance = null;
		/// <summary>
		/// Splitter distances in pixels, written whenever either splitter is moved and applied the
		/// first time the control is shown; being static they carry over to later instances.
		/// </summary>
		public static int LoadData_splHorizontal_Distance = 100;
		public static int LoadData_splVertical_Distance = 100;
		private SplitContainer splHorizontal = new SplitContainer();
		private SplitContainer splVertical = new SplitContainer();

		private RichTextBox rtxExpandView = new RichTextBox();

		private ListBox lbxFilenames = new ListBox();
		private ListBox lbxSearchKeysList = new ListBox();

		private classLabelButton btnRecallEntry = new classLabelButton();
		private classLabelButton btnRecallFile = new classLabelButton();

		private classLabelButton btnHide = new classLabelButton();
		private classLabelButton btnDeleteEntry = new classLabelButton();

		private Font _fntFilenames = new Font("arial", 10);
		public classFileInfo _cFileInfoLoaded = null;

		/// <summary>
		/// Wraps a backup file path with its last write time formatted as
		/// year/month/day-hour:minute:second. Every part after the year is zero-padded (month 9 is
		/// written 09), so plain string order of timeStamp matches time order. When the file does
		/// not exist, fileInfo stays null and timeStamp stays empty.
		/// </summary>
		public class classFileInfo {

			public classFileInfo(string filename) {
				_Filename = filename;
				if (File.Exists(filename)) {
					_fileInfo = new FileInfo(filename);
					DateTime d = fileInfo.LastWriteTime;

					_timeStamp = d.Year.ToString() + "/" + d.Month.ToString("00") + "/" + d.Day.ToString("00") + "-" + d.Hour.ToString("00") + ":" + d.Minute.ToString("00") + ":" + d.Second.ToString("00");
				}
			}

			public string Filename {
				get {
					return _Filename;
				}
			}

			public string timeStamp {
				get {
					return _timeStamp;
				}
			}

			public FileInfo fileInfo {
				get {
					return _fileInfo;
				}
			}

			public string _Filename = "";
			public string _timeStamp = "";
			public FileInfo _fileInfo = null;
		}

		/// <summary>
		/// Maps each row of lbxSearchKeysList to the index of the matching entry among the children
		/// of xEntries; rebuilt together with the list in lbxSearchKeysList_Load.
		/// </summary>
		private List<int> lstEntriesAlphabetized = new List<int>();
				
		/// <summary>
		/// Builds the layout: the vertical splitter holds the file list in its second panel and a
		/// horizontal splitter in its first, with the key list above the expand view. The control
		/// starts hidden.
		/// </summary>
		public groupboxPolishTable_Backup() {

			instance = this;
			this.Hide();

			this.Controls.Add(splVertical);
			splVertical.Orientation = Orientation.Vertical;

			splVertical.Panel1.Controls.Add(splHorizontal);
			splVertical.Panel2.Controls.Add(lbxFilenames);
			lbxFilenames.Dock = DockStyle.Fill;
			lbxFilenames.SelectedIndexChanged += LbxFilenames_SelectedIndexChanged;
			lbxFilenames.MouseWheel += LbxFilenames_MouseWheel;

			splHorizontal.Dock = DockStyle.Fill;
			splHorizontal.Orientation = Orientation.Horizontal;
			splHorizontal.Panel1.Controls.Add(lbxSearchKeysList);
			lbxSearchKeysList.Dock = DockStyle.Fill;
			lbxSearchKeysList.MouseClick += LbxSearchKeysList_MouseClick;
			lbxSearchKeysList.MouseWheel += LbxSearchKeysList_MouseWheel;

			splHorizontal.Panel2.Controls.Add(rtxExpandView);
			rtxExpandView.Dock = DockStyle.Fill;

			this.Controls.Add(btnRecallEntry);
			btnRecallEntry.Text = "Recall Entry";
			btnRecallEntry.AutoSize = true;
			btnRecallEntry.Click += BtnRecallEntry_Click;

			this.Controls.Add(btnRecallFile);
			btnRecallFile.Text = "Recall File";
			btnRecallFile.AutoSize = true;
			btnRecallFile.Click += BtnRecallFile_Click;

			this.Controls.Add(btnHide);
			btnHide.Text = "Hide";
			btnHide.AutoSize = true;
			btnHide.Click += btnHide_Click;

			this.Controls.Add(btnDeleteEntry);
			btnDeleteEntry.Text = "Delete Entry";
			btnDeleteEntry.AutoSize = true;
			btnDeleteEntry.Click += BtnDeleteEntry_Click;

			this.SizeChanged += GroupboxPolishTable_Backup_SizeChanged;
			this.VisibleChanged += GroupboxPolishTable_Backup_VisibleChanged;

		}

		private void LbxSearchKeysList_MouseWheel(object sender, MouseEventArgs e) {
			LbxFont_MouseWheel(sender, e);
		}

		/// <summary>
		/// Acts only when Ctrl alone is held: the list font grows or shrinks by one point per wheel
		/// event in the wheel's direction, never below 8, and that list is then refilled. Any
		/// exception is swallowed, so a failed change leaves the list as it was.
		/// </summary>
		private void LbxFont_MouseWheel(object sender, MouseEventArgs e) {
			ListBox l = (ListBox)sender;
			switch (Control.ModifierKeys) {
				case Keys.Control:
				try {
					Font f = l.Font;
					float fsize = (float)Convert.ToDouble(f.Size);
					float fnewSize = fsize + Math.Sign(e.Delta);
					if (fnewSize < 8) fnewSize = 8f;

					l.Font = new Font(f.Name, fnewSize, f.Style);
					if (l == lbxFilenames) lbxFilenames_Load();
					else lbxSearchKeysList_Load();
				}
				catch (Exception) {

				}
				break;
			}
		}

		private void LbxFilenames_MouseWheel(object sender, MouseEventArgs e) {
			LbxFont_MouseWheel(sender, e);
		}

		/// <summary>
		/// Removes the entry under the selected key from the loaded backup and writes the backup
		/// file straight back to disk; the file list is not refreshed.
		/// </summary>
		private void BtnDeleteEntry_Click(object sender, EventArgs e) {
			if (xEntries == null) return;

			if (MessageBox.Show("delete entry?\r\n", "delete entry", MessageBoxButtons.YesNo) == DialogResult.Yes) {
				if (lbxSearchKeysList.SelectedIndex >= 0 && lbxSearchKeysList.SelectedIndex < lstEntriesAlphabetized.Count) {
					int intIndex = lstEntriesAlphabetized[lbxSearchKeysList.SelectedIndex];
					EntryDelete(intIndex);
					xDocLoaded.Save(cFileInfoLoaded.Filename);
				}
			}
		}

		/// <summary>
		/// Records both distances whichever splitter moved.
		/// </summary>
		private void Spl_SplitterMoved(object sender, SplitterEventArgs e) {
			LoadData_splHorizontal_Distance = splHorizontal.SplitterDistance;
			LoadData_splVertical_Distance = splVertical.SplitterDistance;
		}

		/// <summary>
		/// The clicked row is translated through lstEntriesAlphabetized because rows are in text
		/// order, not document order.
		/// </summary>
		private void LbxSearchKeysList_MouseClick(object sender, MouseEventArgs e) {
			if (xEntries == null) return;

			if (lbxSearchKeysList.SelectedIndex >= 0 && lbxSearchKeysList.SelectedIndex < lstEntriesAlphabetized.Count) {
				int intIndex = lstEntriesAlphabetized[lbxSearchKeysList.SelectedIndex];
				rtxExpand_Load(intIndex);
			}
		}

		/// <summary>
		/// Picks by index from a fresh FileInfo_Get call, relying on the rows of lbxFilenames being
		/// in the same newest-first order. Each call creates new classFileInfo objects, so the
		/// cFileInfoLoaded setter sees a new value and reloads even when the same row is chosen
		/// again.
		/// </summary>
		private void LbxFilenames_SelectedIndexChanged(object sender, EventArgs e) {
			int intIndex = lbxFilenames.SelectedIndex;
			List<classFileInfo> lstFileInfo = FileInfo_Get();
			if (intIndex >= 0 && intIndex < lstFileInfo.Count) {
				cFileInfoLoaded = lstFileInfo[intIndex];
				
			}
		}

		public static classNotesInfo cNoteLoaded {
			get {
				return groupboxPolishTable.cNoteLoaded;
			}
		}

		/// <summary>
		/// Returns an empty list, after sending a message, when no note is loaded in
		/// groupboxPolishTable, and also when the backup directory does not exist. Otherwise it
		/// returns every Backup_*.Expand file there, sorted by timeStamp descending so the newest
		/// comes first.
		/// </summary>
		private List<classFileInfo> FileInfo_Get() {
			List<classFileInfo> l = new List<classFileInfo>();

			if (cNoteLoaded == null) {
				Message.Send("PolishTable Backup - no note loaded");
				return l;
			}
			string Backup_Pattern = "Backup_*.Expand";

			if (Directory.Exists(DirectoryPolishTable_BackupFiles) == true) {
				string[] strFiles = Directory.GetFiles(DirectoryPolishTable_BackupFiles, Backup_Pattern);
				for (int X = 0; X < strFiles.Length; X++) {
					string f = strFiles[X];
					l.Add(new classFileInfo(f));
				}
				var s = l.OrderByDescending(fInfo => fInfo.timeStamp);
				l = s.ToList();
			}
			return l;
		}

		private Font fntFilenames {
			get {
				return _fntFilenames;
			}
			set {
				_fntFilenames = value;
			}
		}

		/// <summary>
		/// The setter does nothing when given the same object or when the file does not exist;
		/// otherwise it loads the file's XML into xDocLoaded and rebuilds the key list.
		/// </summary>
		public classFileInfo cFileInfoLoaded {
			get {
				return _cFileInfoLoaded;
			}
			set {
				if (_cFileInfoLoaded != value) {
					if (File.Exists(value.Filename)) {
						_cFileInfoLoaded = value;
						xDocLoaded.Load(_cFileInfoLoaded.Filename);
						lbxSearchKeysList_Load();
					}
				}
			}
		}

		/// <summary>
		/// Finds the node whose children are the entries. The root's first child is that node
		/// unless it is named Version; then the version text must parse to 1.1 and the entries are
		/// its next sibling, while any other version or unparsable text gives null. A root with no
		/// children, or any exception, also gives null.
		/// </summary>
		private XmlNode xEntries {
			get {
				XmlNode x;
				try {
					if (xDocLoaded != null && xDocLoaded.FirstChild != null) {
						x = xDocLoaded.FirstChild.FirstChild;
						if (x.Name == "Version") {
							string strVersion = x.InnerText;
							try {
								double dru = Convert.ToDouble(strVersion);
								float v = (float)dru;
								switch (v == 1.1f) {
									case true:
									return x.NextSibling;

								}
							}
							catch (Exception) {
								return null;
							}
						}
						else return x;
					}
					return null;
				}
				catch (Exception) {
				}
				return null;
			}
		}

		private XmlNode xEntryByIndex(int Index) {
			if (xEntries != null && Index >= 0 && Index < xEntries.ChildNodes.Count) return xEntries.ChildNodes[Index];
			else return null;
		}

		private XmlDocument xDocLoaded = new XmlDocument();

		private string strTxtIndex_Format = "00";

		/// <summary>
		/// Lists the entries by their second child's text in ascending order; OrderBy is stable, so
		/// equal texts keep document order. strTxtIndex_Format gets one zero per digit of the
		/// highest index, e.g. 150 entries give highest index 149 and format 000. When xEntries is
		/// null the list and the mapping are left as they were.
		/// </summary>
		private void lbxSearchKeysList_Load() {
			string str = "";
			if (xEntries != null) {
				string newDigits = (xEntries.ChildNodes.Count - 1).ToString().Trim();
				strTxtIndex_Format = "".PadLeft(newDigits.Length, '0');
				lbxSearchKeysList.Items.Clear();

				List<classEntrySort> lstTexts = new List<classEntrySort>();
				for (int X = 0; X < xEntries.ChildNodes.Count; X++) {
					XmlNode xEntry = xEntries.ChildNodes[X];
					string strTxt = xEntry.FirstChild.NextSibling.InnerText;
					lstTexts.Add(new classEntrySort(strTxt, X));
				}
				var s = lstTexts.OrderBy(fInfo => fInfo.Text);
				lstTexts = s.ToList();
				lstEntriesAlphabetized.Clear();
				for (int X = 0; X < lstTexts.Count; X++) {
					classEntrySort cSortEntry = lstTexts[X];
					lbxSearchKeysList.Items.Add(cSortEntry.Text);
					lstEntriesAlphabetized.Add(cSortEntry.intSourceIndex);
				}
			}
		}

		private void lbxFilenames_Load() {
			List<classFileInfo> lstFileInfoCopy = FileInfo_Get();
			lbxFilenames_Load(lstFileInfoCopy);
		}

		public class classEntrySort {
			public classEntrySort(string strText, int intSourceIndex) {
				this.strText = strText;
				this.intSourceIndex = intSourceIndex;
			}

			public string Text {
				get {
					return strText;
				}
			}

			private string strText = "";
			public int intSourceIndex = -1;
		}

		/// <summary>
		/// Each row shows the timestamp, a space, then the file name without its extension. The
		/// name keeps the leading directory separator because the path is cut at the directory's
		/// length, e.g. a path ending in \Backup_7.Expand shows as \Backup_7. Row order follows the
		/// given list, which LbxFilenames_SelectedIndexChanged relies on.
		/// </summary>
		private void lbxFilenames_Load(List<classFileInfo> lstFileInfoCopy) {
			Color colForegroundColor = Color.White;
			lbxFilenames.Items.Clear();

			if (lstFileInfoCopy == null) return;
			Size tSize = TextRenderer.MeasureText("BCD", fntFilenames);

			string Prefix = "Backup_00_";

			for (int X = 0; X < lstFileInfoCopy.Count; X++) {
				classFileInfo cFileInfo = lstFileInfoCopy[X];


				string fulname = cFileInfo.Filename;
				string p0 = Path.GetDirectoryName(fulname);
				string name = fulname.Substring(p0.Length);
				string strExtension = Path.GetExtension(fulname);
				name = name.Substring(0, name.Length - strExtension.Length);

				string str = cFileInfo.timeStamp + " " + name;

				lbxFilenames.Items.Add(str);
			}

		}

		public static string DirectoryPolishTable_BackupFiles {
			get {
				return classPolishTable.DirectoryPolishTableecall_BackupFiles;
			}
		}

		/// <summary>
		/// On the first showing the saved distances are applied before SplitterMoved is hooked;
		/// with the handler attached, setting the vertical distance would copy the current
		/// horizontal distance into LoadData_splHorizontal_Distance before it was applied. Every
		/// showing refreshes the file list and places the control under the editor heading, filling
		/// the rest of the parent's height.
		/// </summary>
		private void GroupboxPolishTable_Backup_VisibleChanged(object sender, EventArgs e) {
			if (this.Visible) {
				if (bolFirstAppearance) {
					splVertical.SplitterDistance = LoadData_splVertical_Distance;
					splHorizontal.SplitterDistance = LoadData_splHorizontal_Distance;

					splHorizontal.SplitterMoved += Spl_SplitterMoved;
					splVertical.SplitterMoved += Spl_SplitterMoved;
				}

				bolFirstAppearance = false;

				lbxFilenames_Load();
				
				panelEditor p = pnlPolishTableEditor;
				IxnoBex.Button b = p.ToolBar.btnPolishTable_Backup;
				Location = new Point(0, p.lblHeading.Bottom);
				Size = new Size(this.Parent.Width, this.Parent.Height - this.Top);

			}
		}
		private static panelEditor pnlPolishTableEditor {
			get {
				return groupboxPolishTable.pnlEditor;
			}
		}

		private bool bolFirstAppearance = true;


		private XmlNode _xEntryViewed = null;

		private XmlNode xEntryViewed {
			get {
				return _xEntryViewed;
			}
			set {
				_xEntryViewed = value;
			}
		}

		/// <summary>
		/// Detaches the entry node from the in-memory document only; the caller saves the file.
		/// xEntryViewed is left pointing at the removed node.
		/// </summary>
		private void EntryDelete(int intIndex) {
			if (xEntries == null) return;

			if (intIndex >= 0 && intIndex < xEntries.ChildNodes.Count) {
				xEntryViewed = xEntries.ChildNodes[intIndex];
				xEntries.RemoveChild(xEntryViewed);
				rtxExpandView.Text = "deleted";
				lbxSearchKeysList_Load();
			}
		}

		/// <summary>
		/// The expand texts are the children of the entry's fourth child; each is prefixed with a
		/// newline, so the view text starts with an empty line.
		/// </summary>
		private void rtxExpand_Load(int intIndex) {
			if (xEntries == null) return;

			if (intIndex >= 0 && intIndex < xEntries.ChildNodes.Count) {
				xEntryViewed = xEntries.ChildNodes[intIndex];
				XmlNode xExpandNodes = xEntryViewed.FirstChild.NextSibling.NextSibling.NextSibling;
				rtxExpandView.Clear();
				string str = "";
				for (int X = 0; X < xExpandNodes.ChildNodes.Count; X++) {
					XmlNode xExpandNode = xExpandNodes.ChildNodes[X];
					str += "\n" + xExpandNode.InnerText;
				}
				rtxExpandView.Text = str;
			}
		}

		private void TxtSearchKeysList_KeyDown(object sender, KeyEventArgs e) {
			// KEY Frequency is too high without this
			e.SuppressKeyPress = true;
		}

		private void GroupboxPolishTable_Backup_SizeChanged(object sender, EventArgs e) {
			placeObjects();
		}

		private void btnHide_Click(object sender, EventArgs e) {
			this.Hide();
		}

		/// <summary>
		/// Replaces the main PolishTable file with the selected backup by copying it to a .tmp file
		/// beside the main file, deleting the main file and renaming the temp into place. If any
		/// step throws, the error is shown and the table is not reloaded; on success
		/// classPolishTable reloads from disk and the control hides. The backup file itself stays
		/// unchanged.
		/// </summary>
		private void BtnRecallFile_Click(object sender, EventArgs e) {
			if (cFileInfoLoaded == null) return;
			string fBackupMain = classPolishTable.Filename;
			string fBackupToRecall = cFileInfoLoaded.Filename;

			if (MessageBox.Show("This will overwrite all your current PolishTable Engries.\r\tAre you sure?", "Are you sure", MessageBoxButtons.YesNo) == DialogResult.Yes) {
				if (File.Exists(fBackupToRecall)) {
					string fTemp = fBackupMain + ".tmp";
					try {
						File.Copy(fBackupToRecall, fTemp, true);
						if (File.Exists(fBackupMain)) File.Delete(fBackupMain);
						File.Move(fTemp, fBackupMain);
					}
					catch (Exception ex) {
						MessageBox.Show("Recall File failed:\r\n" + ex.Message);
						return;
					}
					classPolishTable.xDoc_Load(true);
					this.Hide();
				}
			}

		}

		/// <summary>
		/// Passes whichever entry was last set by the expand view or by a delete, or null if
		/// neither has happened since the control was created.
		/// </summary>
		private void BtnRecallEntry_Click(object sender, EventArgs e) {
			XmlNode xEntry = xEntryViewed;
			groupboxPolishTable.RestoreBackup(ref xEntry);
			this.Hide();
		}

		/// <summary>
		/// Lays out one row of buttons at y 14, Recall Entry then Recall File from the left and
		/// Hide then Delete Entry from the right edge, with the splitters filling everything below
		/// that row. Delete Entry is visible only while formWordinator.Debug is set.
		/// </summary>
		private void placeObjects() {
			int offset = 3;
			btnRecallEntry.Location = new Point(offset, 14);
			btnRecallFile.Location = new Point(btnRecallEntry.Right, btnRecallEntry.Top);

			IxnoBex.Button b = pnlPolishTableEditor.ToolBar.btnPolishTable_Backup;

			btnHide.Location = new Point(Width - btnHide.Width - offset, btnRecallEntry.Top);

			btnDeleteEntry.Location = new Point(btnHide.Left - btnDeleteEntry.Width, btnHide.Top);
			btnDeleteEntry.Visible = formWordinator.Debug;

			splVertical.Location = new Point(btnRecallEntry.Left, btnHide.Bottom);
			splVertical.Width = Width;
			splVertical.Height = Height - splVertical.Top;

			splVertical.BackColor = Color.Purple;
			splHorizontal.BackColor = Color.Yellow;
		}
	}
}
