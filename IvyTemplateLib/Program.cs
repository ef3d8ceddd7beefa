using System;

namespace IvyTemplateLib
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Only constructs an Evaluator; nothing is compiled or run here.
            Evaluator eval = new Evaluator();
        }
    }
}
