namespace Common.Core.DataModels.Parameters
{
    /// <summary>
    /// Payload of DocumentEvents.FiltersAmountChanged: the new amount as a fraction (0..1).
    /// </summary>
    public class FiltersAmountChangedParameters
    {
        public FiltersAmountChangedParameters(double amount)
        {
            Amount = amount;
        }

        public double Amount { get; }
    }
}
