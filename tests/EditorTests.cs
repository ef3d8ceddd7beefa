using System;
using System.Linq;
using System.Windows.Forms;
using IvyTemplate;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace IvyTests
{
    [Collection("Windows")]
    public class EditorTests
    {
        [Fact]
        public void MainWindowOpensWithItsDockedPanes()
        {
            Ui.Run(() =>
            {
                Exception error = null;
                Application.ThreadException += (s, e) => error = e.Exception;
                var main = new frmMain();
                main.Show();
                Application.DoEvents();
                Assert.Null(error);
                Assert.Equal(DockState.DockLeft, main.templateTree.DockState);
                Assert.True(main.templateTree.Visible);
                main.Close();
            });
        }
    }
}
