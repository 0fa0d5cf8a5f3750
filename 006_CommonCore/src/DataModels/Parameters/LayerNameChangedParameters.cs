/*
 * Immutable payload of a layer's uint ID and its new name, stored as passed; null or empty names
 * are not rejected.
 */
namespace Common.Core.DataModels.Parameters
{
    /// <summary>
    /// Payload of DocumentEvents.LayerNameChanged.
    /// </summary>
    public class LayerNameChangedParameters
    {
        public LayerNameChangedParameters(uint layerID, string name)
        {
            LayerID = layerID;
            Name = name;
        }

        public uint LayerID { get; }
        public string Name { get; }
    }
}
