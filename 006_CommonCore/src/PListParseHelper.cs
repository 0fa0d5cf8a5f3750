using System.Collections.Generic;
using System.Linq;
using PListNet;
using PListNet.Nodes;

namespace Common.Core
{
    /// <summary>
    /// Reads typed values out of plist nodes; a missing key or a node of another type gives the
    /// type's default (null for nodes and strings).
    /// </summary>
    public static class PListParseHelper
    {
        public static DictionaryNode GetDictionaryNode(this DictionaryNode node, string key)
        {
            return GetNode(node, key) as DictionaryNode;
        }

        public static ArrayNode GetArrayNode(this DictionaryNode node, string key)
        {
            return GetNode(node, key) as ArrayNode;
        }

        public static string GetValueStringNode(this DictionaryNode node, string key)
        {
            return (GetNode(node, key) as StringNode)?.Value;
        }

        public static long GetValueLongNode(this DictionaryNode node, string key)
        {
            switch (GetNode(node, key))
            {
                case IntegerNode integerNode:
                    return integerNode.Value;
                case RealNode realNode:
                    return (long)realNode.Value;
                default:
                    return 0;
            }
        }

        public static double GetValueRealNode(this DictionaryNode node, string key)
        {
            return GetValue(node, key) ?? 0d;
        }

        /// <summary>
        /// Real or integer value under the key, or null when there is none.
        /// </summary>
        public static double? GetValue(DictionaryNode node, string key)
        {
            switch (GetNode(node, key))
            {
                case RealNode realNode:
                    return realNode.Value;
                case IntegerNode integerNode:
                    return integerNode.Value;
                default:
                    return null;
            }
        }

        public static bool GetValueBooleanNode(this DictionaryNode node, string key)
        {
            return GetValueBooleanNullableNode(node, key) ?? false;
        }

        public static bool? GetValueBooleanNullableNode(DictionaryNode node, string key)
        {
            return (GetNode(node, key) as BooleanNode)?.Value;
        }

        public static bool CheckDictionaryNodeIsStringNode(DictionaryNode node, string key)
        {
            return GetNode(node, key) is StringNode;
        }

        /// <summary>
        /// The reals of the array; other nodes in it are skipped.
        /// </summary>
        public static List<double> GetListRealNode(this ArrayNode array, string key)
        {
            return array?.OfType<RealNode>().Select(x => x.Value).ToList() ?? new List<double>();
        }

        /// <summary>
        /// First dictionary of the array whose string under key equals value.
        /// </summary>
        public static DictionaryNode SelectNodeFromArray(this ArrayNode array, string key, string value)
        {
            return array?.OfType<DictionaryNode>().FirstOrDefault(x => x.GetValueStringNode(key) == value);
        }

        private static PNode GetNode(DictionaryNode node, string key)
        {
            if (node == null || key == null)
            {
                return null;
            }

            return node.TryGetValue(key, out PNode value) ? value : null;
        }
    }
}
