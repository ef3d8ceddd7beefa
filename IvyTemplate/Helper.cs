using System.Drawing;
using System.Windows.Forms;

namespace IvyTemplate
{
    public static class Helper
    {
        /// <summary>Shows a form, owned by another, in the middle of the screen.</summary>
        public static void ShowAtScreenCenter(Form owner, Form form)
        {
            form.StartPosition = FormStartPosition.CenterScreen;
            form.Show(owner);
        }

        /// <summary>Makes a form a fixed dialog of the given client size, centred on its parent.</summary>
        public static void SetDialogStyle(Form form, int width, int height)
        {
            form.ClientSize = new Size(width, height);
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterParent;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
        }
    }
}
