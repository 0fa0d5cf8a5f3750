/*
 * Turns a property-list tree into one deterministic string by recursive descent, so two trees with
 * the same keys, values and order give the same text for hashing.
 */
using System.Globalization;
using System.Text;
using PListNet;
using PListNet.Nodes;

namespace Common.Core.Extensions
{
    public static class DictionaryNodeExtensions
    {
        /// <summary>
        /// Text of the whole node tree, keys and values in their order, for hashing.
        /// </summary>
        public static string ToHashString(this DictionaryNode node)
        {
            var builder = new StringBuilder();
            Append(builder, node);
            return builder.ToString();
        }

        private static void Append(StringBuilder builder, PNode node)
        {
            switch (node)
            {
                case DictionaryNode dictionary:
                    builder.Append('{');
                    // Pairs are written in the order the dictionary enumerates them, so the same
                    // content in another order gives different text; for example, A=1 and B=["x"]
                    // give {A=1;B=("x",);}.
                    foreach (var pair in dictionary)
                    {
                        builder.Append(pair.Key).Append('=');
                        Append(builder, pair.Value);
                        builder.Append(';');
                    }
                    builder.Append('}');
                    break;
                case ArrayNode array:
                    builder.Append('(');
                    foreach (var item in array)
                    {
                        Append(builder, item);
                        builder.Append(',');
                    }
                    builder.Append(')');
                    break;
                case RealNode real:
                    // The round-trip format with the invariant culture keeps the text independent
                    // of the machine's locale and makes it parse back to the same double.
                    builder.Append(real.Value.ToString("R", CultureInfo.InvariantCulture));
                    break;
                case IntegerNode integer:
                    builder.Append(integer.Value.ToString(CultureInfo.InvariantCulture));
                    break;
                case BooleanNode boolean:
                    // StringBuilder.Append(bool) writes True or False.
                    builder.Append(boolean.Value);
                    break;
                case StringNode text:
                    builder.Append('"').Append(text.Value).Append('"');
                    break;
                default:
                    // Other node kinds fall back to their ToString text.
                    builder.Append(node);
                    break;
            }
        }
    }
}
