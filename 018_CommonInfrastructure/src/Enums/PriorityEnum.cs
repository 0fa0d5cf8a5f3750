/*
 * Priorities set at 100 to 900. Lowest3, Optional and EffectPreview count on as 901 to 903, and
 * the P-names and Low are aliases.
 */
namespace Common.Infrastructure.Enums
{ 
	public enum PriorityEnum
	{
		HighestPriority = 100,
		HighPriority    = 200,
		NormalPriority  = 300,
		LowPriority     = 500,
		LowestPriority  = 900,
		Lowest3,
		Optional,
		EffectPreview,
		P100 = HighestPriority,
		P200 = HighPriority,
		P300 = NormalPriority,
		P500 = LowPriority,
		P900 = LowestPriority,
		Low = LowPriority,
	}
}
