/*
 * Declares the shared enumerations of the Wordinator namespace as plain named values with no
 * behavior. Members have no explicit values, so each is numbered from 0 in declaration order.
 * Inserting, removing or reordering a member shifts the numbers of the members after it and
 * changes the meaning of any value held as an integer. Several enums end with a _num-style member
 * that equals the count of the members before it.
 */
namespace Wordinator
{
    public enum enuClause_Types {

        Word,
        subClause,
        Sentence,
        Paragraph,
        Verse,
        SelectedText
    }

    /// <summary>
    /// _numColumnGrab is 3, the count of Idle, Left and Right, and is not itself a grab state.
    /// </summary>
    public enum enuColumnGrab
    {
        Idle,
        Left,
        Right,
        _numColumnGrab
    };

    /// <summary>
    /// Directions run clockwise from North in 45-degree steps, so the value times 45 gives the
    /// bearing: East is 2, or 90 degrees, and NorthWest is 7, or 315.
    /// </summary>
    public enum enuCompass
    {
        North,
        NorthEast,
        East,
        SouthEast,
        South,
        SouthWest,
        West,
        NorthWest
    };

    /// <summary>
    /// _numCursors is 36, one past OrderOfMagnitude_100, so it can size an array with one slot per
    /// cursor.
    /// </summary>
    public enum enuCursors
    {
        Blank,
        Arrow,
        Hand,
        MagnifyingGlass,
        HSplit,
        VSplit,
        MouseWheel,
        MouseWheel_MultiPanelSearch_SetSequential,
        MouseWheel_MultiPanelSearch_SetSingle,
        Expand_White,
        Collapse_White,
        Expand_Black,
        Collapse_Black,
        Expand_Green,
        Collapse_Green,
        Expand_Blue,
        Collapse_Blue,
        Garbage,
        MoveWord_Left,
        MoveWord_Right,
        RecallWord,
        SwapWord,
        InsertWord,
        ViewDefinition,
        Capitalize,
        SearchWordAnalyzer,
        WordAnalyzer_FindPrev,
        WordAnalyzer_FindNext,
        WordAnalyzer_Highlight,
        WordAnalyzer_Select,
        MemoryRestore_Store,
        MemoryRestore,
        Idle,
        OrderOfMagnitude_1,
        OrderOfMagnitude_10,
        OrderOfMagnitude_100,
        _numCursors
    };

    /// <summary>
    /// Sub frames take 0 to 3 and Add frames take 4 to 7, so each Add member equals its Sub
    /// counterpart plus 4: Add_FlashOn is 5 and Sub_FlashOn is 1.
    /// </summary>
    public enum enuDefinedWords_AnimationFrameTypes
    {
        Sub_InitialFrame,
        Sub_FlashOn,
        Sub_FlashOff,
        Sub_FinalFrame,
        Add_InitialFrame,
        Add_FlashOn,
        Add_FlashOff,
        Add_FinalFrame
    };

    public enum enuFeatureHighlightSelections
    {
        idle,
        WordAnalyzer,
        DefinitionTracker
    };

    public enum enuFileDataTypes
    {
        heading,
        content,
        _num
    };

    public enum enuFileExtensions
    {
        txt,
        rtf,
        _num
    };

    /// <summary>
    /// Unlike the other enums here it is internal, so it is visible only inside this assembly; _num
    /// is 6.
    /// </summary>
    internal enum enuFontDetails
    {
        FamilyName,
        Height,
        Bold,
        Underline,
        Italic,
        StrikeOut,
        _num
    }

    public enum enuGraphics_Lines
    {
        Straight,
        Squiggle,
        Circle
    };

    /// <summary>
    /// none is 0, so the default value of an enuHighlightStyle field is none.
    /// </summary>
    public enum enuHighlightStyle
    {
        none,
        underMouse,
        Visible,
        EditNote,
        FocusedRTX,
        POV_Highlight,
        SearchResult
    };

    public enum enuKeyCombo
    {
        Idle,
        C_Control,
        S_Shift,
        A_Alt,
        CA_DefinitionTracker,
        SC_SearchResults,
        SA_WordAnalyzer,
        CSA_Highlights,
        _num
    }

