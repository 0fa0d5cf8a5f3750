using System;
using Common.Infrastructure.Images;

namespace Common.Infrastructure.Interfaces.Managers;

/// <summary>
/// Provides access to the histogram generator used to visualize pixel data distribution.
/// </summary>
public interface IHistogramManager : IDisposable
{
	/// <summary>
	/// Gets the current histogram generator instance. 
	/// </summary>
	IHistogramGenerator HistogramGenerator { get; }
	
	/// <summary>
	/// Occurs when the histogram generator instance has been changed.
	/// </summary>
	event Action<IHistogramGenerator> HistogramGeneratorChanged;
}
