/*
 * Runs dictionary lookups on one shared BackgroundWorker and sends the results to the part of the
 * UI that asked for them. The first Search overload turns a word list and a dictionary fast key
 * into search parameters. The second overload stores those parameters and the requestor in static
 * fields, shows the busy form and starts the worker. BckSearch_DoWork queries each dictionary per
 * word and per heading or content pass, and intersects multi-word hits by file name.
 * BckSearch_RunWorkerCompleted then picks the output according to eSearchRequestor. All state
 * lives in static fields shared by these methods, so the parameters and requestor must be set
 * before RunWorkerAsync, and only one search can run at a time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
 
using System.Windows.Forms;

namespace Wordinator
{
/// <summary>
/// Holds only static members, so every caller in the program shares one worker, one busy form and
/// one result list.
/// </summary>
public class classDictionarySearchEngine
{
    //! Public Members
    
    /// <summary>
    /// Manages Multithreaded search
    /// </summary>
    public static System.ComponentModel.BackgroundWorker bckSearch
    {
        get
        {
            // Creates the worker the first time it is read and attaches the three handlers then,
            // so they are wired exactly once however often the property is read.
            if (_bckSearch == null)
            {
                _bckSearch = new System.ComponentModel.BackgroundWorker();
                _bckSearch.WorkerReportsProgress = true;
                _bckSearch.WorkerSupportsCancellation = true;
                _bckSearch.DoWork += BckSearch_DoWork;
                _bckSearch.ProgressChanged += BckSearch_ProgressChanged;
                _bckSearch.RunWorkerCompleted += BckSearch_RunWorkerCompleted;
            }
            return _bckSearch;
        }
    }
    /// <summary>
    /// Parameters of the search in progress or the last accepted one; read by the worker and again
    /// by the completion handler, so it must not be replaced while the worker is busy.
    /// </summary>
    public static System.Collections.Generic.List<classSearchParameters> lstSearchParameters;

    /// <summary>
    /// Background worker that runs the search
    /// </summary>
    public static System.ComponentModel.BackgroundWorker _bckSearch = null;
    /// <summary>
    /// Class instance for progress indicator (Busy)
    /// </summary>
    static form_Busy frmBusy = null;
    /// <summary>
    /// Storage for the results of search for the definition ports list
    /// </summary>
    public static groupboxDefinitionPortsList grbDefPortsList
    {
        get
        {
            // Returns the definition ports list's static instance rather than a stored copy, so it
            // always reflects whatever instance that class currently holds.
            return groupboxDefinitionPortsList.instance;
        }
    }
    /// <summary>
    /// The currently focused panelEditor
    /// </summary>
    public static panelEditor pnlEditor_Focused
    {
        get
        {
            return formWordinator.pnlEditor_Focused;
        }
    }
    /// <summary>
    /// Reads and writes the editor panel's static clicked word directly; this class keeps no copy
    /// of its own.
    /// </summary>
    public static String strClickedWord { get { return panelEditor.strClickedWord; } set { panelEditor.strClickedWord = value; } }
    public static panelEditor._RichTextBox RTX_Focused
    {
        get
        {
            // Forwards to the main form's currently focused rich text box.
            return formWordinator.RTX_Focused;
        }
    }
    /// <summary>
    /// Storage for the results of a search for the definition content search
    /// </summary>
    static List<classSearchResult> _lstSearchResults = new List<classSearchResult>();
    /// <summary>
    /// Replaced with a new list at the start of each worker run, then read by the completion
    /// handler to decide what to show.
    /// </summary>
    static List<classSearchResult> lstSearchResults { get { return _lstSearchResults; } set { _lstSearchResults = value; } }
    /// <summary>
    /// What Was the control that initiated the dictionary seach call
    /// Fill this with the initiator as part of the Search method before calling
    /// BckSearch_DoWork. It is referenced by the completion routine, which acts differently 
    /// according to origin.
    /// </summary>
    public static enuSearchRequestor eSearchRequestor = enuSearchRequestor._num;
    //! Methods

    /// <summary>
    /// General Dictionary Entry Search routine.
    /// Uses the list of words to search, character, and rich text box to specify the dictionary and search the definition ports
    /// </summary>
    /// <param name="lstWords">The list of words to search</param>
    /// <param name="rtxCalling">The rich text box initiating the search</param>
    /// <param name="chrKey">The character of the dictionary to search</param>
    /// <param name="eSearchRequestor">The requestor for the search</param>
    /// <returns></returns>
    public static bool Search(List<string> lstWords, ref RichTextBox rtxCalling, char chrKey, enuSearchRequestor eSearchRequestor)
    {
        // Collects parameters from every toggle of every dictionary selector whose FastKey equals
        // chrKey; selectors with another key add nothing, and toggles that yield null or an empty
        // list are skipped.
        List<classSearchParameters> lstSearchParameters = new List<classSearchParameters>();
        for (int i = 0; i < groupboxDictionarySelection.instance.lstPnlSelector.Count; i++)
        {
            panelDictionarySelector pnlSelector = groupboxDictionarySelection.instance.lstPnlSelector[i];
            for (int j = 0; j < pnlSelector.lstToggles.Count; j++)
            {
                // The key test depends only on the selector, so for a matching selector all of its
                // toggles contribute one parameter each.
                if (pnlSelector.FastKey == chrKey)
                {
                    panelDictionarySelector.classButtonArray pBtnArray = pnlSelector.lstToggles[j];
                    // Search_GetParameters may cut lstWords down to four entries, and that
                    // shortens the caller's list too.
                    List<classSearchParameters> lstSrcParam = Search_GetParameters(ref pBtnArray, lstWords);
                    if (lstSrcParam != null)
                    {
                        if (lstSrcParam.Count > 0)
                        {
                            lstSearchParameters.AddRange(lstSrcParam);
                        }
                    }
                }
            }
        }
        // Stores the calling box for the ports list before the search starts; the completion
        // handler sets it back to null.
        groupboxDefinitionPortsList.rtxCalling = rtxCalling;
        // Hands the built list and the requestor (the parameter, which hides the static field of
        // the same name) to the overload that starts the worker.
        return classDictionarySearchEngine.Search(ref lstSearchParameters, eSearchRequestor);
    }
    static List<classSearchParameters> lstSearchParameters_MostRecent = new List<classSearchParameters>();
    /// <summary>
    /// Starts the background worker to execute the search engine
    /// </summary>
    /// <param name="_lstSearchParameters">The parameters to use for the search</param>
    /// <param name="_eSearchRequestor">The requestor for the search</param>
    /// <returns></returns>
    public static bool Search(ref List<classSearchParameters> _lstSearchParameters, enuSearchRequestor _eSearchRequestor)
    {
        // A request made while a search is running is refused with false, and the running search's
        // parameters stay untouched.
        if (bckSearch.IsBusy) return false;
        else
        {
            // The static field is overwritten before the null and empty checks, so a refused call
            // with an empty list still replaces the previous parameters.
            lstSearchParameters = _lstSearchParameters;
            if (lstSearchParameters == null) return false;
            if (lstSearchParameters.Count == 0) return false;
            lstSearchParameters = _lstSearchParameters;
            // The requestor is saved here because the completion handler reads it to choose where
            // the results go.
            eSearchRequestor = _eSearchRequestor;
            // The busy form is built once and reused on later searches; its context menu holds the
            // item that aborts the search.
            if (frmBusy == null)
            {
                frmBusy = new form_Busy();
                frmBusy.Location = new Point(10, 10);
                frmBusy.ForeColor = Color.White;
                frmBusy.Font = new Font("roman", 12, FontStyle.Bold);
                System.Windows.Forms.ContextMenu CMsearch = new ContextMenu();
                //set up search abort
                MenuItem miAbortSearch = new MenuItem("Abort Search", frmBusy_AbortSearch_Click);
                CMsearch.MenuItems.Add(miAbortSearch);
                frmBusy.ContextMenu = CMsearch;
            }
            // Shows the form, returns focus to the main form's active control, starts the busy
            // indicator and then launches the worker, so DoWork always sees the parameters stored
            // above.
            frmBusy.Show();
            formWordinator.instance.ActiveControl?.Focus();     // Mono gives the focus to a form it shows : the keys stay where they were typed
            frmBusy.Start();
            bckSearch.RunWorkerAsync();
            return true;
        }
    }
    /// <summary>
    /// Cancels the search operation
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private static void frmBusy_AbortSearch_Click(object sender, EventArgs e)
    {
        // CancelAsync only raises CancellationPending; DoWork checks it before each heading or
        // content pass, so a pass already running finishes first.
        bckSearch.CancelAsync();
    }
    /// <summary>
    /// Reorders the list of search results so that the first entries in the list come from the target word or exemplar, where applicable, in that respective order.
    /// </summary>
    /// <param name="lstResults"></param>
    /// <param name="strWordSearched"></param>
    public static void ReorderList(ref List<classSearchResult> lstResults, string strWordSearched)
    {
        // Lists longer than 4096 entries are left exactly as they are.
        if (lstResults.Count > 4096) return;
        // The searched word is trimmed and upper-cased; for example " run " becomes "RUN" and is
        // compared ordinally against each result's cleaned, upper-cased Find.
        string strTW = strWordSearched.Trim().ToUpper();
        int i = lstResults.Count - 1;
        List<string> ExactWordFileExists = new List<string>();
        List<classSearchResult> lstSearchResult_NoExactWords = new List<classSearchResult>();
        List<classSearchResult> lstSearchResult_ExactWords = new List<classSearchResult>();
        // Walks from the last entry to the first and keeps only the first result met per file
        // name, so among duplicates the one nearest the end of the list survives; null results and
        // results with a null Find are dropped.
        while (i >= 0)
        {
            classSearchResult searchResult = lstResults[i];
            if (searchResult != null)
            {
                if (searchResult.Find != null)
                {
                    string strWordMatched = StringLibrary.classStringLibrary.clean_nonAlpha_Ends(searchResult.Find.Trim()).ToUpper();
                    // The file-name check covers both groups, so a file already taken as a
                    // non-exact match cannot later be added as an exact one.
                    if (!ExactWordFileExists.Contains(searchResult.strFileName))
                    {
                        if (string.CompareOrdinal(strWordMatched, strTW) == 0)
                        {
                            lstSearchResult_ExactWords.Add(searchResult);
                        }
                        else
                        {
                            lstSearchResult_NoExactWords.Add(searchResult);
                        }
                        ExactWordFileExists.Add(searchResult.strFileName);

                    }
                }
            }
            i--;
        }
        // Clears and refills the same list object instead of assigning a new one, which lets a
        // caller that holds another reference to it see the reordered result.
        lstResults.Clear();
        IEnumerable<classSearchResult> sorted;
        // Each group is sorted by Find with the default string comparer, and exact matches are
        // placed before all others.
        sorted = lstSearchResult_ExactWords.OrderBy(searchResult => searchResult.Find);
        lstSearchResult_ExactWords = sorted.ToList();
        sorted = lstSearchResult_NoExactWords.OrderBy(searchResult => searchResult.Find);
        lstSearchResult_NoExactWords = sorted.ToList();
        lstResults.AddRange(lstSearchResult_ExactWords);
        lstResults.AddRange(lstSearchResult_NoExactWords);
        return;
    }

    /// <summary>
    /// Is called when the search is completed.
    /// Displays results depending upon the eSearchRequestor value
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private static void BckSearch_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        // Switches the busy form to the Display state before any result handling.
        setSearchProgress(enuSearchProgress.Display);
        // When nothing was found, the message joins every parameter's dictionary heading with ", "
        // and adds the first word of the first parameter; for headings "A" and "B" and the word
        // "run" it reads "no results found for : A, B run".
        if (lstSearchResults.Count == 0)
        {
            if (panelEditor.bolMultiWordSearch)
            {
                // In multi-word mode the ports list receives the empty result list, which replaces
                // what it showed before.
                grbDefPortsList.lstSearchResults_Main = lstSearchResults;
            }
            string strDicts = "";
            for (int i = 0; i < lstSearchParameters.Count; i++)
            {
                classSearchParameters cSrc = lstSearchParameters[i];
                strDicts = strDicts + (strDicts.Length==0?"":", ") + (cSrc.cDictionary!=null ? (cSrc.cDictionary.Heading.Trim()):"");
            }
            string strNotFoundInDictionaries = "no results found for : " + strDicts + " " + ((lstSearchParameters.Count >0 && lstSearchParameters[0].lstWords.Count > 0) ? lstSearchParameters[0].lstWords[0] : "NULL");
            groupboxMessages.Message(strNotFoundInDictionaries, groupboxMessages.classMessage.enuMessageTypeNew.normal, Color.Red, Color.Pink);
            groupboxDefinitionContentSearch.lstSearchResults = lstSearchResults;
        }
        string strTW = strClickedWord;
        string strMessage = "";
        if (lstSearchResults.Count > 0)
        {
            // The status text starts with the first parameter's dictionary heading followed
            // directly by "Search"; with heading "Main", three results and first result heading
            // "run" it becomes "MainSearch (3) : run".
            strMessage += lstSearchParameters[0].cDictionary.Heading.Trim();
        }
        strMessage = strMessage + "Search (" + lstSearchResults.Count.ToString() + ") : ";
        // With no results the word shown falls back to the first parameter's first word, or
        // "null-word" when that list is empty.
        String strWord = (lstSearchResults.Count > 0) ? lstSearchResults[0].Heading : ((lstSearchParameters[0].lstWords.Count>0)?(lstSearchParameters[0].lstWords[0]):("null-word"));
        strMessage += StringLibrary.classStringLibrary.clean_nonAlpha_Ends(strWord);



        // The content-search box is refreshed with the first result's searched word only when it
        // does not have focus, so text being typed there is left alone.
        if (groupboxDefinitionContentSearch.instance.rtxSearch != null)
        {
            if(!groupboxDefinitionContentSearch.instance.rtxSearch.Focused)
            {
                classSearchResult sR = lstSearchResults.Count > 0 ? lstSearchResults[0] : null;
                if(sR!=null) groupboxDefinitionContentSearch.instance.SearchResults(sR.WordSearched);

            }
        }
        switch (eSearchRequestor)
        {
            case enuSearchRequestor.definition_Hover:
            case enuSearchRequestor.PopUp:
                // This local refers to the same list object as lstSearchResults; ReorderList
                // changes it in place, so Reset receives the reordered entries.
                List<classSearchResult> lstSrchRes = lstSearchResults;
                ReorderList(ref lstSrchRes, lstSearchParameters[0].lstWords[0]);
                panelDefPort_PopUp.instance.Reset(lstSearchResults);
                panelDefPort_PopUp.instance.Show();
                break;
            case enuSearchRequestor.DefinitionPort_Heading_Click:
            case enuSearchRequestor.DefinitionPort_Click:
                // Both definition port requestors only replace the ports list contents; no popup
                // or output window is shown for them.
                grbDefPortsList.lstSearchResults_Main = lstSearchResults;
                break;
            case enuSearchRequestor.DefinitionContentSearch:
                string strTWUpper = strClickedWord.ToUpper();
                if(classBT_Dictionaries.Prefix.Length > 0 && strTWUpper.Length > classBT_Dictionaries.Prefix.Length)
                {
                    if(String.Compare(strTWUpper.Substring(0, classBT_Dictionaries.Prefix.Length), classBT_Dictionaries.Prefix.ToUpper())==0)
                    {
                        strTW = strTW.Substring(classBT_Dictionaries.Prefix.Length);
                    }
                }
                if (classBT_Dictionaries.Suffix.Length > 0 && strTWUpper.Length > classBT_Dictionaries.Suffix.Length)
                {
                    if (String.Compare(strTWUpper.Substring(strTWUpper.Length-classBT_Dictionaries.Suffix.Length), classBT_Dictionaries.Suffix.ToUpper()) == 0)
                    {
                        strTW = strTW.Substring(0,strTW.Length - classBT_Dictionaries.Suffix.Length);
                    }
                }
                // Sends the results and the status text to the main form's dictionary output.
                DictionaryOutput(lstSearchResults, strMessage);
                break;
            case enuSearchRequestor.main:
            case enuSearchRequestor.PolishTable:
            case enuSearchRequestor.definition_Click:
                string strTWUpper2 = strClickedWord.ToUpper();
                if (classBT_Dictionaries.Prefix.Length > 0 && strTWUpper2.Length > classBT_Dictionaries.Prefix.Length)
                {
                    if (String.Compare(strTWUpper2.Substring(0, classBT_Dictionaries.Prefix.Length), classBT_Dictionaries.Prefix.ToUpper()) == 0)
                    {
                        strTW = strTW.Substring(classBT_Dictionaries.Prefix.Length);
                    }
                }
                if (classBT_Dictionaries.Suffix.Length > 0 && strTWUpper2.Length > classBT_Dictionaries.Suffix.Length)
                {
                    if (String.Compare(strTWUpper2.Substring(strTWUpper2.Length - classBT_Dictionaries.Suffix.Length), classBT_Dictionaries.Suffix.ToUpper()) == 0)
                    {
                        strTW = strTW.Substring(0, strTW.Length - classBT_Dictionaries.Suffix.Length);
                    }
                }
                // Main editor, polish table and definition click requests also go to the main
                // form's dictionary output.
                DictionaryOutput(lstSearchResults, strMessage);
                break;
            case enuSearchRequestor.clipboard:
                //not currently implemented
                break;
        }
        // The status message is sent for every requestor, including the case with no results.
        Message.Send(strMessage,groupboxMessages.classMessage.enuMessageTypeNew.rtx, Color.DarkBlue, Color.White);
        
        // Clears the calling box stored by the first Search overload so the next search starts
        // without it.
        groupboxDefinitionPortsList.rtxCalling = null;
        
        frmBusy.Hide();
        frmBusy.Stop();
        // In multi-word mode focus returns to the main editor or the polish table editor,
        // depending on who asked; other requestors keep focus where it is.
        if (panelEditor.bolMultiWordSearch)
        {
            switch (eSearchRequestor)
            {
                case enuSearchRequestor.main:
                    formWordinator.RTX_Focused.Focus();
                    break;
                case enuSearchRequestor.PolishTable:
                    pnlPolishTableEditor.rtx.Focus();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads the polish table's static editor panel; used above to give its rich text box focus.
    /// </summary>
    private static panelEditor pnlPolishTableEditor
    {
        get
        {
            return groupboxPolishTable.pnlEditor;
        }
    }
    
    public static groupboxPolishTable grbPolishTable
    {
        get
        {
            // Returns the polish table's static instance, or null when there is none.
            if(groupboxPolishTable.instance!=null)
            {
                return groupboxPolishTable.instance;
            }
            return null;
        }
    }
    /// <summary>
    /// Event gets fired during the search operation on the progress of the operation.
    /// Sets the progress indicator display accordingly.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private static void BckSearch_ProgressChanged(object sender, ProgressChangedEventArgs e)
    {
        // Only percentages 1 to 3 are passed on; 0 and anything above 3 are ignored, so a progress
        // state whose enum number lies outside that range never reaches the busy form from the
        // worker.
        if (e.ProgressPercentage == 0) return;
        if (e.ProgressPercentage > 3) return;
        setSearchProgress((enuSearchProgress)e.ProgressPercentage);
    }
    /// <summary>
    /// Sets the progress indicator to reflect the state of the search operation
    /// </summary>
    /// <param name="eSearchProgress"></param>
    private static void setSearchProgress(enuSearchProgress eSearchProgress)
    {
        // The form's title shows the enum name, and its colour is picked by the enum's integer
        // value from a five-colour table, so only values 0 to 4 have a colour.
        frmBusy.Text = eSearchProgress.ToString();
        Color[] clrs = new Color[] { Color.White, Color.Red, Color.Yellow, Color.Green, Color.Purple };
        frmBusy.ForeColor = clrs[(int)eSearchProgress];
    }
    /// <summary>
    /// State of the search operation (prior to starting it).
    /// </summary>
    public static enuSearchProgress eSearchProgress = enuSearchProgress.idle;

    /// <summary>
    /// Does the search provided the parameters.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private static void BckSearch_DoWork(object sender, DoWorkEventArgs e)
    {
        // With no parameters the worker only reports Done and leaves lstSearchResults untouched.
        if (lstSearchParameters == null || lstSearchParameters.Count == 0)
        {
            bckSearch.ReportProgress((int)enuSearchProgress.Done);
            return;
        }
        // A new list is created for every run, so results from an earlier search never carry over.
        lstSearchResults = new List<classSearchResult>();
        string strCurTopWrd = "";
        if (lstSearchParameters.Count > 0)
        {

            // Joins the first parameter's words, each trimmed, with single spaces; ["big ", "dog"]
            // becomes "big dog". This text becomes the WordSearched of every result.
            for (int j = 0; j < lstSearchParameters[0].lstWords.Count; j++) strCurTopWrd = strCurTopWrd + ((j > 0) ? " " : "") + lstSearchParameters[0].lstWords[j].Trim();

        }
        groupboxDefinitionPortsList.SearchText = StringLibrary.classStringLibrary.clean_nonAlpha_Ends(strCurTopWrd);
        string strCurTopWrdCln = StringLibrary.classStringLibrary.clean_nonAlpha_Ends(strCurTopWrd);
        strCurTopWrd = strCurTopWrdCln;
        // If nothing is left after cleaning, the worker reports Done and returns with an empty
        // result list, and the completion handler then shows its not-found message.
        if (strCurTopWrd.Length == 0)
        {
            bckSearch.ReportProgress((int)enuSearchProgress.Done);
            return;
        }
        bckSearch.ReportProgress((int)enuSearchProgress.Clear_Old_Searches_Result_Data);
        lstSearchResults.Clear();

        // Shared by every parameter and every pass, so a file already taken from one dictionary or
        // pass is never added again by a later one.
        System.Collections.Generic.List<string> lstFilesAdded = new System.Collections.Generic.List<string>();
        List<classSearchResult> lstSearchResults_KeyFound = new List<classSearchResult>();
        List<classSearchResult> lstSearchResults_KeyNotFound = new List<classSearchResult>();
        bool bolCancelled = false;
        for (int searchParamIndex=0;searchParamIndex<lstSearchParameters.Count;searchParamIndex++)
        { 
            System.Collections.Generic.List<System.Collections.Generic.List<classDictionary_LL_Record>> lstCommonSearchResults 
                = new System.Collections.Generic.List<System.Collections.Generic.List<classDictionary_LL_Record>>();

            classSearchParameters searchParam = lstSearchParameters[searchParamIndex];
            List<string> lstSearchWords = searchParam.lstWords;
            classDictionary cDictionary = searchParam.cDictionary;
            //support heading or content only, or combined
            int iLst = 0;
            int iLstOther = 1;
            List<enuFileDataTypes> lstEnuFileDataTypes = new List<enuFileDataTypes>();
            // Turns the search type into one or two passes: heading, content, or heading then
            // content; Not_Searched gives no passes and adds no results.
            switch (searchParam.eSearchType)
            {
                case enuSearchType.Content:
                    lstEnuFileDataTypes.Add(enuFileDataTypes.content);
                    break;
                case enuSearchType.Heading:
                    lstEnuFileDataTypes.Add(enuFileDataTypes.heading);
                    break;
                case enuSearchType.Both_Heading_And_Content:
                    lstEnuFileDataTypes.Add(enuFileDataTypes.heading);
                    lstEnuFileDataTypes.Add(enuFileDataTypes.content);
                    break;
                case enuSearchType.Not_Searched:
                    break;
                
            }
            for (int i3 = 0; i3 < lstEnuFileDataTypes.Count; i3++)
            {
                lstCommonSearchResults.Clear();     // heading and content are searched apart: both add their entries
                // Cancellation is checked at the start of each pass; the results gathered so far
                // are cleared, so the completion handler sees an empty list.
                if (bckSearch.CancellationPending)
                {
                    lstSearchResults.Clear();
                    bolCancelled = true;
                    break;
                }
                for (int iW = 0; iW < lstSearchWords.Count; iW++)
                {
                    // Each word is looked up on its own; a word with no hits is left out of the
                    // intersection instead of emptying it, so for "big" and "zzz" with no "zzz"
                    // hits, every "big" record is kept.
                    List<classDictionary_LL_Record> lstResults = (classBT_Dictionaries.BinTree_Search(ref cDictionary, lstSearchWords[iW], lstEnuFileDataTypes[i3]));
                    if (lstResults != null)
                    {
                        if (lstResults.Count > 0)
                        {
                            lstCommonSearchResults.Add(lstResults);
                        }
                    }
                }
                // With one word list, at most the first 1024 records are taken, skipping files
                // added earlier.
                if (lstCommonSearchResults.Count == 1)
                {
                    int mostRecordsInSearchResults = 1024;
                    for (int iSrch = 0; iSrch < lstCommonSearchResults[0].Count && iSrch < mostRecordsInSearchResults; iSrch++)
                    {
                        classDictionary_LL_Record record = lstCommonSearchResults[0][iSrch];
                        if(!lstFilesAdded.Contains(record.FileName))
                        {
                            classSearchResult searchResult = new classSearchResult(ref cDictionary, ref record, classBT_Dictionaries.Prefix, classBT_Dictionaries.Suffix);
                            searchResult.WordSearched = strCurTopWrdCln;
                            lstSearchResults.Add(searchResult);
                            lstFilesAdded.Add(record.FileName);
                        }
                    }
                }
                // Lists are ordered by size, so the smallest one seeds the first tree and bounds
                // the size of the intersection.
                if (lstCommonSearchResults.Count > 1)
                {
                    //order by means of file count
                    var list = from lst in lstCommonSearchResults
                               orderby lst.Count
                               select lst;
                    lstCommonSearchResults = list.ToList();

                    AlphaTrees.cAlphaTree[]  aTr = new AlphaTrees.cAlphaTree[2];
                    List<classDictionary_LL_Record> useList = lstCommonSearchResults[0];
                    lstCommonSearchResults.Remove(lstCommonSearchResults[0]);
                    //fill the trees with all the common file entries as iLst swaps
                    aTr[iLst] = new AlphaTrees.cAlphaTree();
                    // Drains the seed list in random order; this empties the list returned by the
                    // search. Files added earlier and duplicate file names are kept out of the
                    // tree.
                    while (useList.Count > 0)
                    {
                        int rand = Math3.classRND.Get_Int(0, useList.Count - 1);
                        classDictionary_LL_Record item = useList[rand];
                        useList.Remove(item);
                        if (!lstFilesAdded.Contains(item.FileName) && aTr[iLst].Search(item.FileName) == null)
                        {
                            object objItem = item;
                            aTr[iLst].Insert(ref objItem, item.FileName);
                        }
                    }

                    //now search in the other
                    for (int iOtherSrch = 0; iOtherSrch < lstCommonSearchResults.Count; iOtherSrch++)
                    {
                        List<classDictionary_LL_Record> useList2 = lstCommonSearchResults[iOtherSrch];
                        aTr[iLstOther] = new AlphaTrees.cAlphaTree();
                        while (useList2.Count > 0)
                        {
                            int rand = Math3.classRND.Get_Int(0, useList2.Count - 1);
                            classDictionary_LL_Record item1 = useList2[rand];
                            useList2.Remove(item1);
                            if (aTr[iLst].Search(item1.FileName) != null)
                            {
                                object objItem1 = item1;
                                aTr[iLstOther].Insert(ref objItem1, item1.FileName);
                            }
                        }
                        iLst = iLstOther;
                        iLstOther = (iLst + 1) % 2;
                    }
                    // After at least one filtering step, iLstOther names the tree that was
                    // filtered from, so this test holds whenever two or more lists were found.
                    if (aTr[iLstOther] != null)
                    {
                        // The in-order walk yields the common files ordered by file name; unlike
                        // the single-list case, there is no 1024 limit here.
                        var lstallmatches = aTr[iLst].TraverseTree_InOrder();
                        for (int i11 = 0; i11 < lstallmatches.Count; i11++)
                        {
                            object obj = lstallmatches[i11].data;
                            classDictionary_LL_Record dictFile = (classDictionary_LL_Record)obj;
                            classSearchResult searchResult = new classSearchResult(ref cDictionary, ref dictFile, classBT_Dictionaries.Prefix, classBT_Dictionaries.Suffix);
                            searchResult.WordSearched = strCurTopWrdCln;
                            lstSearchResults.Add(searchResult);
                            lstFilesAdded.Add(dictFile.FileName);
                        }
                    }

                }
            }
            if (bolCancelled) break;
            // Reported once per parameter that had at least one pass.
            if (lstEnuFileDataTypes.Count > 0) bckSearch.ReportProgress((int)enuSearchProgress.Transferring_Full_Search_Results_To_Normal_List);
            var list6 = from element in lstSearchResults
                        orderby element.Find
                        select element;
            // lstSearchResults builds up across parameters, so after the last parameter this holds
            // every result sorted by Find.
            lstSearchResults_KeyFound = list6.ToList();
        }
        if (!bolCancelled)
        {
            // When not cancelled, the results are replaced by the sorted copy; after a
            // cancellation they stay empty.
            lstSearchResults.Clear();
            lstSearchResults.AddRange(lstSearchResults_KeyFound);
            lstSearchResults.AddRange(lstSearchResults_KeyNotFound);
            bckSearch.ReportProgress((int)enuSearchProgress.Sorting_Search_Results);
        }
        // An empty result is also announced in the editor's scrolling message, naming the first
        // parameter's dictionary heading and first word.
        if (lstSearchResults.Count == 0)
        {

            string strNotFoundInDictionaries = "no results found in ";
            if(lstSearchParameters.Count > 0)
            {
                strNotFoundInDictionaries += (lstSearchParameters[0].cDictionary!=null)?(lstSearchParameters[0].cDictionary.Heading.Trim()):"nullDictionary";
                strNotFoundInDictionaries += " for the word \"" + ((lstSearchParameters[0].lstWords.Count > 0) ? (lstSearchParameters[0].lstWords[0]) : "nullWord");
            }
            panelEditor.ScrollMessage(strNotFoundInDictionaries, Color.Red, Color.Black);
        }
    }

    /// <summary>
    /// Initializes the cbxSearchParameters for very generic parameters where the word
    /// should appear in both the heading and content.
    /// </summary>
    /// <param name="cBtnArray">The current button array selected in the dictionary selection panel</param>
    /// <param name="lstWords">The target words to search for</param>
    /// <returns></returns>
    public static List<classSearchParameters> Search_GetParameters(ref panelDictionarySelector.classButtonArray cBtnArray, List<String> lstWords)
    {
        // Returns at most one parameter set, built from the button array's dictionary and search
        // type; a type with neither heading nor content gives an empty list.
        List<classSearchParameters> lstRV = new List<classSearchParameters>();
        bool heading = false;
        bool content = false;

        switch(cBtnArray.eSearchType)
        {
            case enuSearchType.Both_Heading_And_Content:
                heading=content=true;
                break;
            case enuSearchType.Content:
                heading = false;
                content = true;
                break;
            case enuSearchType.Heading:
                heading = true;
                content = false;
                break;
        }
        //trim words at 4
        classDictionary dict = cBtnArray.cDictionary;
        int wordThreshold=4;
        // Keeps only the first four words and removes the rest from the caller's list itself; for
        // six words RemoveRange(4, 2) drops the fifth and sixth.
        if(lstWords.Count>wordThreshold)lstWords.RemoveRange(wordThreshold,lstWords.Count-wordThreshold);
        if (heading && content) lstRV.Add(new classSearchParameters(ref dict, ref lstWords, enuSearchType.Both_Heading_And_Content));
        else if(heading) lstRV.Add(new classSearchParameters(ref dict, ref lstWords, enuSearchType.Heading));
        else if(content) lstRV.Add(new classSearchParameters(ref dict, ref lstWords, enuSearchType.Content));
        return lstRV;
    }

    public static void DictionaryOutput(List<classSearchResult> lstSearchResults, string strTitle)
    {
        // Forwards to the main form's instance, which draws the results under the given title.
        formWordinator.instance.DictionaryOutput(lstSearchResults, strTitle);
    }

}
}
