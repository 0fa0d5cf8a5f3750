/*
 * Compares layers by ID alone: two distinct objects with the same ID are equal.
 */
using System.Collections.Generic;
using Common.Core.Interfaces;

namespace Common.Core.Helpers
{
    /// <summary>
    /// Layers are equal when their IDs are.
    /// </summary>
    public class LayerByIDComparer : IEqualityComparer<ILayer>
    {
        public bool Equals(ILayer x, ILayer y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            return x != null && y != null && x.ID == y.ID;
        }

        public int GetHashCode(ILayer obj)
        {
            // Needs a non-null layer; hashing the ID keeps the result consistent with Equals.
            return obj.ID.GetHashCode();
        }
    }
}
