/*
 * Builds sorted on-disk lists of a dictionary's headings on a background worker, and answers
 * lookups from them. A build first lists the source files into a slot file whose slot 0 holds the
 * count still to process. It then takes those files out in random order, reads each entry's
 * heading and alternate spellings, and inserts every heading into two unbalanced binary search
 * trees on disk; the second tree holds the reversed strings. An in-order walk of each tree appends
 * fixed-size records (heading, file name, alternate-spelling index) through fsRecords, and the
 * completion handler then marks both orders done and resets the view. Lookups load records by slot
 * number, or search by heading with a halving scan and a best-match fallback nearby. BinRec_Load
 * and BinRec_Save act on whichever tree fs_Building_TempHeadingTree_Working points to, so that
 * stream must be set before either is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static StringLibrary.classStringLibrary;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using static Wordinator.classBT_Dictionaries;
using ObdeRen;
using System.Diagnostics;
using System.Media;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Threading;
using System.Drawing;


namespace Wordinator
{
    /// <summary>
    /// One shared instance wires the static worker; apart from that, state and helpers are largely
    /// static, and the output streams and the dictionary being shown belong to
    /// groupboxDefinitionTracker.instance.
    /// </summary>
    public class classDefinitionTracker
    {
        /// <summary>
        /// Stage of a build, shown by name in the progress bar heading: Building_TempTree covers
        /// listing files and inserting headings, and Traverse_Heading_Tree covers the in-order
        /// walks.
        /// </summary>
        public enum enuBuildWordList_Stages : int
        {
            Building_TempTree,
            Traverse_Heading_Tree,
            _numBuildWordList_Stages
        }

        /// <summary>
        /// Bytes per record in the heading bin files; Bin_NumRecords_Get divides the last bin
        /// file's length by this value, so it must be set before that call.
        /// </summary>
        public static long lng_Bin_RecordSize;
        public static long lng_LL_RecordSize;
        public static long lng_DefinitionTracker_RecordSize;
        /// <summary>
        /// Checked together with CancellationPending after the traversal to end DoWork early; the
        /// completion handler clears it.
        /// </summary>
        public static bool bolQuit;

        /// <summary>
        /// Serializer shared by tree nodes, output records and alternate-spelling records;
        /// BinaryFormatter writes and reads at the stream's current position, so each caller
        /// positions the target stream first.
        /// </summary>
        private static BinaryFormatter formatter = new BinaryFormatter();
        private static FileStream _fs = null; 

        /// <summary>
        /// On-disk search tree over headings as they are written; the next field holds the tree
        /// over the same headings with their characters reversed. DoWork opens both with
        /// FileMode.Create at the start of each build.
        /// </summary>
        private static FileStream _fs_Building_TempHeadingTree_AlphaOrder = null;
        private static FileStream _fs_Building_TempHeadingTree_ReverseOrder = null;
        /// <summary>
        /// The tree stream that BinRec_Load, BinRec_Save and binTree_NextAvailableAddr act on;
        /// BinTree_Insert and the traversal switch it between the two trees above.
        /// </summary>
        private static FileStream fs_Building_TempHeadingTree_Working = null;


        /// <summary>
        /// Slot file of the source files still to process: slot 0 holds the remaining count and
        /// slots 1 and up hold 8-character names. While it is null, initFiles lists the files
        /// again.
        /// </summary>
        private static FileStream fs_Building_WordList = null;

        /// <summary>
        /// Chooses which of the remaining files handleNextFile takes next.
        /// </summary>
        private static Random rnd = new Random();
        public static string strDictionaries_SourceDirectory { get { return classBT_Dictionaries.strDictionaries_SourceDirectory; } set { classBT_Dictionaries.strDictionaries_SourceDirectory = value; } }
        public static string strListFilesLeftFileName = "List_FilesLeft.fil";
        public static string strDefinitionTracker_Bin_FileName = "DefinitionTracker_";   /// name of file containing existing words.
                                                                                         /// 
        public static string str_complete = "DefinitionTrackerCompleted.txt";
        /// <summary>
        /// Stays -1 until lngFileListRecordSize has measured one serialized list slot.
        /// </summary>
        private static long _lngFileListRecordSize = -1;

        /// <summary>
        /// The dictionary being built; Build sets it before starting the worker, and DoWork, the
        /// tree builders and the completion handler read it from here rather than from parameters.
        /// </summary>
        private static classDictionary cBck_BuildDefinitionTracker_CurrentDictionary = null;
        /// <summary>
        /// A single static worker; RunWorkerAsync throws while the worker is busy, which is why
        /// getRoot and _Get test IsBusy before they call Build.
        /// </summary>
        public static BackgroundWorker bck_BuildDefinitionTracker = new BackgroundWorker();
        /// <summary>
        /// Taken at the top of DoWork and released in RunWorkerCompleted; with a count of 1, a
        /// second DoWork waits until the previous build has completed.
        /// </summary>
        public static Semaphore semBuild = new Semaphore(1, 1);

        /// <summary>
        /// Serialized size of one list-file slot, measured once by writing an 8-character name to a
        /// temporary file in the current directory. Slots hold names in getFileName's 8-character
        /// form, so this single figure positions them all.
        /// </summary>
        public static long lngFileListRecordSize
        {
            get
            {
                if (_lngFileListRecordSize < 0)
                {
                    string strTempFileName = Path.Combine(Directory.GetCurrentDirectory(), "tempBin.bin");
                    if (File.Exists(strTempFileName))
                    {
                        File.Delete(strTempFileName);
                    }
                    FileStream fs = new FileStream(strTempFileName, FileMode.Create);
                    BinaryFormatter formatter = new BinaryFormatter();
                    // getFileName pads "0123" to eight characters, the same length the stored
                    // names have.
                    string strWord = getFileName("0123");
                    formatter.Serialize(fs, strWord);
                    _lngFileListRecordSize = fs.Length;
                    fs.Close();
                    File.Delete(strTempFileName);
                }
                return _lngFileListRecordSize;

            }
        }

        /// <summary>
        /// The progress handler reads this for the bar heading; Build resets it to
        /// Building_TempTree and the traversal moves it on to Traverse_Heading_Tree.
        /// </summary>
        public enuBuildWordList_Stages eBuildStage
        { get { return _eBuildStage; } set { _eBuildStage = value; } }



        /// <summary>
        /// Forwards to the static order style on groupboxDefinitionTracker; the traversal sets it
        /// before each pass and the completion handler sets it back to Alphabetical.
        /// </summary>
        public groupboxDefinitionTracker.enuOrderStyle  eOrderStyle
        {
            get
            {
                return groupboxDefinitionTracker.eOrderStyle;
            }
            set
            {
                groupboxDefinitionTracker.eOrderStyle = value;
            }
        }

        private enuBuildWordList_Stages _eBuildStage = enuBuildWordList_Stages.Building_TempTree;
        /// <summary>
        /// BinTree_Insert increments this once per tree insert and decrements it for duplicates, so
        /// it totals the nodes across both trees; the traversal uses it as the progress maximum.
        /// </summary>
        int intBuildDefinitionTracker_NumEntries = 0;   // number of entries in the heap, 
        /// <summary>
        /// Not reset between the alphabetical and the reverse walk, so it climbs to about the
        /// combined node count, matching the maximum taken from the field above.
        /// </summary>
        int intBuildDefinitionTracker_TraverseCounter = 0;  // used to help mark progress by writing only occasionally to the tree


        /// <summary>
        /// Attaches the three handlers to the static worker; each further construction would attach
        /// them again, so the object is obtained through the instance getter.
        /// </summary>
        public classDefinitionTracker()
        {
            bck_BuildDefinitionTracker_Init();
        }

        /// <summary>
        /// Returns the first intNumReturn records. When the two lists are not both built, it
        /// returns an empty list and starts a build unless one is already running.
        /// </summary>
        public static List<classDefinitionTracker.classDefinitionTracker_Record> getRoot(ref classDictionary cDictionary, int intNumReturn)
        {
            if (instance == null) new classDefinitionTracker();
            return instance._getRoot(ref cDictionary, intNumReturn);
        }

        private List<classDefinitionTracker.classDefinitionTracker_Record> _getRoot(ref classDictionary cDictionary, int intNumReturn)
        {
            List<classDefinitionTracker.classDefinitionTracker_Record> lst = new List<classDefinitionTracker.classDefinitionTracker_Record>();

            // Both orders must be complete before any record is read; otherwise the caller gets an
            // empty list now, and the completion handler resets the groupbox once the build is
            // done.
            if (!cDictionary.cDefinitionTrackerInfo.bolDefinitionTracker_AlphaOrder_Completed || !cDictionary.cDefinitionTrackerInfo.bolDefinitionTracker_ReverseAlphaOrder_Completed)
            {
                if (bck_BuildDefinitionTracker.IsBusy) return lst;
                Build(ref cDictionary);
                return lst;
            }

            cDictionary.DefinitionTrackerSize_Set();

            // Reads slots 0 to intNumReturn-1, so 5 gives slots 0 to 4; slots past NumEntries come
            // back from record_Load as empty records.
            for (int i = 0; i < intNumReturn; i++)
            {
                classDefinitionTracker.classDefinitionTracker_Record cRec = record_Load(i);
                lst.Add(cRec);
            }
            return lst;
        }

        /// <summary>
        /// Loads intNumReturn consecutive slots starting at intStartIndex. Null results, and
        /// records whose load throws, are dropped. Slots beyond NumEntries come back as empty
        /// records and are kept. Example: start 98 and count 5 with NumEntries 99 gives slots 98
        /// and 99 read from the file, then three empty records.
        /// </summary>
        public static List<classDefinitionTracker_Record> Get(ref classDictionary cDictionary, int intStartIndex, int intNumReturn)
        {
            List<classDefinitionTracker_Record> lstWordList_Search_Word = new List<classDefinitionTracker_Record>();
            // record_Load checks bounds against the groupbox's dictionary, so this parameter only
            // guards against null.
            if (cDictionary == null) return lstWordList_Search_Word;

            for (int i = intStartIndex; i < (intStartIndex + intNumReturn); i++)
            {
                try
                {
                    classDefinitionTracker_Record cRec = record_Load(i);
                    if (cRec != null) lstWordList_Search_Word.Add(cRec);
                } catch (Exception e)
                {

                }
            }
            return lstWordList_Search_Word;
        }
        /// <summary>
        /// Finds the stored heading nearest to strWord and returns intNumReturn records around it,
        /// with the match placed near the middle.
        /// </summary>
        public static List<classDefinitionTracker.classDefinitionTracker_Record> Get(ref classDictionary cDictionary, string strWord, int intNumReturn)
        {
            if (instance == null) new classDefinitionTracker();

            return instance._Get(ref cDictionary, strWord, intNumReturn);
        }

        //
        //  Use binary search to find something in definitiontracker.
        //
        private List<classDefinitionTracker.classDefinitionTracker_Record> _Get(ref classDictionary cDictionary, string strHeading, int intNumReturn)
        {
            // Both the query and each probed heading are compared only up to their first comma, so
            // "run, v." and "run" compare equal.
            char cChar = ',';
            string strOriginalHeading = strHeading;
            // remove fromthe string anything after a comma, (normally that would be like =, adj.)
            //
            if (strHeading.Contains(cChar))
            {
                int intCommaIndex = strHeading.IndexOf(cChar);
                // A comma at position 0 is left in place, because cutting there would leave an
                // empty string.
                if (intCommaIndex > 0)
                    strHeading = strHeading.Substring(0, intCommaIndex);

            }
            // Lower-casing, trimming and Deaccent put the query into the same form the probed
            // headings are put into below, so accents and case do not sway the comparison.
            strHeading = StringLibrary.classStringLibrary.Deaccent(strHeading.ToLower().Trim());

            int index = 0;
            int intMaxCharIndex = -1;
            string strRecordMatch = "";
            classDefinitionTracker.classDefinitionTracker_Record cRec = null;
            bool bolExactMatch = false;

            // Runs at most twice: once with the query as given and, when there is no exact match,
            // once more with a space appended; the last-character test below ends the second pass.
            while (true)
            {
                if (cDictionary == null) return new List<classDefinitionTracker.classDefinitionTracker_Record>();

                // Same rule as getRoot: no search until both orders are built.
                if (!cDictionary.cDefinitionTrackerInfo.bolDefinitionTracker_AlphaOrder_Completed || !cDictionary.cDefinitionTrackerInfo.bolDefinitionTracker_ReverseAlphaOrder_Completed)
                {
                    if (bck_BuildDefinitionTracker.IsBusy) return new List<classDefinitionTracker.classDefinitionTracker_Record>();
                    Build(ref cDictionary);
                    return new List<classDefinitionTracker.classDefinitionTracker_Record>();
                }

                // The search starts in the middle with a step of half the entries. With NumEntries
                // 1000, the probes go to 500, then 250 or 750, then move by steps of 125, 62, 31,
                // 15, 7, 3 and 1. Once the step would fall below 1 it stays at 1, for up to 32
                // more probes.
                index = cDictionary.cDefinitionTrackerInfo.NumEntries / 2;
                int divisor = index;

                int intCountExit = 0;
                int intMaxChar = 0;
                intMaxCharIndex = -1;
                strRecordMatch = "";
                cRec = record_Load(index);
                // The loop stops on an exact match, on a slot without a heading (an empty record
                // past the end, or a failed read), or after 32 probes made with a step of 1.
                while (cRec != null && cRec.strHeading != null && intCountExit < 32)
                {
                    string str1 = StringLibrary.classStringLibrary.Deaccent(cRec.strHeading.ToLower().Trim());
                    if (str1.Contains(cChar))
                    {
                        int index2 = str1.IndexOf(cChar);
                        if (index2 > 0)
                            str1 = str1.Substring(0, index2);

                    }


                    // A positive result means the query sorts after the probed heading, so the
                    // index moves up; a negative result moves it down.
                    int stringComparison = string.Compare(strHeading, str1);
                    if (stringComparison == 0)
                    {
                        bolExactMatch = true;
                        break;
                    }

                    // note:  strHeading is the string that we're lookign for and str1 is the one we've got

                    int intCharMatch = StringLibrary.classStringLibrary.StringCompare_NumCharMatch(strHeading, str1);
                    // Keeps the probe that shares the most characters with the query, as scored by
                    // StringCompare_NumCharMatch; the fallback scan centres on it when no exact
                    // match turns up.
                    if (intCharMatch > intMaxChar)
                    {
                        intMaxChar = intCharMatch;
                        intMaxCharIndex = index;
                        strRecordMatch = cRec.strHeading;
                    }

                    divisor = divisor / 2;
                    if (divisor < 1)
                    {
                        divisor = 1;
                        intCountExit++;
                    }

                    // The step is multiplied by the comparison result itself, not just by its
                    // sign.
                    index = index + (stringComparison * divisor);

                    // Clamped to 0..NumEntries, the range that record_Load accepts.
                    if (index < 0) index = 0;
                    else if (index > cDictionary.cDefinitionTrackerInfo.NumEntries) index = cDictionary.cDefinitionTrackerInfo.NumEntries;
                    cRec = record_Load(index);
                }

                if (bolExactMatch) break;

                // A trailing space means the second pass has already run. Otherwise the retry
                // appends a space, which lets the query match a stored heading such as "run , v.",
                // which the cut at the comma turns into "run ".
                if (strHeading[strHeading.Length - 1] == ' ')
                {
                    break;
                }
                strHeading = strHeading + " ";
            }

            // Fallback: scans 33 slots centred on the best partial match, from 16 below to 16
            // above, and takes the slot with the most matching characters. If no probe matched a
            // single character, the centre is -1 and only slots 0 to 15 are scanned.
            if (!bolExactMatch)
            {
                // Removes the space added for the second pass before scoring.
                strHeading = strHeading.Trim();

                int intSearchrange = 32;
                int intMinSearchrange = intMaxCharIndex - (intSearchrange / 2);
                int intMaxSearchrange = intMaxCharIndex + (intSearchrange / 2);

                int intMaxChar_Tmp = 0;

                // Only a strictly higher score replaces the best, so ties keep the earlier slot.
                for (int y = intMinSearchrange; y <= intMaxSearchrange; y++)
                {
                    if (y >= 0 && y < cDictionary.cDefinitionTrackerInfo.NumEntries)
                    {
                        cRec = record_Load(y);
                        string str1 = StringLibrary.classStringLibrary.Deaccent(cRec.strHeading.Trim().ToLower());
                        int intCharMatch = StringLibrary.classStringLibrary.StringCompare_NumCharMatch(strHeading, str1);
                        if (intCharMatch > intMaxChar_Tmp)
                        {
                            intMaxChar_Tmp = intCharMatch;
                            intMaxCharIndex = y;
                            strRecordMatch = cRec.strHeading;
                        }
                    }
                }

                // When no slot in the window scores above zero, index stays at the centre found
                // during the search.
                index = intMaxCharIndex;
            }

            /// now  define actual heading.
            List<classDefinitionTracker.classDefinitionTracker_Record> lst = new List<classDefinitionTracker_Record>();



            // Splits the rows around the found slot. For intNumReturn 10, intAddRange0 is 5 and
            // intAddRange1 is 4. The first loop puts slots index-4 to index-1 in front, and the
            // second adds index to index+4. That makes 9 rows, so one more, index+5, is added, and
            // the found heading lands in row 4, counting from 0.
            int intAddRange0 = intNumReturn / 2;
            int intAddRange1 = intNumReturn - intAddRange0 - 1;

            for (int i = 1; i < intAddRange0; i++)     // before the start of the list : empty records, so that the heading found sits in the same row
            {
                classDefinitionTracker.classDefinitionTracker_Record cRec1 = record_Load(index - i);
                lst.Insert(0, cRec1);

            }

            // The Count condition tops the list up to intNumReturn when the first loop added fewer
            // than intAddRange0 rows.
            for (int i = 0; i <= intAddRange1 || lst.Count < intNumReturn; i++)     // past its end : empty records
            {
                classDefinitionTracker.classDefinitionTracker_Record cRec1 = record_Load(index + i);
                lst.Add(cRec1);
            }

            return lst;
        }




        /// <summary>
        /// Counts the slots in the open output stream: its length divided by the measured slot
        /// size, rounded up. Two full 300-byte slots plus a 250-byte last record make 850 bytes,
        /// which gives 3. Returns 0 when there is no stream or reading it fails.
        /// </summary>
        public static int NumEntries(ref classDictionary cDictionary)
        {
            try
            {
                if (fsRecords != null)
                {
                    return (int)Math.Ceiling((double)fsRecords.Length / (double)BuildDefinitionTracker_Size);     // the last record is shorter than a slot
                }
            }
            catch (Exception e)
            {

            }
            return 0;
        }

        /// <summary>
        /// Starts a build of cDictionary on the background worker, and does nothing until the main
        /// form has finished initializing. Callers must test IsBusy first, because RunWorkerAsync
        /// throws on a busy worker.
        /// </summary>
        public void Build(ref classDictionary cDictionary)
        {
            if (!formWordinator.bolInit) return;
            if (instance == null) new classDefinitionTracker();

            eBuildStage = enuBuildWordList_Stages.Building_TempTree;
            // DoWork picks up the dictionary from this static field.
            cBck_BuildDefinitionTracker_CurrentDictionary = cDictionary;

            proBar.Minimum = 0;
            // The bar's initial range is the count of heading records; the worker later replaces
            // it through probarMinimum and probarMaximum.
            proBar.Maximum = classBT_Dictionaries.Bin_NumRecords_Get(ref cBck_BuildDefinitionTracker_CurrentDictionary, enuFileDataTypes.heading);
            proBar.Value = 0;
            proBar.Text = "Building Word List";
            proBar.BackColor = Color.White;
            proBar.ForeColor = Color.Blue;
            proBar.Show();

            bck_BuildDefinitionTracker.RunWorkerAsync();
        }

        /// <summary>
        /// Enabling progress reports and cancellation is what allows DoWork and its helpers to call
        /// ReportProgress and read CancellationPending.
        /// </summary>
        private void bck_BuildDefinitionTracker_Init()
        {
            bck_BuildDefinitionTracker.DoWork += Bck_BuildDefinitionTracker_DoWork;
            bck_BuildDefinitionTracker.ProgressChanged += Bck_BuildDefinitionTracker_ProgressChanged;
            bck_BuildDefinitionTracker.RunWorkerCompleted += Bck_BuildDefinitionTracker_RunWorkerCompleted;
            bck_BuildDefinitionTracker.WorkerReportsProgress = true;
            bck_BuildDefinitionTracker.WorkerSupportsCancellation = true;
        }

        /// <summary>
        /// Created on first read and reused afterwards; the static entry points go through this
        /// getter, so the worker's handlers are attached once.
        /// </summary>
        public static classDefinitionTracker instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new classDefinitionTracker();
                }
                return _instance;
            }
        }
        private static classDefinitionTracker _instance;

        /// <summary>
        /// Remaining-file count: handleNextFile reads it from list slot 0 and writes it back after
        /// each file is taken.
        /// </summary>
        private static int intCurrentRecord = 0;

        /// <summary>
        /// Width that getStandardWordSize pads or cuts a word to.
        /// </summary>
        private const int intStandardBinWordSize = 128;
        /// <summary>
        /// 2 &lt;&lt; 14 is 32768; Bin_NumRecords_Get counts every bin file except the last as this
        /// many records.
        /// </summary>
        const int intNumBinRecPerFile = (int)2 << 14;       // each bin file is max of 32k words;
        /// <summary>
        /// Output records store headings padded or cut to 64 characters and file names cut to 8,
        /// which keeps them in line with the fixed slot size.
        /// </summary>
        const int MaxHeadingSize = 64;
        const int MaxFilenameSize = 8;

        /// <summary>
        /// Cached output slot size; -1 until BuildDefinitionTracker_Size has measured it.
        /// record_Append reads this field directly.
        /// </summary>
        static long lngBinRec_Size = -1;
        /// <summary>
        /// The dictionary the groupbox shows, or null when no groupbox exists; record_Load and the
        /// alternate-spelling loader use this one, not the dictionary being built.
        /// </summary>
        public static classDictionary cDictionary
        {
            get
            {
                if (groupboxDefinitionTracker.instance == null)
                    return null;
                else
                    return groupboxDefinitionTracker.instance.cDictionary;
            }
        }

        /// <summary>
        /// Runs after DoWork ends, whether it finished, returned early on a cancel or threw, so the
        /// semaphore taken in DoWork is released here in every one of those cases. The entry count
        /// is taken from the output stream length, and both orders are marked complete.
        /// </summary>
        private void Bck_BuildDefinitionTracker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            proBar.Hide();

            cBck_BuildDefinitionTracker_CurrentDictionary.cDefinitionTrackerInfo.NumEntries = NumEntries(ref cBck_BuildDefinitionTracker_CurrentDictionary);
            cBck_BuildDefinitionTracker_CurrentDictionary.cDefinitionTrackerInfo.bolDefinitionTracker_AlphaOrder_Completed = true;
            cBck_BuildDefinitionTracker_CurrentDictionary.cDefinitionTrackerInfo.bolDefinitionTracker_ReverseAlphaOrder_Completed = true;

            groupboxDefinitionTracker.instance.pnlDefPort.rtx.Clear();     // the build's progress is no longer shown
            eOrderStyle = groupboxDefinitionTracker.enuOrderStyle.Alphabetical;     // A-Z again before the list is drawn, so that the word selected is looked up as it is shown
            groupboxDefinitionTracker.instance.Reset();

            // Clearing bolQuit lets the next build run its passes; the release pairs with the
            // WaitOne at the top of DoWork.
            bolQuit = false;
            semBuild.Release();
        }


        /// <summary>
        /// The traversal sets this flag; the next progress report then moves the bar's value back
        /// to probarMinimum and applies the new range.
        /// </summary>
        private static bool _bolProbar_Reset = false;
        private static bool bolProbar_Reset
        {
            get
            {
                return _bolProbar_Reset;
            }
            set
            {
                _bolProbar_Reset = value;
            }
        }

        /// <summary>
        /// The worker sets the range in these fields, and the progress handler copies it onto the
        /// bar; both hold -1 until a stage sets them.
        /// </summary>
        private static int _intprobarMinimum = -1;
        public static int probarMinimum
        {
            get
            {
                return _intprobarMinimum;
            }
            set 
            {
                _intprobarMinimum = value;
            }
        }
        private static int _intprobarMaximum = -1;
        public static int probarMaximum
        {
            get
            {
                return _intprobarMaximum;
            }

            set
            {
                _intprobarMaximum = value;
            }
        }

        /// <summary>
        /// The bar lives on the groupbox; the build and its handlers reach it through this
        /// property.
        /// </summary>
        ObdeRen.progressbar proBar
        {
            get
            {
                return groupboxDefinitionTracker.instance.proBar;

            }

        }

        /// <summary>
        /// Returns without drawing when the groupbox, its panel or its text box is missing or
        /// disposed. The percentage is the progress measured against the bar's range: with minimum
        /// 0, maximum 2000 and a report of 500, f1 is 25, and the heading shows the stage name
        /// followed by " %25.00".
        /// </summary>
        private void Bck_BuildDefinitionTracker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (groupboxDefinitionTracker.instance == null) return;
            if (groupboxDefinitionTracker.instance.pnlDefPort == null) return;

            RichTextBox rtxDefPort = groupboxDefinitionTracker.instance.pnlDefPort.rtx;
            if (rtxDefPort == null) return;
            if (rtxDefPort.IsDisposed) return;

            if (proBar.Minimum != probarMaximum || proBar.Maximum != probarMaximum)
            {
                proBar.Minimum = probarMinimum;
                proBar.Maximum = probarMaximum;
            }

            if (bolProbar_Reset)
            {
                proBar.Minimum = proBar.Value = probarMinimum;
                proBar.Maximum = probarMaximum;
                bolProbar_Reset = false;
            }
            // 100 times the offset is computed as an integer; dividing by a float then gives the
            // fractional percentage.
            float f1 = 100 * (e.ProgressPercentage - proBar.Minimum) / (float)(proBar.Maximum - proBar.Minimum);
            proBar.Heading = eBuildStage.ToString() + " %" + f1.ToString("00.00");
            proBar.ResetText();
            proBar.Value = e.ProgressPercentage;

            // The percentage replaces the text box's whole content in a 72-point font, so progress
            // shows in the definition pane until the completion handler clears it.
            Font f = new Font("ms sans-serif", 72);
            string strProgressPercentage = "%" + f1.ToString("00.00");

            rtxDefPort.SelectAll();
            rtxDefPort.SelectionFont = f;
            rtxDefPort.SelectedText = strProgressPercentage;
        }

        /// <summary>
        /// The marker path joins the source directory and the marker name without a separator, so
        /// strSourceDirectory must end with one; the temp file names further down are built the
        /// same way.
        /// </summary>
        private static string DefinitionTrackerCompleted_Filename(ref classDictionary cDictionary)
        {
            string strCompleted = cDictionary.strSourceDirectory + str_complete;
            return strCompleted;
        }

        private static void DefinitionTrackerCompleted_Write(ref classDictionary cDictionary)
        {
            File.WriteAllText(DefinitionTrackerCompleted_Filename(ref cDictionary), "Complete");
        }

        private static bool DefinitionTrackerCompleted_Read(ref classDictionary cDictionary)
        {
            return File.Exists(DefinitionTrackerCompleted_Filename(ref cDictionary));
        }


        /// <summary>
        /// Worker body: deletes the previous outputs and the completion marker, opens fresh temp
        /// trees and a fresh alternate-spelling file, builds the trees from the source files, then
        /// walks them into the alphabetical and reverse output files.
        /// </summary>
        private void Bck_BuildDefinitionTracker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Blocks until the previous build's completion handler has released the semaphore.
            semBuild.WaitOne();
            #region delete files
            if (File.Exists(cBck_BuildDefinitionTracker_CurrentDictionary.cDefinitionTrackerInfo.FilenameAlphaOrder))
            {
                // The output streams held by the groupbox are closed before their files are
                // deleted, because File.Delete fails on a file that a FileStream still holds open
                // without delete sharing.
                if (fsRecords_AlphaOrder != null)
                {
                    fsRecords_AlphaOrder.Close();
                }
                File.Delete(cBck_BuildDefinitionTracker_CurrentDictionary.cDefinitionTrackerInfo.FilenameAlphaOrder);
            }

            if (File.Exists(cBck_BuildDefinitionTracker_CurrentDictionary.cDefinitionTrackerInfo.FilenameReverseAlphaOrder))
            {
                if (fsRecords_ReverseAlphaOrder != null)
                {
                    fsRecords_ReverseAlphaOrder.Close();
                }
                File.Delete(cBck_BuildDefinitionTracker_CurrentDictionary.cDefinitionTrackerInfo.FilenameReverseAlphaOrder);
            }

            if (File.Exists(cBck_BuildDefinitionTracker_CurrentDictionary.cDefinitionTrackerInfo.Filename_AltSpellingsList))
            {
                if (fsRecords_AltSpelling != null)
                {
                    fsRecords_AltSpelling.Close();
                }
                File.Delete(cBck_BuildDefinitionTracker_CurrentDictionary.cDefinitionTrackerInfo.Filename_AltSpellingsList);
            }

            if (DefinitionTrackerCompleted_Read(ref cBck_BuildDefinitionTracker_CurrentDictionary))
                File.Delete(DefinitionTrackerCompleted_Filename(ref cBck_BuildDefinitionTracker_CurrentDictionary));
            #endregion
            try
            {
                if (_fs_Building_TempHeadingTree_AlphaOrder != null)
                    _fs_Building_TempHeadingTree_AlphaOrder.Close();
                if (_fs_Building_TempHeadingTree_ReverseOrder != null)
                    _fs_Building_TempHeadingTree_ReverseOrder.Close();

                // FileMode.Create truncates, so each build starts both trees empty; BinTree_Insert
                // takes a zero-length tree as its cue to write the root at address 0.
                _fs_Building_TempHeadingTree_AlphaOrder = new FileStream(cBck_BuildDefinitionTracker_CurrentDictionary.strSourceDirectory + "tempHeadingTree_Alpha.bin", FileMode.Create);
                _fs_Building_TempHeadingTree_ReverseOrder = new FileStream(cBck_BuildDefinitionTracker_CurrentDictionary.strSourceDirectory + "tempHeadingTree_Reverse.bin", FileMode.Create);

                // initFiles closes this stream and creates it again before the files are listed.
                fsRecords_AltSpelling = new FileStream(cBck_BuildDefinitionTracker_CurrentDictionary.cDefinitionTrackerInfo.Filename_AltSpellingsList, FileMode.Create);

            }
            catch (Exception ex)
            {

            }
            // The marker was deleted above, so both passes run on this path.
            if (!DefinitionTrackerCompleted_Read(ref cBck_BuildDefinitionTracker_CurrentDictionary))
            {
                #region Pass 0 -- building mozart tree
                try
                {
                    bck_BuildDefinitionTracker.ReportProgress(0);  /// we use this to update the progress bar
                                                          /// 
                    intBuildDefinitionTracker_NumEntries = 0;
                    BuildDefinitionTracker_BuildTempFile_BinaryTrees();
                }
                catch (Exception x)
                {

                }
                #endregion
                try
                {
                    probarMinimum = 0;
                    int max = (int)(fs_Building_WordList.Length / lngFileListRecordSize);
                    probarMaximum = max;
                    probarMinimum = 0;
                    probarMaximum = 1;

                }
                catch (Exception x)
                {

                }

                #region Pass 1 -- traverse mozart trees in order and build Alphabetical Order and Reverse Alphabetical Order file

                try
                {
                    BuildDefinitionTracker_TraverseTempTree_InOrder();
                }
                catch (Exception x)
                {
                    MessageBox.Show("DoWork:" + x.Message);
                }
                #endregion
                // A cancel or quit request seen after the traversal ends the worker here; the
                // completion handler still runs.
                if (bolQuit || bck_BuildDefinitionTracker.CancellationPending)
                    return;
            }
            #region close and free up file streams
            try
            {
                _fs_Building_TempHeadingTree_AlphaOrder.Close();
                _fs_Building_TempHeadingTree_ReverseOrder.Close();
            }
            catch (Exception x)
            {

            }

            #endregion free up file streams

            // Nulled after closing, so the next build opens new streams and the null checks at its
            // start skip these.
            _fs_Building_TempHeadingTree_AlphaOrder = null;
            _fs_Building_TempHeadingTree_ReverseOrder = null;
            if (fs_Building_WordList != null) fs_Building_WordList.Close();
            fs_Building_WordList = null;    // the next build (another dictionary) lists its own files
        }

        /// <summary>
        /// Walks each temp tree in order and appends its headings to a new output file: first the
        /// alphabetical tree with the order style set to Alphabetical, then the reversed-string
        /// tree with ReverseAlphabetical. Each pass sets fs_Building_TempHeadingTree_Working before
        /// loading the root at address 0, because BinRec_Load reads from that stream.
        /// </summary>
        private void BuildDefinitionTracker_TraverseTempTree_InOrder()
        {
            /// for each heading in order, heading and filename and write in sequence.

            #region Initial Setup
            try
            {
                // The range is the node count of both trees; bolProbar_Reset makes the next
                // progress report apply it and move the bar back to the start.
                probarMinimum = 0;
                probarMaximum = intBuildDefinitionTracker_NumEntries;
                bolProbar_Reset = true;

            }
            catch (Exception x)
            {

            }
            try
            {
                eBuildStage = enuBuildWordList_Stages.Traverse_Heading_Tree;

                intBuildDefinitionTracker_TraverseCounter = 0;

            }
            catch (Exception x)
            {

            }


            try
            {


                if (File.Exists(cBck_BuildDefinitionTracker_CurrentDictionary.cDefinitionTrackerInfo.FilenameAlphaOrder))
                    File.Delete(cBck_BuildDefinitionTracker_CurrentDictionary.cDefinitionTrackerInfo.FilenameAlphaOrder);

                if (File.Exists(cBck_BuildDefinitionTracker_CurrentDictionary.cDefinitionTrackerInfo.FilenameReverseAlphaOrder))
                    File.Delete(cBck_BuildDefinitionTracker_CurrentDictionary.cDefinitionTrackerInfo.FilenameReverseAlphaOrder);


            }
            catch (Exception x)
            {

            }
            try
            {
                // Closes the groupbox's handles on the output files before new streams replace
                // them.
                if (groupboxDefinitionTracker.instance.fsRecords_AlphaOrder != null)
                {
                    groupboxDefinitionTracker.instance.fsRecords_AlphaOrder.Close();
                }
                if (groupboxDefinitionTracker.instance.fsRecords_ReverseAlphaOrder != null)
                {
                    groupboxDefinitionTracker.instance.fsRecords_ReverseAlphaOrder.Close();
                }


            }
            catch (Exception x)
            {

            }

            try
            {
                // The new streams are stored on the groupbox, which also owns the fsRecords stream
                // that record_Append writes to.
                groupboxDefinitionTracker.instance.fsRecords_AlphaOrder = new FileStream(cBck_BuildDefinitionTracker_CurrentDictionary.cDefinitionTrackerInfo.FilenameAlphaOrder, FileMode.Create);
                groupboxDefinitionTracker.instance.fsRecords_ReverseAlphaOrder = new FileStream(cBck_BuildDefinitionTracker_CurrentDictionary.cDefinitionTrackerInfo.FilenameReverseAlphaOrder, FileMode.Create);
            }
            catch (Exception x)
            {

            }
            #endregion
            #region recurse "tree"
            try
            {
                // The order style is set before each pass, and each pass appends its records
                // through fsRecords on the groupbox.
                eOrderStyle = groupboxDefinitionTracker.enuOrderStyle.Alphabetical;
                fs_Building_TempHeadingTree_Working = _fs_Building_TempHeadingTree_AlphaOrder;
                classHeadingBinTree_Record cRec = BinRec_Load(0);
                BuildDefinitionTracker_TraverseTempTree_InOrder_Recurse(ref cRec);

            }
            catch (Exception x)
            {

            }
            try
            {
                eOrderStyle = groupboxDefinitionTracker.enuOrderStyle.ReverseAlphabetical;
                fs_Building_TempHeadingTree_Working = _fs_Building_TempHeadingTree_ReverseOrder;
                classHeadingBinTree_Record cRec = BinRec_Load(0);
                BuildDefinitionTracker_TraverseTempTree_InOrder_Recurse(ref cRec);

            }
            catch (Exception x)
            {

            }
            #endregion
            // These are closed again in DoWork's cleanup; calling Close on an already-closed
            // FileStream has no effect.
            _fs_Building_TempHeadingTree_AlphaOrder.Close();
            _fs_Building_TempHeadingTree_ReverseOrder.Close();
        }

        /// <summary>
        /// Traverses the temporary heading tree in order and appends each heading to the records file.
        /// The AltSpelling index is stored in the Record; there is no separate fs
        /// </summary>
        /// <param name="cRec"></param>
        private void BuildDefinitionTracker_TraverseTempTree_InOrder_Recurse(ref classHeadingBinTree_Record cRec)
        {

            // Stops on a missing node or one with a blank file name; BinRec_Load returns such a
            // node when a read fails, so a bad address ends that branch.
            if (cRec == null || cRec.filename.Trim().Length == 0)
                return;

            #region Go Left
            try
            {
                // Left and Right are -1 when there is no child; the root occupies address 0, so a
                // child pointer of 0 does not occur.
                if (cRec.Left >= 0)
                {
                    classHeadingBinTree_Record cRecLeft = BinRec_Load(cRec.Left);

                    BuildDefinitionTracker_TraverseTempTree_InOrder_Recurse(ref cRecLeft);

                }
            }
            catch (Exception x)
            {

            }
            #endregion
            #region Process Tree Node
            try
            {
                // One output record per tree node, in the sorted order of the tree's strings; in
                // the reverse pass the stored heading is the reversed string.
                classDefinitionTracker_Record newRec_AlphaOrder = new classDefinitionTracker_Record(cRec.Heading, cRec.filename);
                newRec_AlphaOrder.AltSpellings_Index = cRec.AltSpelling_Index;   /// save this,
                record_Append(ref newRec_AlphaOrder);

                // Reports when the count before the increment is a multiple of 32, so the values
                // reported are 1, 33, 65 and so on.
                if ((intBuildDefinitionTracker_TraverseCounter++ % 32) == 0)
                {
                    bck_BuildDefinitionTracker.ReportProgress(intBuildDefinitionTracker_TraverseCounter);
                }
            }
            catch (Exception x)
            {
                MessageBox.Show("recursing :" + x.Message);
            }
            #endregion
            #region Go Right
            try
            {
                if (cRec.Right >= 0)
                {
                    classHeadingBinTree_Record cRecRight = BinRec_Load(cRec.Right);

                    BuildDefinitionTracker_TraverseTempTree_InOrder_Recurse(ref cRecRight);

                }

            }
            catch (Exception x)
            {

            }
            #endregion
        }

        /// <summary>
        /// Names of older temp tree files, deleted at the start of the tree build; the trees
        /// themselves go to the tempHeadingTree files that DoWork opens.
        /// </summary>
        private string BuildDefinitionTracker_TempFile_BinTree_AlphaOrder_Name
        {
            get
            {
                return cBck_BuildDefinitionTracker_CurrentDictionary.strSourceDirectory + "DefinitionTracker_BinaryTree_AlphaOrder.temp";
            }
        }
        private string BuildDefinitionTracker_TempFile_BinTree_ReverseAlphaOrder_Name
        {
            get
            {
                return cBck_BuildDefinitionTracker_CurrentDictionary.strSourceDirectory + "DefinitionTracker_BinaryTree_ReverseAlphaOrder.temp";
            }
        }

        /// <summary>
        /// Lists the source files with initFiles, then calls handleNextFile until it reports that
        /// no file is left or a cancel was requested; each call inserts one file's headings into
        /// both trees.
        /// </summary>
        private void BuildDefinitionTracker_BuildTempFile_BinaryTrees()
        {
            /// this function uses mozart tree, which may help us when it comes to searching.
            /// also, it takes an instance of classDictionary;
            if (File.Exists(BuildDefinitionTracker_TempFile_BinTree_AlphaOrder_Name)) File.Delete(BuildDefinitionTracker_TempFile_BinTree_AlphaOrder_Name);
            if (File.Exists(BuildDefinitionTracker_TempFile_BinTree_ReverseAlphaOrder_Name)) File.Delete(BuildDefinitionTracker_TempFile_BinTree_ReverseAlphaOrder_Name);

            // Must run before the loop: when no list stream is open, it opens the list file, fills
            // its slots and writes the count that handleNextFile reads from slot 0.
            initFiles(ref cBck_BuildDefinitionTracker_CurrentDictionary);

            bck_BuildDefinitionTracker.ReportProgress(0);
            bool bolResult = true;
            do
            {
                bolResult = handleNextFile(ref cBck_BuildDefinitionTracker_CurrentDictionary);
            } while (bolResult);
        }


        /// <summary>
        /// Collects the directories to scan ("altSub" and each "Letter*" subdirectory of the source
        /// directory) and recreates the alternate-spelling file. When no list stream is open, it
        /// also writes the file list: names go into slots 1 to N in directory order, then N goes
        /// into slot 0. With 3 files, slots 1 to 3 hold the three names and slot 0 holds "3" padded
        /// on the left to eight characters. The list stream stays open for handleNextFile.
        /// </summary>
        public static void initFiles(ref classDictionary cDictionary)
        {
            /// .............................
            /// Purpose: initialize the directory paths we use
            /// 
            List<string> lstStringDirectory = new List<string>();
            // Plain concatenation, so strSourceDirectory must end with a separator.
            lstStringDirectory.Add(cDictionary.strSourceDirectory + "altSub");
            lstStringDirectory.AddRange(Directory.GetDirectories(cDictionary.strSourceDirectory, "Letter*").ToList());
            cDictionary.cInitFileInfo.strDir = lstStringDirectory.ToArray();

            /// 
            /// Set up fileRecords_AltSpelling stream


            if (fsRecords_AltSpelling != null)
            {
                fsRecords_AltSpelling.Close();
                fsRecords_AltSpelling = null;
            }

            // Deleted and recreated empty, so alternate-spelling slot numbers restart at 0 for
            // this build.
            if (File.Exists(cDictionary.cDefinitionTrackerInfo.Filename_AltSpellingsList))
            {
                File.Delete(cDictionary.cDefinitionTrackerInfo.Filename_AltSpellingsList);
            }

            fsRecords_AltSpelling = new FileStream(cDictionary.cDefinitionTrackerInfo.Filename_AltSpellingsList, FileMode.Create);


            /// .........................
            /// Purpose:  setup files so that we know which files have been processed and which have not
            /// 
            if (fs_Building_WordList == null)
            {
                /// fileFilesLeft_Filename reads and writes the number of files remaining in the left list
                /// 
                /// the count of files is stored in the first record, followed by the file names
                string fileFilesLeft_Filename = cDictionary.strListFilesLeftFileNameAndDirectory;
                if (File.Exists(fileFilesLeft_Filename))
                {
                    File.Delete(fileFilesLeft_Filename);
                }
                fs_Building_WordList = new FileStream(fileFilesLeft_Filename, FileMode.Create);
                #region Initialize Array of files (into a file)
                BinaryFormatter formatter = new BinaryFormatter(); //
                char chPrevious = 'a';
                bool bolFirstTime = true;
                List<string> lstFileName = new List<string>();
                int intNumWritten = 0;
                int intIndex = 0;
                int intCount_StringFindBestDictFiles = 0;
                // Each time bolFirstTime is set, one directory is scanned for each extension in
                // enuFileExtensions and its files are appended to the queue, which intIndex reads
                // forward. Once the queue is drained, the else branch moves on to the next
                // directory.
                while (true)
                {
                    if (bolFirstTime)
                    {
                        bolFirstTime = false;

                        List<string> lstFiles = new List<string>();

                        for (int i = 0; i < (int)enuFileExtensions._num; i++)
                        {
                            string strMask = "*." + ((enuFileExtensions)i).ToString();
                            string strDirectory = cDictionary.cInitFileInfo.strDir[intCount_StringFindBestDictFiles];
                            // A missing directory is created so that GetFiles does not throw; it
                            // then contributes no files.
                            if (!Directory.Exists(strDirectory)) Directory.CreateDirectory(strDirectory);

                            lstFiles.AddRange(Directory.GetFiles(strDirectory, strMask).ToList());

                            chPrevious = char.ToLower(cDictionary.cInitFileInfo.strDir[intCount_StringFindBestDictFiles][cDictionary.cInitFileInfo.strDir[intCount_StringFindBestDictFiles].Length - 1]);
                        }
                        lstFileName.AddRange(lstFiles);

                    }

                    if (lstFileName != null && intIndex < lstFileName.Count)
                    {
                        intNumWritten++;
                        // Names are stored lower-cased in getFileName's 8-character form;
                        // handleNextFile upper-cases them again when it takes one out.
                        string strWord = getFileName(lstFileName[intIndex++]).ToLower();
                        // intNumWritten is incremented first, so the first name lands in slot 1
                        // and slot 0 stays free for the count.
                        fs_Building_WordList.Position = ListFile_GetPosition(intNumWritten);
                        formatter.Serialize(fs_Building_WordList, strWord);
                    }
                    else
                    {
                        intCount_StringFindBestDictFiles++;
                        if (intCount_StringFindBestDictFiles < cDictionary.cInitFileInfo.strDir.Length)
                            bolFirstTime = true;        /// go through next directory if any
                        else
                        {
                            //  we only get here when we're really through all of the directories

                            cDictionary.bolInitfiles = false;
                            // The count is written last, after all the names, into slot 0 in the
                            // same 8-character form.
                            string strWord = getFileName(intNumWritten);
                            fs_Building_WordList.Position = ListFile_GetPosition(0);
                            formatter.Serialize(fs_Building_WordList, strWord);


                            cDictionary.cInitFileInfo.cSearch.bolInit = false;


                            /// do not flush or close the file
                            break;
                        }

                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Pads with spaces, or cuts, to 64 characters; a 70-character heading keeps its first 64.
        /// </summary>
        public static string StandardHeading(string strHeading)
        {
            strHeading = strHeading.PadRight(MaxHeadingSize, ' ');
            strHeading = strHeading.Substring(0, MaxHeadingSize);
            return strHeading;
        }

        /// <summary>
        /// Matches the text after the last period against the enuFileExtensions names, exactly and
        /// case-sensitively. Returns _num when there is no period, when the period is the last
        /// character, or when no name matches.
        /// </summary>
        public static enuFileExtensions GetFileExtension(string strFileName)
        {
            //
            //  Returns the type of file encoded into the string;
            //

            int intPosition = strFileName.LastIndexOf('.');

            if (intPosition >= 0 && intPosition < strFileName.Length - 1)
            {
                string str1 = strFileName.Substring(intPosition + 1);

                for (int x = 0; x < (int)enuFileExtensions._num; x++)
                {

                    enuFileExtensions eFileExtensions = (enuFileExtensions)x;
                    string strFileExtension = eFileExtensions.ToString();
                    if (strFileExtension.Length == str1.Length)
                        if (String.Compare(strFileExtension, str1) == 0)
                            return eFileExtensions;
                }
            }
            return enuFileExtensions._num;
        }

        /// <summary>
        /// Measures the serialized size of one list slot, using an 8-character name written to a
        /// temp file in the current directory; returns 0 when that fails.
        /// </summary>
        public static long ListFile_GetRecordSize()
        {
            string strTempFileName = Directory.GetCurrentDirectory() + "\\" + "tempFileName.flx";
            if (File.Exists(strTempFileName)) File.Delete(strTempFileName);

            FileStream fs = null;
            long lngResult = 0;

            try
            {
                classDictionary cDictionary = classDictionary.lstDictionaries[0];
                fs = new FileStream(strTempFileName, FileMode.Create);
                string strWord = getFileName("01234567");
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(fs, strWord);
                lngResult = fs.Position;
            }
            catch (Exception x)
            {
                Debug.Print("error :" + x.Message);
            }

            if (fs != null) fs.Close();

            return lngResult;
        }
        /// <summary>
        /// Positions are shifted by one whole slot plus one byte: with slot size S, slot 0 starts
        /// at S+1 and slot 1 at 2S+1.
        /// </summary>
        private static long ListFile_GetPosition(int index)
        {
            return (index + 1) * lngFileListRecordSize + 1;    // do not forget to add the size of the index, +1;
        }


        /// <summary>
        /// Returns "" when the read fails, for example past the end of the stream.
        /// </summary>
        private static string ListFile_LoadRecord(int index)
        {
            string strResult = "";
            try
            {
                fs_Building_WordList.Position = ListFile_GetPosition(index);

                BinaryFormatter bformatter = new BinaryFormatter();

                strResult = (string)bformatter.Deserialize(fs_Building_WordList);
            }
            catch (Exception x)
            {
                Debug.Print("error :" + x.Message);
            }
            return strResult;
        }

        private static void ListFile_SaveRecord(int index, string strRecord)
        {
            try
            {

                BinaryFormatter formatter = new BinaryFormatter();
                fs_Building_WordList.Position = ListFile_GetPosition(index);
                formatter.Serialize(fs_Building_WordList, strRecord);
            }
            catch (Exception x)
            {
                Debug.Print("error :" + x.Message);
            }
        }

        /// <summary>
        /// Takes one random file from the list and inserts its headings. Returns false when the
        /// count in slot 0 is 0 (after writing the completion marker with the current time) or when
        /// cancellation is requested. Otherwise it returns true, including after errors.
        /// </summary>
        private static bool handleNextFile(ref classDictionary cDictionary)
        {
            try
            {
                #region Select next file to process
                // Slot 0 holds the count as a space-padded 8-character number; Convert.ToInt32
                // accepts the leading spaces.
                intCurrentRecord = Convert.ToInt32(ListFile_LoadRecord(0));
                if (bck_BuildDefinitionTracker.CancellationPending) return false;


                /// we can get an index error here is we're trying to read beyond the end of file.

                if (intCurrentRecord > 0)
                {
                    try
                    {
                        #region load files left and pulls out random file

                        // Picks a slot from 1 to count-1: NextDouble is below 1, so the product
                        // stays under count-1 before the 1 is added. With a count of 1, the result
                        // is slot 1.
                        int index = (int)((rnd.NextDouble() * (intCurrentRecord - 1))) + 1;
                        // load the word at index, and them move the word at the end into the index to pull it out.
                        string strWord = ListFile_LoadRecord(index).ToUpper();
                        // Swap-remove: the name in the last live slot overwrites the chosen slot,
                        // and the count drops by one. With count 3 and slots [a, b, c], choosing
                        // slot 2 leaves [a, c] with count 2.
                        string strEndWord = ListFile_LoadRecord(intCurrentRecord);
                        ListFile_SaveRecord(index, strEndWord);
                        intCurrentRecord--;
                        System.Diagnostics.Debug.Print(intCurrentRecord + ": " + strWord);
                        #endregion define 
                        // On every eighth file, the range maximum is recomputed from the list file
                        // size in slots, and progress is reported with the remaining count.
                        if ((intCurrentRecord % 8) == 0)
                        {
                            int max = (int)(fs_Building_WordList.Length / lngFileListRecordSize);
                            probarMaximum = max;
                            bck_BuildDefinitionTracker.ReportProgress(intCurrentRecord);
                        }
                        // The reduced count is saved before the file is processed, so a file whose
                        // processing throws has still been taken off the list.
                        ListFile_SaveRecord(0, getFileName(intCurrentRecord));
                        try
                        {
                            if (String.Compare(strWord, "AAAAAAAA") != 0 && !strWord.Contains("BACKUP") && !strWord.Contains("SEAR"))   ///  deal with misc junk file;
                                AppendFile(ref cDictionary, strWord);
                        }
                        catch (Exception x)
                        {
                            MessageBox.Show("error: " + x.Message);
                        }


                    }
                    catch (Exception x)
                    {
                    }
                }
                else
                {
                    // The marker written here is the file DefinitionTrackerCompleted_Read looks
                    // for; DoWork deletes it at the start of the next build.
                    string strCompleted = cDictionary.strSourceDirectory + str_complete;
                    File.WriteAllText(strCompleted, DateTime.Now.ToString());
                    return false;
                }
                #endregion
            }
            catch (Exception x)
            {

            }
            return true;          // true means continue;
        }

        /// <summary>
        /// True when every character of the trimmed word is in the allow string; an empty or
        /// all-space word passes.
        /// </summary>
        private static bool validWord(string strWord)
        {

            string allow = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZĀAĒEĪIŌOŪUāaēeīiōoūuÀÁÂÃÄÅāàáâãäåÇçÈÉÊËèéêëḥÌÍÎÏ¡ìíîïïíÐÑñÒÓÔÕÖðòóôõöōøØŠšÙÚÛÜùúûüxÝŸýÿŽžÆßŒæœ¥$¢&?!°:;.¸,™@#[]()«»-\u00AD\u00AD_=+/`'ʽ”ₑₐ₌ₓ₁₂₅₆₀º¹²³ 0123456789\u0081 \"";
            strWord = strWord.Trim();
            for (int i = 0; i < strWord.Length; i++)
            {
                Char c = strWord[i];
                if (!allow.Contains(c)) return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the heading of one source file and inserts it, together with its alternate
        /// spellings, into both trees. Nothing is inserted when the file yields no heading or no
        /// definition. A heading that validWord rejects is handled by the branch below, after which
        /// the entry is read again.
        /// </summary>
        public static void AppendFile(ref classDictionary cDictionary, string strFileName)
        {
            int intErrorCount = 0;

            string outputfile = "";
            classFileContent cFileContent;
            do
            {
                classFileContent.enuComponentsRequested eComponentRequest = classFileContent.enuComponentsRequested.Heading;

                cFileContent = new classFileContent(cDictionary.strSourceDirectory, strFileName, eComponentRequest);  /// source directoyr holds the files,
                                                                                                           /// filename = word
                                                                                                           /// "heading" is effectiyely the word for this purpose
                if (cFileContent.Heading == null || cFileContent.Definition == null)
                {
                    return;
                }
                // Asterisks are removed only for the validity check; the heading inserted below is
                // cFileContent.Heading as it was loaded.
                string strWord = cFileContent.Heading.Trim().Replace("*", "");

                if (validWord(strWord)) break;
                else if (Environment.OSVersion.Platform != PlatformID.Win32NT) return;     // the repair below (a sound, the entry opened in WordPad) needs Windows : elsewhere the entry is left out of the tracker
                else
                {
                    // The worker thread blocks until the editor process exits, and then the loop
                    // reads the entry again, so the build moves past this file only once its
                    // heading passes validWord.
                    string strFullpathfilename = classFileContent.getFileNameAndDirectory(cDictionary.strSourceDirectory, strFileName);

                    System.Media.SoundPlayer player = new System.Media.SoundPlayer();
                    player.SoundLocation = @"C:\C Sharp\Projects - Writing\Words\bin\Debug\oops.wav";
                    player.Play();
                    string output;

                    /// if the plus.rtf file does not exist it throws an error
                    using (Process process = new Process())
                    {
                        process.StartInfo.FileName = @"C:\Program Files\Windows NT\Accessories\wordpad.exe";
                        process.StartInfo.Arguments = strFullpathfilename + ".rtf";
                        process.StartInfo.UseShellExecute = false;
                        process.StartInfo.RedirectStandardOutput = true;
                        process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                        process.StartInfo.CreateNoWindow = true;
                        process.Start();
                        output = process.StandardOutput.ReadToEnd();
                        process.WaitForExit();
                    }
                    outputfile = "error file:" + strFileName;
                    intErrorCount++;
                }


            } while (!(cFileContent.Heading == null || cFileContent.Definition == null));

            // The main heading comes first, then the alternate spellings; BinTree_Insert treats
            // the first non-empty one as the entry's own heading.
            List<string> lstCheckNull = new List<string>();
            lstCheckNull.Add(cFileContent.Heading);
            if (cFileContent.lstAltSpellings.Count > 0)
                lstCheckNull.AddRange(cFileContent.lstAltSpellings);

            // replace line breaks and tabs in the headings with blank spaces.
            try
            {
                string strRemove = "\r\n\t";
                for (int x = 0; x < strRemove.Length; x++)
                {
                    for (int i = 0; i < lstCheckNull.Count; i++)
                    {
                        var strTest = lstCheckNull[i];
                        while (strTest.Contains(strRemove[x])) strTest = strTest.Replace(strRemove[x], ' ');

                        lstCheckNull[i] = strTest;
                    }
                }
            }
            catch (Exception x)
            {

            }

            try
            {
                if (lstCheckNull != null)
                {
                    BinTree_Insert(strFileName, ref lstCheckNull);
                }
            }
            catch (Exception x)
            {

            }
        }

        /// <summary>
        /// Pads or cuts a word to intStandardBinWordSize, 128 characters.
        /// </summary>
        private static string getStandardWordSize(string strWord)
        {
            return strWord.PadRight(intStandardBinWordSize, ' ').Substring(0, intStandardBinWordSize);
        }

        /// <summary>
        /// Counts the records in the source directory's "&lt;type&gt;_*.bin" files. Every file
        /// except the one that sorts last by String.Compare counts as full; the last one adds its
        /// length divided by lng_Bin_RecordSize, rounded down. With three files, the last of 1000
        /// bytes and a record size of 100, the result is 2 × 32768 + 10 = 65546. Returns 0 when no
        /// file matches.
        /// </summary>
        public static int Bin_NumRecords_Get(ref classDictionary cDictionary, enuFileDataTypes eFileDataType)
        {
            // how maly data records have been initialized?

            string strDirectory = cDictionary.strSourceDirectory;
            string strMask = eFileDataType.ToString() + "_*.bin";
            List<String> lstFilenames = Directory.GetFiles(strDirectory, strMask).ToList();

            if (lstFilenames.Count > 0)
            {
                string strFilename = lstFilenames[0];
                for (int i = 0; i < lstFilenames.Count; i++) if (String.Compare(strFilename, lstFilenames[i]) < 0) strFilename = lstFilenames[i];

                FileStream fs = null;
                int intReturn = 0;
                try
                {
                    fs = new FileStream(strFilename, FileMode.Open);
                    intReturn = ((lstFilenames.Count - 1) * intNumBinRecPerFile) + (int)Math.Floor(((double)fs.Length / (double)lng_Bin_RecordSize));
                    // add correction if file not full;

                }
                catch (Exception x)
                {
                    Debug.Print("error :" + x.Message);
                }

                if (fs != null)
                    fs.Close();

                return intReturn;
            }
            else
            {
                return 0;
            }
        }


        /// <summary>
        /// Reads the tree node at a byte address in the working tree, in the order BinRec_Save
        /// writes it: Left, Right, heading, file name, alternate-spelling index. On a failed read,
        /// the partly filled node is returned, with the fields not yet read left at their defaults.
        /// </summary>
        public static classDefinitionTracker.classHeadingBinTree_Record BinRec_Load(long lngAddr)
        {
            classHeadingBinTree_Record cRec = new classHeadingBinTree_Record();
            try
            {
                // Addr records where the node was read from, so it can later be rewritten in
                // place.
                fs_Building_TempHeadingTree_Working.Position = cRec.Addr = lngAddr;
                cRec.Left = (long)formatter.Deserialize(fs_Building_TempHeadingTree_Working);
                cRec.Right = (long)formatter.Deserialize(fs_Building_TempHeadingTree_Working);
                cRec.Heading = (string)formatter.Deserialize(fs_Building_TempHeadingTree_Working);
                cRec.filename = (string)formatter.Deserialize(fs_Building_TempHeadingTree_Working);
                cRec.AltSpelling_Index = (int)formatter.Deserialize(fs_Building_TempHeadingTree_Working);

            }
            catch (Exception x)
            {
                Debug.Print("error :" + x.Message);
            }

            return cRec;

        }

        /// <summary>
        /// Writes a node at a byte address. Nodes vary in length, so rewriting an existing node in
        /// place relies on its fields serializing to the same size as before: Left and Right are
        /// fixed-size longs, and the file name keeps its 8-character form.
        /// </summary>
        public static void BinRec_Save(long lngAddr, ref classHeadingBinTree_Record cBinRec)
        {
            try
            {
                fs_Building_TempHeadingTree_Working.Position = lngAddr;
                formatter.Serialize(fs_Building_TempHeadingTree_Working, cBinRec.Left);

                formatter.Serialize(fs_Building_TempHeadingTree_Working, cBinRec.Right);

                formatter.Serialize(fs_Building_TempHeadingTree_Working, cBinRec.Heading);

                formatter.Serialize(fs_Building_TempHeadingTree_Working, cBinRec.filename);

                /// we save the lstString Entry in bin tree;
                formatter.Serialize(fs_Building_TempHeadingTree_Working, cBinRec.AltSpelling_Index);
            }
            catch (Exception x)
            {
                Debug.Print("error :" + x.Message);
            }
        }

        /// <summary>
        /// Nodes are appended, so the next free address is the working tree's length; 0 means an
        /// empty tree or no stream, and -1 a failed read.
        /// </summary>
        private static long binTree_NextAvailableAddr
        {
            get
            {
                try
                {
                    if (fs_Building_TempHeadingTree_Working == null) return 0;
                }
                catch (Exception x)
                {
                    MessageBox.Show("binTree_NextAvailableAddr (1):" + x.Message);
                }
                try
                {
                    return fs_Building_TempHeadingTree_Working.Length;
                }
                catch (Exception x)
                {
                    MessageBox.Show("binTree_NextAvailableAddr (2):" + x.Message);
                }
                return -1;
            }
        }

        /// <summary>
        /// Inserts an entry's headings into both trees. Each non-empty heading goes into the
        /// alphabetical tree, then reversed into the reverse tree. Each insert walks from the root
        /// at address 0 and hangs a new node, appended at the end of the file, from the first empty
        /// child slot it reaches. The entry's full heading list is saved as an alternate-spelling
        /// record when the first new node is made, and later new nodes reuse that index. A heading
        /// already in a tree creates no node; in the alphabetical tree, the two spelling lists are
        /// merged instead.
        /// </summary>
        public static void BinTree_Insert(string strFilename, ref List<string> lstHeadingEntries)
        {


            // A copy is kept because the loop below consumes lstHeadingEntries; the copy is what
            // is stored as the spelling list.
            List<string> lstHeadingEntries_Save = new List<string>();
            lstHeadingEntries_Save.AddRange(lstHeadingEntries);
            // Stays -1 until the first new node for this entry saves the spelling list; from then
            // on, new nodes reuse the index.
            int intAltspellingIndex = -1;

            // The entry's first non-empty heading; a duplicate node equal to it takes this file's
            // name.
            string strHeadingInsertFirst = "";
            while (lstHeadingEntries.Count > 0)
            {
                string strHeading = lstHeadingEntries[0].Trim();
                lstHeadingEntries.RemoveAt(0);

                // When a period is present, the heading is cut at its first comma, so "run, v."
                // becomes "run"; a heading with a period but no comma is kept whole.
                if (strHeading.Contains('.'))
                {
                    string[] hchch = strHeading.Split(',');
                    if (hchch.Length >= 1)
                    {
                        strHeading = hchch[0];
                    }
                }

                if (strHeading.Trim().Length > 0)
                {
                    if (strHeadingInsertFirst.Length == 0) strHeadingInsertFirst = strHeading;
                    /// for reverse order:  insert the reversed string into the second tree
                    FileStream[] fsArray = new FileStream[] { _fs_Building_TempHeadingTree_AlphaOrder, _fs_Building_TempHeadingTree_ReverseOrder };

                    for (int i = 0; i < fsArray.Length; i++)
                    {
                        // Points the shared working stream at the tree being updated before any
                        // node is read or written.
                        fs_Building_TempHeadingTree_Working = fsArray[i];

                        // lngRoot should be where we go to find out where the first element is in the file

                        long lngRoot = 0;

                        bool bolSearching = true;

                        classHeadingBinTree_Record cRec;
                        // The reversal happens in place on strHeading; the reverse tree is the
                        // second of the two, so the alphabetical insert has already used the
                        // unreversed form.
                        if (i == 1)
                        {
                            char[] charArry = strHeading.ToCharArray();
                            Array.Reverse(charArry);
                            strHeading = new string(charArry);
                        }
                        classHeadingBinTree_Record newRec = new classHeadingBinTree_Record(strHeading, strFilename);
                        // Read before the walk, so the new node's address is known before any
                        // parent is updated to point to it.
                        long lngNextAvailAddr = binTree_NextAvailableAddr;
                        // Counted here, and taken back below when the heading turns out to be a
                        // duplicate.
                        instance.intBuildDefinitionTracker_NumEntries++;


                        // An empty tree takes the new node as its root at address 0.
                        if (lngNextAvailAddr == 0) /// if file is  brand new, write word into it
                        {
                            newRec.AltSpelling_Index = intAltspellingIndex = classAltSpellings_Record.SaveNew(lstHeadingEntries_Save);

                            BinRec_Save(lngNextAvailAddr, ref newRec);
                        }
                        else    /// otherwise find out where we are going to save the word in the bin tree
                        {
                            while (bolSearching)
                            {   /// we have to keep this in a loop until we find out where we're putting the word
                                cRec = null;
                                try
                                {
                                    cRec = BinRec_Load(lngRoot);
                                }
                                catch (Exception x)
                                {
                                    MessageBox.Show("erro:" + x.Message);
                                }
                                if (cRec == null)
                                {
                                    MessageBox.Show("There was an error saving to ");
                                    return;
                                }

                                //  NOTE: here we are chekcing to see if the word we're adding already exists
                                int intCompareResult = String.Compare(newRec.Heading, cRec.Heading);
                                // Order follows String.Compare on trimmed headings, so the
                                // in-order walk writes them in that comparer's order; _Get also
                                // steers with string.Compare, though on lower-cased, deaccented
                                // text. A child pointer above 0 is followed, and -1 marks an empty
                                // slot.
                                if (intCompareResult > 0)
                                {
                                    // go to right if exists, or initialize a new record;
                                    if (cRec.Right > 0)
                                        lngRoot = cRec.Right;
                                    else
                                    {
                                        try
                                        {
                                            // The parent is rewritten with the new child pointer
                                            // before the child itself is written at the end of the
                                            // file.
                                            cRec.Right = lngNextAvailAddr;
                                            BinRec_Save(lngRoot, ref cRec);

                                            if (intAltspellingIndex < 0)
                                            {    /// sav it if it's not in there
                                                newRec.AltSpelling_Index = intAltspellingIndex = classAltSpellings_Record.SaveNew(lstHeadingEntries_Save);
                                            }
                                            else
                                            {   /// all reverse routines get heret here, after the first pass saved the list
                                                newRec.AltSpelling_Index = intAltspellingIndex;
                                            }
                                            BinRec_Save(lngNextAvailAddr, ref newRec);
                                            bolSearching = false;
                                        }
                                        catch (Exception x)
                                        {
                                            MessageBox.Show("error:" + x.Message);
                                        }
                                    }
                                }
                                else if (intCompareResult < 0)
                                {
                                    if (cRec.Left > 0)
                                        lngRoot = cRec.Left;
                                    else
                                    {
                                        try
                                        {
                                            cRec.Left = lngNextAvailAddr;
                                            BinRec_Save(lngRoot, ref cRec);

                                            if (intAltspellingIndex < 0)
                                            {    /// sav it if it's not in there
                                                newRec.AltSpelling_Index = intAltspellingIndex = classAltSpellings_Record.SaveNew(lstHeadingEntries_Save);
                                            }
                                            else
                                            {   /// all reverse routines get heret here, after the first pass saved the list
                                                newRec.AltSpelling_Index = intAltspellingIndex;
                                            }
                                            // save the value into the tree.
                                            BinRec_Save(lngNextAvailAddr, ref newRec);
                                            bolSearching = false;
                                        }
                                        catch (Exception x)
                                        {
                                            MessageBox.Show("erro:" + x.Message);
                                        }
                                    }
                                }
                                else
                                {
                                    /// append for when the word already exists

                                    if (i == 0)
                                    {
                                        // For a duplicate in the alphabetical tree, this entry's
                                        // headings are merged into the existing node's spelling
                                        // list. If this entry has already saved its own list, the
                                        // existing node's spellings are merged into that one too.
                                        // The reverse tree does no merging, since the alphabetical
                                        // pass has already handled the same entry.
                                        classAltSpellings_Record.AppendExistingEntry(cRec.AltSpelling_Index, lstHeadingEntries_Save);
                                        if (intAltspellingIndex >= 0)
                                        {
                                            classAltSpellings_Record cRecTmp = classAltSpellings_Record.Load(cRec.AltSpelling_Index);
                                            classAltSpellings_Record.AppendExistingEntry(intAltspellingIndex, cRecTmp.lstAltSpellings);
                                        }
                                    }
                                    // In the alphabetical tree, when the duplicate is the entry's
                                    // main heading, the node takes this file's name, so the last
                                    // file processed for a shared main heading is the one
                                    // recorded.
                                    if (cRec.Heading == strHeadingInsertFirst)
                                    {
                                        cRec.filename = newRec.filename;
                                        BinRec_Save(cRec.Addr, ref cRec);
                                    }
                                    bolSearching = false;
                                    instance.intBuildDefinitionTracker_NumEntries--;
                                }
                            }
                        }
                    }
                }
            }
        }


        private void BuildDefinitionTracker_BuildTempFile_BinaryTrees_Save(long lngAddr, ref classHeadingBinTree_Record cRec)
        {
            fs_Building_TempHeadingTree_Working.Position = lngAddr;
            formatter.Serialize(fs_Building_TempHeadingTree_Working, cRec.Heading);
            formatter.Serialize(fs_Building_TempHeadingTree_Working, cRec.filename);
            formatter.Serialize(fs_Building_TempHeadingTree_Working, cRec.Left);
            formatter.Serialize(fs_Building_TempHeadingTree_Working, cRec.Right);

        }

        /// <summary>
        /// Same padding rule as StandardHeading; record_Append and the slot-size probe use this
        /// one.
        /// </summary>
        public static string Standard_Heading(string strDefinitionTracker)
        {
            /// for BinRec stuff;
            strDefinitionTracker = strDefinitionTracker.PadRight(MaxHeadingSize, ' ');
            strDefinitionTracker = strDefinitionTracker.Substring(0, MaxHeadingSize);
            return strDefinitionTracker;
        }

        /// <summary>
        /// Cuts or pads file names to 8 characters: "abc" gains five trailing spaces, and longer
        /// names keep their first 8.
        /// </summary>
        public static string Standard_Filename(string strDefinitionTracker)
        {
            /// for BinRec stuff;
            strDefinitionTracker = strDefinitionTracker.PadRight(MaxFilenameSize, ' ');
            strDefinitionTracker = strDefinitionTracker.Substring(0, MaxFilenameSize);
            return strDefinitionTracker;
        }

        /// <summary>
        /// Formats a number as right-aligned digits: 37 becomes six spaces followed by "37".
        /// </summary>
        private static string getFileName(int intFileName) { return getFileName(intFileName.ToString().PadLeft(MaxFilenameSize)); }

        /// <summary>
        /// Reduces a path or name to 8 lower-case characters. When the input is longer than 12
        /// characters, the 8 characters starting 12 from the end are kept, which for a path ending
        /// in an 8-character name and a 4-character extension is that name: "letter a/abcdefgh.rtf"
        /// gives "abcdefgh". Input of 9 to 12 characters keeps its first 8, so "abcdef.rtf" becomes
        /// "abcdef.r"; shorter input is padded on the left with spaces.
        /// </summary>
        public static string getFileName(string strInputFileName)
        {
            strInputFileName = strInputFileName.ToLower().Trim();
            if (strInputFileName.Length > (MaxFilenameSize + 4))
                strInputFileName = strInputFileName.Substring(strInputFileName.Length - (MaxFilenameSize + 4), MaxFilenameSize);
            strInputFileName = strInputFileName.PadLeft(MaxFilenameSize, ' ').Substring(0, MaxFilenameSize);

            return strInputFileName;
        }

        /// <summary>
        /// Output slot size in bytes, measured once: a 64-character heading, an 8-character name
        /// and five longs are serialized to a temp file, and the end position is taken.
        /// record_Append and record_Load place record n at n times this size; a real record stores
        /// one int where the sample has five longs.
        /// </summary>
        public static long BuildDefinitionTracker_Size
        {
            get
            {
                if (lngBinRec_Size < 0)
                {
                    string strTempFileName = Path.Combine(Directory.GetCurrentDirectory(), "tempFileName.flx");
                    if (File.Exists(strTempFileName)) File.Delete(strTempFileName);

                    FileStream fs = null;

                    try
                    {
                        /// figure out size (bytes) of the block written when we call formatter.Serialize
                        fs = new FileStream(strTempFileName, FileMode.Create);
                        classDefinitionTracker.classDefinitionTracker_Record cWriteRec = new classDefinitionTracker.classDefinitionTracker_Record();
                        fs.Position = 0;
                        formatter.Serialize(fs, Standard_Heading("chibougamou"));
                        formatter.Serialize(fs, Standard_Filename("12345768"));
                        formatter.Serialize(fs, (long)0);
                        formatter.Serialize(fs, (long)0);
                        formatter.Serialize(fs, (long)0);
                        formatter.Serialize(fs, (long)0);
                        formatter.Serialize(fs, (long)0);
                        lngBinRec_Size = fs.Position;

                    }
                    catch (Exception x)
                    {
                        Debug.Print("error :" + x.Message);
                    }

                    if (fs != null) fs.Close();
                }

                return lngBinRec_Size;
            }
        }
        /// .................
        /// 
        /// 
        public static FileStream fsRecords_AlphaOrder {
            get
            {
                return groupboxDefinitionTracker.instance.fsRecords_AlphaOrder;
            }
        }

        public static FileStream fsRecords_ReverseAlphaOrder
        {
            get
            {
                return groupboxDefinitionTracker.instance.fsRecords_ReverseAlphaOrder;
            }
        }
        /// <summary>
        /// The stream that record_Load reads, record_Append writes and NumEntries measures; the
        /// groupbox owns it.
        /// </summary>
        public static FileStream fsRecords
        {
            get
            {
                return groupboxDefinitionTracker.instance.fsRecords;
            }
        }

        /// <summary>
        /// Alternate-spelling file stream, owned by the groupbox; initFiles replaces it at each
        /// build.
        /// </summary>
        public static FileStream fsRecords_AltSpelling
        {
            get
            {
                return groupboxDefinitionTracker.instance.fsRecords_AltSpellingsLists;
            }
            set
            {
                groupboxDefinitionTracker.instance.fsRecords_AltSpellingsLists = value;
            }

        }

        /// <summary>
        /// Reads the record in slot index of fsRecords. Returns an empty record when there is no
        /// dictionary or when index is outside 0..NumEntries, and null when either order's output
        /// file is missing. The alternate-spelling index is read only when the spelling file has
        /// content; otherwise it stays -1. A failed read returns whatever fields were already
        /// filled, with Index still -1.
        /// </summary>
        public static classDefinitionTracker_Record record_Load(int index)
        {
            classDefinitionTracker_Record cRec = new classDefinitionTracker_Record();
            if (cDictionary == null) return cRec;
            if (index < 0 || index > cDictionary.cDefinitionTrackerInfo.NumEntries)
                return new classDefinitionTracker_Record();

            if (!File.Exists(cDictionary.cDefinitionTrackerInfo.FilenameAlphaOrder))
                return null;

            if (!File.Exists(cDictionary.cDefinitionTrackerInfo.FilenameReverseAlphaOrder))
                return null;
            // Fixed slots make this a direct seek: slot 3 starts at 3 times
            // BuildDefinitionTracker_Size.
            fsRecords.Position = index * BuildDefinitionTracker_Size;
            try
            {
                BinaryFormatter bformatter = new BinaryFormatter();

                cRec.strHeading = ((string)bformatter.Deserialize(fsRecords)).Trim();
                cRec.Filename = ((string)bformatter.Deserialize(fsRecords)).Trim();

                if (fsRecords_AltSpelling != null && fsRecords_AltSpelling.Length > 0)
                {
                    cRec.AltSpellings_Index = (int)bformatter.Deserialize(fsRecords);
                }
                cRec.Index = index;

            }
            catch (Exception x)
            {
                Debug.Print("error :" + x.Message);
            }
            return cRec;
        }

        /// <summary>
        /// Appends at the next free slot, counted the way NumEntries counts: stream length over
        /// slot size, rounded up, so a shorter last record still takes up a whole slot. Heading and
        /// file name are padded to fixed widths before writing.
        /// </summary>
        public static void record_Append(ref classDefinitionTracker_Record cBinRec)
        {
            if (cBinRec == null) return;
            int index = (int)Math.Ceiling((double)fsRecords.Length / (double)BuildDefinitionTracker_Size);
            try
            {
                // lngBinRec_Size was filled when BuildDefinitionTracker_Size was read in the line
                // above.
                fsRecords.Position = lngBinRec_Size * index;
                formatter.Serialize(fsRecords, Standard_Heading(cBinRec.strHeading));
                formatter.Serialize(fsRecords, Standard_Filename(cBinRec.Filename));
                formatter.Serialize(fsRecords, cBinRec.AltSpellings_Index);
            }
            catch (Exception x)
            {
                Debug.Print("error :" + x.Message);
            }
        }
        /// ...................
        ///  Classes;
        /// 
        public class classHeadingBinTree_Record
        {
            /// <summary>
            /// Tree node: Left and Right hold the byte addresses of its children in the same tree
            /// file, or -1 for none.
            /// </summary>
            public long Left = -1;
            public long Right = -1;
            public int AltSpelling_Index = -1;
            public string Heading = "";
            public string filename = "";
            public long Addr = -1;
            /// <summary>
            /// An empty heading shows a message and leaves Heading and filename empty.
            /// </summary>
            public classHeadingBinTree_Record(string heading, string strFilename)
            {
                if (heading.Length == 0)
                {
                    MessageBox.Show("This is a problem: heading length =0");
                }
                else
                {
                    Heading = heading.Trim();
                    filename = strFilename;
                }
            }
            public classHeadingBinTree_Record()
            {

            }
        }

        /// <summary>
        /// One output row: heading and file name from the tree node, the alternate-spelling index,
        /// and the slot number once loaded (-1 before).
        /// </summary>
        public class classDefinitionTracker_Record
        {
            public string strHeading;
            public int Index { get { return intIndex; } set { intIndex = value; } }
            public string Filename = "";
            public int AltSpellings_Index = -1;
            private int intIndex = -1;
            public classDefinitionTracker_Record()
            {
            }
            public classDefinitionTracker_Record(string strHeading, string strFilename)
            {
                this.strHeading = strHeading;
                Filename = strFilename;
            }


        }

        /// <summary>
        /// A heading's alternate spellings, stored as one dot-delimited string in a 4096-byte slot
        /// of the alternate-spelling file.
        /// </summary>
        public class classAltSpellings_Record
        {
            const int maxChar = 1024;
            public const string strSplit = ".";
            public int Index = -1;
            public List<string> lstAltSpellings = new List<string>();

            public string StoredText()
            {
                return StoredText(lstAltSpellings);
            }

            /// <summary>
            /// Joins the non-blank spellings between dots: ["colour", "color"] becomes
            /// ".colour.color.", and an empty list gives ".".
            /// </summary>
            private static string StoredText(List<String> lstAltSpellings)
            {
                string strResult = strSplit.ToString();

                for (int i = 0; i < lstAltSpellings.Count; i++)
                {
                    if (lstAltSpellings[i].Trim().Length > 0)
                    {
                        strResult = strResult + lstAltSpellings[i] + strSplit;
                    }
                }

                return strResult;
            }

            private const long lngRecordSize = 4096;

            private static long RecordSize
            {
                get
                {
                    return lngRecordSize;
                }
            }
            /// methods
            public classAltSpellings_Record(List<string> lstAltSpellings)
            {
                this.lstAltSpellings = lstAltSpellings;
            }
            /// <summary>
            /// Splits the stored text on dots and drops empty pieces, reversing StoredText; a
            /// spelling that itself contains a period comes back as separate pieces.
            /// </summary>
            public classAltSpellings_Record(string strAltSpellings)
            {
                string[] strNewSet = strAltSpellings.Split(strSplit.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                if (strNewSet.Length > 0)
                {
                    lstAltSpellings.AddRange(strNewSet.ToArray());
                }
            }

            /// <summary>
            /// Slot n starts at byte n × 4096.
            /// </summary>
            private static long AddrFromIndex(int index)
            {
                return RecordSize * index;
            }
            /// <summary>
            /// Returns null when the groupbox has no dictionary or when the read fails.
            /// </summary>
            public static classAltSpellings_Record Load(int Index)
            {
                if (cDictionary != null)
                {
                    try
                    {
                        fsRecords_AltSpelling.Position = AddrFromIndex(Index);
                        string strTemp = (string)formatter.Deserialize(fsRecords_AltSpelling);
                        classAltSpellings_Record cRec = new classAltSpellings_Record(strTemp);
                        cRec.Index = Index;
                        return cRec;
                    }
                    catch (Exception x)
                    {

                    }
                }
                return null;
            }

            /// <summary>
            /// Writes into the record's own 4096-byte slot; the stored text must serialize within
            /// that size to stay inside the slot.
            /// </summary>
            public static void Save(ref classAltSpellings_Record cRec)
            {
                long index = AddrFromIndex(cRec.Index);
                fsRecords_AltSpelling.Position = index;
                formatter.Serialize(fsRecords_AltSpelling, cRec.StoredText());
            }

            /// <summary>
            /// Writes the list into a new slot numbered by the current slot count, and returns that
            /// number. A file of 4200 bytes counts 2 slots, so the new record goes into slot 2, at
            /// byte 8192.
            /// </summary>
            public static int SaveNew(List<String> lstAltSpellings)
            {
                /// find the size of the file, divide by record size
                /// use this to denote record number
                /// 
                classAltSpellings_Record newRec = new classAltSpellings_Record(lstAltSpellings);
                try
                {
                    newRec.Index = NumEntries();
                    fsRecords_AltSpelling.Position = AddrFromIndex(newRec.Index);
                    string strWrite = newRec.StoredText();
                    formatter.Serialize(fsRecords_AltSpelling, strWrite);
                }
                catch (Exception x)
                {

                }
                return newRec.Index;
            }

            /// <summary>
            /// Merges spellings into an existing record and writes it back. Distinct removes exact
            /// duplicates case-sensitively and keeps the first occurrences in order. An index
            /// outside the current slot count is ignored.
            /// </summary>
            public static void AppendExistingEntry(int Index, List<string> lstAltSpelling)
            {
                /// add all entries to spelling
                /// remove list dupleciates.
                /// 
                /// save it back to file.

                int intCount = NumEntries();
                if (Index >= 0 && Index < intCount)
                {
                    try
                    {
                        classAltSpellings_Record cRecTmp = Load(Index);
                        cRecTmp.lstAltSpellings.AddRange(lstAltSpelling);
                        cRecTmp.lstAltSpellings = cRecTmp.lstAltSpellings.Distinct().ToList();
                        Save(ref cRecTmp);
                    }
                    catch (Exception x)
                    {

                    }
                }
            }

            /// <summary>
            /// Slot count: file length over 4096, rounded up so that a partly written last slot
            /// counts; 0 when the stream is not open.
            /// </summary>
            public static int NumEntries()
            {
                if (classDefinitionTracker.fsRecords_AltSpelling == null) return 0; //no file has been created.
                int intCount = (int)Math.Ceiling((float)classDefinitionTracker.fsRecords_AltSpelling.Length / (float)RecordSize);
                return intCount;
            }
        }

    }

}
