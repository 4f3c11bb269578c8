/*
 * Keeps one drawable element of an SPContainer. It wraps a UI object in obj, whose type is given
 * by eSP_ObjectType, along with its rectangle, colors, visibility and per-language text and tip
 * entries. Elements form a tree through Parent and the child list lstEle. Their draw sequence is
 * their position in the container's shared lstElements list, which SendToBack, BringToFront and
 * DrawSequence_Set rearrange so that children sit after their parent. Changes to geometry,
 * visibility or colors set NeedsToBeRedrawn, which climbs to the parent and the container inside a
 * Building_Start/Building_Complete bracket. classSweepAndPrune_ElementFind pairs a start and end
 * value with a list of elements.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace IxnoBex
{
    public class classSweepAndPrune_Element
    {
        /// <summary>
        /// Shared by all instances. Each new element takes the current value as its ID and then
        /// increments it, so IDs run 0, 1, 2 in creation order.
        /// </summary>
        private static int intIDCounter = 0;

        /// <summary>
        /// Free slot for caller data; nothing in this class reads it.
        /// </summary>
        public Object tag = null;
        public int ID
        {
            get
            {
                return intID;
            }
        }

        #region Language Entries

        /// <summary>
        /// Looks up the container's index for a language name. It pads lstLanguages with blank
        /// entries until that index exists; for example, index 2 with an empty list adds three
        /// entries and returns the last. An unknown name gives a negative index, which shows a
        /// message box and returns null. The Tip and Text methods turn that null into a no-op or an
        /// empty string.
        /// </summary>
        public classUILanguage_Element Language_Get(string strLanguage)
        {
            int intLanguageIndex= SPContainer.LanguageIndex_ByName(strLanguage);
            if (intLanguageIndex >= 0)
            {
                while (intLanguageIndex >= lstLanguages.Count) lstLanguages.Add(new classUILanguage_Element());
                return lstLanguages[intLanguageIndex];
            }
            else
            {
                MessageBox.Show( "SPContainer(" + SPContainer.Name+ ").cEle(" + Name+ ") language :" + strLanguage + " was not found");
                return null;
            }
        }
        /// <summary>
        /// The overloads without a language name use the container's current Language.
        /// </summary>
        public void Tip_Set( string strTip)
        {
            Tip_Set(strTip, SPContainer.Language);
        }
        public void Tip_Set(string strTip, string strLanguage)
        {
            classUILanguage_Element cLanguage= Language_Get(strLanguage);
            if ( cLanguage != null) cLanguage.Tip = strTip;
        }
        public string Tip_Get()
        {
            return Tip_Get(SPContainer.Language);
        }
        public string Tip_Get( string strLanguage)
        {
            classUILanguage_Element cLanguage = Language_Get(strLanguage);
            if (cLanguage != null) return cLanguage.Tip;
            else return "";
        }
        public void Text_Set(string strText)
        {
            Text_Set(strText, SPContainer.Language);
        }
        public void Text_Set(string strText, string strLanguage)
        {
            classUILanguage_Element cLanguage = Language_Get(strLanguage);
            if (cLanguage != null) cLanguage.Text = strText;
        }
        public string Text_Get(string strLanguage)
        {
            classUILanguage_Element cLanguage = Language_Get(strLanguage);
            if (cLanguage != null) return cLanguage.Text;
            else return "";
        }
        /// <summary>
        /// Defaults to true, and while it is true Language_Set leaves the wrapped control's text
        /// untouched.
        /// </summary>
        public bool TextOverride
        {
            get
            {
                return bolTextOverride;
            }
            set
            {
                bolTextOverride = value;
            }
        }
        public void Language_Set( string strLanguage)
        {
            Language_Set(SPContainer.LanguageIndex_ByName(strLanguage));
        }
        /// <summary>
        /// Copies the stored Text for a language index onto the wrapped control by casting obj to
        /// the type named by eSP_ObjectType. It returns at once when TextOverride is true or the
        /// index is negative; otherwise it pads lstLanguages so the index exists. A null obj is
        /// skipped, but an obj of a type other than the one eSP_ObjectType names makes the cast
        /// throw InvalidCastException. UserDefined and any unlisted type are left unchanged.
        /// </summary>
        public void Language_Set( int intLanguageIndex)
        {
            if (TextOverride || intLanguageIndex < 0) return;
            while (lstLanguages.Count <= intLanguageIndex) lstLanguages.Add(new classUILanguage_Element());
            classUILanguage_Element cLanguage= lstLanguages[intLanguageIndex];
            // Entries are only ever added as new objects, so this check passes for every index
            // reached here.
            if ( cLanguage != null)
            {
                switch (eSP_ObjectType)
                { 
                    case enuSweepPrune_ObjectType.Label:
                        Label lb = (Label)obj;
                        if (lb != null)
                        {
                            lb.Text = cLanguage.Text;
                        }
                        break;
                    case enuSweepPrune_ObjectType.PictureBox:
                        PictureBox pb = (PictureBox)obj;
                        if ( pb != null) pb.Text = cLanguage.Text;
                        break;
                    case enuSweepPrune_ObjectType.Panel:
                        Panel p = (Panel)obj;
                        if ( p != null) p.Text = cLanguage.Text;
                        break;
                    case enuSweepPrune_ObjectType.CheckBox:
                        CheckBox cb = (CheckBox)obj;
                        if ( cb != null) cb.Text = cLanguage.Text;
                        break;
                    case enuSweepPrune_ObjectType.ComboBox:
                        ComboBox co = (ComboBox)obj;
                        if ( co != null) co.Text = cLanguage.Text;
                        break;
                    case enuSweepPrune_ObjectType.ProgressBar:
                        ProgressBar pgb = (ProgressBar)obj;
                        if ( pgb != null) pgb.Text = cLanguage.Text;
                        break;
                    case enuSweepPrune_ObjectType.ListBox:
                        ListBox  lub = (ListBox)obj;
                        if ( lub != null) lub.Text = cLanguage.Text;
                        break;
                    case enuSweepPrune_ObjectType.CheckedListBox:
                        CheckedListBox ck = (CheckedListBox)obj;
                        if ( ck != null) ck.Text = cLanguage.Text;
                        break;
                    case enuSweepPrune_ObjectType.Button:
                        Button b = (Button)obj;
                        if ( b != null) b.Text = cLanguage.Text;
                        break;
                    case enuSweepPrune_ObjectType.SlideRuler:
                        SlideRuler sr = (SlideRuler)obj;
                        if ( sr != null) sr.Text = cLanguage.Text;
                        break;
                    case enuSweepPrune_ObjectType.ButtonControl:
                        ButtonControl bc = (ButtonControl)obj;
                        if ( bc != null) bc.Text = cLanguage.Text;
                        break;
                    case enuSweepPrune_ObjectType.TextBox:
                        Textbox tb = (Textbox)obj;
                        if ( tb != null) tb.Text = cLanguage.Text;
                        break;
                    case enuSweepPrune_ObjectType.TextDisplay:
                        TextDisplay td = (TextDisplay)obj;
                        if ( td != null) td.Text = cLanguage.Text;
                        break;
                    case enuSweepPrune_ObjectType.TrackBar:
                        TrackBar tkb = (TrackBar)obj;
                        if ( tkb != null) tkb.Text = cLanguage.Text;
                        break;
                    case enuSweepPrune_ObjectType.numericUpDown:
                        numericUpDown nud = (numericUpDown)obj;
                        if ( nud != null) nud.Text = cLanguage.Text;
                        break;
                    case enuSweepPrune_ObjectType.GroupBox:
                        GroupBox gb = (GroupBox)obj;
                        if ( gb != null) gb.Text = cLanguage.Text;
                        break;
                    case enuSweepPrune_ObjectType.getPoint:
                        getPoint gp = (getPoint)obj;
                        if ( gp != null) gp.Text = cLanguage.Text;
                        break;
                    case enuSweepPrune_ObjectType.getSize:
                        getSize gs = (getSize)obj;
                        if ( gs != null) gs.Text = cLanguage.Text;
                        break;
                    case enuSweepPrune_ObjectType.getRectangle:
                        getRectangle gr = (getRectangle)obj;
                        if ( gr != null) gr.Text = cLanguage.Text;
                        break;
                    case enuSweepPrune_ObjectType.UserDefined:
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion
        public SPContainer SPContainer = null;
        /// <summary>
        /// Holds this same instance so it can be passed by ref to SP_ListElement and used by Index.
        /// </summary>
        classSweepAndPrune_Element cMyRef = null;
        public ContextMenu ContextMenu = null;
        public string Name = "MyName";
        public object obj = null;
        /// <summary>
        /// Assigned once at construction from the shared counter and never changed afterwards.
        /// </summary>
        int intID = intIDCounter++;

        /// <summary>
        /// Per-language text and tip entries, indexed by the container's language index and grown
        /// on demand by Language_Get and Language_Set.
        /// </summary>
        List<classUILanguage_Element> lstLanguages = new List<classUILanguage_Element>();
        private bool bolTextOverride = true;


        public classSweepAndPrune_Element Parent = null;
        /// <summary>
        /// Children of this element; the constructor creates this list with this element as their
        /// Parent.
        /// </summary>
        public SP_ListElement lstEle = null;

        private bool bolNeedsToBeRedrawn = true;
        private bool bolImageRefreshed = true;
        private bool bolVisible = true;
        private enuSweepPrune_ObjectType _eSP_ObjectType = enuSweepPrune_ObjectType._num;
        /// <summary>
        /// Position relative to Parent, or to the container for a root element. It starts at the
        /// origin with SweepPrune_Object.szDefault as its size.
        /// </summary>
        private Rectangle _rec = new Rectangle(new Point(), SweepPrune_Object.szDefault);
        private Color _forecolor = Color.Black;
        private Color _backColor = Color.Gray;
        private SolidBrush _sbrBackColor_Dull = new SolidBrush(Color.White);
        private Color _clrBackColor_Highlight = Color.Black;
        private SolidBrush _sbrBackColor_Highlight = new SolidBrush(Color.Black);

        private EventHandler _eventDraw = null;
        /// <summary>
        /// Registers the container and creates the child list owned by this element. The element is
        /// not added to SPContainer.lstElements here.
        /// </summary>
        public classSweepAndPrune_Element( ref SPContainer SPContainer )
        {
            this.SPContainer = SPContainer;
            cMyRef = this;

            lstEle = new SP_ListElement(ref cMyRef);
        }
        public bool NeedsToBeRedrawn
        {
            get
            {
                return bolNeedsToBeRedrawn;
             }
            // Setting true marks the whole parent chain and the container dirty. Building_Complete
            // is called only when no build was already running, so nested changes finish the build
            // once, at the outermost caller. Setting false clears only children that are currently
            // true, and each of those clears its own children the same way, so descendants under
            // an already clean child keep their flag.
            set
            {
                bolNeedsToBeRedrawn= value;
                if ( bolNeedsToBeRedrawn)
                {
                    bool bolBuildingInProgress = SPContainer.BuildingInProgress;
                    SPContainer.Building_Start();
                    if (Parent != null) Parent.NeedsToBeRedrawn = true;

                    SPContainer.NeedsToBeRedrawn = true;
                    if ( !bolBuildingInProgress) SPContainer.Building_Complete();
                }
                else
                {
                    for (int lst = 0; lst < lstEle.lst.Count; lst++)
                    {
                        if (lstEle.lst[lst].NeedsToBeRedrawn) lstEle.lst[lst].NeedsToBeRedrawn = false;
                    }

                }
            }
        }
        
        public bool ImageRefreshed
        {
            get
            {
                return bolImageRefreshed;
            }
            set
            {
                bolImageRefreshed= value;
            }
        }

        /// <summary>
        /// Clears the redraw flag on every descendant by explicit recursion. Unlike setting
        /// NeedsToBeRedrawn to false, it also reaches descendants beneath children that were
        /// already clean.
        /// </summary>
        public void DoNotDrawChildElements()
        {
            for (int iPos = 0; iPos < lstEle.Count; iPos++)
            {
                classSweepAndPrune_Element cE = lstEle.lst[iPos];

                cE.NeedsToBeRedrawn = false;
                cE.DoNotDrawChildElements();
            }
        }
        /// <summary>
        /// Moves this element toward the start of lstElements: directly after its parent, or to
        /// position 0 for a root. Children are then sent back from last to first, and each lands at
        /// this element's index + 1. So children A, B, C end up as this, A, B, C, each followed by
        /// its own descendants.
        /// </summary>
        public void SendToBack()
        {
            SPContainer.lstElements.Remove(this);
            if (Parent != null)
            {
                // Parent.Index is read after the Remove, so it reflects the parent's position in
                // the shortened list.
                SPContainer.lstElements.Insert(Parent.Index + 1, this);
            }
            else SPContainer.lstElements.Insert(0, this);
            for (int iPos = lstEle.Count - 1; iPos >= 0; iPos--)
                lstEle.lst[iPos].SendToBack();

        }
        /// <summary>
        /// Appends this element to the end of lstElements, then does the same for each child in
        /// order. The children therefore follow it in their original order, each trailed by its
        /// descendants. The whole move runs inside one build bracket, which is completed here only
        /// if no build was already in progress.
        /// </summary>
        public void BringToFront()
        {
            SPContainer.lstElements.Remove(this);
            SPContainer.lstElements.Add(this);

            bool bolBuildingInProgress = SPContainer.BuildingInProgress;
            SPContainer.Building_Start();

            for (int iPos = 0; iPos < lstEle.Count; iPos++)
            {
                classSweepAndPrune_Element cE = lstEle.lst[iPos];
                cE.BringToFront();
            }
            if (!bolBuildingInProgress) SPContainer.Building_Complete();
        }
        public bool Visible
        {
            get
            {
                return bolVisible;
            }
            // Only a real change does any work. The new value is copied to every descendant,
            // whatever each one's earlier state. Three sets of elements are marked for redraw: the
            // parent, every element that classSweepAndPrune_Engine.Search returns for this
            // element's container rectangle recSP, and this element itself. Hiding also sets the
            // container's lstElements_Removed flag.
            set
            {
                if (bolVisible != value)
                {
                    bolVisible = value;

                    for (int iPos = 0; iPos < lstEle.Count; iPos++) lstEle.lst[iPos].Visible = value;


                    if (Parent != null) Parent.NeedsToBeRedrawn = true;
                    SPContainer cSP = SPContainer;
                    List<classSweepAndPrune_Element> lstLis = classSweepAndPrune_Engine.Search(recSP, ref cSP);

                    for (int iPos = 0; iPos < lstLis.Count; iPos++)
                    {
                        classSweepAndPrune_Element cE = lstLis[iPos];
                        cE.NeedsToBeRedrawn = true;
                    }

                    if ( !bolVisible) SPContainer.lstElements_Removed = true;

                    NeedsToBeRedrawn = true;
                }
            }
        }
        public enuSweepPrune_ObjectType eSP_ObjectType
        {
            get
            {
                return _eSP_ObjectType;
            }
            set
            {
                _eSP_ObjectType = value;
            }
        }
        /// <summary>
        /// Position in the container's lstElements, or -1 when the element is not in it, as
        /// List.IndexOf returns.
        /// </summary>
        public int Index
        {
            get
            {
                return SPContainer.lstElements.IndexOf(cMyRef);
            }
        }

        public Rectangle rec
        {
 
            get
            {
                return _rec;
            }
            // Assigns and reacts only when at least one of Left, Top, Width or Height differs. It
            // then marks this element and its parent for redraw and calls SPContainer.Reset.
            set
            {
                if (rec.Left != value.Left || rec.Top != value.Top || rec.Width != value.Width || rec.Height != value.Height)
                {
                    _rec = value;

                    NeedsToBeRedrawn = true;
                    if (Parent != null) Parent.NeedsToBeRedrawn = true;
                    SPContainer.Reset();
                }
            }
        } 
        /// <summary>
        /// Position in container coordinates, found by adding every ancestor's offset. For example,
        /// a parent at (10, 20) with rec (5, 5, 30, 40) gives (15, 25, 30, 40). The size is always
        /// rec's own.
        /// </summary>
        public Rectangle recSP
        {
            get
            {
                if (Parent != null) return new Rectangle(Parent.recSP.Left + rec.Left, Parent.recSP.Top + rec.Top, rec.Width, rec.Height);
                else return _rec;

            }
        } 
        /// <summary>
        /// Shifts recSP by the origin of the container's recVisible. For example, recSP at (15, 25)
        /// with recVisible at (10, 0) gives (5, 25). With no container it falls back to rec
        /// unchanged.
        /// </summary>
        public Rectangle recDraw
        {
            get
            {
                if (SPContainer != null)
                {
                    Rectangle recD = new Rectangle(recSP.Left- SPContainer.recVisible.Left, recSP.Top-SPContainer.recVisible.Top, recSP.Width, recSP.Height);
                    return recD;
                }
                else return rec;
            }
        }
        /// <summary>
        /// Removes the children from lstElements and reinserts each at this element's index + 1,
        /// which reverses them: children A, B, C end as this, C, B, A. Each child then repeats this
        /// for its own children, so every subtree follows its root. The index is taken after the
        /// removals; if this element is not in the list, the index is -1 and the children go to
        /// position 0.
        /// </summary>
        public void DrawSequence_Set()
        {
            for (int iPos = 0; iPos < lstEle.Count; iPos++)
                SPContainer.lstElements.Remove(lstEle.lst[iPos]);

            int intIndex = SPContainer.lstElements.IndexOf(this);
            for (int iPos = 0; iPos < lstEle.Count; iPos++)
                SPContainer.lstElements.Insert(intIndex+1, lstEle.lst[iPos]);

            for (int iPos = 0; iPos < lstEle.Count; iPos++)
            {
                lstEle.lst[iPos].DrawSequence_Set();
            }
        }


        /// <summary>
        /// Returns the wrapped control's picture by casting obj to the type named by
        /// eSP_ObjectType. Most types return their MyImage, and PictureBox returns its Image cast
        /// to Bitmap. TrackBar renders itself into a new Bitmap of its own size on every call. Null
        /// is returned when obj is null or the type is UserDefined; any other unlisted type,
        /// including the initial _num, first shows a message box.
        /// </summary>
        public Bitmap MyImage
        {
            get
            {
                switch (eSP_ObjectType)
                {
                    case enuSweepPrune_ObjectType.Label:
                        Label lb = (Label)obj;
                        if ( lb != null)
                        {
                            return lb.MyImage;
                        }
                        break;
                    case enuSweepPrune_ObjectType.PictureBox:
                        PictureBox pb = (PictureBox)obj;
                        if ( pb != null)
                        {
                            return (Bitmap)pb.Image;
                        }
                        break;
                    case enuSweepPrune_ObjectType.Panel:
                        Panel p = (Panel)obj;
                        if ( p != null)
                        {
                            return p.MyImage;
                        }
                        break;
                    case enuSweepPrune_ObjectType.CheckBox:
                        CheckBox cb = (CheckBox)obj;
                        if ( cb != null)
                        {
                            return cb.MyImage;
                        }
                        break;
                    case enuSweepPrune_ObjectType.ComboBox:
                        ComboBox co = (ComboBox)obj;
                        if ( co != null)
                        {
                            return co.MyImage;
                        }
                        break;
                    case enuSweepPrune_ObjectType.ProgressBar:
                        ProgressBar pgb = (ProgressBar)obj;
                        if ( pgb != null)
                        {
                            return pgb.MyImage;
                        }
                        break;
                    case enuSweepPrune_ObjectType.ListBox:
                        ListBox lub = (ListBox)obj;
                        if ( lub != null)
                        {
                            return lub.MyImage;
                        }
                        break;
                    case enuSweepPrune_ObjectType.CheckedListBox:
                        CheckedListBox ckb = (CheckedListBox)obj;
                        if ( ckb != null)
                        {
                            return ckb.MyImage;
                        }
                        break;
                    case enuSweepPrune_ObjectType.Button:
                        Button b = (Button)obj;
                        if ( b != null)
                        {
                            return b.MyImage;
                        }
                        break;
                    case enuSweepPrune_ObjectType.SlideRuler:
                        SlideRuler sr = (SlideRuler)obj;
                        if ( sr != null)
                        {
                            return sr.MyImage;
                        }
                        break;

                    case enuSweepPrune_ObjectType.ButtonControl:
                        ButtonControl bc = (ButtonControl)obj;
                        if ( bc != null)
                        {
                            return bc.MyImage;
                        }
                        break;

                    case enuSweepPrune_ObjectType.TextBox:
                        Textbox tb = (Textbox)obj;
                        if ( tb != null)
                        {
                            return tb.MyImage;
                        }
                        break;
                    case enuSweepPrune_ObjectType.TextDisplay:
                        TextDisplay td = (TextDisplay)obj;
                        if ( td != null)
                        {
                            return td.MyImage;
                        }
                        break;
                    case enuSweepPrune_ObjectType.TrackBar:
                        TrackBar tkb = (TrackBar)obj;
                        if ( tkb != null)
                        {
                            { Bitmap bmpTkb = new Bitmap(tkb.Width, tkb.Height); tkb.DrawToBitmap(bmpTkb, new Rectangle(0, 0, tkb.Width, tkb.Height)); return bmpTkb; }
                        }
                        break;

                    case enuSweepPrune_ObjectType.numericUpDown:
                        numericUpDown nub = (numericUpDown)obj;
                        if ( nub != null)
                        {
                            return nub.MyImage;
                        }
                        break;
                    case enuSweepPrune_ObjectType.GroupBox:
                        GroupBox gb = (GroupBox)obj;
                        if ( gb != null)
                        {
                            return gb.MyImage;
                        }
                        break;
                    case enuSweepPrune_ObjectType.getPoint:
                        getPoint gp = (getPoint)obj;
                        if ( gp != null)
                        {
                            return gp.MyImage;
                        }
                        break;
                    case enuSweepPrune_ObjectType.getSize:
                        getSize gs = (getSize)obj;
                        if ( gs != null)
                        {
                            return gs.MyImage;
                        }
                        break;
                    case enuSweepPrune_ObjectType.getRectangle:
                        getRectangle gr = (getRectangle)obj;
                        if ( gr != null)
                        {
                            return gr.MyImage;
                        }
                        break;

                    case enuSweepPrune_ObjectType.UserDefined:
                        return null;

                    default:
                        MessageBox.Show("IxnoBex.classSweepAndPrune.MyImage property) : this should not happen");
                        break;
                }
                return null;

            }
        }
        public Color ForeColor
        {
            get
            {
                return _forecolor;
            }
            // Stores the color and copies it down to every descendant through their own setters.
            set
            {
                _forecolor = value;

                for (int iPos = 0; iPos < lstEle.Count; iPos++) lstEle.lst[iPos].ForeColor = ForeColor;
            }
        }
        public SolidBrush sbrBackColor_Dull
        {
            get
            {
                return _sbrBackColor_Dull;
            }
        }
        public Color BackColor_Highlight
        {
            get
            {
                return _clrBackColor_Highlight;
            }
            // On a change, rebuilds the brush returned by sbrBackColor_Highlight and marks this
            // element for redraw. Unlike BackColor, the children are not updated.
            set
            {
                if (_clrBackColor_Highlight != value)
                {
                    _clrBackColor_Highlight = value;
                    _sbrBackColor_Highlight = new SolidBrush(_clrBackColor_Highlight);
                    NeedsToBeRedrawn = true;
                }
            }
        }
        public SolidBrush sbrBackColor_Highlight
        {
            get
            {
                return _sbrBackColor_Highlight;
            }
        }
        public Color BackColor
        {
            get
            {
                return _backColor;
            }
            // On a change, rebuilds the brush returned by sbrBackColor_Dull, marks this element
            // for redraw and copies the color to each child. Each child repeats the same for its
            // own children.
            set
            {
                if (_backColor != value)
                {
                    _backColor = value;
                    _sbrBackColor_Dull = new SolidBrush(_backColor);
                    NeedsToBeRedrawn = true;
                    for (int iPos = 0; iPos < lstEle.Count; iPos++) lstEle.lst[iPos].BackColor = BackColor;

                }
            }
        }

        public EventHandler eventDraw
        {
            get
            {
                return _eventDraw;
            }
            set
            {
                _eventDraw = value;
            }
        }

    }
    public class classSweepAndPrune_ElementFind
    {
        public int intStart
        {
            get
            {
                return _intStart;
            }
            set
            {
                if (intStart!=value) {
                    _intStart = value;
                }
            }
        }
        public int intEnd
        {
            get
            {
                return _intEnd;
            }
            set
            {
                if (intEnd!=value)
                {
                    _intEnd = value;
                }
            }
        }

        /// <summary>
        /// Returns a new instance with the same start and end and a new list holding the same
        /// element references. Changing either list leaves the other alone, but the elements
        /// themselves are shared.
        /// </summary>
        public classSweepAndPrune_ElementFind Copy()
        {
            classSweepAndPrune_ElementFind cpy = new classSweepAndPrune_ElementFind();
            cpy.intStart = intStart;
            cpy.intEnd = intEnd;
            cpy.lstElements.AddRange(lstElements);

            return cpy;
        }

        public List<classSweepAndPrune_Element> lstElements = new List<classSweepAndPrune_Element>();

        private int _intStart = 0;
        private int _intEnd = 0;

    }
}