    public enum enuLanguages
    {
        English,
        _numLanguages
    }

    public enum enuMouseClickAction
    {
        Idle,
        InsertWord,
        ReplaceWord,
        ScrollHighlightClause,
        DisplayDefinition,
        Delete,
        SearchWordAnalyzer,
        MoveCursor_UpDown,
        MoveCursor_LeftRight,
        MoveLine_UpDown,
        MoveLine_LeftRight,
        MoveWord_LeftRight,
        _num
    }

    public enum enuMultiWordSearchTypes
    {
        none,
        Sequential,
        Single
    };

    public enum enuNoteType
    {
        Note,
        Backup,
        SearchResult,
        Root,
        Folder,
        _numNoteType
    };

    public enum enuNotesButtons
    {
        ChapterNumber,
        Date,
        Time,
        Title,
        POV,
        WordCount
    };

    public enum enuNotesFieldTypes
    {
        Title,
        Year,
        Month,
        Day,
        Hour,
        Minute,
        ChapterNumber,
        POV,
        Path,
        CompletionLevel,
        WordCount
    }

    public enum enuNovelFromatter_Fields
    {
        ChapterNumber,
        Title,
        Date,
        Time,
        POV
    }

    public enum enuPanelEditor_AnimationTypes
    {
        ring_Expand,
        ring_Collapse,
        circle,
        clickRing,
        ScreenBreak,
        MemRes,
        TextCollapse,
        TextScroll,
    }

    public enum enuPopUpDelayTime
    {
        One_Second,
        Three_Seconds,
        Five_Seconds,
        Ten_Seconds,
        RightMouse_Click,
        _numPopUpDelayTime
    }

    public enum enuSearchProgress
    {
        idle,
        Clear_Old_Searches_Result_Data,
        Transferring_Full_Search_Results_To_Normal_List,
        Sorting_Search_Results,
        Display,
        Done,
        _num
    }

    public enum enuSearchRequestor
    {
        main,
        PolishTable,
        DefinitionContentSearch,
        definition_Hover,
        definition_Click,
        clipboard,
        DefinitionPort_Heading_Click,
        DefinitionPort_Click,
        PopUp,
        _num
    }

    /// <summary>
    /// Not_Searched is 0, so a default enuSearchType means not searched; _num is 4.
    /// </summary>
    public enum enuSearchType
    {
        Not_Searched,
        Heading,
        Content,
        Both_Heading_And_Content,
        _num
    }

    /// <summary>
    /// Members are listed alphabetically by name, so adding a tab page in that order renumbers
    /// every member after it.
    /// </summary>
    public enum enuTabPages
    {
        AnimationEditor,
        CapitalizedWords,
        Content_Search,
        Debugger,
        Definition_Tracker,
        DefPorts,
        EditRecall,
        Encryption,
        File_Explorer,
        FindReplace,
        Keyboard,
        Map,
        Memory_Restore,
        MessageScroll,
        NovelFormatter,
        PolishTable,
        rhymish,
        Words_Never_Searched,
        Word_Analyzer
    };

    /// <summary>
    /// none is 3, not 0, so an unassigned or default enuUserType value is guest rather than none;
    /// _num is 7.
    /// </summary>
    public enum enuUserType
    {
        guest,
        personal,
        developer,
        none,
        viewer,
        hacker,
        administrator,
        _num
    }

    public enum enuWUC_Delete_CharTypes
    {
        Space,
        LetterOrNumeral,
        Other
    }

    /// <summary>
    /// Each member pairs two enuWUC_Delete_CharTypes initials (S Space, L LetterOrNumeral, O
    /// Other), and its value is 3 times the first type plus the second: LO is 3*1+2 = 5, and OS is
    /// 3*2+0 = 6.
    /// </summary>
    public enum enuWUC_Delete_Combs
    {
        SS, // 0
        SL, // 1
        SO, // 2
        LS, // 3
        LL, // 4
        LO, // 5
        OS, // 6
        OL, // 7
        OO  // 8
    }
}
