/*
 * Supplies the next number for layer names, sequential numeric IDs and random GUID strings. IDs
 * come from a static counter shared by every instance, so they keep rising across all documents
 * for the life of the process.
 */
using Common.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Common.Core.Services
{
    public class NumberGeneratorService : INumberGeneratorService
    {
        private const int LayerNameStartNumber = 1;
        static uint _nextID;

        private bool TryParseLayerDisplayNumber(string layerName, out int layerNumber)
        {
            layerNumber = 0;

            // A name with no space, or with a space only at index 0, fails. The substring keeps
            // the space, which int.TryParse's default style accepts, so "Layer 7" yields 7.
            var indexOfSpace = layerName.LastIndexOf(" ");
            if (indexOfSpace < 1)
            {
                return false;
            }

            return int.TryParse(layerName.Substring(indexOfSpace), out layerNumber);
        }

        /// <summary>
        /// Only Adjustments layers are counted. Names ending in 2 and 5 give 6, and a null or empty
        /// list gives 1.
        /// </summary>
        public int GetNextLayerNameNumber(IEnumerable<ILayer> layers)
        {
            int layerNumber = 0;
            if (layers != null && layers.Any())
            {
                foreach (var layer in layers)
                {
                    int number = 0;
                    if (layer.LayerType == Infrastructure.Enums.LayerTypeEnum.Adjustments &&
                        TryParseLayerDisplayNumber(layer.Name, out number))
                    {
                        layerNumber = Math.Max(layerNumber, number);
                    }
                }
            }

            return layerNumber + 1;
        }

        public uint GetNextID()
        {
            // Returns the current value and then increments it, so the first call yields 0.
            uint id = _nextID;
            _nextID++;
            return id;
        }

        public string GetNextGUID()
        {
            return Guid.NewGuid().ToString();
        }
    }
}
