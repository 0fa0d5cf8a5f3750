using Common.Core.Interfaces;

namespace Common.Core.DataModels.History
{
    /// <summary>
    /// One step of the undo history: its id (the name of its state file), the action name and
    /// value shown, the hash of its state and the resources it uses.
    /// </summary>
    public class HistoryStepInfo : IHistoryStepInfo
    {
        public HistoryStepInfo(string guid, string stepName, string stepInfo, string hash, ResourcesInfo resources)
        {
            Guid = guid;
            StepName = stepName;
            StepInfo = stepInfo;
            Hash = hash;
            Resources = resources;
        }

        public string Guid { get; }
        public string StepName { get; }
        public string StepInfo { get; }
        public string Hash { get; }
        public ResourcesInfo Resources { get; }
    }
}
