/*
 * Holds a piece of page text with its position, size, font style, page, data-type code and colour,
 * and makes it serializable by both MessagePack and protobuf under the same numeric keys 1 to 12.
 * Operators treat a token as its Text. Equality and hashing compare Text; arithmetic and ordering
 * parse Text with ToNumber; implicit conversions yield that number or the string. Geometric work
 * (overlap, ratio, inline combine, splitting) is delegated to TokenUtils. Next and Prev only move
 * through a list after SetBaseCollection has been called and Index holds the token's position in
 * that same list.
 */
using System;
using System.Drawing;

namespace SytaNix
{
	using Image = System.Drawing.Image;
	using ProtoBuf;
    using System.Collections.Generic;

    [MessagePack.MessagePackObject(false)]
    [ProtoContract]
    public class Token
	{
	    [MessagePack.Key(1)]
	    [ProtoMember(1)] public Single X;
	    
	    
	    [MessagePack.Key(2)]
	    [ProtoMember(2)] public Single Y;
            [MessagePack.Key(3)]
	    [ProtoMember(3)] public Single Width;
            [MessagePack.Key(4)]
	    [ProtoMember(4)] public Single Height;
            [MessagePack.Key(5)]
	    [ProtoMember(5)] public string Text; 
            [MessagePack.Key(6)]
	    [ProtoMember(6)] public string Font;
            [MessagePack.Key(7)]
	    [ProtoMember(7)] public bool Bold;
            [MessagePack.Key(8)]
	    [ProtoMember(8)] public bool Italic;
            [MessagePack.Key(9)]
	    [ProtoMember(9)] internal bool IsUnique;
            [MessagePack.Key(10)]
	    [ProtoMember(10)] public int Page;
            [MessagePack.Key(11)]
	    [ProtoMember(11)] public short DataType; //string,int,decimal,date,time,datetime, currency
            /// <summary>
            /// Colour flags exposed below are read straight from this value, so Color must be set
            /// before Black, White or Grey are read.
            /// </summary>
            [MessagePack.Key(12)]
	    [ProtoMember(12)] public IvyColor Color;
	    
	    
            [MessagePack.IgnoreMember]
		public bool Black
        {
            get { return Color.Black; }
        }
        [MessagePack.IgnoreMember]
        public bool White
		{
			get { return Color.White; }
		}
        [MessagePack.IgnoreMember]
        public bool Grey
		{
			get { return Color.Grey; }
		}
        /// <summary>
        /// Active and Index carry no ProtoMember and are ignored by MessagePack, so neither
        /// survives a serialization round trip; Active comes back true and Index zero.
        /// </summary>
        [MessagePack.IgnoreMember]
        public bool Active = true;

		[MessagePack.IgnoreMember]
		public int Index;

		/// <summary>
		/// The neighbour list is excluded from serialization, so a deserialized token must be given
		/// its list again before Next or Prev can move.
		/// </summary>
		[NonSerialized]
		private List<Token> BaseCollection;
		
		public void SetBaseCollection(List<Token> baseCollection)
		{
			BaseCollection = baseCollection;
		}

		
		public override string ToString() 
        {
            // Null Text prints as an empty string rather than throwing.
            return Text ?? "";
        }
      
        
        public static Token operator & (Token t1, Token t2)
        {
            return TokenUtils.combineInline(t1, t2);
        }
		
		public static Token operator + (Token t1, Token t2)
        { 
	        // Each arithmetic operator returns a copy of t1 whose Text is cleared, and fills Text
	        // only when both operands parse. If either ToNumber result is null, the copy keeps
	        // empty Text instead of throwing.
	        if (t1 == null || t2 == null) return null;
			var newtoken = t1.Copy();
			newtoken.Text = "";

	        var number1 = t1.Text.ToNumber();
			var number2 = t2.Text.ToNumber();
			if (number1 == null || number2 == null) return newtoken;
	        // Both values are nullable here, so the lifted operator applies and ToString renders
	        // the computed number.
	        newtoken.Text = (number1 + number2).ToString();
			return newtoken;
		}

		public static Token operator - (Token t1, Token t2)
		{  
			if (t1 == null || t2 == null) return null;
			var newtoken = t1.Copy();
			newtoken.Text = "";

			var number1 = t1.Text.ToNumber();
			var number2 = t2.Text.ToNumber();
			if (number1 == null || number2 == null) return newtoken;
	        newtoken.Text =  (number1 - number2).ToString();
			return newtoken;
		}
        
        public static Token operator * (Token t1, Token t2)
	    {  
		    if (t1 == null || t2 == null) return null;
		    var newtoken = t1.Copy();
		    newtoken.Text = "";

		    var number1 = t1.Text.ToNumber();
		    var number2 = t2.Text.ToNumber();
		    if (number1 == null || number2 == null) return newtoken;
		    newtoken.Text =  (number1 * number2).ToString();
		    return newtoken;
	    }
        
        public static Token operator / (Token t1, Token t2)
	    {  
		    if (t1 == null || t2 == null) return null;
		    var newtoken = t1.Copy();
		    newtoken.Text = "";

		    var number1 = t1.Text.ToNumber();
		    var number2 = t2.Text.ToNumber();
		    if (number1 == null || number2 == null) return newtoken;
		    newtoken.Text =  (number1 / number2).ToString();
		    return newtoken;
	    }

