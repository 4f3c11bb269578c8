/*
 * Shifts each character of a text along the fixed table conValidChar by the table position of the
 * key character at the same place, with the key repeating over the text. Encrypt shifts back and
 * Decrypt shifts forward, so each undoes the other.
 */
using System;
using System.Linq;

namespace Wordinator
{
    public class classEncryption
    {
        const string conValidChar = " !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~" +
                                         "\x7F" +
                                         "¤¥¦§¨©ª«¬\u00AD®¯°±²³´µ¶·¸¹º»¼½¾¿ÀÁÂÃÄÅÆÇÈÉÊËÌÍÎÏÐÑÒÓÔÕÖ×ØÙÚÛÜÝÞßàáâãäåæçèéêëìíîïðñòóôõö÷øùúûüýþÿ"
            ;

        private static string Encrypt(string strText, string strKey, int intDir)
        {
            string strReturn = "";
            if (strKey.Length == 0)
                strReturn = strText;
            else
            {
                for (int intI = 0; (intI <= (strText.Length - 1)); intI++)
                {
                    char cText = strText[intI];
                    int intIndexText = conValidChar.IndexOf(cText);

                    char cKey = strKey[intI % strKey.Length];
                    int intIndexKey = conValidChar.IndexOf(cKey);

                    // Only the sign of intDir matters. Example with table length L, text index 5
                    // and key index 3: Encrypt gives (5 - 3 + L) % L = 2, and Decrypt gives (2 + 3
                    // + L) % L = 5.
                    int intIndexEncoded = (intIndexText + ((intIndexKey * intDir) / Math.Abs(intDir)) + conValidChar.Length) % (conValidChar.Length);
                    // Characters missing from the table are copied unchanged, and an empty key
                    // returns the text as it is.
                    cText = Enumerable.Contains(conValidChar, cText) ? conValidChar[intIndexEncoded] : cText;
                    strReturn = strReturn + cText;
                }
            }
            return strReturn;
        }

        public static string Decrypt(string strText, string strKey)
        {
            return Encrypt(strText, strKey, 1);
        }

        public static string Encrypt(string strText, string strKey)
        {
            return Encrypt(strText, strKey, -1);
        }
    }
}
