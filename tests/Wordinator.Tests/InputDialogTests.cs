using System;
using System.Windows.Forms;
using ObdeRen;
using Wordinator;
using Xunit;

namespace Wordinator.Tests
{
    public class InputDialogTests
    {
        [Fact]
        public void GetInteger_GivesBackTheNumberTyped_AndRefusesOtherCharacters()
        {
            using (form_GetInteger frm = new form_GetInteger("Number", 7))
            {
                int intCompleted = 0;
                frm._eventCompleted = (s, e) => intCompleted++;
                TextBox txt = (TextBox)frm.Controls[0];
                Assert.Equal("7", txt.Text);

                txt.Text = "4x2";
                Assert.Equal("42", txt.Text);
                UI.Raise(txt, "OnKeyDown", new KeyEventArgs(Keys.Return));
                Assert.Equal(1, intCompleted);
                Assert.Equal(42, frm.Value);
            }
        }

        [Fact]
        public void Encryption_DecryptsWithTheSamePasswordOnly()
        {
            string strPlain = "This is a valid Administrator Password";
            string strCipher = classEncryption.Encrypt(strPlain, "s3cret");
            Assert.NotEqual(strPlain, strCipher);
            Assert.Equal(strPlain, classEncryption.Decrypt(strCipher, "s3cret"));
            Assert.NotEqual(strPlain, classEncryption.Decrypt(strCipher, "other"));
            Assert.Equal(strPlain, classEncryption.Encrypt(strPlain, ""));
        }
    }
}
