/*
 * Base event data for local history steps, tagged with a settable scope id.
 */
using Common.Core.Interfaces.History;
using System;

namespace Common.Core
{
    public abstract class LocalHistoryStepEventArgs : EventArgs
    {
        public Guid ScopeId { get; set; }
    }
}
