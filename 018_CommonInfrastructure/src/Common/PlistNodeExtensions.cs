/*
 * Adds a Copy extension that builds a new DictionaryNode and adds each key-value pair of the
 * source to it in order.
 */
using PListNet.Nodes;

namespace Common.Infrastructure.Common;

public static class PlistNodeExtensions
{
    public static DictionaryNode Copy(this DictionaryNode source)
    {
        var copy = new DictionaryNode();

        foreach (var keyValue in source)
        {
            copy.Add(keyValue);
        }

        return copy;
    }
}
