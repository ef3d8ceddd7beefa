/*
 * An exception type for parser failures that can also carry a sequence name and a list of history
 * strings; both fields stay null unless the three-argument constructor sets them.
 */
using System;
using System.Collections.Generic;

namespace SytaNix
{
    public class ParserException : Exception
    {
        public string SequenceName; //primarly for debugging.
        public List<string> ParsingHistory; //primarly for debugging.

        public ParserException()
        {
        }

        public ParserException(string message) : base(message)
        {
        }

        /// <summary>
        /// This constructor stores the caller's list reference itself, not a copy, so later changes
        /// the caller makes to that list show up in ParsingHistory.
        /// </summary>
        public ParserException(string message, string sequenceName, List<string> parsingHistory) : base(message)
        {
            this.SequenceName = sequenceName;
            this.ParsingHistory = parsingHistory;
        }

        public ParserException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
