/*
 * Declares an empty class, derived only from object, with no members.
 */
namespace Common.Core.Interfaces
{
    public class MiplImageProcessor : object
    {
    }
}
