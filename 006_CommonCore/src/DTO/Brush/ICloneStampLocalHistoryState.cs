using Common.Core.Models.Zoom.Points;

namespace Common.Core.DTO.Brush
{
    /// <summary>
    /// Stores settings for <see cref="ILocalHistoryState"/> objects
    /// </summary>
    public interface ICloneStampLocalHistoryState : ILocalHistoryState<CloneStroke>
    {
        /// <summary>
        /// Like <see cref="ImagePoint"/> to which we continue cloning. Like source point in Photoshop 
        /// </summary>
        ImagePoint ClonePoint { get; }

        /// <summary>
        /// Like <see cref="ImagePoint"/> from which we are cloning. Like destination point in PS
        /// </summary>
        ImagePoint StampPoint { get; }

        /// <summary>
        /// Is <see cref="ClonePoint"/> is not equal to default value of <see cref="ImagePoint"/> or not 
        /// </summary>
        bool IsClonePointSet { get; }

        /// <summary>
        /// Is <see cref="StampPoint"/> is not equal to default value of <see cref="ImagePoint"/> or not 
        /// </summary>
        bool IsStampPointSet { get; }
    }
}
