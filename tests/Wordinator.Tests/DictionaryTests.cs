/*
 * Builds a throwaway program folder holding two small dictionaries on disk, starts the program on
 * it and works it through its own controls. The Field and Raise helpers read private fields and
 * raise protected events by reflection. Each job in the jobs region starts the program, acts,
 * closes it and returns one string of what it saw, and its Fact compares that whole string with
 * the expected one. Running a job twice on one folder checks what a restart keeps. The rules
 * region calls the entry file reader and the tree search directly on the same data, without
 * starting the program.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using static Wordinator.Tests.UI;

namespace Wordinator.Tests
{
    public class DictionaryTests
    {
        #region helpers
        /// <summary>
        /// a program folder whose dictionaries root (formSave_DictionariesRoot.txt) holds two dictionaries laid out as README says
        /// </summary>
        static string Folder_WithDictionaries()
        {
            // Eng gets four entries and Ths gets one, worded so that look-ups, cross-references
            // and the ending and prefix retries have known answers.
            string strFolder = UI.NewFolder();
            string strRoot = Path.Combine(strFolder, "dicts");
            Heading(strRoot, "Eng", "Dictionary : Test English\nE");
            Entry(strRoot, "Eng", "cte1aaaa", "cat, n.\\par A small feline kept as a pet; compare dog.");
            Entry(strRoot, "Eng", "dte1aaaa", "dog, n.\\par A domestic canine; compare cat.");
            Entry(strRoot, "Eng", "pte1aaaa", "pet, n.\\par An animal such as a cat kept for company.");
            // The RTF escape \'e9 makes the heading bébé, with baby as its alternate spelling
            // after the semicolon.
            Entry(strRoot, "Eng", "bte1aaaa", "b\\'e9b\\'e9, n.; baby\\par A very young child.");
            Heading(strRoot, "Ths", "Thesaurus : Test Thesaurus\nT");
            Entry(strRoot, "Ths", "ctt1aaaa", "cat\\par feline, kitty, pet.");
            // The program finds the dictionaries through this file in its folder.
            File.WriteAllText(Path.Combine(strFolder, "formSave_DictionariesRoot.txt"), strRoot);
            return strFolder;
        }

        static void Heading(string strRoot, string strDictionary, string strHeadingFile)
        {
            Directory.CreateDirectory(Path.Combine(strRoot, strDictionary));
            File.WriteAllText(Path.Combine(strRoot, strDictionary, "Heading.txt"), strHeadingFile);
        }

        static void Entry(string strRoot, string strDictionary, string strName, string strRtf)
        {
            // An entry goes into a Letter folder named by its upper-cased first character:
            // cte1aaaa is written as Eng/LetterC/cte1aaaa.rtf.
            string strDir = Path.Combine(strRoot, strDictionary, "Letter" + char.ToUpper(strName[0]));
            Directory.CreateDirectory(strDir);
            // Wraps the text in a minimal RTF document with one Arial font, so each \par in the
            // text starts a paragraph of the entry.
            File.WriteAllText(Path.Combine(strDir, strName + ".rtf"), "{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0 Arial;}}\\f0\\fs20 " + strRtf + "\\par}");
        }

        /// <summary>
        /// a new note open in its editor, holding the text, with the focus
        /// </summary>
        static panelEditor Editor(string strText)
        {
            // The note is added under the root note and opened, so its editor exists before its
            // text is set.
            classNotesInfo cNote = new classNotesInfo("Chapter One");
            classNotesInfo.cRoot.ChildNodes_Add(ref cNote);
            cNote.File_Toggle = true;
            cNote.Edit_Start();
            cNote.pnlEditor.rtx.Text = strText;
            cNote.pnlEditor.rtx.Focus();
            return cNote.pnlEditor;
        }

        static void Tab_Show(enuTabPages eTabPage)
        {
            // Brings the tab page forward, then waits up to 10 s for it to be visible.
            UI.Do(() => classTabPageManager.ck_TabPage.getByType(eTabPage).BringToFront());
            UI.WaitFor(() => classTabPageManager.ck_TabPage.getByType(eTabPage).Visible, 10000);
        }

        static void Search_Wait()
        {
            UI.WaitFor(() => !classDictionarySearchEngine.bckSearch.IsBusy, 20000);     // its results are shown when it ends
        }

        /// <summary>
        /// keys pressed as the window system hands them over : to the main window's control that has the focus, if any
        /// </summary>
        static void Keys_ToFocused(Keys keys)
        {
            Control ctl = formWordinator.instance.ActiveControl;
            // When the active control lacks the focus, nothing is pressed.
            if (ctl != null && ctl.Focused) Raise(ctl, "OnKeyDown", new KeyEventArgs(keys));
        }

        /// <summary>
        /// the first line (heading line) of the entry a port shows
        /// </summary>
        static string Port(panelDefinitionPort pnlPort)
        {
            // Splitting on \n keeps only the first paragraph, the heading line, for comparison.
            return pnlPort.rtx.Text.Split('\n')[0];
        }

        /// <summary>
        /// the headings the tracker's list shows, the one selected and the entry its port shows
        /// </summary>
        static string Tracker_Words()
        {
            groupboxDefinitionTracker grb = groupboxDefinitionTracker.instance;
            // The button list sits in a private field of a private control, so both are read by
            // reflection; empty buttons are left out of the joined text.
            var lstButtons = Field<List<ObdeRen.classMultiButtonPic.classButton>>(Field<object>(grb, "mbpWordList"), "lstButtons");
            return string.Join(",", lstButtons.Select(b => b.Text).Where(str => str.Length > 0))
                   + " sel=" + (grb.cSelected == null ? "" : grb.cSelected.strHeading) + " port=" + Port(grb.pnlDefPort);
        }

        /// <summary>
        /// the tracker follows the caret 850 ms after it rests : waits until it shows the word
        /// </summary>
        static void Tracker_WaitFor(string strHeading)
        {
            // This only fits English entries, whose heading line is the word followed by ", n.".
            UI.WaitFor(() => Tracker_Words().EndsWith(" sel=" + strHeading + " port=" + strHeading + ", n."), 20000);
        }

        static void Tracker_Choose(int intDictionary)
        {
            UI.Do(() =>
            {
                groupboxDefinitionTracker grb = groupboxDefinitionTracker.instance;
                // A right click opens the dictionary list, and choosing an index there clicks that
                // dictionary. In the expected strings, index 0 gives Test English and index 1 the
                // thesaurus.
                grb.DefinitionTracker_MouseClick(grb, new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0));
                ListBox lbx = Field<ListBox>(grb, "lbxDefinitionTracker_DictionarySelection");
                Assert.True(lbx.Visible);
                lbx.SelectedIndex = intDictionary;
                Raise(lbx, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            });
            UI.WaitFor(() => !classDefinitionTracker.bck_BuildDefinitionTracker.IsBusy, 20000);     // its list is shown when the build ends
        }
        #endregion

        #region jobs
        static string LookUp_Body(string strFolder)
        {
            UI.Start(strFolder);
            panelEditor pnl = UI.Do(() => Editor("The cat sat by the zebu, not a dog."));
            string s = UI.Do(() =>
            {
                // Selects "cat" (characters 4 to 6) and sends Ctrl+Shift+E. The busy form must
                // already be visible when the call returns, before the search ends, which gives
                // the first True.
                pnl.rtx.Select(4, 3);
                pnl.KeyCommand(Keys.E, true, false, true);
                return Application.OpenForms.OfType<form_Busy>().Any(f => f.Visible) + " ";
            });
            Search_Wait();
            // Next, the results tab must be visible, the top port must show "cat, n." and its
            // heading list must hold only cat.
            s += UI.Do(() => classTabPageManager.ck_TabPage.tbPg_Search_Results.Visible + " " + Port(groupboxDefinitionPortsList.pnlDefPort_Top) + " ["
                             + string.Join(",", groupboxDefinitionPortsList.pnlDefPort_Top.cmbHeadings.Items.Cast<object>()) + "]");
            UI.Do(() =>
            {
                formWordinator.grbOptions.Toggle();     // F1 : the E selector searches heading and content (B)
                // With B chosen, the same look-up also finds dog and pet, whose definitions
                // mention cat, giving [cat,dog,pet].
                Raise(groupboxDictionarySelection.instance.lstPnlSelector[0].Controls.OfType<Button>().First(b => b.Text == "B"), "OnClick", EventArgs.Empty);
                pnl.KeyCommand(Keys.E, true, false, true);
            });
            Search_Wait();
            s += UI.Do(() => " [" + string.Join(",", groupboxDefinitionPortsList.pnlDefPort_Top.cmbHeadings.Items.Cast<object>()) + "]");
            UI.Do(() =>
            {
                // "zebu" at 19 is in no entry, so the last "no results" message must be red.
                pnl.rtx.Select(19, 4);
                pnl.KeyCommand(Keys.E, true, false, true);
            });
            Search_Wait();
            // The message list is a private static field, read by reflection.
            var lstMessages = (System.Collections.IList)typeof(groupboxMessages).GetField("_lstMsg", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            s += " " + UI.Do(() => lstMessages.Cast<groupboxMessages.classMessage>().Last(m => m.Text.StartsWith("no results")).Forecolor.Name);
            UI.Do(() =>     // right after the miss
            {
                // "dog" at 31 must be found straight after the miss, giving dog, n.
                pnl.rtx.Select(31, 3);
                pnl.KeyCommand(Keys.E, true, false, true);
            });
            Search_Wait();
            s += " " + UI.Do(() => Port(groupboxDefinitionPortsList.pnlDefPort_Top));
            Tab_Show(enuTabPages.Content_Search);
            Search_Wait();
            panelEditor pnlPolish = UI.Do(() => groupboxPolishTable.pnlEditor);
            UI.Do(() =>     // the caret in the Polish table, the content search's OK finds nothing : its red message too
            {
                pnlPolish.rtx.Text = "A pet.";
                pnlPolish.rtx.Focus();
                groupboxDefinitionContentSearch.instance.rtxSearch.Text = "zebu";
                Raise(Field<Label>(groupboxDefinitionContentSearch.instance, "btnSearch_Ok"), "OnClick", EventArgs.Empty);
            });
            Search_Wait();
            UI.Do(() =>     // right after that miss
            {
                // "pet" in the Polish table, looked up by keys routed to the focused control, must
                // be found after the content search's miss.
                pnlPolish.rtx.Select(2, 3);
                Keys_ToFocused(Keys.Control | Keys.Shift | Keys.E);
            });
            Search_Wait();
            s += " " + UI.Do(() => Port(groupboxDefinitionPortsList.pnlDefPort_Top));
            UI.Close();
            return s;
        }

        [Fact]
        public void LookUp_CtrlShiftLetter_ShowsBusy_ThenTheEntryAndItsHeadings_NoEntryGivesRedMessage_TheNextLookUpFindsItsEntry()
        {
            // In order: busy shown, results tab shown, the cat entry with only its own heading,
            // three headings once content counts, red for the zebu miss, then dog and pet each
            // found after a miss.
            Assert.Equal("True True cat, n. [cat] [cat,dog,pet] Red dog, n. pet, n.", App.Run(LookUp_Body, Folder_WithDictionaries()));
        }

        static string Click_Body(string strFolder)
        {
            UI.Start(strFolder);
            panelEditor pnl = UI.Do(() => Editor("The cat sat."));
            UI.Do(() =>
            {
                pnl.rtx.Select(4, 3);
                pnl.KeyCommand(Keys.E, true, false, true);
            });
            Search_Wait();
            panelDefinitionPort pnlPort = UI.Do(() => groupboxDefinitionPortsList.pnlDefPort_Top);
            UI.Do(() =>
            {
                // Clicks one character into "dog" in the cat entry's definition, two pixels below
                // its top, which must jump to the dog entry.
                Point pt = pnlPort.rtx.GetPositionFromCharIndex(pnlPort.rtx.Text.IndexOf("dog") + 1);
                Raise(pnlPort.rtx, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, pt.X, pt.Y + 2, 0));
            });
            Search_Wait();
            string s = UI.Do(() => Port(pnlPort));
            // Back must return to cat, and Forward again to dog.
            UI.Do(() => Raise(Field<Button>(pnlPort, "btnBack"), "OnClick", EventArgs.Empty));
            s += " < " + UI.Do(() => Port(pnlPort));
            UI.Do(() => Raise(Field<Button>(pnlPort, "btnForward"), "OnClick", EventArgs.Empty));
            s += " > " + UI.Do(() => Port(pnlPort));
            UI.Close();
            return s;
        }

        [Fact]
        public void ClickOnAWordOfTheEntry_JumpsToItsEntry_BackAndForwardReturn()
        {
            Assert.Equal("dog, n. < cat, n. > dog, n.", App.Run(Click_Body, Folder_WithDictionaries()));
        }

        static string Ports_Body(string strFolder)
        {
            UI.Start(strFolder);
            UI.WaitFor(() => !Field<classEventController.classEventTicket>(groupboxDefinitionPortsList.instance, "cEventTicket_LoadInitDictionaries").Valid, 10000);     // the start-up's port preferences are applied after a second
            string s = UI.Do(() =>
            {
                // Records the port count at start; each of the four wheel-downs then lowers it by
                // one, going from 1 round to 9.
                string str = groupboxDefinitionPortsList.lstDefPorts_Visible.Count.ToString();
                for (int i = 0; i < 4; i++)
                    Raise(groupboxDefinitionPortsList.instance, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 50, 5, -120));
                return str + " " + groupboxDefinitionPortsList.lstDefPorts_Visible.Count(p => p.Visible);
            });
            UI.Close();
            return s;
        }

        [Fact]
        public void WheelOnTheStrip_Sets1To9Ports_TheCountIsKeptAfterRestart()
        {
            string strFolder = Folder_WithDictionaries();
            Assert.Equal("3 8", App.Run(Ports_Body, strFolder));     // 3 2 1 9 8
            // The second run starts from the 8 kept and steps down through 7, 6 and 5 to 4.
            Assert.Equal("8 4", App.Run(Ports_Body, strFolder));
        }

        static string Content_Body(string strFolder)
        {
            UI.Start(strFolder);
            Tab_Show(enuTabPages.Content_Search);
            groupboxDefinitionContentSearch grb = UI.Do(() => groupboxDefinitionContentSearch.instance);
            UI.Do(() =>
            {
                // Hovering shows the dictionary list. Choosing index 0 limits the search to Test
                // English, whose name then heads the group box with the result count.
                Raise(Field<Label>(grb, "lblDictionaryHeadings"), "OnMouseEnter", EventArgs.Empty);
                ListBox lbx = Field<ListBox>(grb, "lbxDictionaryHeadings");
                lbx.SelectedIndex = 0;
                Raise(lbx, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                // Both words must be present. Only pet's definition holds both, since cat's own
                // entry has kept but not cat in its text.
                grb.rtxSearch.Text = "Kept cat";
            });
            UI.WaitFor(() => groupboxDefinitionContentSearch.lstSearchResults.Count > 0 && !classDictionarySearchEngine.bckSearch.IsBusy, 20000);     // searched 400 ms after the typing
            string s = UI.Do(() => grb.Text + " " + string.Join(",", groupboxDefinitionContentSearch.lstSearchResults.Select(r => r.Heading.Trim())));
            // Moving over the results picture at (30, 5) shows the first result in the port.
            UI.Do(() => Raise(Field<PictureBox>(grb, "picSP"), "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 30, 5, 0)));
            s += " / " + UI.Do(() => Port(groupboxDefinitionContentSearch.pnlDefPort));
            UI.Close();
            return s;
        }

        [Fact]
        public void ContentSearch_FindsEntriesHoldingTheTypedWords_HoverShowsTheEntry()
        {
            Assert.Equal("Dictionary : Test English - 1 result found. pet / pet, n.", App.Run(Content_Body, Folder_WithDictionaries()));
        }

        static string Tracker_Body(string strFolder)
        {
            UI.Start(strFolder);
            Tab_Show(enuTabPages.Definition_Tracker);
            // Waits for the start-up build to end before touching the list.
            UI.WaitFor(() => !classDefinitionTracker.bck_BuildDefinitionTracker.IsBusy);
            UI.Do(() =>     // before any editor has had the focus : the mouse over a word's insert corner, and a click there
            {
                // Moves over and presses the top-left corner of the first non-empty word button
                // before any editor has had the focus. Nothing is read back; the job only goes on
                // from there.
                Control mbp = Field<Control>(groupboxDefinitionTracker.instance, "mbpWordList");
                Rectangle rec = Field<List<ObdeRen.classMultiButtonPic.classButton>>(mbp, "lstButtons").First(b => b.Text.Length > 0).Area;
                Raise(mbp, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, rec.X + 2, rec.Y + 2, 0));
                Raise(mbp, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, rec.X + 2, rec.Y + 2, 0));
            });
            panelEditor pnl = UI.Do(() => Editor("The pet dog."));
            Tab_Show(enuTabPages.Definition_Tracker);
            // A finished build leaves the file named by str_complete in the dictionary folder;
            // finding it means this is a later run.
            string strComplete = Path.Combine(strFolder, "dicts", "Eng", classDefinitionTracker.str_complete);
            if (File.Exists(strComplete))       // the second start : Eng is tracked again, without a new build
            {
                DateTime dtBuilt = File.GetLastWriteTime(strComplete);
                // Puts the caret inside "dog" of "The pet dog.".
                UI.Do(() => pnl.rtx.Select(9, 0));
                Tracker_WaitFor("dog");
                string str = UI.Do(() => groupboxDefinitionTracker.instance.Text + " " + Tracker_Words());
                UI.Close();
                // A changed write time shows the dictionary was built again, and that is appended
                // to the result.
                return str + (File.GetLastWriteTime(strComplete) == dtBuilt ? "" : " built again");
            }
            Tracker_Choose(0);      // a second build in the same run (the start built the default one)
            string s = UI.Do(() => groupboxDefinitionTracker.instance.Text + " " + Tracker_Words());
            // The order button changes the list order; pressed a second time, it brings back the A
            // to Z list.
            UI.Do(() => Raise(Field<Button>(groupboxDefinitionTracker.instance, "btnOrderStyler"), "OnClick", EventArgs.Empty));
            s += " | " + UI.Do(() => Tracker_Words());
            UI.Do(() => Raise(Field<Button>(groupboxDefinitionTracker.instance, "btnOrderStyler"), "OnClick", EventArgs.Empty));
            // Puts the caret inside "pet".
            UI.Do(() => pnl.rtx.Select(5, 0));
            Tracker_WaitFor("pet");
            s += " | " + UI.Do(() => Tracker_Words());
            Func<string> Listed = () => UI.Do(() => Tracker_Words().Split(new[] { " port=" }, StringSplitOptions.None)[0]);     // the port keeps its entry on an empty row
            Tracker_Choose(1);      // built at the start : "pet" selected before, not in it
            s += " | " + Listed();
            Tracker_Choose(0);      // built before : no word selected before
            s += " | " + Listed();
            UI.Do(() => groupboxDefinitionTracker.instance.Search("cat"));
            Tracker_Choose(1);      // "cat" selected before, the word jumped to last
            s += " | " + UI.Do(() => Tracker_Words());
            Tracker_Choose(0);      // tracked at the next start
            UI.Close();
            return s;
        }

        [Fact]
        public void Tracker_ChosenDictionary_IsBuiltOnce_ListsAToZAndReversed_FollowsTheCaret()
        {
            string strFolder = Folder_WithDictionaries();
            Entry(Path.Combine(strFolder, "dicts"), "Eng", "zte1aaaa", "zebra\\u8212?stripe\\par A heading with a dash the tracker leaves out.");
            // First run: the title carries "(0 / 5)", the five headings appear A to Z and then in
            // the other order, and the caret selects pet. The thesaurus lists only cat, and cat is
            // selected there after the search.
            Assert.Equal("Dictionary : Test English: (0 / 5) baby,bébé,cat,dog,pet sel= port= | bébé,dog,cat,pet,baby sel= port= | baby,bébé,cat,dog,pet sel=pet port=pet, n. | cat sel= | baby,bébé,cat,dog,pet sel= | cat sel=cat port=cat", App.Run(Tracker_Body, strFolder));
            // Second run: nothing is built, so the title has no count and the completion file is
            // unchanged; the caret selects dog.
            Assert.Equal("Dictionary : Test English baby,bébé,cat,dog,pet sel=dog port=dog, n.", App.Run(Tracker_Body, strFolder));
            foreach (string strBin in Directory.GetFiles(Path.Combine(strFolder, "dicts", "Eng"), "*.bin")) File.Delete(strBin);     // its order files gone, its completion mark left : built again at the next start, in full
            Assert.Equal("Dictionary : Test English: (0 / 5) baby,bébé,cat,dog,pet sel=dog port=dog, n.", App.Run(Tracker_Body, strFolder));
        }

        static string NeverSearched_Body(string strFolder)
        {
            UI.Start(strFolder);
            // The first run parks a word; a later run finds WordsNeverSearched.txt and checks what
            // was kept.
            if (!File.Exists(Path.Combine(strFolder, "dicts", "WordsNeverSearched.txt")))
            {
                Tab_Show(enuTabPages.Definition_Tracker);
                UI.WaitFor(() => !classDefinitionTracker.bck_BuildDefinitionTracker.IsBusy);
                UI.Do(() =>
                {
                    RichTextBox rtxSearch = Field<RichTextBox>(groupboxDefinitionTracker.instance, "rtxSearch");
                    rtxSearch.Text = "cat";
                    // Return searches "cat" in the tracker before the word is parked.
                    Raise(rtxSearch, "OnKeyDown", new KeyEventArgs(Keys.Return));
                    Raise(Field<Button>(groupboxDefinitionTracker.instance, "btnDefPort_ButtonList_Add"), "OnClick", EventArgs.Empty);      // "_" parks the word shown
                });
                UI.Close();
                return "";
            }
            panelEditor pnl = UI.Do(() => Editor("The "));
            string s = UI.Do(() =>
            {
                // The kept item for cat tells which dictionary it came from.
                var cItem = groupboxWordsNeverSearched._lstmbpDefPort_ButtonList_Backup.Find(c => c.strSearchFind == "cat");
                var lstButtons = Field<List<ObdeRen.classMultiButtonPic.classButton>>(groupboxWordsNeverSearched.instance, "lstButtons");
                Rectangle rec = lstButtons.Find(b => b.Text == "cat").Area;
                // Puts the caret after "The ", so the clicked word goes in at the end.
                pnl.rtx.Select(4, 0);
                Raise(groupboxWordsNeverSearched.mbpDevNav_ButtonList, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, rec.X + 2, rec.Y + 2, 0));
                Raise(groupboxWordsNeverSearched.mbpDevNav_ButtonList, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, rec.X + 2, rec.Y + 2, 0));
                return cItem.strDictionary + " : " + pnl.rtx.Text;
            });
            UI.Close();
            return s;
        }

        [Fact]
        public void WordNeverSearched_ParkedFromTheTracker_IsKeptAcrossRestart_AndClickPutsItIntoTheEditor()
        {
            string strFolder = Folder_WithDictionaries();
            App.Run(NeverSearched_Body, strFolder);
            // The first run only parks the word. The second must report the thesaurus as the
            // word's dictionary and an editor reading "The cat", trailing whitespace aside.
            Assert.Equal("Thesaurus : Test Thesaurus : The cat", App.Run(NeverSearched_Body, strFolder).TrimEnd());
        }
        #endregion
        #region rules
        [Fact]
        public void EntryFile_FirstParagraphIsTheHeadingLine_SemicolonsSeparateAlternates_TheRestIsTheDefinition()
        {
            string strDir = Path.Combine(UI.NewFolder(), "Eng") + Path.DirectorySeparatorChar;
            // The entry opens with an empty paragraph, which is skipped. The heading line is
            // col*our, n.; the semicolon parts after it are alternates, trimmed of spaces; the
            // bold group keeps only its text.
            Entry(Path.GetDirectoryName(strDir.TrimEnd(Path.DirectorySeparatorChar)), "Eng", "cte1aaab", "\\par col*our, n.; color ;\\par What the eye {\\b sees}.\\par Of light.");
            Directory.CreateDirectory(strDir + "altSub");
            // A plain text entry in the altSub folder, found from the dictionary folder, with its
            // heading on the first non-blank line.
            File.WriteAllText(strDir + "altSub" + Path.DirectorySeparatorChar + "_te1aaaa.txt", "\n zeal\nfervour; ardour\n");

            classFileContent cRtf = new classFileContent(strDir, "CTE1AAAB", classFileContent.enuComponentsRequested.Heading_And_Definition);   // the tracker passes upper-case names
            Assert.Equal("col*our, n. | color | What the eye sees.\nOf light.", cRtf.Heading + " | " + string.Join(",", cRtf.lstAltSpellings) + " | " + cRtf.Definition);
            classFileContent cTxt = new classFileContent(strDir, "_te1aaaa", classFileContent.enuComponentsRequested.Heading_And_Definition);
            // Semicolons outside the heading line are not split, so the text entry's definition
            // keeps "fervour; ardour" whole.
            Assert.Equal("zeal |  | fervour; ardour", cTxt.Heading + " | " + string.Join(",", cTxt.lstAltSpellings) + " | " + cTxt.Definition);
            classFileContent cNone = new classFileContent(strDir, "xte1aaaa", classFileContent.enuComponentsRequested.Heading);
            // A missing entry gives a null heading and definition and an empty alternates list.
            Assert.True(cNone.Heading == null && cNone.Definition == null && cNone.lstAltSpellings.Count == 0);
        }

        static string Search(classDictionary cDictionary, string strWord, enuFileDataTypes eType)
        {
            List<classDictionary_LL_Record> lst = classBT_Dictionaries.BinTree_Search(ref cDictionary, strWord, eType);
            // Prefix and Suffix are static fields the search leaves with what it cut; for example,
            // cats gives +cte1aaaa+s.
            return classBT_Dictionaries.Prefix + "+" + string.Join(",", lst.Select(r => r.FileName)) + "+" + classBT_Dictionaries.Suffix;
        }

        [Fact]
        public void HeadingSearch_RetriesWithoutOneEnding_ThenWithoutUnOrRe_ContentSearchDoesNotRetry()
        {
            classDictionary cEnglish = new classDictionary(Path.Combine(Folder_WithDictionaries(), "dicts", "Eng"));
            string[] strWords = { "cats", "babyes", "peted", "doging", "uncat", "redog", "zebus" };
            // cats, babyes, peted and doging find their word once the ending is cut, uncat and
            // redog once un or re is cut, and zebus finds nothing.
            Assert.Equal("+cte1aaaa+s +bte1aaaa+es +pte1aaaa+ed +dte1aaaa+ing un+cte1aaaa+ re+dte1aaaa+ ++",
                         string.Join(" ", strWords.Select(str => Search(cEnglish, str, enuFileDataTypes.heading))));
            // Content search does not cut the s from kepts, while kept finds cat and pet, the two
            // definitions that hold it.
            Assert.Equal("++ +cte1aaaa,pte1aaaa+", Search(cEnglish, "kepts", enuFileDataTypes.content) + " " + Search(cEnglish, "kept", enuFileDataTypes.content));
        }

        [Fact]
        public void Search_IgnoresCaseAndAccents_AndFindsAlternateSpellings()
        {
            classDictionary cEnglish = new classDictionary(Path.Combine(Folder_WithDictionaries(), "dicts", "Eng"));
            string[] strWords = { "BEBE", "Bébé", "BABY", "Cat," };
            // Case and accents do not matter. BABY finds bébé's entry through its alternate
            // spelling, and the comma after Cat is ignored.
            Assert.Equal("+bte1aaaa+ +bte1aaaa+ +bte1aaaa+ +cte1aaaa+", string.Join(" ", strWords.Select(str => Search(cEnglish, str, enuFileDataTypes.heading))));
            // FÉLINE finds cat's entry by the word feline in its definition.
            Assert.Equal("+cte1aaaa+", Search(cEnglish, "FÉLINE", enuFileDataTypes.content));
        }
        #endregion
    }
}
