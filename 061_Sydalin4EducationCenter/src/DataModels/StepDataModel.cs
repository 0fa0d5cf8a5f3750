using Common.Infrastructure.Enums;
using Sydalin4.EducationCenter.Enums;

namespace Sydalin4.EducationCenter.DataModels
{
    /// <summary>
    /// Step data model for parse json
    /// </summary>
    public class StepDataModel
    {
        /// <summary>
        /// Step title
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Step text
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Name Eduation Center element 
        /// </summary>
        public string StepName { get; set; }

        /// <summary>
        /// Delay, ms
        /// </summary>
        public int Delay { get; set; }

        /// <summary>
        /// Slider value
        /// </summary>
        public int Value { get; set; }

        /// <summary>
        /// Type of Step
        /// </summary>
        public StepControlType StepControl { get; set; }

        /// <summary>
        /// Filter group type
        /// </summary>
        public FilterGroupType FilterGroupType { get; set; }

        /// <summary>
        /// Create step data model
        /// </summary>
        public StepDataModel()
        {
        }
    }
}
