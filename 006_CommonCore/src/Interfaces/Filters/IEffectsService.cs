/*
 * Declares operations that apply an effect's value or optional data and clear delayed effects.
 */
using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces.Filters
{
	public interface IEffectsService
	{
		void SetOptionalDataEffect(IEffectDTO effect);
		void UpdateEffect(IEffectDTO effect);
		void ClearDelayedEffects();
	}
}
