/*
 * Holds one entry of a polish table: its source text and the key derived from it, polished lines,
 * a date-time stamp, per-word capitalization overrides, and a list of map animation items with
 * start and end focus, zoom and frame count. Edits to the overrides and the animation items are
 * stored by Save, which hands the whole entry to classPolishTable.Entry_Save; adding or deleting
 * an override also asks groupboxPolishTable to lay out its objects again. The map capture methods
 * read the current view, write it into the selected animation item, move the map panel to that
 * item's first or last frame and redraw it. Creating an entry reschedules a clean-file ticket and
 * stamps the entry with the current local time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Wordinator {
	public class classPolishTableItem {
		public int SelectionStart {
			get { return intSelectionStart; }
			set {
				intSelectionStart = value;
			}
		}

		public bool Tentative {
			get { return _bolTentative; }
			set {
				_bolTentative = value;
			}
		}
		public class classForcedCapitalized {
			public bool Force {
				get { return _bolForce; }
				set {
					_bolForce = value;
				}
			}
			public string Word {
				get { return _strWord; }
				set {
					_strWord = value;
				}
			}
			private bool _bolForce = true;	//	otherwise this item is used when forcing non capitalization
			private string _strWord = "";

			public classForcedCapitalized() {
			}
		}

		/// <summary>
		/// Stays -1 until something assigns it; the display stamp shows it to developer users.
		/// </summary>
		public int index = -1;

		public List<classForcedCapitalized>  lstForcedCapitalized = new List<classForcedCapitalized>();
		private int intSelectionStart = 0;
		private bool _bolTentative = true;

		/// <summary>
		/// The capture methods do nothing while this returns null.
		/// </summary>
		public static panelMap pnlMap {
			get { return panelMap.instance; }
		}

		#region main

		private string _SourceText = "";
		/// <summary>
		/// Setting the source text also recomputes Key through classPolishTable.Key_FromSourceText.
		/// Key can be set on its own afterwards, so the two match only if nothing has set Key
		/// since.
		/// </summary>
		public string SourceText {
			get { return _SourceText; }
			set {
				_SourceText = value;
				Key = classPolishTable.Key_FromSourceText(SourceText);
			}
		}

		string strKey = "";
		public string Key {
			get { return strKey; }
			set {
				strKey = value;
			}
		}

		public List<string> lstPolishTable_Lines {
			get { return _lstPolishTable_Lines; }
			set {
				_lstPolishTable_Lines = value;
			}
		}
		public List<string> _lstPolishTable_Lines = new List<string>();

		/// <summary>
		/// The getter returns the list itself, so callers change its contents in place.
		/// </summary>
		public List<string> lstPolishTable_Lines_MostRecent {
			get { return _lstPolishTable_Lines_MostRecent; }
		}
		public List<string> _lstPolishTable_Lines_MostRecent = new List<string>();

		private int _intSourceIndex_Start = 0;
		public int SourceIndex_Start {
			get { return _intSourceIndex_Start; }
			set {
				_intSourceIndex_Start = value;
			}
		}
		private int _intSourceIndex_End = 0;
		public int SourceIndex_End {
			get { return _intSourceIndex_End; }
			set {
				_intSourceIndex_End = value;
			}
		}
		#endregion main

		#region thirdary

		/// <summary>
		/// Placeholder stamp values; the constructor replaces them with the current time through
		/// setDateTime.
		/// </summary>
		private int _intyear = 1845;
		private int _intmonth = 5;
		private int _intday = 17;
		private int _inthour = 12;
		private int _intminute = 0;
		private int _intsecond = 0;

		/// <summary>
		/// Assigns through the properties rather than the fields, so the range checks run and the
		/// year setter also updates the debug counter.
		/// </summary>
		void setDateTime() {
			DateTime dt = DateTime.Now;
			year = dt.Year;
			month = dt.Month;
			day = dt.Day;

			hour = dt.Hour;
			minute = dt.Minute;
			second = dt.Second;
		}
		/// <summary>
		/// Builds a fixed-width stamp of 14 digits, 4 for the year and 2 for each other part, all
		/// zero-padded. For four-digit years, sorting these strings as text puts them in time
		/// order.
		/// </summary>
		public string DateTimeStamp_Storage {
			get {
				string strYear = year.ToString("0000");
				string strMonth = month.ToString("00");
				string strDay = day.ToString("00");

				string strHour = hour.ToString("00");
				string strMinute = minute.ToString("00");
				string strSecond = second.ToString("00");

				string ret = strYear + strMonth + strDay + strHour + strMinute + strSecond;
				return ret;
			}
		}
		/// <summary>
		/// Uses the same zero padding as the storage stamp, with "/" between date parts, ":"
		/// between time parts and "-" between date and time. The entry index is appended only when
		/// the user type is developer.
		/// </summary>
		public string DateTimeStamp_Display {
			get {
				string strYear = year.ToString("0000");
				string strMonth = month.ToString("00");
				string strDay = day.ToString("00");

				string strHour = hour.ToString("00");
				string strMinute = minute.ToString("00");
				string strSecond = second.ToString("00");

				string strDate = strYear + "/" + strMonth + "/" + strDay;
				string strTime = strHour + ":" + strMinute + ":" + strSecond;
				string ret = strDate + "-" + strTime;
				if (formWordinator.eUserType == enuUserType.developer) ret += " (" + index.ToString() + ")";
				return ret;
			}
		}
		/// <summary>
		/// Unlike the other parts, any year is accepted, and each assignment also copies the value
		/// into classDebug.instance.Counter_1.
		/// </summary>
		public int year {
			get { return _intyear; }
			set {
				_intyear = value;
				classDebug.instance.Counter_1 = _intyear;
			}
		}
		/// <summary>
		/// An out-of-range value is ignored and the previous month kept, so assigning 13 leaves the
		/// month unchanged. Zero passes the check.
		/// </summary>
		public int month {
			get { return _intmonth; }
			set {
				if (value >= 0 && value <= 12)
					_intmonth = value;
			}
		}
		/// <summary>
		/// Accepts up to 31 for every month, so the day is not checked against the month.
		/// </summary>
		public int day {
			get { return _intday; }
			set {
				if (value >= 0 && value <= 31)
					_intday = value;
			}
		}

		/// <summary>
		/// Hour, minute and second use half-open ranges (0 to 23, 0 to 59); other values are
		/// dropped without notice.
		/// </summary>
		public int hour {
			get { return _inthour; }
			set {
				if (value >= 0 && value < 24)
					_inthour = value;
			}
		}
		public int minute {
			get { return _intminute; }
			set {
				if (value >= 0 && value < 60)
					_intminute = value;
			}
		}
		public int second {
			get { return _intsecond; }
			set {
				if (value >= 0 && value < 60)
					_intsecond = value;
			}
		}
		#endregion thirdary

		#region 4.5 Map Info

		#region 4.5 animation item

		private List<classMapAnimation_Item> _lstMapDetails = new List<classMapAnimation_Item>();
		public List<classMapAnimation_Item> lstMapDetails {
			get { return _lstMapDetails; }
		}

		/// <summary>
		/// The index is stored unchecked; cMapAnimation_Selected turns an out-of-range index into
		/// null.
		/// </summary>
		private int intMapDetail_Index = 0;
		public int MapDetails_Index {
			get { return intMapDetail_Index; }
			set {
				intMapDetail_Index = value;
			}
		}
		public classMapAnimation_Item cMapAnimation_Selected {
			get {
				if (MapDetails_Index >= 0 && MapDetails_Index < lstMapDetails.Count)
					return lstMapDetails[MapDetails_Index];
				else
					return null;
			}
			// Null and items not in the list are ignored, because IndexOf returns -1 for them, so
			// the selection never points outside the list through this setter.
			set {
				if (value != null) {
					int index = lstMapDetails.IndexOf(value);
					if (index >= 0 && index < lstMapDetails.Count)
						MapDetails_Index = index;
				}
			}
		}
		/// <summary>
		/// Removes the selected item and pulls the index back if it now points past the end. With
		/// three items and index 2, the count drops to 2 and the index becomes 1. Deleting the only
		/// item leaves index 0 on an empty list. Save runs only when something was removed.
		/// </summary>
		public void MapDetails_Delete() {
			if (cMapAnimation_Selected != null) {
				lstMapDetails.RemoveAt(MapDetails_Index);

				if (!(MapDetails_Index < lstMapDetails.Count)) {
					if (lstMapDetails.Count > 0) MapDetails_Index = lstMapDetails.Count - 1;
					else MapDetails_Index = 0;
				}
				Save();
			}
		}
		/// <summary>
		/// With the map locked, the filename, focus point and zoom are copied from panelMap's
		/// static state; otherwise the panel fills the item itself. The frame count read beforehand
		/// is written back afterwards. The panel then jumps to frame 0, or is redrawn directly if
		/// it is already there.
		/// </summary>
		public void MapInfo_Capture_Start() {
			if (pnlMap != null) {
				classMapAnimation_Item cMapInfo = cMapAnimation_Selected;
				int intNumFrames = cMapInfo.NumFrames;
				if (intNumFrames <= 0) intNumFrames = 1;
				if (panelMap.MapLock) {
					cMapAnimation_Selected.Filename = panelMap.cMapAnimationDetails.Filename;
					cMapAnimation_Selected.ptfFocusCenter_Start = panelMap.cEntryLoaded.ptfFocus;
					cMapAnimation_Selected.ZoomFactor_Start = panelMap.cEntryLoaded.fltFocus;
				} else {
					pnlMap.Animation_Set_Start(ref cMapInfo);
				}

				cMapAnimation_Selected.NumFrames = intNumFrames;

				if (panelMap.Animation_Index != 0)
					panelMap.Animation_Index = 0;
				else
					panelMap.instance.DrawAnimationStep();

				Save();
			}
		}
		/// <summary>
		/// Stores the whole entry, not only the part that changed.
		/// </summary>
		public void Save() {
			classPolishTable.Entry_Save(this);
		}
		/// <summary>
		/// Mirrors the start capture but fills the end fields and moves the panel to the last
		/// frame: with NumFrames 2 the index becomes 1.
		/// </summary>
		public void MapInfo_Capture_End() {
			if (pnlMap != null) {
				classMapAnimation_Item cMapInfo = cMapAnimation_Selected;
				int intNumFrames = cMapInfo.NumFrames;
				if (panelMap.MapLock) {
					cMapAnimation_Selected.Filename = panelMap.cMapAnimationDetails.Filename;
					cMapAnimation_Selected.ptfFocusCenter_End = panelMap.cEntryLoaded.ptfFocus;
					cMapAnimation_Selected.ZoomFactor_End = panelMap.cEntryLoaded.fltFocus;
				} else {
					pnlMap.Animation_Set_End(ref cMapInfo);
				}

				cMapAnimation_Selected.NumFrames = intNumFrames;

				if (panelMap.Animation_Index != intNumFrames - 1) {
					panelMap.Animation_Index = intNumFrames - 1;
				} else
					panelMap.instance.DrawAnimationStep();

				Save();
			}
		}

		public class classMapAnimation_Item {
			private string _strFilename = "";
			public string Filename {
				get { return _strFilename; }
				set {
					_strFilename = value;
				}
			}

			/// <summary>
			/// The integer Point converts implicitly to PointF.
			/// </summary>
			private PointF _ptfFocusCenter_Start = new Point(0, 0);
			public PointF ptfFocusCenter_Start {
				get { return _ptfFocusCenter_Start; }
				set {
					_ptfFocusCenter_Start = value;
				}
			}
			private PointF _ptfFocusCenter_End = new Point(0, 0);
			public PointF ptfFocusCenter_End {
				get { return _ptfFocusCenter_End; }
				set {
					_ptfFocusCenter_End = value;
				}
			}

			float _fltZoomFactor_Start = 1;
			public float ZoomFactor_Start {
				get { return _fltZoomFactor_Start; }
				set {
					_fltZoomFactor_Start = value;
				}
			}
			float _fltZoomFactor_End = 1;
			public float ZoomFactor_End {
				get { return _fltZoomFactor_End; }
				set {
					_fltZoomFactor_End = value;
				}
			}

			/// <summary>
			/// The setter clamps to 0..999, and the getter lifts any stored value below 1 to 1 and
			/// keeps it. Assigning -5 stores 0, and the next read returns and stores 1.
			/// </summary>
			private int _intNumFrames = 0;
			public int NumFrames {
				get {
					if (_intNumFrames < 1) _intNumFrames = 1;
					return _intNumFrames;
				}
				set {
					if (value < 0) value = 0;
					if (value > 999) value = 999;
					_intNumFrames = value;
				}
			}

			private bool _bolToggleScroll = false;
			public bool ToggleScroll {
				get { return _bolToggleScroll; }
				set {
					_bolToggleScroll = value;
				}
			}
			/// <summary>
			/// Built the first time it is read, so an item that is never shown in the editor
			/// creates no buttons.
			/// </summary>
			private classMapAnimation_EntryButtons _cBtns = null;
			public classMapAnimation_EntryButtons cBtns {
				get {
					if (_cBtns == null) {
						classMapAnimation_Item obj = this;
						_cBtns = new classMapAnimation_EntryButtons(ref obj);
					}
					return _cBtns;
				}
				set {
					_cBtns = value;
				}
			}

			/// <summary>
			/// New items start with two frames: one start and one end.
			/// </summary>
			public classMapAnimation_Item() {
				NumFrames = 2;
			}
		}

		public class classMapAnimation_EntryButtons {
			public classMapAnimation_Item cMapAnimationItem {
				get { return _cMapAnimationItem;}
			}
			public IxnoBex.Button btnStart = null;
			public IxnoBex.Button btnEnd = null;
			public IxnoBex.Button btnNumEntries = null;
			public IxnoBex.Button btnIndex = null;
			public IxnoBex.Button btnFilename = null;
			private classMapAnimation_Item _cMapAnimationItem = null;
			public IxnoBex.SPContainer spcContainer = null;
			public List<IxnoBex.Button> lstButtons = new List<IxnoBex.Button>();
			/// <summary>
			/// Creates five buttons in SPC_AnimationEditor.instance, each with obj pointing back
			/// here so the shared handlers can reach the item through cMapAnimationItem. Start,
			/// End, NumEntries and Index swap white and black between dull and highlight states.
			/// The filename button gets a context menu whose item Tag is that button. The buttons
			/// are not placed in the container until Buttons_AddToContainer runs.
			/// </summary>
			public classMapAnimation_EntryButtons(ref classMapAnimation_Item cMapAnimation_Item) {
				spcContainer = SPC_AnimationEditor.instance;
				_cMapAnimationItem = cMapAnimation_Item;
				Color clrDull = Color.White, clrHighlight = Color.Black;
				btnStart = new IxnoBex.Button(ref spcContainer);
				btnStart.obj = this;
				btnStart.AutoSize = false;
				btnStart.Text = "Start";
				btnStart.ForeColor_Dull = btnStart.BackColor_Highlight = clrDull;
				btnStart.BackColor_Dull = btnStart.ForeColor_Highlight = clrHighlight;
				btnStart.MouseClick = new MouseEventHandler(SPC_AnimationEditor.btnStart_Click);

				btnEnd = new IxnoBex.Button(ref spcContainer);
				btnEnd.obj = this;
				btnEnd.AutoSize = false;
				btnEnd.Text = "End";
				btnEnd.ForeColor_Dull = btnEnd.BackColor_Highlight = clrDull;
				btnEnd.BackColor_Dull = btnEnd.ForeColor_Highlight = clrHighlight;
				btnEnd.MouseClick = new MouseEventHandler(SPC_AnimationEditor.btnEnd_Click);


				btnNumEntries = new IxnoBex.Button(ref spcContainer);
				btnNumEntries.obj = this;
				btnNumEntries.AutoSize = false;
				btnNumEntries.ForeColor_Dull = btnNumEntries.BackColor_Highlight = clrDull;
				btnNumEntries.BackColor_Dull = btnNumEntries.ForeColor_Highlight = clrHighlight;
				btnNumEntries.MouseClick = new MouseEventHandler(SPC_AnimationEditor.btnNumEntries_Click);
				btnNumEntries.MouseWheel = new MouseEventHandler(SPC_AnimationEditor.btnNumEntries_MouseWheel);
				btnNumEntries.MouseMove = new MouseEventHandler(SPC_AnimationEditor.btnNumEntries_MouseMove);
				btnNumEntries.MouseLeave = new MouseEventHandler(SPC_AnimationEditor.btnNumEntries_MouseLeave);

				btnIndex = new IxnoBex.Button(ref spcContainer);
				btnIndex.obj = this;
				btnIndex.AutoSize = false;
				btnIndex.ForeColor_Dull = btnIndex.BackColor_Highlight = clrDull;
				btnIndex.BackColor_Dull = btnIndex.ForeColor_Highlight = clrHighlight;
				btnIndex.MouseClick = new MouseEventHandler(SPC_AnimationEditor.btnIndex_Click);
				btnIndex.MouseWheel = new MouseEventHandler(SPC_AnimationEditor.btnIndex_MouseWheel);


				btnFilename = new IxnoBex.Button(ref spcContainer);
				btnFilename.obj = this;
				btnFilename.MouseClick = new MouseEventHandler(SPC_AnimationEditor.btnFilename_MouseClick);
				btnFilename.MouseWheel = new MouseEventHandler(SPC_AnimationEditor.btnFilename_MouseWheel);
				btnFilename.ContextMenu = new ContextMenu();
				MenuItem mnuChange = new MenuItem("change image", SPC_AnimationEditor.mnuChange_Image_Click);
				mnuChange.Tag = btnFilename;
				btnFilename.ContextMenu.MenuItems.Add(mnuChange);

				lstButtons.Add(btnStart);
				lstButtons.Add(btnEnd);
				lstButtons.Add(btnNumEntries);
				lstButtons.Add(btnFilename);
				lstButtons.Add(btnIndex);
			}
			/// <summary>
			/// Adds the buttons in lstButtons order; Buttons_RemoveFromContainer walks the same
			/// list to take them out again.
			/// </summary>
			public void Buttons_AddToContainer() {
				for (int i = 0; i < lstButtons.Count; i++) {
					var cBtn = lstButtons[i];
					spcContainer.Add(ref cBtn.cEle);
				}
			}
			public void Buttons_RemoveFromContainer() {
				for (int i = 0; i < lstButtons.Count; i++) {
					var cBtn = lstButtons[i];
					spcContainer.Sub(ref cBtn.cEle);
				}
			}
		}

		/// <summary>
		/// Compares upper-cased copies, so "Paris" and "PARIS" match. Returns the first match, or
		/// null when no entry matches.
		/// </summary>
		public classForcedCapitalized ForceCap_Find(string Word) {
			string strWordUPPER = Word.ToUpper();
			for (int i = 0; i < lstForcedCapitalized.Count; i++) {
				classForcedCapitalized cForcedCap = lstForcedCapitalized[i];
				if (String.Compare(cForcedCap.Word.ToUpper(), strWordUPPER)==0) {
					return cForcedCap;
				}
			}
			return null;
		}
		/// <summary>
		/// An existing override only has its flag changed, with no Save or relayout. A new one is
		/// appended, saved and followed by a relayout.
		/// </summary>
		public void ForceCap_Set(string strWord, bool bolForced) {
			classForcedCapitalized cForceCap = ForceCap_Find(strWord);
			if (cForceCap != null) {
				cForceCap.Force = bolForced;
			} else {
				classForcedCapitalized cNewForceCap = new classForcedCapitalized();
				cNewForceCap.Word = strWord; cNewForceCap.Force = bolForced;
				lstForcedCapitalized.Add(cNewForceCap);
				Save();
				groupboxPolishTable.instance.placeObjects();
			}
		}
		/// <summary>
		/// Removes by reference. A null argument does nothing, but an override not in the list
		/// still triggers Save and a relayout.
		/// </summary>
		public void ForceCap_Delete(ref classForcedCapitalized cForceCap) {
			if (cForceCap != null) {
				lstForcedCapitalized.Remove(cForceCap);
				Save();
				groupboxPolishTable.instance.placeObjects();
			}
		}
		static panelEditor pnlPolishTableEditor {
			get {	return groupboxPolishTable.pnlEditor;}
		}
		/// <summary>
		/// Looks the word up case-insensitively; if nothing matches, the null result makes the
		/// delete do nothing.
		/// </summary>
		public void ForceCap_Delete(string strWord) {
			classForcedCapitalized cForceCap = ForceCap_Find(strWord);
			ForceCap_Delete(ref cForceCap);
		}
		#endregion 4.5 animation item

		#endregion 4.5 Map Info
		/// <summary>
		/// Each new entry pushes back the clean-file ticket and takes the current local time as its
		/// stamp.
		/// </summary>
		public classPolishTableItem() {
			groupboxPolishTable.cEventTicket_CleanFile.Reschedule();
			setDateTime();
		}
	}
}
