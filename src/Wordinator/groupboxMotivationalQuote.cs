using System.Windows.Forms;

namespace Wordinator
{
    public class groupboxMotivationalQuote : GroupBox
    {
        /// <summary>
        /// user preference : show a motivational quote when the program starts (formSave_MotivationalQuoteToggle.txt)
        /// </summary>
        public static bool AppearAtLaunch { get; set; } = false;
    }
}
