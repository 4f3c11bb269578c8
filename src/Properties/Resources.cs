/*
 * Loads the program's embedded pictures on demand from manifest resources of the executing
 * assembly, named by a fixed prefix plus the file name. Each public property passes its own name
 * to Bitmap_Get or Icon_Get. These add the .png or .ico extension and open the data through
 * ResourceStream. Every read decodes a new object that the caller owns, so repeated reads of one
 * property each cost a fresh stream read.
 */
using System.Drawing;
using System.IO;
using System.Reflection;

namespace Wordinator.Properties
{
    /// <summary>
    /// the program's pictures: manifest resources "Wordinator.Resources.(file name)" embedded from src/Resources/
    /// </summary>
    public class Resources
    {
        #region loaders
        /// <summary>
        /// Manifest resource names are case-sensitive, so each property name must match its
        /// embedded file name exactly; GetManifestResourceStream returns null when no resource has
        /// the name.
        /// </summary>
        static Stream ResourceStream(string strFilename)
        {
            return Assembly.GetExecutingAssembly().GetManifestResourceStream("Wordinator.Resources." + strFilename);
        }

        static Bitmap Bitmap_Get(string strName)
        {
            using (Stream stream = ResourceStream(strName + ".png"))
            using (Bitmap bmp = new Bitmap(stream))
            {
                // A Bitmap read from a stream needs that stream open for its lifetime, so this
                // copy lets both the stream and the temporary bitmap be disposed on return.
                return new Bitmap(bmp);
            }
        }

        static Icon Icon_Get(string strName)
        {
            using (Stream stream = ResourceStream(strName + ".ico"))
            {
                return new Icon(stream);
            }
        }
        #endregion

        #region splash, trash bin
        /// <summary>
        /// Each read calls the loader again and returns a new object; reading Words twice decodes
        /// Words.png twice.
        /// </summary>
        public static Bitmap Words => Bitmap_Get("Words");
        /// <summary>
        /// The only icon here: it loads TrashBin.ico, while the two TrashBin_ bitmaps load .png
        /// files.
        /// </summary>
        public static Icon TrashBin => Icon_Get("TrashBin");
        public static Bitmap TrashBin_Dull => Bitmap_Get("TrashBin_Dull");
        public static Bitmap TrashBin_Highlight => Bitmap_Get("TrashBin_Highlight");
        #endregion

        #region keyboard
        /// <summary>
        /// Property names, capitalisation included, double as file names: Keyboard_BLUE reads
        /// Wordinator.Resources.Keyboard_BLUE.png.
        /// </summary>
        public static Bitmap Keyboard_BLANK => Bitmap_Get("Keyboard_BLANK");
        public static Bitmap Keyboard_Main => Bitmap_Get("Keyboard_Main");
        public static Bitmap Keyboard_SOURCE => Bitmap_Get("Keyboard_SOURCE");
        public static Bitmap Keyboard_BLUE => Bitmap_Get("Keyboard_BLUE");
        public static Bitmap Keyboard_Turquoise => Bitmap_Get("Keyboard_Turquoise");
        public static Bitmap Keyboard_PINK => Bitmap_Get("Keyboard_PINK");
        public static Bitmap Keyboard_GREEN => Bitmap_Get("Keyboard_GREEN");
        public static Bitmap Keyboard_Bright_GREEN => Bitmap_Get("Keyboard_Bright_GREEN");
        public static Bitmap Keyboard_YELLOW => Bitmap_Get("Keyboard_YELLOW");
        public static Bitmap Keyboard_Orange => Bitmap_Get("Keyboard_Orange");
        public static Bitmap Keyboard_Red => Bitmap_Get("Keyboard_Red");
        #endregion

        #region note pilot buttons
        /// <summary>
        /// Pictures in this region come in idle and highlighted pairs, each a separate resource
        /// loaded on every read.
        /// </summary>
        public static Bitmap NotePilot_Button_Up => Bitmap_Get("NotePilot_Button_Up");
        public static Bitmap NotePilot_Button_Up_Highlight => Bitmap_Get("NotePilot_Button_Up_Highlight");
        public static Bitmap NotePilot_Button_Down => Bitmap_Get("NotePilot_Button_Down");
        public static Bitmap NotePilot_Button_Down_Highlight => Bitmap_Get("NotePilot_Button_Down_Highlight");
        public static Bitmap NotePilot_Button_EditMain => Bitmap_Get("NotePilot_Button_EditMain");
        public static Bitmap NotePilot_Button_EditMain_Highlight => Bitmap_Get("NotePilot_Button_EditMain_Highlight");
        public static Bitmap NotePilot_Button_Enum => Bitmap_Get("NotePilot_Button_Enum");
        public static Bitmap NotePilot_Button_Enum_Highlight => Bitmap_Get("NotePilot_Button_Enum_Highlight");
        public static Bitmap NotePilot_Button_FileValid_True => Bitmap_Get("NotePilot_Button_FileValid_True");
        public static Bitmap NotePilot_Button_FileValid_True_Highlight => Bitmap_Get("NotePilot_Button_FileValid_True_Highlight");
        public static Bitmap NotePilot_Button_FileValid_False => Bitmap_Get("NotePilot_Button_FileValid_False");
        public static Bitmap NotePilot_Button_FileValid_False_Highlight => Bitmap_Get("NotePilot_Button_FileValid_False_Highlight");
        public static Bitmap btnNotes_Lock_open_idle => Bitmap_Get("btnNotes_Lock_open_idle");
        public static Bitmap btnNotes_Lock_open_highlight => Bitmap_Get("btnNotes_Lock_open_highlight");
        public static Bitmap btnNotes_Lock_closed_idle => Bitmap_Get("btnNotes_Lock_closed_idle");
        public static Bitmap btnNotes_Lock_closed_highlight => Bitmap_Get("btnNotes_Lock_closed_highlight");
        #endregion

        #region word map scroll bar
        /// <summary>
        /// The scroll bar arrows follow the same idle and _Highlight pairing.
        /// </summary>
        public static Bitmap vScrBar_Arrow_Up => Bitmap_Get("vScrBar_Arrow_Up");
        public static Bitmap vScrBar_Arrow_Up_Highlight => Bitmap_Get("vScrBar_Arrow_Up_Highlight");
        public static Bitmap vScrBar_Arrow_Down => Bitmap_Get("vScrBar_Arrow_Down");
        public static Bitmap vScrBar_Arrow_Down_Highlight => Bitmap_Get("vScrBar_Arrow_Down_Highlight");
        #endregion
    }
}
