/*
 * Pairs a state string with a resource list; the list reference is stored as passed, not copied.
 */
using System.Collections.Generic;

namespace Common.Core.DataModels
{
    public class StateInfo
    {
        public string State { get; }

        public List<string> Resources { get; }

        public StateInfo(string state, List<string> resources)
        {
            State = state;
            Resources = resources;
        }
    }
}