	    public static bool operator == (Token t1, Token t2)
        { 
	        // Two nulls compare equal; one null against a token compares unequal; otherwise only
	        // Text is compared, ignoring position, font and page.
	        if (object.ReferenceEquals(t1, t2))
		        return true;
		    if ((object) t1 == null || (object) t2 == null)
			    return false;
	        return t1.Text == t2.Text;
        }
		
		public static bool operator == (Token t1, string s)
        {
	        // ReferenceEquals between a token and a string can only be true when both are null.
	        if (object.ReferenceEquals(t1, s))
		        return true;
		    if ((object)t1 == null || s == null)
			    return false;
	        return t1.Text == s;
        }
		
	    public static bool operator != (Token t1, Token t2) { return !(t1 == t2); }

	    public static bool operator != (Token t1, string s) { return !(t1 == s); }
        	
	    public static bool operator > (Token t1, Token t2)
	    { 
			// Unlike the arithmetic operators, ordering has no null-operand guard and throws when
			// either Text does not parse, so callers must check numeric content first.
			var number1 = t1.Text.ToNumber();
			var number2 = t2.Text.ToNumber();
			if (number1 == null || number2 == null) throw new Exception("operator > is not defined for string");
			return number1 > number2;
		}

	    public static bool operator < (Token t1, Token t2)
	    { 
			var number1 = t1.Text.ToNumber();
			var number2 = t2.Text.ToNumber();
			if (number1 == null || number2 == null) throw new Exception("operator < is not defined for string");
			return number1 < number2;
		}

	    public static bool operator >= (Token t1, Token t2)
	    { 
			var number1 = t1.Text.ToNumber();
			var number2 = t2.Text.ToNumber();
			if (number1 == null || number2 == null) throw new Exception("operator >= is not defined for string");
			return number1 >= number2;
		}
        
	    public static bool operator <= (Token t1, Token t2)
	    { 
			var number1 = t1.Text.ToNumber();
			var number2 = t2.Text.ToNumber();
			if (number1 == null || number2 == null) throw new Exception("operator <= is not defined for string");
			return number1 <= number2;
		}
        
    	public bool Equals(Token t)
        {
	        if (t == null) return false;
	        // Equality by Text matches the operators and GetHashCode, keeping tokens with equal
	        // Text in the same hash bucket.
	        return Text.Equals(t.Text);
        }
        
		public override bool Equals(object o)
        {
			if (o == null) return false;
			// Exact type match is required, so an instance of a derived type never equals a base
			// Token with the same Text.
			if (o.GetType() != this.GetType())
				return false;
	        Token t = o as Token;
	        return Text.Equals(t.Text);
        }
        
        public override int GetHashCode() { return Text.GetHashCode(); }

        /// <summary>
        /// Each numeric conversion casts the nullable ToNumber result, which throws when Text does
        /// not parse.
        /// </summary>
        public static implicit operator long(Token t) { return (long)t.Text.ToNumber(); }
        
        public static implicit operator float(Token t) { return (float)t.Text.ToNumber(); }
        
        public static implicit operator double(Token t) { return (double)t.Text.ToNumber(); }
        
        public static implicit operator int(Token t) { return (int)t.Text.ToNumber(); }
        
        public static implicit operator string(Token t) { return t.Text; }
        
        

       /// <summary>
       /// A database null becomes a blank token with default fields, except Active, which starts
       /// true.
       /// </summary>
       public static explicit operator Token (DBNull value) { return new Token(); }

		public bool Overlap(Token t, float imprecision = 1f)//for self referencing
		{ 
			return TokenUtils.overlap(this, t, imprecision);
		}
		
		/// <summary>
		/// Retrurns ratio of <paramref name="t"/>'s area that overlaps with calling instance
		/// </summary>
		/// <param name="t"></param>
		/// <returns></returns>
		public double OverlapRatio(Token t)//for self referencing
		{
			return TokenUtils.overlapRatio(this, t);
		}
		
		/// <summary>
		/// Creates a graphical average of two tokens
		/// </summary>
		/// <param name="t"></param>
		/// <returns></returns>
		public Token Combine(Token t)//for self referencing
		{
			return TokenUtils.combineInline(this, t);
		} 

		/// <summary>
		/// Only works with char sequences that do not occur at the end of the string. 
		/// 
		/// ExcludePattern functinality can be replaced with this, but the string
		/// it's chopping has to acknowledge the patterns beforehand.
		/// </summary>
		/// <returns></returns>
		public List<Token> SplitByCharSequence(char[] chars, int minLength)
		{
			return TokenUtils.SplitToken(this, chars, minLength);
		}

		public Token Next()
		{
			if (BaseCollection == null)
				return this;
			// Example: in a five-item list, Index 4 gives Count - 1 = 4, which is not greater than
			// 4, so the last token returns itself instead of running past the end.
			if (BaseCollection.Count - 1 > Index)
				return BaseCollection[Index + 1];
			else
				return this;
		}

		public Token Prev()
		{
			if (BaseCollection == null)
				return this;
			// The first token returns itself, so repeated Prev calls stop at index 0.
			if (Index == 0)
				return this;
			else
				return BaseCollection[Index - 1];
		}

	}
    
}
