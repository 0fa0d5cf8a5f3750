/*
 * Readonly struct pairing per-person layers with group layers keyed by PersonGroupType. It stores
 * references only, so the dictionary stays mutable and shared with the caller that passed it.
 */
using System.Collections.Generic;
using Common.ImageProcessing.Primitives;
using Common.Interfaces.ImageProcessing.Layers;

namespace Common.Infrastructure.ImageProcessing.Layers;

public readonly struct EditGroupWithPersonalLayersModel(IReadOnlyCollection<ILayerModel> personalLayers, Dictionary<PersonGroupType, ILayerModel> groupLayers)
{
    public IReadOnlyCollection<ILayerModel> PersonalLayers { get; } = personalLayers;

    public Dictionary<PersonGroupType, ILayerModel> PeopleGroupLayers { get; } = groupLayers;
}
