using System;
using System.Collections.Generic;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;

namespace Common.Core.DTO
{
    /// <summary>
    /// One parameter of a filter effect: its range, default and current value, optional data and
    /// the converters between the UI, the model and the engine. State changes with every edit.
    /// </summary>
    public class EffectDTO : IEffectDTO, IEffectMIPL
    {
        public EffectDTO(string numberFormat, EffectDependencies dependencies)
        {
            _numberFormat = numberFormat;
            Dependencies = dependencies;
        }

        private readonly string _numberFormat;

        public string Name { get; set; }
        public string ParamName { get; set; }
        public string EffectName { get; set; }
        public double MinValue { get; set; }
        public double MaxValue { get; set; }
        public double Default { get; set; }
        public double Value { get; set; }
        public double DefaultForNonlinearRaw { get; set; }
        public bool IsHidden { get; set; }
        public bool IsNonLinearForRaw { get; set; }
        public EffectDependencies Dependencies { get; }
        public object OptionalData { get; set; }
        public object OptionalDataDefault { get; set; }
        public string OptionalDataInfo { get; set; }
        public Guid State { get; set; }
        public OptionalDataTypes OptionalDataType { get; set; }
        public List<string> SliderBackgroundList { get; set; }
        public EffectType EffectType { get; set; }
        public TimeSpan ActionDelay { get; set; }
        public Func<IEffectDTO, float> ConverterToMipl { get; set; }
        public Func<double, IEffectDTO, double> ConverterToUI { get; set; }
        public Func<double, IEffectDTO, double> ConverterFromUIToModel { get; set; }
        public Func<float, IEffectDTO, double> ConverterToModel { get; set; }
        public Func<double, string> GetHistoryValue { get; set; }
        public bool DoNotReset { get; set; }
        public virtual string NumberFormat => _numberFormat;

        public uint LayerID { get; set; }
        public uint FilterID { get; set; }
        public uint EffectID { get; set; }

        public void ChangeState()
        {
            State = Guid.NewGuid();
        }

        public void SetStateFromHistory(Guid guid)
        {
            State = guid;
        }

        /// <summary>
        /// Changed when the value differs from the default or optional data is set apart from its
        /// default.
        /// </summary>
        public bool IsEffectChanged()
        {
            return !Value.Equals(Default) || !Equals(OptionalData, OptionalDataDefault);
        }

        /// <summary>
        /// The value sent to the engine: through ConverterToMipl where one is set.
        /// </summary>
        public float GetValue()
        {
            return ConverterToMipl?.Invoke(this) ?? (float)Value;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
