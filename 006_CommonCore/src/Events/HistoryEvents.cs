using System.Collections.Generic;
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Prism.Events;

namespace Common.Core.Events
{
	/// <summary>
	/// Prism events that keep the history panel in step with the undo history.
	/// </summary>
	public static class HistoryEvents
	{
		#region History event handlers

		/// <summary>
		/// Carries the full list of steps, not just the ones that changed.
		/// </summary>
		public class StepsChanged : PubSubEvent<IEnumerable<IHistoryStepInfo>>
		{

		}

		/// <summary>
		/// Raised before the current step changes; CurrentStepChanged follows it with a string
		/// payload.
		/// </summary>
		public class CurrentStepChanging : PubSubEvent
		{

		}

		/// <summary>
		/// Raised when the document has been brought to the new current step.
		/// </summary>
		public class CurrentStepChangeStopped : PubSubEvent
		{
		}

		public class CurrentStepChanged : PubSubEvent<string>
		{

		}

		public class UserChangedStep : PubSubEvent<bool>
		{

		}

		public class HistoryLoaded : PubSubEvent
		{

		}

		#endregion

	}
}
