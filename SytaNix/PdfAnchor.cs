using System;
using System.Collections.Generic;

namespace SytaNix
{
    /// <summary>
    /// This allows you to find a token in a list of tokens that matches the configured criteria
    /// (text, style, font, window) and occurrence, returning that token as the anchor.
    /// </summary>
    [Serializable]
    internal class PdfAnchor
    {
        public PdfAnchor RefAnchor;
        public bool SamePageAsRefAnchor;
        public string Name;
        public string AnchorText;
        public int Occurence;
        public string Font;
        public Token AnchorWindow = new Token();
        public int Bold = -1;
        public int Italic = -1;
        public Token DataToken;
        public int StartingPage = 1;
        public int StartingIndex;

        public PdfAnchor()
        {
        }

        /// <summary>
        /// DataToken is not copied, so the copy starts without a found token.
        /// </summary>
        public PdfAnchor(PdfAnchor anchor)
        {
            AnchorText = anchor.AnchorText;
            AnchorWindow = anchor.AnchorWindow;
            Bold = anchor.Bold;
            Font = anchor.Font;
            Italic = anchor.Italic;
            Name = anchor.Name;
            Occurence = anchor.Occurence;
            RefAnchor = anchor.RefAnchor;
            StartingPage = anchor.StartingPage;
            SamePageAsRefAnchor = anchor.SamePageAsRefAnchor;
            StartingIndex = anchor.StartingIndex;
        }

        /// <summary>
        /// Finds and returns the anchor token
        /// </summary>
        /// <param name="tokens">Tokens to find in</param>
        /// <param name="t">Anchor token</param>
        /// <returns>True on hit, False o.w.</returns>
        public bool FindAnchor(List<Token> tokens, out Token t)
        {
            int tokenIndex;

            return FindAnchor(tokens, out t, out tokenIndex);
        }

        /// <summary>
        /// Finds and returns the anchor token
        /// </summary>
        /// <param name="tokens">Tokens to find in</param>
        /// <param name="t">Anchor token</param>
        /// <returns>True on hit, False o.w.</returns>
        public bool FindAnchor(List<Token> tokens, out Token t, out int tokenIndex)
        {
            return FindAnchor(tokens, 0, out t, out tokenIndex);
        }

        /// <summary>
        /// Finds and returns the anchor token
        /// </summary>
        /// <param name="tokens">Tokens to find in</param>
        /// <param name="startingIndex">Starting token index to search</param>
        /// <param name="t">Anchor token</param>
        /// <param name="tokenIndex">The index of the found token</param>
        /// <returns>True on hit, False o.w.</returns>
        public bool FindAnchor(List<Token> tokens, int startingIndex, out Token t, out int tokenIndex)
        {
            t = new Token();
            tokenIndex = -1;

            if (tokens == null)
                return false;
            if (tokens.Count == 0)
                return false;
            var minPage = 0;
            var recheckPage = false;
            if (RefAnchor != null)
            {
                // Start where this anchor starts based on ref anchor
                if (!RefAnchor.FindAnchor(tokens, out t, out startingIndex))
                    return false;
                else
                {
                    // Recheck for anchors appearing before this one on the ref anchor page
                    if (SamePageAsRefAnchor)
                    {
                        recheckPage = true;
                        minPage = t.Page;
                    }
                }
            }
            // Start where there are enough pages based on starting page
            while (startingIndex < tokens.Count && tokens[startingIndex].Page < StartingPage)
            {
                startingIndex++;
            }
            var countTokens = 0;
            for (var i = startingIndex; i < tokens.Count; i++)
            {
                var found = false;
                t = tokens[i];
                // With SamePageAsRefAnchor set, the search fails once tokens move past the
                // reference anchor's page.
                if (recheckPage && t.Page > minPage)
                    return false;
                if (AnchorText != null)
                {
                    if (t.Text.Trim() != AnchorText.Trim())
                        continue;
                    found = true;
                }
                if (Bold != -1)
                {
                    if (t.Bold != (Bold == 1))
                        continue;
                    found = true;
                }
                if (Italic != -1)
                {
                    if (t.Italic != (Italic == 1))
                        continue;
                    found = true;
                }
                if (Font != null)
                {
                    if (t.Font != Font)
                        continue;
                    found = true;
                }
                // A Height of zero or less turns the window check off. Otherwise all four corners
                // must fall inside, with the box running from Y down to Y - Height.
                if (AnchorWindow.Height > 0)
                {
                    if (!TokenUtils.inside(AnchorWindow, t.X, t.Y, 1) ||
                        !TokenUtils.inside(AnchorWindow, t.X + t.Width, t.Y, 1) ||
                        !TokenUtils.inside(AnchorWindow, t.X, t.Y - t.Height, 1) ||
                        !TokenUtils.inside(AnchorWindow, t.X + t.Width, t.Y - t.Height, 1))
                        continue;
                    found = true;
                }
                // Counts only tokens that passed every criterion, starting at 1. An Occurence of 2
                // returns the second such token.
                countTokens++;
                if (Occurence != 0)
                {
                    if (countTokens != Occurence)
                        continue;
                    found = true;
                }
                // With no criterion set and Occurence 0, found stays false, so the anchor never
                // matches.
                if (found)
                {
                    DataToken = t;
                    tokenIndex = i;
                    return true;
                }
            }
            return false;
        }
    }
}
