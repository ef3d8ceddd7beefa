using System;
using System.Threading;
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
    }

    [CollectionDefinition("Windows", DisableParallelization = true)]
    public class WindowsCollection { }
}
