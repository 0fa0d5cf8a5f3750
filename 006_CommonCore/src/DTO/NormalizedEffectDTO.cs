/*
 * Wraps an existing effect DTO in a copy that also carries a normalized value. The constructor
 * passes the source's number format and dependencies to the base constructor, then copies each of
 * the remaining listed settings, IDs and converters across one by one.
 */
namespace Common.Core.DTO
{
    public sealed class NormalizedEffectDTO : EffectDTO
    {
        #region Public vars

        /// <summary>
        /// Stays NaN until a caller assigns it, so callers can test double.IsNaN to tell whether a
        /// normalized value has been set.
        /// </summary>
        public double NormalizedValue = double.NaN;

        #endregion

        #region Overriden public properties

        /// <summary>
        /// A get-only override, so it can only be set in the constructor, where it takes the source
        /// effect's format.
        /// </summary>
        public override string NumberFormat { get; }

        #endregion

        #region .ctor

        public NormalizedEffectDTO(EffectDTO effect) : base(effect.NumberFormat, effect.Dependencies)
        {
            this.Name = effect.Name;
            this.MinValue = effect.MinValue;
            this.MaxValue = effect.MaxValue;
            this.Default = effect.Default;
            this.Value = effect.Value;
            this.IsHidden = effect.IsHidden;
            this.IsNonLinearForRaw = effect.IsNonLinearForRaw;
            this.DefaultForNonlinearRaw = effect.DefaultForNonlinearRaw;
            this.SliderBackgroundList = effect.SliderBackgroundList;
            this.OptionalData = effect.OptionalData;
            this.OptionalDataDefault = effect.OptionalDataDefault;
            this.OptionalDataInfo = effect.OptionalDataInfo;
            this.OptionalDataType = effect.OptionalDataType;
            this.State = effect.State;
            this.EffectType = effect.EffectType;
            this.ActionDelay = effect.ActionDelay;
            this.ConverterToMipl = effect.ConverterToMipl;
            this.GetHistoryValue = effect.GetHistoryValue;
            this.ConverterFromUIToModel = effect.ConverterFromUIToModel;
            this.ConverterToUI = effect.ConverterToUI;
            this.ConverterToModel = effect.ConverterToModel;
            this.DoNotReset = effect.DoNotReset;
            this.LayerID = effect.LayerID;
            this.FilterID = effect.FilterID;
            this.EffectID = effect.EffectID;
            this.ParamName = effect.ParamName;
            this.EffectName = effect.EffectName;
            NumberFormat = effect.NumberFormat;
        }
        #endregion
    }
}
