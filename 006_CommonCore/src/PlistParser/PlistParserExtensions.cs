using PListNet.Nodes;

namespace Common.Core.PlistParser
{
    public static partial class PlistParserExtensions
    {
		/// <summary>
		/// Get value from DictionaryNode by key
		/// </summary>
		/// <typeparam name="T">Type of value</typeparam>
		/// <param name="rootNode">Node</param>
		/// <param name="key">Key</param>
		/// <returns>Value</returns>
		public static T GetValue<T>(this DictionaryNode rootNode, string key)
        {
            // TryGetValueByKey's result is ignored, so a missing key or failed read returns
            // whatever value it leaves in the out parameter.
            T value;
            TryGetValueByKey(rootNode, key, out value);

            return value;
        }
    }
}
