/*
 * Layout options whose explicit numbers differ from declaration order; None is 3.
 */
namespace SytaNix
{
public enum TokenLayoutType
{
    None = 3,
    FollowPdfSequence = 2,
    UseWhitespaceTokens = 0,
    IgnoreWhitespaceTokens = 1,
}
}
