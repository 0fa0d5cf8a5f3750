/*
 * Describes one adjustable effect parameter: a double value bounded by MinValue and MaxValue with
 * defaults, optional typed extra data with its own default, and a Guid state used together with
 * ChangeState and SetStateFromHistory. It extends ICloneable, so effects can be copied.
 */
using System;
using System.Collections.Generic;
using Common.Core.DTO;
using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces.Filters
{
	public interface IEffectDTO : ICloneable
	{
		string Name { get; }
		string ParamName { get; } // название, уникальное в пределах фильтра
		string EffectName { get; } // название, уникальное в пределах всей системы
		double MinValue { get; }
		double MaxValue { get; }
		double Default { get; }
		double Value { get; }
		/// <summary>
		/// Значение по умолчанию для нелинейных рави
		/// </summary>
		double DefaultForNonlinearRaw { get; }
		 bool IsHidden { get; set; }
		 bool IsNonLinearForRaw { get; set; }
		 EffectDependencies Dependencies { get; }
		 object OptionalData { get; set; }
		 object OptionalDataDefault { get; set; }
		 string OptionalDataInfo { get; set; }
		 void ChangeState();
		 void SetStateFromHistory(Guid guid);
		 Guid State { get; }
		 OptionalDataTypes OptionalDataType { get; }
		 List<string> SliderBackgroundList { get;}
		bool IsEffectChanged();
		EffectType EffectType { get; }
		TimeSpan ActionDelay { get; set; }

		/// <summary>
		/// Each converter receives the effect itself as an argument, so a conversion can read the
		/// effect's range or data. ConverterToMipl yields a float.
		/// </summary>
		Func<IEffectDTO, float> ConverterToMipl { get; set; }
		Func<double, IEffectDTO, double> ConverterToUI { get; set; }
		Func<double, IEffectDTO, double> ConverterFromUIToModel { get; set; }
		Func<float, IEffectDTO, double> ConverterToModel { get; set; }
		Func<double, string> GetHistoryValue { get; set; }
		bool DoNotReset { get; }
		string NumberFormat { get; }
	}
}
