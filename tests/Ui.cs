using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace IvyTests
{
    /// <summary>
    /// Runs the tests' window work on one thread of its own, as a WinForms program does; Mono's
    /// X11 driver serves the first window thread, so all tests share it.
    /// </summary>
    static class Ui
    {
        static readonly System.Collections.Concurrent.BlockingCollection<Action> work = new System.Collections.Concurrent.BlockingCollection<Action>();

        static Ui()
        {
            var thread = new Thread(() =>
            {
                foreach (Action action in work.GetConsumingEnumerable())
                    action();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public static void Run(Action action)
        {
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
                throw new Exception(error.Message, error);
        }

        /// <summary>
        /// Takes up a quit that an earlier window's Application.Exit left for this thread, so the
        /// next message loop runs until it is told to end.
        /// </summary>
        public static void TakeUpPendingQuit()
        {
            using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
            {
                timer.Tick += (s, e) => Application.ExitThread();
                timer.Start();
                Application.Run();
                timer.Stop();
            }
        }

        /// <summary>The editor as the program starts it, on the command line's error path.</summary>
        public static void WithEditor(Action<IvyTemplate.frmMain, IvyTemplate.EditorModel> test)
        {
            Run(() =>
            {
                typeof(IvyTemplate.frmMain).Assembly.GetType("IvyTemplate.Program").GetField("InteractiveMode").SetValue(null, false);
                var main = new IvyTemplate.frmMain();
                main.Show();
                Application.DoEvents();
                try
                {
                    test(main, main.toolbox.model);
                }
                finally
                {
                    main.toolbox.model.templateChanged = false;
                    main.Close();
                }
            });
        }

        /// <summary>A file in the tests' temporary folder, written when text is given.</summary>
        public static string Temp(string name, string text = null)
        {
            string dir = Path.Combine(Path.GetTempPath(), "ivytests");
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, name);
            if (text != null)
                File.WriteAllText(file, text);
            return file;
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

        /// <summary>Presses a button of the next file dialog, such as Save.</summary>
        public static void AnswerFileDialog(string button)
        {
            Answer<Form>(f => find(f, button).PerformClick(), f => f.GetType().FullName == "System.Windows.Forms.CommonDialog+DialogForm");
        }

        static Button find(Control parent, string text)
        {
            foreach (Control c in parent.Controls)
            {
                Button b = c as Button != null && c.Text.Replace("&", "") == text ? (Button)c : find(c, text);
                if (b != null)
                    return b;
            }
            return null;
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
