/*
 * Line categories by orientation; All is member 0, the default.
 */
namespace SytaNix
{
public enum LineFType
{
    All,
    Horizontal,
    Vertical,
    Slanted
}
}
