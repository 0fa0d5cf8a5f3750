using System.Collections.Generic;

namespace Sydalin4.EducationCenter.DataModels
{
    /// <summary>
    /// Scenario data model for parse json
    /// </summary>
    public class ScenarioDataModel
    {
        /// <summary>
        /// Scenario title
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Name Eduation Center element 
        /// </summary>
        public string SampleImageName { get; set; }

        /// <summary>
        /// Scenario id 
        /// </summary>
        public int Id { get; set; }

        /// <summary> Scenario's steps. </summary>
        public Stack<StepDataModel> StepsStack { get; set; }

        /// <summary>
        /// Create scenario data model
        /// </summary>
        public ScenarioDataModel()
        {
        }
    }
}
