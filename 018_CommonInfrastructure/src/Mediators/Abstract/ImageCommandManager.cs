/*
 * Declares the flip, rotate and lens-correction command mediators for an image. Subclasses supply
 * each one, and only they may reassign it.
 */
using System.Diagnostics.CodeAnalysis;
using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract {
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    public abstract class ImageCommandManager {
        public abstract CommandMediator RotateRight { get; protected set; }
        public abstract CommandMediator RotateLeft { get; protected set; }
        public abstract CommandMediator FlipVertical { get; protected set; }
        public abstract CommandMediator FlipHorizontal { get; protected set; }
        public abstract CommandMediator ResetFlipRotate { get; protected set; }
        /// <summary>
        /// The three correction mediators are ParametricCommandMediator&lt;double&gt;, so each
        /// carries a double argument, while the flip and rotate mediators take none.
        /// </summary>
        public abstract ParametricCommandMediator<double> FixLensDistortion { get; protected set; }
        public abstract ParametricCommandMediator<double> RemoveChromaticAberration { get; protected set; }
        public abstract ParametricCommandMediator<double> Defringe { get; protected set; }
    }
}
