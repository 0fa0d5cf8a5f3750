/*
 * Typed event: Subscribe takes a handler for T and returns an IEventSubscription, and Push takes
 * an argument of type T.
 */
using System;

namespace Common.Infrastructure.Interfaces
{
	public interface IEventMediatorEvent<T>
	{
		IEventSubscription Subscribe(Action<T> action);
		void               Push(T eventArgs);
	}
}
