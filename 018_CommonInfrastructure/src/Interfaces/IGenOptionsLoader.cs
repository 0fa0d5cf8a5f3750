/*
 * Exposes the current GenOptions and raises ConfigChanged carrying a GenOptions value.
 */
using System;
using Common.Infrastructure.Models;

namespace Common.Infrastructure.Interfaces
{
    public interface IGenOptionsLoader
    {
        event EventHandler<GenOptions> ConfigChanged;

        GenOptions Options { get; }
    }
}
