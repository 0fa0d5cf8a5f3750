using System;

namespace Common.Infrastructure.Interfaces
{
	/// <summary>
	/// A subscription to an event mediator event; disposing it unsubscribes.
	/// </summary>
	public interface IEventSubscription : IDisposable
	{
	}
}
