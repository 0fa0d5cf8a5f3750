using System;

namespace Common.Core.DataModels
{
    /// <summary>
    /// describes library develop parameters
    /// </summary>
    public class DevelopParameters : ICloneable
    {
        /// <summary>
        /// Key names shared by callers that read or write lens-correction settings; renaming one
        /// changes the key they match on.
        /// </summary>
        public const string MiplEffectName = "MIPLLensCorrectionEffect";
        public const string AutoLensCorrectionOn = "AutoLensCorrectionOn";
        public const string ChromaticAberrationOn = "ChromaticAberrationOn";
        public const string DefringeOn = "DefringeOn";
        /// <summary>
        /// GetFixLensDistortion
        /// </summary>
        public double FixLensDistortion { get; internal set; }

        /// <summary>
        /// GetRemoveChromaticAberration
        /// </summary>
        public double RemoveChromaticAberration { get; internal set; }

        /// <summary>
        /// GetDefringe
        /// </summary>
        public double Defringe { get; internal set; }

        /// <summary>
        /// Returns information about develop parameters
        /// </summary>
        public DevelopParameters()
        {
            // All three corrections start at 0; setters are internal, so only this assembly can
            // change them.
            FixLensDistortion = 0;
            RemoveChromaticAberration = 0;
            Defringe = 0;
        }

        /// <summary>
        /// Copies the parameters
        /// </summary>
        public object Clone()
        {
            // A shallow copy is enough because every field is a double.
            return MemberwiseClone();
        }
    }
}
