using System.Collections.Generic;
using System.Collections.ObjectModel;
using Common.Infrastructure.Common.Collections.Interfaces;

namespace Common.Infrastructure.Common.Collections
{
    /// <summary>
    /// A read-only view over a list; without a list it is empty.
    /// </summary>
    public class ExtendedReadOnlyCollection<T> : ReadOnlyCollection<T>, IExtendedReadOnlyCollection<T>
    {
        public ExtendedReadOnlyCollection()
            : base(new List<T>())
        {
        }

        public ExtendedReadOnlyCollection(IList<T> list)
            : base(list)
        {
        }
    }
}
