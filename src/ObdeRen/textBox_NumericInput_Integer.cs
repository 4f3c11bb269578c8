using System;
using System.Windows.Forms;

namespace ObdeRen
{
    /// <summary>
    /// TextBox that accepts whole numbers only, kept between Min and Max
    /// </summary>
    public class textBox_NumericInput_Integer : TextBox
    {
        #region Min / Max
        public int Min { get; set; } = int.MinValue;
        public int Max { get; set; } = int.MaxValue;
        #endregion

        #region Value
        /// <summary>
        /// the number in the text, clamped to Min..Max (an empty text counts as 0)
        /// </summary>
        public int Value
        {
            get
            {
                // TryParse sets 0 on failure, so an empty text, a lone "-", or a number too long
                // for a long all count as 0 before clamping. With Min = 1, empty text reads as 1.
                long lngValue = 0;
                long.TryParse(Text, out lngValue);
                // Parsing as a long lets "3000000000" clamp to Max instead of failing as an int.
                return Clamp(lngValue);
            }
            set
            {
                // Text is only rewritten when the clamped value differs, which avoids a
                // TextChanged that would change nothing.
                if (Clamp(value) != Value) Text = Clamp(value).ToString();
            }
        }

        int Clamp(long lngValue)
        {
            if (lngValue < Min) lngValue = Min;
            if (lngValue > Max) lngValue = Max;
            return (int)lngValue;
        }
        #endregion

        #region input filter
        /// <summary>
        /// keeps only digits (and a leading minus sign when Min is negative) of whatever is typed or pasted
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            string strText = Text;
            string strClean = "";
            for (int i = 0; i < strText.Length; i++)
            {
                char c = strText[i];
                // A minus sign survives only as the first kept character, and only when Min is
                // negative.
                if ((c >= '0' && c <= '9') || (c == '-' && strClean.Length == 0 && Min < 0))
                    strClean += c;
            }
            if (strClean != strText)
            {
                // Moves the caret back by the number of characters removed. For example, typing
                // "a" into "12" gives "12a" with the caret at 3; the cleaned "12" puts it at 2,
                // never below 0.
                int intSelectionStart = SelectionStart - (strText.Length - strClean.Length);
                // Assigning Text re-enters this method with clean text, which then reaches base.
                // Returning here keeps TextChanged from firing for the unfiltered text.
                Text = strClean;
                SelectionStart = intSelectionStart > 0 ? intSelectionStart : 0;
                return;
            }
            base.OnTextChanged(e);
        }
        #endregion
    }
}
