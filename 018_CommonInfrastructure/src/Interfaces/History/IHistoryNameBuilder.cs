/*
 * Supplies the name of a history step as a string.
 */
namespace Common.Infrastructure.Interfaces.History
{
    public interface IHistoryNameBuilder
    {
        string GetStepName();        
    }
}
