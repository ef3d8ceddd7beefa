/*
 * Declares an internal Program class with no members.
 */
namespace SytaNix
{
    class Program
    {
    }

}
