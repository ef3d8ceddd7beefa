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
    }
}
