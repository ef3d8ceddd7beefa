using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace IvyTests
{
    /// <summary>Runs a test's window work on a thread of its own, as a WinForms program does.</summary>
    static class Ui
    {
        public static void Run(Action action)
        {
            Exception error = null;
            var thread = new Thread(() =>
            {
                try { action(); }
                catch (Exception e) { error = e; }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null)
                throw new Exception(error.Message, error);
        }

        /// <summary>Answers the next dialog of type T that opens, as a user would.</summary>
        public static void Answer<T>(Action<T> answer, Func<T, bool> match = null) where T : Form
        {
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (match == null || match(f)));
                if (form == null)
                    return;
                timer.Stop();
                answer(form);
            };
            timer.Start();
        }

        public static void AnswerMessageBox(DialogResult result)
        {
            Answer<Form>(f => f.DialogResult = result, f => f.GetType().Name == "MessageBoxForm");
        }

        /// <summary>A form's control, as the designer named it.</summary>
        public static T Get<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        /// <summary>Runs a form's event handler, as its button or menu item does.</summary>
        public static void Click(object owner, string handler)
        {
            owner.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(owner, new object[] { null, EventArgs.Empty });
        }
    }

    [CollectionDefinition("Windows", DisableParallelization = true)]
    public class WindowsCollection { }
}
