/*
 * Gives the next layer name number from existing layers, plus fresh uint ids and GUID strings.
 */
using System.Collections.Generic;

namespace Common.Core.Interfaces {
	public interface INumberGeneratorService {
		int GetNextLayerNameNumber(IEnumerable<ILayer> layers);
		uint GetNextID();
		string GetNextGUID();
	}
}
