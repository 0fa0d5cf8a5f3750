namespace Common.Infrastructure.Enums
{ 
	/// <summary>
	/// The gaps between values leave room to add priorities in between; smaller numbers mean higher
	/// priority.
	/// </summary>
	public enum PriorityEnum
	{
		HighestPriority = 100,
		HighPriority    = 200,
		NormalPriority  = 300,
		LowPriority     = 500,
		LowestPriority  = 900,
		P300,
		Lowest3,
		P900,
		P500,
		P200,
		P100,
		Low,
		Optional,
		EffectPreview,
	}
}
