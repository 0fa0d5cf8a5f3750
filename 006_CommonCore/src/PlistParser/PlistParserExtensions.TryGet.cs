/*
 * Adds a typed lookup to plist dictionaries; a null dictionary, a null or missing key, or a node
 * holding another type gives false with value at default(T).
 */
using PListNet;
using PListNet.Nodes;

namespace Common.Core.PlistParser
{
    public static partial class PlistParserExtensions
    {
        /// <summary>
        /// Reads the value of the node under key when it holds a T.
        /// </summary>
        public static bool TryGetValueByKey<T>(this DictionaryNode rootNode, string key, out T value)
        {
            value = default;
            if (rootNode == null || key == null || !rootNode.TryGetValue(key, out PNode node))
            {
                return false;
            }

            // Tried first, so T can be the type of the held value; failing that, the next check
            // lets T be the node's own type, such as DictionaryNode.
            if (node is PNode<T> valueNode)
            {
                value = valueNode.Value;
                return true;
            }

            if (node is T nodeValue)
            {
                value = nodeValue;
                return true;
            }

            return false;
        }
    }
}
