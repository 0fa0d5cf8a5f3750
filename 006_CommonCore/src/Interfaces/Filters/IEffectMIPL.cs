namespace Common.Core.Interfaces.Filters
{
	/// <summary>
	/// Engine-side view of an effect, addressed by layer, filter and effect ids.
	/// </summary>
	interface IEffectMIPL
	{
		uint LayerID { get; }
		uint FilterID { get; }
		uint EffectID { get; }
		string ParamName { get; }
		/// <summary>
		/// так же есть в IEffectDTO
		/// </summary>
		string EffectName { get; } // название, уникальное в пределах всей системы
		object OptionalData { get; }
		float GetValue();
	}
}
