namespace Common.Core.DataModels.Parameters
{
    /// <summary>
    /// A history step with the value it set, shown beside its name.
    /// </summary>
    public class AddStepParameters
    {
        public AddStepParameters(string stepName, string stepInfo = null, bool isShowStepInfo = false)
        {
            StepName = stepName;
            StepInfo = stepInfo;
            IsShowStepInfo = isShowStepInfo;
        }

        public string StepName { get; }
        public string StepInfo { get; }
        public bool IsShowStepInfo { get; }
    }
}
