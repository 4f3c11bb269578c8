/*
 * Builds and searches a word index for the loaded note, stored on disk as a binary search tree in
 * one file per note. Setting cNoteLoaded opens or creates that note's file and restarts a
 * repeating event ticket. Each tick takes the next edit-recall entry not yet indexed, splits its
 * heading into uppercase words and inserts each word with the entry's index. The file begins with
 * a serialized count of entries indexed so far, followed by tree nodes and linked-list records of
 * entry indices appended at the end. Search runs on a background worker, looks up each word and
 * intersects their index lists, and all stream access is serialized on fsLock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.ComponentModel;
using System.Windows.Forms;
using StringLibrary;
using System.Linq;
namespace Wordinator
{
	public class classBT_EditRecall
	{
		#region Constants

		private const int intStandardBinWordSize = 40; //40
		private const int MaxHeadingSize = 120;
		#endregion

		#region Constructors


		// Search

		public static void Search(string strText)
		{
			// The text is kept in a static field that BckSearch_DoWork reads; if a search is
			// already running, the text is only stored and no new run starts.
			strSearchString = strText;
			if (bckSearch.IsBusy) return;
			bckSearch.RunWorkerAsync();
		}

		/// <summary>
		/// Looks up one word after the same trimming and uppercasing used on insert, and returns
		/// the entry indices on its list, newest first; a word not in the tree gives an empty list.
		/// It also overwrites strSearchString with the cleaned word.
		/// </summary>
		private static List<int> _Search(string strWord)
		{
			strSearchString = strWord = CleanWord(strWord);
			classEditRecall_BinTree_Record cWordRecord = BinTree_GetRecord(strWord);
			List<int> lstIndices = new List<int>();
			if (cWordRecord != null)
				lstIndices = LL_GetList(cWordRecord.LL);
			return lstIndices;
		}

		public static List<classSearchParameters> lstSearchParameters;

		public static bool bolQuit;

		public static classBT_EditRecall instance;

		private static void BckSearch_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// DoWork has already stored the results in groupboxEditRecall.lstSearchResults, so the
			// scroll bar is reloaded from them here on completion.
			groupboxEditRecall.instance?.vScrBar_Load();
		}

		private static void BckSearch_ProgressChanged(object sender, ProgressChangedEventArgs e) { }

		private static void BckSearch_DoWork(object sender, DoWorkEventArgs e)
		{
			//			1. Break up strText into words 
			//			2. Get list of properly sized words

			var ls = classStringLibrary.getWords(strSearchString);
			IEnumerable<string> lsByLength = ls.OrderBy(s => s.Length);
			ls = ls.Distinct().ToList();
			ls = lsByLength.ToList();


			//          Assure search text minimum size
			if (ls.Count > 0)
			{
				// Task 1.  Get list of results corresponding to length of search words.
				List<List<int>> lstResultsBySearchWordLength = new List<List<int>>();
				// All lookups run under fsLock, so the tick that appends entries cannot move the
				// stream position between the fields of a record being read.
				lock (fsLock)
				{
					for (int i = 0; i < ls.Count; i++)
					{
						List<int> lst = _Search(ls[i]);
						lstResultsBySearchWordLength.Add(lst);
					}
				}


				// Sort by index count so that when the intersection is performed to find the common set, you start with the smallest list, and it never gets replaced with a longer list.
				IEnumerable<List<int>> lstSorted = lstResultsBySearchWordLength.OrderBy(r => r.Count);
				lstResultsBySearchWordLength = lstSorted.ToList();


				// Steal the list with the smallest index count in it, and intersect all other lists by it, overwriting its index contents each time (should shrink each time since it's an intersection that takes place (ANDing).
				List<int> lstResults = new List<int>();

				int index = 0;

				// For lists [3,7,9], [7] and [1,7,9], the sorted order starts with [7], and
				// intersecting it with the others leaves [7]. A word with no hits sorts first as
				// an empty list, so the result is empty.
				lstResults.AddRange(lstResultsBySearchWordLength[index]);
				lstResultsBySearchWordLength.RemoveAt(index);


				for (int i = 0; i < lstResultsBySearchWordLength.Count; i++)
				{
					List<int> lstSearchIndecies = lstResultsBySearchWordLength[i];
					// Intersect also drops duplicate indices. A word repeated in the search text
					// yields the same list again, which leaves the result unchanged.
					lstResults = (from C in lstResults.Intersect(lstSearchIndecies) select C).ToList();
				}


				// Only set when the search text has at least one word; otherwise the previous
				// results stay in place.
				groupboxEditRecall.lstSearchResults = lstResults;
			}
		}
		#endregion


		#region Properties


		public static string DirectoryPolishTableFiles => classEditRecall_FileSystem.DirectoryEditRecallFiles;


		/// <summary>
		/// Changing the note closes the current index file and opens the new note's file, creating
		/// it empty if it is absent. Setting null leaves no stream, which makes the tick and
		/// lookups do nothing. The swap runs under fsLock so no insert or search uses the stream
		/// meanwhile; assigning the same note again does nothing.
		/// </summary>
		public static classNotesInfo cNoteLoaded
		{
			get => _cNoteLoaded;
			set
			{
				lock (fsLock)
				if (_cNoteLoaded != value)
				{
					if (fs != null) fs.Close();

					_cNoteLoaded = value;

					string strFilename = (NoteFilename(ref _cNoteLoaded));
					if (_cNoteLoaded == null) _fs = null;
					else if (File.Exists(strFilename))
					{
						_fs = new FileStream(strFilename, FileMode.Open);
					}
					else
					{
						_fs = new FileStream(strFilename, FileMode.Create);
					}


					AppendLestFiles_Start(); // Once we load a new note, it is time to restart the BT_Motitor tick event to scan for new data.
				}
			}
		}


		private static FileStream fs
		{
			get => _fs;
		}

		#endregion

		#region Backgrounding

		/// <summary>
		/// Created on first use with its handlers attached, so every Search call shares one worker
		/// and runs never overlap.
		/// </summary>
		public static BackgroundWorker bckSearch
		{
			get
			{
				if (_bckSearch == null)
				{
					_bckSearch = new BackgroundWorker();
					_bckSearch.WorkerReportsProgress = true;
					_bckSearch.WorkerSupportsCancellation = true;
					_bckSearch.DoWork += BckSearch_DoWork;
					_bckSearch.ProgressChanged += BckSearch_ProgressChanged;
					_bckSearch.RunWorkerCompleted += BckSearch_RunWorkerCompleted;
				}
				return _bckSearch;
			}
		}
		public static BackgroundWorker _bckSearch = null;

		#endregion

		#region Constructors
		/// <summary>
		/// The append ticket is created with AutoRepeat on and then quit at once, so nothing is
		/// indexed until a note is loaded and AppendLestFiles_Start sets AutoRepeat again.
		/// </summary>
		public classBT_EditRecall()
		{
			instance = this;

			classEventController cEvents = formWordinator.cEventController;

			cEventTicket_AppendLatestFiles = cEvents.Ticket("BT_EditRecall_AppendLatestFiles", 50, tmrAppendLatestFiles_Tick);
			cEventTicket_AppendLatestFiles.AutoRepeat = true;
			cEventTicket_AppendLatestFiles.quit();
		}

		public static void AppendLestFiles_Start() { cEventTicket_AppendLatestFiles.AutoRepeat = true; }

		public static void AppendLostFile_Stop()
		{
			cEventTicket_AppendLatestFiles.AutoRepeat = false;
			cEventTicket_AppendLatestFiles.quit();
		}



		/// <summary>
		/// Indexes at most one entry per tick. The count stored at the start of the note's file is
		/// compared with the number of edit-recall entries; the entry whose index equals the count
		/// is appended, then the count is incremented. Because the count lives in the file,
		/// indexing resumes where it stopped when a note is reopened. Nothing happens before the
		/// form finishes initializing, while it closes, or for notes not in the project's recall
		/// list.
		/// </summary>
		private void tmrAppendLatestFiles_Tick(object sender, EventArgs e)
		{
			if (!formWordinator.bolInit) return;
			if (formWordinator.bolClosing) return;
			lock (fsLock)
			{
				if (cNoteLoaded == null || fs == null) return;
				if (!cNoteLoaded.IAmInProjectNoteRecallList) return;

				int intEditRecall_Notes_NumNotesAppended = NumEntriesInserted;
				int intEditRecall_NumFiles = classEditRecall_FileSystem.NumEntries;

				if (intEditRecall_Notes_NumNotesAppended < intEditRecall_NumFiles)
				{
					AppendEntry(intEditRecall_Notes_NumNotesAppended);

					// Progress is reported on every fifth entry, for example entries 0, 5 and 10.
					if (intEditRecall_Notes_NumNotesAppended % 5 == 0)
						Message.Send("Edit Recall : building tree " + cNoteLoaded.Title + "(" + intEditRecall_Notes_NumNotesAppended + "/" + intEditRecall_NumFiles + ")");

					NumEntriesInserted = NumEntriesInserted + 1; ;
				}
			}
		}

		/// <summary>
		/// Separator set for heading words: every character from code 8 through 255 that is not a
		/// letter, built once and cached in _strSplitChar. Digits, spaces and punctuation therefore
		/// split words, while characters above 255 never do.
		/// </summary>
		private static char[] chrSplitChar
		{
			get
			{
				if (_strSplitChar.Length == 0)
					for (int i = 8; i < 256; i++)
					{
						char c = (char)i;
						if (!char.IsLetter(c)) _strSplitChar += c;
					}

				return _strSplitChar.ToArray();
			}
		}


		private static string _strSplitChar = "";




		/// <summary>
		/// One hidden RichTextBox is reused to turn each entry's RTF into plain text.
		/// </summary>
		private static RichTextBox rtxAppendEntryHelper = new RichTextBox();

		/// <summary>
		/// Indexes one entry by its heading: the plain text before the first line that begins with
		/// '-', or the whole text when there is no such line. For the heading "Red fox, red-hen",
		/// the uppercase split gives RED, FOX, RED, HEN, and Distinct leaves RED, FOX, HEN, each
		/// inserted once with this entry's index.
		/// </summary>
		private void AppendEntry(int intEntryIndex)
		{
			classEditRecall_Capture.classEditRecall_Entry cEditRecall_Entry = classEditRecall_FileSystem.Entry_ByIndex(intEntryIndex);


			if (cEditRecall_Entry != null)
			{
				rtxAppendEntryHelper.Rtf = cEditRecall_Entry.Rtf;


				int intEndOfHeading = rtxAppendEntryHelper.Text.IndexOf("\n-");
				string strHeading = intEndOfHeading >= 0 ? rtxAppendEntryHelper.Text.Substring(0, intEndOfHeading).ToUpper()
														 : rtxAppendEntryHelper.Text.ToUpper(); ;

				List<string> lstStrings = strHeading.Split(chrSplitChar, StringSplitOptions.RemoveEmptyEntries).ToList();
				lstStrings = lstStrings.Distinct().ToList();

				for (int i = 0; i < lstStrings.Count; i++)
				{
					string strEntry = lstStrings[i].Trim();
					if (strEntry.Length > 0)
						BinTree_Insert(strEntry, intEntryIndex);
				}


				groupboxEditRecall.EditRecall_BinTree_Worker_Update = NumEntriesInserted.ToString();
			}
		}

		#endregion

		#region Inserting


		/// <summary>
		/// Trimming and uppercasing here makes insert and lookup case-insensitive; both
		/// BinTree_Insert and BinTree_GetRecord call it.
		/// </summary>
		private static string CleanWord(string strWord)
		{
			strWord = strWord.Trim().ToUpper();
			return strWord;
		}

		private static void Bck_Search_ProgressChanged(object sender, ProgressChangedEventArgs e) { }
		#endregion

		#region BackGround Worker
		#endregion

		#region File I/O
		private static BinaryFormatter formatter = new BinaryFormatter();


		/// <summary>
		/// Number of entries already indexed, stored as a serialized int at offset 0 of the note's
		/// file, in the space reserved before RootAddr. A missing stream or a failed read, as on a
		/// newly created empty file, gives 0; write failures are ignored.
		/// </summary>
		private static int NumEntriesInserted
		{
			get
			{
				int intValue = 0;
				try
				{
					if (fs != null)
					{
						fs.Position = 0;
						intValue = (int)formatter.Deserialize(fs);
					}
				}
				catch (Exception) { }
				return intValue;
			}
			set
			{
				try
				{
					if (fs != null)
					{
						fs.Position = 0;
						formatter.Serialize(fs, value);
					}
				}
				catch (Exception) { }
			}
		}
		#endregion

		#region Search


		private static classDictionary cBck_BuildBinSearch_CurrentDictionary = null;

		private static long _lngRootAddr = -1;


		/// <summary>
		/// Offset of the root node: the byte length of a BinaryFormatter-serialized int, measured
		/// once by serializing 0 to a scratch file and then cached. This leaves exactly enough room
		/// at the start of the file for the count kept by NumEntriesInserted.
		/// </summary>
		private static long RootAddr
		{
			get
			{
				if (_lngRootAddr < 0)
				{
					string strFilename = Path.Combine(Directory.GetCurrentDirectory(), "tempbin.fs");
					if (File.Exists(strFilename)) File.Delete(strFilename);

					FileStream tempfs = new FileStream(strFilename, FileMode.Create);

					formatter.Serialize(tempfs, 0);
					_lngRootAddr = tempfs.Length;
				}

				return _lngRootAddr;
			}
		}


		/// <summary>
		/// Tree node as stored in the note's file. Only left, right, LL and strWord are written, in
		/// that order, at Addr. left and right hold child node addresses, or -1 for none, and LL is
		/// the address of the first record in this word's list of entry indices; weight and flag
		/// are not saved.
		/// </summary>
		public class classEditRecall_BinTree_Record
		{
			#region Variables
			public string strWord;
			public long Addr = -1;
			public long left = -1;
			public long right = -1;


			public long LL;

			public int weight = 1;

			public bool flag = false;
			#endregion
		}

		private static System.Random rnd = new System.Random();
		/// <summary>
		/// Node of a singly linked list of entry indices. Only next and EditRecall_Index are
		/// written to disk, and next is -1 at the end of the list.
		/// </summary>
		public class classEditRecall_LL_Record
		{
			private long _next = -1;


			public long next
			{
				get { return _next; }
				set
				{
					_next = value;
				}
			}
			public long Addr = -1;

			public int Weight;


			public int EditRecall_Index = -1;


			public long left = -1;

			public long right = -1;
		}
		/// <summary>
		/// New records always go at the current end of the file.
		/// </summary>
		private static long NextAvailableAddr
		{
			get { return fs.Length; }
		}

		/// <summary>
		/// Reads the four fields at lngAddr in the order BinRec_Save writes them. On failure it
		/// returns a record with default fields, a null strWord and both child links -1, never
		/// null.
		/// </summary>
		public static classEditRecall_BinTree_Record BinRec_Load(long lngAddr)
		{
			classEditRecall_BinTree_Record cBinRec = new classEditRecall_BinTree_Record();
			try
			{
				fs.Position = lngAddr;

				cBinRec.left = (long)formatter.Deserialize(fs);
				cBinRec.right = (long)formatter.Deserialize(fs);
				cBinRec.LL = (long)formatter.Deserialize(fs);
				cBinRec.strWord = (string)formatter.Deserialize(fs);

				cBinRec.Addr = lngAddr;

			}
			catch (Exception ex)
			{
				Debug.Print("error :" + ex.Message);
			}
			return cBinRec;
		}
		/// <summary>
		/// Writes in place at cBinRec.Addr. Rewriting an existing node changes only its long
		/// fields, so its length and the records after it stay where they are.
		/// </summary>
		public static void BinRec_Save(ref classEditRecall_BinTree_Record cBinRec)
		{
			fs.Position = cBinRec.Addr;
			try
			{
				formatter.Serialize(fs, cBinRec.left);
				formatter.Serialize(fs, cBinRec.right);
				formatter.Serialize(fs, cBinRec.LL);
				formatter.Serialize(fs, cBinRec.strWord);
			}
			catch (Exception ex)
			{
				Debug.Print("error :" + ex.Message);
			}
		}

		/// <summary>
		/// Adds one occurrence of a word. A file no longer than RootAddr holds no tree yet, so the
		/// word becomes the root. Otherwise the tree is walked from the root with string.Compare
		/// until the word is found or a missing child is reached. A new node is written at the end
		/// of the file and linked from its parent, then its first list record is appended after it.
		/// The node is saved twice because its LL address is only known once the node itself
		/// occupies the end of the file.
		/// </summary>
		public static void BinTree_Insert(string strWord, int intEditRecall_Index)
		{
			strWord = CleanWord(strWord);


			classEditRecall_BinTree_Record cWordRecord = null;

			if (fs.Length <= RootAddr)                              // checks ROOT
			{
				// This is a new table so append a root record
				fs.Position = RootAddr;
				cWordRecord = new classEditRecall_BinTree_Record();
				cWordRecord.strWord = strWord;

				cWordRecord.Addr = RootAddr;
				// This first save places the root, and its end becomes the address of the list
				// record.
				BinRec_Save(ref cWordRecord);

				cWordRecord.LL = NextAvailableAddr;
				BinRec_Save(ref cWordRecord);
				classEditRecall_LL_Record cLLRecord = new classEditRecall_LL_Record();
				cLLRecord.EditRecall_Index = intEditRecall_Index;
				cLLRecord.Addr = cWordRecord.LL;
				LL_Record_Save(ref cLLRecord);


			}
			else
			{
				// navigate from root by comparing strings
				classEditRecall_BinTree_Record cBinRec = BinRec_Load(RootAddr);
				cWordRecord = new classEditRecall_BinTree_Record();

				cWordRecord.strWord = strWord;
				try
				{
					while (true)
					{
						int r = string.Compare(strWord, cBinRec.strWord);

						if (r > 0)
						{
							// new goes to right
							if (cBinRec.right >= 0)
							{
								cBinRec = BinRec_Load(cBinRec.right);
							}
							else
							{
								// parent is the proper place for this entry
								cBinRec.right = NextAvailableAddr;
								BinRec_Save(ref cBinRec);
								cWordRecord.Addr = cBinRec.right;
								BinRec_Save(ref cWordRecord);

								cWordRecord.LL = NextAvailableAddr;
								BinRec_Save(ref cWordRecord);
								classEditRecall_LL_Record cLLRecord = new classEditRecall_LL_Record();
								cLLRecord.Addr = cWordRecord.LL;
								cLLRecord.EditRecall_Index = intEditRecall_Index;
								LL_Record_Save(ref cLLRecord);


								break;
							}
						}
						else if (r < 0)
						{
							// go left
							if (cBinRec.left >= 0)
							{
								cBinRec = BinRec_Load(cBinRec.left);
							}
							else
							{
								// parent is the proper place for this entry
								cBinRec.left = NextAvailableAddr;
								BinRec_Save(ref cBinRec);
								cWordRecord.Addr = cBinRec.left;
								BinRec_Save(ref cWordRecord);

								cWordRecord.LL = NextAvailableAddr;
								BinRec_Save(ref cWordRecord);
								classEditRecall_LL_Record cLLRecord = new classEditRecall_LL_Record();
								cLLRecord.Addr = cWordRecord.LL;
								cLLRecord.EditRecall_Index = intEditRecall_Index;
								LL_Record_Save(ref cLLRecord);

								break;
							}
						}
						else
						{
							// The word is already present, so a new list record is appended that
							// points at the old head and becomes the head. Each list therefore
							// runs newest entry first: entries 2 then 5 give the list 5, 2.
							classEditRecall_LL_Record cLLRecord = new classEditRecall_LL_Record();
							cLLRecord.Addr = NextAvailableAddr;
							cLLRecord.next = cBinRec.LL;
							cLLRecord.EditRecall_Index = intEditRecall_Index;
							LL_Record_Save(ref cLLRecord);

							cBinRec.LL = cLLRecord.Addr;
							BinRec_Save(ref cBinRec);
							break;
						}
					}
				}
				catch (Exception) { }
			}
		}

		/// <summary>
		/// Walks from the root as BinTree_Insert does and returns the matching node, or null when
		/// the path ends or no note file is open. A child address of 0 counts as missing, which
		/// works because no node is ever written before RootAddr.
		/// </summary>
		public static classEditRecall_BinTree_Record BinTree_GetRecord(string strWord)
		{
			strWord = CleanWord(strWord);

			if (fs == null) return null;    // Assure search on load of an app, do nothing

			// navigate from root by comparing strings
			classEditRecall_BinTree_Record cBinRec = BinRec_Load(RootAddr);
			classEditRecall_BinTree_Record cResult = new classEditRecall_BinTree_Record();
			while (cBinRec != null)
			{
				if (cBinRec.strWord == null) cBinRec.strWord = "";

				int r = string.Compare(strWord, cBinRec.strWord);

				if (r > 0)
				{
					// new goes to right
					if (cBinRec.right > 0)
						cBinRec = BinRec_Load(cBinRec.right);
					else
						return null;
				}
				else if (r < 0)
				{
					// go left
					if (cBinRec.left > 0)
						cBinRec = BinRec_Load(cBinRec.left);
					else
						return null;

				}
				else
				{
					return cBinRec;
				}
			}
			return cResult;
		}
		public static List<classEditRecall_LL_Record> lstResult_LL = null;

		/// <summary>
		/// Follows next links from lngAddr until LL_Record_Load returns null for a negative
		/// address. A read error stops the walk and returns the indices collected so far.
		/// </summary>
		public static List<int> LL_GetList(long lngAddr)
		{
			List<int> ls = new List<int>();
			try
			{
				for (classEditRecall_LL_Record CurrentLLRecord = LL_Record_Load(lngAddr); CurrentLLRecord != null; CurrentLLRecord = LL_Record_Load(CurrentLLRecord.next))
				{
					ls.Add(CurrentLLRecord.EditRecall_Index);
				}
			}
			catch (Exception)
			{
			}
			return ls;
		}

		public static void LL_Record_Append(ref classEditRecall_LL_Record cLLRecord)
		{
			cLLRecord.Addr = fs.Length;
			LL_Record_Save(ref cLLRecord);
		}


		/// <summary>
		/// Writes next and then EditRecall_Index at Addr, the order LL_Record_Load reads them back
		/// in; errors are ignored.
		/// </summary>
		public static void LL_Record_Save(ref classEditRecall_LL_Record cLLRecord)
		{
			try
			{
				fs.Position = cLLRecord.Addr;
				formatter.Serialize(fs, cLLRecord.next);

				formatter.Serialize(fs, cLLRecord.EditRecall_Index);

			}
			catch (Exception ex) { }
		}

		public static classEditRecall_LL_Record LL_Record_Load(long lngAddr)
		{
			if (lngAddr < 0) return null;

			classEditRecall_LL_Record cLLRecord = null;
			try
			{
				fs.Position = lngAddr;
				cLLRecord = new classEditRecall_LL_Record();
				cLLRecord.next = (long)formatter.Deserialize(fs);
				cLLRecord.EditRecall_Index = (int)formatter.Deserialize(fs);
				cLLRecord.Addr = lngAddr;

			}
			catch (Exception ex) { }
			return cLLRecord;
		}
		#endregion

		#region Folders

		private static string BTEditRecall_FileExtension = ".btEditRecall";

		private static classNotesInfo _cNoteLoaded = null;
		private static FileStream _fs = null;
		/// <summary>
		/// Guards the shared stream: the tick, searches and note switches take this lock before
		/// touching fs.
		/// </summary>
		private static readonly object fsLock = new object();

		private static classEventController.classEventTicket cEventTicket_AppendLatestFiles = null;



		/// <summary>
		/// Index file path: the edit-recall directory, the trimmed note title and the .btEditRecall
		/// extension, or an empty string when there is no note.
		/// </summary>
		private static string NoteFilename(ref classNotesInfo cNote) {
			if (cNote == null)
				return "";
			else
				return DirectoryPolishTableFiles + cNote.Title.Trim() + BTEditRecall_FileExtension;
		}

		static string strSearchString = "";
		#endregion
		#region event Variables

		private static string strPrefix = "";
		public static string Prefix { get => strPrefix; }

		private static string strSuffix = "";
		public static string Suffix { get => strSuffix; }

		private static string strWordFound = "";
		public static string WordFound { get => strWordFound; }


		#endregion
	}
}
