/*
 * Fills the capitalized-words tab page with a split view of two word-list editors, one for
 * capitalized words and one for titles, and offers static lookups that test a word against each
 * list in upper case. Each editor is a group box with a text box for entry, a picture box onto
 * which the visible slice of the list is painted as a bitmap, and a Del button. Every paint
 * registers the rows and the scroll bar as hit-test elements in a sweep-and-prune structure, so
 * mouse moves, clicks and wheel turns resolve to a row or the slider by searching it. Dragging the
 * slider turns on a repeating event ticket that polls the cursor and sets TopIndex.
 */
using ObdeRen;
using StringLibrary;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Wordinator {
  public class panelCapitalizedWordsList : Panel {
    public static panelCapitalizedWordsList instance = null;
    public static classTabPageManager.ck_TabPage tbPage = null;
    public panelEditor pnlEditorProject { get { return panelEditor.pnlEd_ProjectRecall; } }
    public static classNotesInfo cNoteFocused { get { return formWordinator.cNoteFocused; } }
    SplitContainer spl = new SplitContainer();

    /// <summary>
    /// Adds itself to the tab page at once, so that page must already exist when this panel is
    /// built. The left half holds the cap-words editor and the right half the titles editor.
    /// </summary>
    public panelCapitalizedWordsList()    {
      instance = this;
      tbPage = classTabPageManager.ck_TabPage.tbPg_CapitalizedWords;
      tbPage.Controls.Add(this);

      Dock = DockStyle.Fill;
      Controls.Add(spl);
      spl.Dock = DockStyle.Fill;
      spl.Panel1.Controls.Add(grbList_CapWords);
      grbList_CapWords.Dock = DockStyle.Fill;
      spl.Panel2.Controls.Add(grbList_Titles);
      grbList_Titles.Dock = DockStyle.Fill;

      this.SizeChanged += PanelCapitalizedWordsList_SizeChanged;
      this.VisibleChanged += PanelCapitalizedWordsList_VisibleChanged;
    }

    private void PanelCapitalizedWordsList_VisibleChanged(object sender, EventArgs e) {
      if (this.Visible) placeObjects();
    }

    /// <summary>
    /// Static, so one pair of editors, and the lists inside them, serves both the lookups below and
    /// the panel.
    /// </summary>
    public static groupboxWordListManager grbList_CapWords = new groupboxWordListManager("Cap Words");
    public static groupboxWordListManager grbList_Titles = new groupboxWordListManager("Titles");
    // explicit static constructor: the lists (they take event tickets) are built on first use, not when a method naming them is compiled
    static panelCapitalizedWordsList() { }

    /// <summary>
    /// Upper-cases the argument before an exact Contains check; this matches because the editor
    /// upper-cases every word it adds. A null word throws.
    /// </summary>
    public static bool WordIs_Title(string strWord)    {
      return grbList_Titles.lst.Contains(strWord.ToUpper());
    }

    public static bool WordIs_Capitalized(string strWord) {
      return grbList_CapWords.lst.Contains(strWord.ToUpper());
    }

    public void RefreshList() {
      if(cNoteFocused !=null) {
      }
    }

    private void PanelCapitalizedWordsList_SizeChanged(object sender, EventArgs e) {
      placeObjects();
    }

    public class groupboxWordListManager : GroupBox    {
      public List<string> lst { get { return _lst; } }
      public RichTextBox rtxInput = new RichTextBox();
      PictureBox picList = new PictureBox();
      classSweepAndPrune cSP = new classSweepAndPrune();
      List<classSweepAndPrune.classElement> lstSPEle = new List<classSweepAndPrune.classElement>();
      classSweepAndPrune.classElement cEleVBar = new classSweepAndPrune.classElement();
      classSweepAndPrune.classElement cEleVBar_Slider = new classSweepAndPrune.classElement();
      classEventController.classEventTicket cEventTicket_ScrollBar_Grab = null;
      List<string> _lst = new List<string>();

      /// <summary>
      /// -1 means not yet computed. NumVisible divides the picture-box height by the line height,
      /// so 200 px with 16 px lines gives 12 rows. A result of 0 is below 1 and is recomputed on
      /// every read.
      /// </summary>
      int intNumVisible = -1;
      public int NumVisible    {
        get {
          if(intNumVisible < 1) {
            intNumVisible = picList.Height / szFont.Height;
          }
          return intNumVisible;
        }
      }

      Font _fnt = new Font("Ms sans-serif", 10);
      /// <summary>
      /// A new font invalidates the cached row count and line size, then repaints.
      /// </summary>
      Font fnt {
        get { return _fnt; }
        set {
          _fnt = value;
          TopIndexReset();
          RefreshImage();
        }
      }

      /// <summary>
      /// A width of 0 marks the size as not yet measured. The sample string is measured once per
      /// font, and only its Height is used for row spacing.
      /// </summary>
      Size _szFont = new Size();
      Size szFont {
        get {
          if(_szFont.Width == 0) {
            string strMeasure = "MxyQ#&*ygq";
            _szFont = TextRenderer.MeasureText(strMeasure, fnt);
          }
          return _szFont;
        }
      }

      /// <summary>
      /// Clears the cached row count and line size so both are measured again on next read;
      /// intTopIndex is left alone.
      /// </summary>
      void TopIndexReset() {
        intNumVisible = -1;
        _szFont = new Size();
      }

      Button btnDelete = new Button();
      int intTopIndex = 0;
      /// <summary>
      /// When the list is longer than the visible rows, the value is clamped to
      /// 0..Count-NumVisible, so 30 words with 12 rows turns 25 into 18. Otherwise the index is
      /// forced to 0. It repaints in every case.
      /// </summary>
      public int TopIndex      {
        get { return intTopIndex; }
        set {
          if(NumVisible < lst.Count) {
            if(value < 0) value = 0;
            if(value > lst.Count - NumVisible) value = lst.Count - NumVisible;
            intTopIndex = value;
          } else {
            intTopIndex = 0;
          }
          RefreshImage();
        }
      }

      Bitmap bmpList = null;
      Point ptGrabSlider = new Point();
      /// <summary>
      /// One permit, so only one RefreshImage runs at a time.
      /// </summary>
      Semaphore semRefreshImage = new Semaphore(1, 1);
      public void RefreshImage()      {
        semRefreshImage.WaitOne();
        // The bitmap is reused only while it matches the picture box size exactly.
        if(bmpList != null) {
          if(bmpList.Width != picList.Width || bmpList.Height != picList.Height) {
            bmpList.Dispose();
            bmpList = null;
          }
        }
        if(bmpList == null) {
          bmpList = new Bitmap(Math.Max(1, picList.Width), Math.Max(1, picList.Height)); // a narrow column leaves no room
        }

        // Hit-test elements are rebuilt on every paint, so searches only find what is currently
        // drawn.
        cSP.lstElements.Clear();
        using(Graphics gr = Graphics.FromImage(bmpList)) {
          gr.FillRectangle(Brushes.White, new RectangleF(0, 0, bmpList.Width, bmpList.Height));
          int Right = bmpList.Width;

          // Reading NumVisible here also fills intNumVisible, which the slider maths below uses
          // directly.
          bool bNeed = NumVisible < lst.Count;
          int intVWidth = 15;
          if(bNeed) {
            cEleVBar.rec = new Rectangle(this.Width - intVWidth, 0, intVWidth, bmpList.Height);
            cSP.Add(ref cEleVBar);
            Brush brBar = Brushes.LightGray;
            gr.FillRectangle(brBar, cEleVBar.rec);

            // Slider height is the visible share of the list: 12 of 48 words on a 240 px bar gives
            // 60 px.
            float percent = (float)intNumVisible / (float)(lst.Count);
            int intHeight = (int)(percent * bmpList.Height);
            cEleVBar_Slider.rec.Size = new Size(intVWidth, intHeight);
            int l = bmpList.Height - cEleVBar_Slider.rec.Height;
            // bNeed guarantees Count-NumVisible is positive. With TopIndex 18 of a possible 36 and
            // 180 px of travel, the slider top lands at 90.
            float percent2 =
              (float)(TopIndex) / (float)(lst.Count - intNumVisible);
            int intStart = (int)(percent2 * l);
            cEleVBar_Slider.rec.Location = new Point(cEleVBar.rec.Left, intStart);
            cSP.Add(ref cEleVBar_Slider);
            Brush brSlider = cEleVBar_Slider == cEleUnderMouse ? Brushes.Gray : Brushes.DarkGray;
            gr.FillRectangle(brSlider, cEleVBar_Slider.rec);

            // Rows stop where the scroll bar begins.
            Right = cEleVBar.rec.Left;
          }

          // lstSPEle grows to the row count and its elements are reused between paints. Rows past
          // the end of the list are neither drawn nor added, so they cannot be hit.
          for(int i = 0; i < NumVisible; i++) {
            while(!(lstSPEle.Count > i)) {
              lstSPEle.Add(new classSweepAndPrune.classElement());
            }
            classSweepAndPrune.classElement cEle = lstSPEle[i];
            int Index = TopIndex + i;
            if(Index >= 0 && Index < lst.Count) {
              string strWord = lst[Index];

              cEle.tag = strWord;
              cEle.rec = new Rectangle(0, szFont.Height * i, Right, szFont.Height);
              // The selection is matched by word text, so it follows the word while scrolling, and
              // yellow takes precedence over the hover grey.
              if(strWord == _strSelectedWord || cEle == cEleUnderMouse) {
                gr.FillRectangle(strWord == _strSelectedWord ? Brushes.Yellow : Brushes.LightGray, cEle.rec);
              }

              gr.DrawString(strWord, fnt, Brushes.Black, cEle.rec.Location);
              cSP.Add(ref cEle);
            }
          }
          // Puts the slider above the bar, so a search where they overlap returns the slider.
          cEleVBar.SendToBack();
          cEleVBar_Slider.BringToFront();
        }
        picList.Image = bmpList;
        semRefreshImage.Release();
      }

      Point _ptMouseOnList = new Point(0, 0);
      classSweepAndPrune.classElement _cEleUnderMouse = null;
      classSweepAndPrune.classElement _cEleSelected = null;
      string _strSelectedWord = null;

      /// <summary>
      /// Resets z-order before searching. Assigning cEleUnderMouse repaints only when the element
      /// under the cursor changes.
      /// </summary>
      Point ptMouseOnList { get { return _ptMouseOnList; }
        set {
          _ptMouseOnList = value;
          cEleVBar_Slider.BringToFront();
          cEleVBar.SendToBack();

          cEleUnderMouse = cSP.Search(ptMouseOnList);
        }
      }
      classSweepAndPrune.classElement cEleUnderMouse {
        get { return _cEleUnderMouse; }
        set {
          if(_cEleUnderMouse != value) {
            _cEleUnderMouse = value; 

            RefreshImage();
          }
        }
      }

      /// <summary>
      /// Keeps the word as well as the element, because row elements are reused and get a new tag
      /// after scrolling.
      /// </summary>
      classSweepAndPrune.classElement cEleSelected {
        get { return _cEleSelected; }
        set {
          _cEleSelected = value;
          _strSelectedWord = value == null ? null : (string)value.tag;
        }
      }

      public groupboxWordListManager(string strName) {
        Name = Text = strName;
        this.Controls.Add(rtxInput);
        rtxInput.KeyDown += RtxInput_KeyDown;
        this.Controls.Add(picList);
        picList.MouseMove += PicList_MouseMove;
        picList.MouseDown += PicList_MouseDown;
        picList.MouseUp += PicList_MouseUp;
        picList.MouseWheel += PicList_MouseWheel;
        picList.MouseDoubleClick += PicList_MouseDoubleClick;
        picList.SizeChanged += PicList_SizeChanged;
        picList.MouseLeave += PicList_MouseLeave;
        this.Controls.Add(btnDelete);
        btnDelete.AutoSize = true;
        btnDelete.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        btnDelete.Text = "Del";
        btnDelete.Click += BtnDelete_Click;

        cEleVBar_Slider.tag = "vBar_Slider";
        cEleVBar.tag = "vBar";

        // The ticket is quit straight after creation. MouseDown on the slider sets AutoRepeat and
        // MouseUp clears it.
        cEventTicket_ScrollBar_Grab =
          formWordinator.cEventController.Ticket("pnlCapWords.pnlWordListManager(" + strName + ")", 200, new EventHandler(tmrScrollBarGrab_Tick));
        cEventTicket_ScrollBar_Grab.quit();

        this.SizeChanged += PanelWordListManager_SizeChanged;
        this.VisibleChanged += GroupboxWordListManager_VisibleChanged;
      }

      private void PicList_MouseLeave(object sender, EventArgs e) {
        cEleUnderMouse = null;
      }

      /// <summary>
      /// Converts the screen cursor to picture-box coordinates and clamps it to the slider's
      /// travel.
      /// </summary>
      private void tmrScrollBarGrab_Tick(object sender, EventArgs e) {
        Point ptMouse_Screen = Cursor.Position;
        Point ptOrigin = picList.PointToScreen(new Point(0, 0));
        Point ptMouse = new Point(ptMouse_Screen.X - ptOrigin.X, ptMouse_Screen.Y - ptOrigin.Y);

        int _max = picList.Height - cEleVBar_Slider.rec.Height;
        if(ptMouse.Y < 0) ptMouse.Y = 0;
        if(ptMouse.Y > _max) ptMouse.Y = _max;
        // Subtracting the grab offset keeps the grabbed point under the cursor. With Y 90, offset
        // 10, travel 180 and 48 words, this gives 21. Negative results leave TopIndex unchanged,
        // and the setter clamps the rest.
        float percent = (float)(ptMouse.Y - ptGrabSlider.Y) / (float)(_max);
        int intNewTopIndex = (int)(percent * lst.Count);
        if(intNewTopIndex >= 0 && intNewTopIndex < lst.Count) TopIndex = intNewTopIndex;
      }

      /// <summary>
      /// A resize changes the row count, so the caches are cleared before repainting.
      /// </summary>
      private void PicList_SizeChanged(object sender, EventArgs e) {
        TopIndexReset();
        RefreshImage();
      }

      private void PicList_MouseDoubleClick(object sender, MouseEventArgs e) {
        TopIndex = 0;
        RefreshImage();
      }

      private void GroupboxWordListManager_VisibleChanged(object sender, EventArgs e) {
        if(this.Visible) {
          RefreshImage();
        }
      }

      /// <summary>
      /// Font size can grow only while below 72 and shrink only down to 7.
      /// </summary>
      void font_Increase() {
        float newFont = fnt.Size + 1;
        if(newFont < 72) fnt = new Font(fnt.FontFamily, newFont);
      }
      void font_Decrease() {
        float newFont = fnt.Size - 1;
        if(newFont >= 7) fnt = new Font(fnt.FontFamily, newFont);
      }

      /// <summary>
      /// With the left button held, the wheel resizes the font, and rolling up shrinks it;
      /// otherwise it scrolls one row.
      /// </summary>
      private void PicList_MouseWheel(object sender, MouseEventArgs e) {
        if(e.Button == MouseButtons.Left) {
          if(e.Delta > 0) font_Decrease();
          else font_Increase();
        } else {
          if(e.Delta > 0) TopIndex--;
          else TopIndex++;
        }
      }

      /// <summary>
      /// Removes the selected word by its upper-cased text, then repaints.
      /// </summary>
      private void BtnDelete_Click(object sender, EventArgs e) {
        if(cEleSelected != null) {
          string strWord = _strSelectedWord.ToUpper();
          lst.Remove(strWord);

          RefreshImage();
        }
      }

      private void PicList_MouseUp(object sender, MouseEventArgs e) {
        cEventTicket_ScrollBar_Grab.AutoRepeat = false;
      }

      /// <summary>
      /// On the slider, this records where inside it the press landed and starts the drag ticket. A
      /// press on the bar does nothing. Anywhere else, the element under the cursor becomes the
      /// selection, or null over empty space.
      /// </summary>
      private void PicList_MouseDown(object sender, MouseEventArgs e) {
        if(cEleUnderMouse == cEleVBar_Slider) {
          Point ptMouse = new Point(e.X, e.Y);
          ptGrabSlider = new Point(ptMouse.X - cEleVBar_Slider.rec.X, ptMouse.Y - cEleVBar_Slider.rec.Y);
          cEventTicket_ScrollBar_Grab.AutoRepeat = true;
        } else {
          if(cEleUnderMouse == cEleVBar) {
            return;
          }
          cEleSelected = cEleUnderMouse;
        }
      }
      private void PicList_MouseMove(object sender, MouseEventArgs e) {
        ptMouseOnList = new Point(e.X, e.Y);
      }

      /// <summary>
      /// Return adds the trimmed, upper-cased text only if it is new; a duplicate stays in the box.
      /// The listed editing, navigation and numpad keys pass through unfiltered.
      /// </summary>
      private void RtxInput_KeyDown(object sender, KeyEventArgs e) {
        switch(e.KeyCode) {
          case Keys.Return:                                    
            e.SuppressKeyPress = true;
            string strInput = rtxInput.Text.ToUpper().Trim();
            if(strInput.Length > 0) {              
              if(!lst.Contains(strInput)) {
                lst.Add(strInput);                
                // lst reads _lst, so this sorted list becomes the one WordIs_Title and
                // WordIs_Capitalized check.
                _lst = classStringLibrary.Alphabetize_Words(lst);
                rtxInput.Text = "";
                RefreshImage();
              }
            }
            break;
          case Keys.Back:
          case Keys.ShiftKey:
          case Keys.Escape:
          case Keys.End:
          case Keys.Home:
          case Keys.Left:
          case Keys.Right:
          case Keys.Insert:
          case Keys.Delete:
          case Keys.NumPad0:
          case Keys.NumPad1:
          case Keys.NumPad2:
          case Keys.NumPad3:
          case Keys.NumPad4:
          case Keys.NumPad5:
          case Keys.NumPad6:
          case Keys.NumPad7:
          case Keys.NumPad8:
          case Keys.NumPad9:
          case Keys.LShiftKey:
          case Keys.RShiftKey:
          case Keys.Shift:
          case Keys.Control:
            break;             
          default:
            // Any other key is suppressed unless it yields a letter.
            char c = classStringLibrary.KeyEventArgs_GetChar(e);
            e.SuppressKeyPress = !char.IsLetter(c);
            break;
        }
      }

      private void PanelWordListManager_SizeChanged(object sender, EventArgs e) {
        placeObjects();
      }
      /// <summary>
      /// Places a 20 px input strip at (4,14) with the list filling the space below. The Del button
      /// sits in the bottom-right corner, brought in front of the list.
      /// </summary>
      void placeObjects() {
        rtxInput.Location = new Point(4, 14);
        rtxInput.Size = new Size(this.Width - 2 * rtxInput.Left, 20);
        picList.Location = new Point(rtxInput.Left, rtxInput.Bottom);
        picList.Size = new Size(this.Width, this.Height - picList.Top);
        btnDelete.Location = new Point(this.Width - btnDelete.Width - 4, this.Height - btnDelete.Height - 4);
        btnDelete.BringToFront();
      }

    }

    public static groupboxWordAnalyzer grbWordAnalyzer { get { return groupboxWordAnalyzer.instance; } }
    public static panelEditor pnlFocused { get { return formWordinator.pnlEditor_Focused; } }

    public void placeObjects() {
    }

    public void ShowList() {}
  }
}
