namespace IxnoBex
{
    /// the text and tool-tip of one sweep-and-prune element in one UI language
    public class classUILanguage_Element
    {
        public string Text = "";
        public string Tip = "";
    }
}
