using System;
using System.Collections.Generic;
using System.Linq;

namespace SytaNix
{
    /// <summary>
    /// Represents part of a PdfParser, as result of splitting a PDF by top level bookmarks/hierarchical headings
    /// </summary>
    public class Section
    {
        /// <summary>
        /// The id of this part
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// If parts are organized hierarhically, this properties holds a reference to the parent part ID
        /// </summary>
        public int ParentID { get; set; }

        /// <summary>
        /// The header text if available
        /// </summary>
        public Token Token { get; set; }

        /// <summary>
        /// The start index in the Tokens list of the parser
        /// </summary>
        public int StartIndex { get; set; }

        /// <summary>
        /// The end index in the Tokens list
        /// </summary>
        public int EndIndex { get; set; }

        /// <summary>
        /// Returns the level of the heading in the hierarchy, if they are organized hierarchically
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// Returns the text of the Token
        /// </summary>
        public string Text
        {
            get
            {
                return Token.Text;
            }
        }

        /// <summary>
        /// Returns the X coordinate of the Token
        /// </summary>
        public float X { get { return Token.X; } }
        /// <summary>
        /// Returns the Y coordinate of the Token
        /// </summary>
        public float Y { get { return Token.Y; } }
        /// <summary>
        /// Returns the width of the Token
        /// </summary>
        public float Width { get { return Token.Width; } }
        /// <summary>
        /// Returns the height of the Token
        /// </summary>
        public float Height { get { return Token.Height; } }
        /// <summary>
        /// Returns the font of the Token
        /// </summary>
        public string Font { get { return Token.Font; } }
        /// <summary>
        /// Returns the Bold flag of the Token
        /// </summary>
        public bool Bold { get { return Token.Bold; } }
        /// <summary>
        /// Returns the Italic flag of the Token
        /// </summary>
        public bool Italic { get { return Token.Italic; } }

        /// <summary>
        /// Returns the page of the Token
        /// </summary>
        public int Page { get { return Token.Page; } }
        public short DataType { get { return Token.DataType; } }

        internal PdfParser BaseParser { get; set; }

        /// <summary>
        /// Excluded from runtime serialization, so after deserialization it stays null until
        /// assigned. Next, Prev, Parent, Children and Siblings all need it.
        /// </summary>
        [NonSerialized]
        private List<Section> _BaseCollection;
        internal List<Section> BaseCollection
        {
            get
            {
                return _BaseCollection;
            }
            set { _BaseCollection = value; }
        }

        public override string ToString()
        {
            return Text ?? "";
        }

        /// <summary>
        /// Parses the part as a complete PdfParser object
        /// </summary>
        /// <returns></returns>
        public PdfParser Parse()
        {
            return BaseParser.Subset(StartIndex, EndIndex);
        }

        public Section Next
        {
            // First throws when no later section shares this level. The result is the first match
            // in collection order.
            get { return BaseCollection.First(x => x.ID > ID && x.Level == Level); }
        }

        public Section Prev
        {
            // Last throws when no earlier section shares this level.
            get { return BaseCollection.Last(x => x.ID < ID && x.Level == Level); }
        }

        /// <summary>
        /// Returns the parent/higher level Section
        /// </summary>
        public Section Parent
        {
            // First throws when no section has ParentID as its ID.
            get { return BaseCollection.First(x => x.ID == ParentID); }
        }

        /// <summary>
        /// Returns a lis of child sections
        /// </summary>
        public List<Section> Children
        {
            // A section whose ParentID is its own ID is never listed as its own child.
            get { return BaseCollection.Where(x => x.ParentID == ID && x.ParentID != x.ID).ToList(); }
        }

        /// <summary>
        /// Returns a list of section that have the same parent
        /// </summary>
        public List<Section> Siblings
        {
            // Includes this section itself, since its own ParentID always matches.
            get { return BaseCollection.Where(x => x.ParentID == ParentID).ToList(); }
        }

        public PdfParser Filter()
        { 
            return BaseParser.FilterSections(this);
        }
    }
}
