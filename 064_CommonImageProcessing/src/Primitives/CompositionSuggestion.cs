namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// A crop composition offered to the user: the overlay grid and the rule it follows.
    /// </summary>
    public class CompositionSuggestion
    {
        public CompositionGridEnum Grid { get; set; }
        public CompositionRuleEnum Rule { get; set; }
    }
}
