using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Wordinator.Tests
{
    public class ShellTests
    {
        static string Layout()
        {
            return UI.Do(() => string.Join(" | ", formWordinator.lstColumns.Select(grbColumn =>
                        grbColumn.Width + ":" + string.Join("/", new[] { grbColumn.spl.panel1, grbColumn.spl.panel2 }.Select(pnl =>
                            string.Join(",", ((TabControl)pnl.Controls[0]).TabPages.Cast<TabPage>().Select(tbPg => tbPg.Text))))))
                   + " @ " + formWordinator.instance.Bounds);
        }

        static string StartAndClose(string strFolder)
        {
            UI.Start(strFolder);
            string strLayout = Layout();
            UI.Close();
            return strLayout;
        }

        [Fact]
        public void Start_InAnEmptyFolder_PlacesEveryTabPage_AndTheNextStartKeepsTheLayout()
        {
            string strFolder = UI.NewFolder();
            string strFirst = App.Run(StartAndClose, strFolder);
            foreach (string strPage in Enum.GetNames(typeof(enuTabPages)).Where(str => !str.StartsWith("_")))
                Assert.Contains(strPage, strFirst);
            Assert.True(File.Exists(Path.Combine(strFolder, "tabLoadInfo.xml")));
            Assert.True(File.Exists(Path.Combine(strFolder, "formSave_SzLoc.txt")));

            Assert.Equal(strFirst, App.Run(StartAndClose, strFolder));
        }
    }
}
