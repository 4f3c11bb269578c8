/*
 * Tests drive the novel formatter through the running Wordinator UI. Each test writes a project
 * into a new folder, then passes a *_Body method to App.Run, which starts the UI on that folder,
 * does its work on the UI thread through UI.Do, closes the UI and returns one string for the test
 * to compare. The bodies share the formatter through grbNF and reach its private controls by name
 * with Field and Raise. Font_Body runs in a second App.Run after Grid_Body, so the test expects
 * the title font set at the end of the first run to be read back after the restart.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static Wordinator.Tests.RecallTests;
using static Wordinator.Tests.UI;

namespace Wordinator.Tests
{
    /// <summary>
    /// the novel formatter (prose preview, RTF export with chapter headers, formatting grid) and the PDF of pages
    /// </summary>
    public class NovelFormatterTests
    {
        /// <summary>
        /// An expression-bodied property, so each access re-reads instance and follows whatever
        /// formatter the current UI run created.
        /// </summary>
        static groupboxNovelFormatter grbNF => groupboxNovelFormatter.instance;

        /// <summary>
        /// Loads an RTF file into a throwaway RichTextBox and returns its plain text with each line
        /// end as "/", so a whole export compares as one line, e.g. "Novel\n\nChapter 1" gives
        /// "Novel//Chapter 1".
        /// </summary>
        static string Rtf_Text(string strFile)
        {
            using (RichTextBox rtx = new RichTextBox())
            {
                rtx.LoadFile(strFile);
                return rtx.Text.Replace("\n", "/");
            }
        }

        /// <summary>
        /// the user (logged in, so that the Data tree opens folders) opens the "Novel" folder and shows the Novel formatter tab
        /// </summary>
        static void Novel_Open()
        {
            formWordinator.eUserType = enuUserType.developer;
            Note("Novel").Project_SetParent();
            classTabPageManager.ck_TabPage.tbPg_NovelFormatter.BringToFront();
        }

        /// <summary>
        /// The first three draft lines of Chapter 1 collapsed into one clause: capital first
        /// letter, the inner period turned into a comma, a closing period; "A dog barked." is not
        /// part of it.
        /// </summary>
        const string conPreview = "The cat sat on the mat, and slept.";

        static string Preview_Body(string strFolder)
        {
            UI.Start(strFolder);
            UI.Do(() =>
            {
                classTabPageManager.ck_TabPage.tbPg_NovelFormatter.BringToFront();
                panelEditor pnl = Note_Edit("Chapter 1");
                pnl.KeyCommand(Keys.Up, true, true, true);      // clause type : Sentence -> Paragraph -> Verse
                pnl.KeyCommand(Keys.Up, true, true, true);
                // Puts the caret at offset 5, inside the first clause, whose collapsed text the
                // preview should show.
                pnl.rtx.Select(5, 0);
            });
            // Waits up to 15 seconds, then reads the preview text on the UI thread.
            UI.WaitFor(() => grbNF.rtx.Text == conPreview, 15000);          // a clause found before the switch to Verse may show first
            string strResult = UI.Do(() => grbNF.rtx.Text);
            UI.Close();
            return strResult;
        }

        [Fact]
        public void Preview_ShowsAVerseDraftedOneClausePerLineAsOneSentence()
        {
            string strFolder = UI.NewFolder();
            Project_Write(strFolder, "the cat sat\n on the mat.\n and slept\nA dog barked.");
            Assert.Equal(conPreview, App.Run(Preview_Body, strFolder));
        }

        static string Rtf_Body(string strFolder)
        {
            UI.Start(strFolder);
            string strResult = UI.Do(() =>
            {
                Novel_Open();
                classNotesInfo cParent = formWordinator.cParent;
                groupboxNovelFormatter.WriteNovel(ref cParent, Path.Combine(strFolder, "Novel.rtf"));  // "Rtf" after its save dialog
                // Single throws unless exactly one root note has a title of this form.
                classNotesInfo cNew = classNotesInfo.cRoot.lstChildNotes.Single(c => c.Title.StartsWith("Novel - Novel Format ("));
                Assert.EndsWith(")", cNew.Title);
                cNew.Edit_Start();
                // Joins the file name and the note text with "|" so one assertion checks both.
                return cNew.Filename + "|" + cNew.pnlEditor.rtx.Text.Replace("\n", "/");
            });
            UI.Close();
            return strResult;
        }

        [Fact]
        public void Rtf_WritesTheTitle_EachChapterWithItsHeaderFieldsAndText_AndShowsTheNewFileAsANote()
        {
            string strFolder = UI.NewFolder();
            Project_Write(strFolder, "The cat sat.", "Rain fell.");
            // Title, a blank line, then for each chapter its heading, name, date and time, POV in
            // brackets and text; the dates hold "/" of their own besides the line ends.
            string strExpected = "Novel//Chapter 1/Chapter 1/1990/05/17 - 09h30/(Ann)/The cat sat./Chapter 2/Chapter 2/1990/05/18 - 09h30/(Ann)/Rain fell./";
            // TrimEnd plus one "/" makes the trailing line ends exactly one, whatever number the
            // RichTextBox adds.
            Assert.Equal(Path.Combine(strFolder, "Novel.rtf") + "|" + strExpected, App.Run(Rtf_Body, strFolder).TrimEnd('/') + "/");
        }

        static string Grid_Body(string strFolder)
        {
            UI.Start(strFolder);
            string strResult = UI.Do(() =>
            {
                Novel_Open();
                // Opens the formatting grid, whose cells are drawn by the container below.
                Raise(Field<Control>(grbNF, "btnFormatting"), "OnClick", EventArgs.Empty);
                IxnoBex.SPContainer pnlGrid = Field<IxnoBex.SPContainer>(grbNF, "pnlSP_FromatDetails");
                // Finds the button whose Tag is the field name and whose obj is the note with that
                // title, or has no obj when strNote is null (a column heading); First throws if
                // none matches.
                Func<string, string, IxnoBex.Button> fnCell = (strNote, strField) => pnlGrid.lstElements.Select(ele => ele.obj as IxnoBex.Button)
                    .First(btn => btn != null && btn.Tag != null && btn.Tag.ToString() == strField && (strNote == null ? btn.obj == null : (btn.obj as classNotesInfo)?.Title == strNote));
                // Clicks 2 pixels inside the button's top-left corner through the container's own
                // mouse handler.
                Action<IxnoBex.Button> fnClick = btn => pnlGrid.pic_MouseClick(pnlGrid.pic, new MouseEventArgs(MouseButtons.Left, 1, btn.Location.X + 2, btn.Location.Y + 2, 0));

                fnClick(fnCell("Chapter 1", "Date"));                     // one cell : Chapter 1 without its date
                // "-" marks the date as switched off for that chapter.
                Assert.Equal("-", fnCell("Chapter 1", "Date").Text);
                fnClick(fnCell(null, "POV"));                             // a column heading : every chapter without its POV
                classNotesInfo cParent = formWordinator.cParent;
                groupboxNovelFormatter.WriteNovel(ref cParent, Path.Combine(strFolder, "Novel.rtf"));
                // Set after the export, so it changes no exported text; Font_Body reads it back in
                // the next run.
                groupboxNovelFormatter.lstFieldFonts[(int)enuNovelFromatter_Fields.Title] = new Font(FontFamily.GenericSerif, 18f, FontStyle.Bold);   // as the font dialog sets it
                return Rtf_Text(Path.Combine(strFolder, "Novel.rtf"));
            });
            UI.Close();
            return strResult;
        }

        static string Font_Body(string strFolder)
        {
            UI.Start(strFolder);
            string strResult = UI.Do(() =>
            {
                // A fresh run with no grid or dialog, so this font can only come from the previous
                // run.
                Font fnt = groupboxNovelFormatter.lstFieldFonts[(int)enuNovelFromatter_Fields.Title];
                return fnt.Name + " " + fnt.Size + " " + fnt.Style;
            });
            UI.Close();
            return strResult;
        }

        [Fact]
        public void FormattingGrid_TogglesWhichHeaderFieldsTheExportWrites_AndTheFieldFontsAreKeptAfterARestart()
        {
            string strFolder = UI.NewFolder();
            Project_Write(strFolder, "The cat sat.", "Rain fell.");
            // Chapter 1 loses its date but keeps its time, " - 09h30"; neither chapter keeps its
            // "(Ann)" line.
            Assert.Equal("Novel//Chapter 1/Chapter 1 - 09h30/The cat sat./Chapter 2/Chapter 2/1990/05/18 - 09h30/Rain fell./", App.Run(Grid_Body, strFolder).TrimEnd('/') + "/");
            // The 18f size prints as "18" and the style as "Bold".
            Assert.Equal(FontFamily.GenericSerif.Name + " 18 Bold", App.Run(Font_Body, strFolder));
        }

        static string Pdf_Body(string strFolder)
        {
            string strFile = Path.Combine(strFolder, "Novel.pdf");
            UI.Start(strFolder);
            UI.Do(() =>
            {
                Novel_Open();
                Raise(Field<Control>(grbNF, "btnUI"), "OnMouseEnter", EventArgs.Empty);    // opens the button panel
                Control btnPdf = Field<Control>(grbNF, "btnWrite_Pdf_Novel");
                // The PDF button must be shown and sit in the UI panel that the mouse-enter
                // opened.
                Assert.True(btnPdf.Visible && btnPdf.Parent == Field<Panel>(grbNF, "pnlUI"));
                // "Pdf" after its questions and dialogs (no cover image chosen)
                classPDFMaker.instance.createPDF(formWordinator.cParent.lstChildNotes, strFile, 1.0f, grbNF.Size, null);
            });
            // The file is awaited for up to 30 seconds rather than assumed to exist once UI.Do
            // returns.
            Assert.True(UI.WaitFor(() => File.Exists(strFile), 30000));
            UI.Close();
            // Opens the written PDF in import mode only to count its pages.
            return PdfSharp.Pdf.IO.PdfReader.Open(strFile, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import).PageCount.ToString();
        }

        [Fact]
        public void Pdf_ForTheDeveloperUser_WritesACoverPageAndAPageOrMorePerChapter()
        {
            string strFolder = UI.NewFolder();
            Project_Write(strFolder, "The cat sat.", "Rain fell.");
            // One cover page plus one page for each of the two short chapters.
            Assert.Equal("3", App.Run(Pdf_Body, strFolder));
        }

        static string Collapse_Body(string strCases)
        {
            UI.Start(UI.NewFolder());
            // Runs each case on its own and joins the results with "|", so no case may contain
            // "|".
            string strResult = UI.Do(() => string.Join("|", strCases.Split('|').Select(strCase => grbNF.Clause_Collapse(strCase))));
            UI.Close();
            return strResult;
        }

        [Fact]
        public void ClauseCollapse_CapitalisesTheStart_TurnsInnerLineEndsIntoCommas_EndsWithAPeriod_AndCleansDashesSpacesAndQuotes()
        {
            string[] strCases =
            {
                "the cat sat\n on the mat\n and slept",                 // no punctuation typed : capital and period only
                "the cat sat.\n On the mat;\n and slept,",              // an inner period becomes a comma, the last comma a period
                "--the  cat\n sat",                                      // leading dashes and double spaces go
                "\"come here\n now,\n\"",                                // a lone quote line joins the line above; ," at the end becomes ."
                "he said \" come here.\"",                              // the space after an opening quote goes, the quote stays
            };
            // Case three: the dashes and the double space go, the line end becomes a space, and a
            // capital and period are added: "The cat sat.".
            Assert.Equal("The cat sat on the mat and slept.|The cat sat, on the mat; and slept.|The cat sat.|\"Come here now.\"|He said \"come here.\"",
                App.Run(Collapse_Body, string.Join("|", strCases)));
        }
    }
}
