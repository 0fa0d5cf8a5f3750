/*
 * Workspace record that round-trips through a property-list dictionary: the second constructor
 * reads the four keys, GetDictionaryNode writes them back, and the first constructor makes a new
 * workspace with a fresh GUID. IsStandard is never stored in the node; the caller of the reading
 * constructor supplies it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PListNet;
using PListNet.Nodes;

namespace Common.Core.DataModels
{
    /// <summary>
    /// A workspace: its identifier, name, list order and the identifiers of its filter layers,
    /// read from and written to a property list.
    /// </summary>
    public class WorkspaceInfo
    {
        private const string IdentifierKey = "Identifier";
        private const string NameKey = "Name";
        private const string OrderKey = "Order";
        private const string LayersKey = "Layers";

        /// <summary>
        /// A new user workspace with a fresh identifier.
        /// </summary>
        public WorkspaceInfo(string name, List<string> identifierLayers)
        {
            Identifier = Guid.NewGuid().ToString();
            Name = name;
            // On this path Order stays 0 and IsStandard stays false; a null layer list becomes an
            // empty one, so GetDictionaryNode can always enumerate it.
            IdentifierLayers = identifierLayers ?? new List<string>();
        }

        public WorkspaceInfo(DictionaryNode node, bool isStandard)
        {
            Identifier = node.GetValueStringNode(IdentifierKey);
            Name = node.GetValueStringNode(NameKey);
            Order = (int)node.GetValueLongNode(OrderKey);
            // A missing Layers array gives an empty list, and array items that are not strings are
            // dropped by OfType.
            IdentifierLayers = node.GetArrayNode(LayersKey)?.OfType<StringNode>().Select(x => x.Value).ToList() ?? new List<string>();
            IsStandard = isStandard;
        }

        public string Identifier { get; }
        public string Name { get; }
        public int Order { get; }
        public bool IsStandard { get; }
        public List<string> IdentifierLayers { get; }

        public DictionaryNode GetDictionaryNode()
        {
            var layers = new ArrayNode();
            // Layer IDs are written in list order, so that order survives a round trip.
            IdentifierLayers.ForEach(x => layers.Add(new StringNode(x)));

            return new DictionaryNode
            {
                { IdentifierKey, new StringNode(Identifier) },
                { NameKey, new StringNode(Name ?? string.Empty) },
                { OrderKey, new IntegerNode(Order) },
                { LayersKey, layers }
            };
        }
    }
}
