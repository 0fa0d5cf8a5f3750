/*
 * Result of execution: the state memento, the operation, and a settable part result.
 */
namespace Common.Core.Interfaces {
    public interface IRevertibleOperationResult
    {
        IMemento State { get;}
        IRevertibleOperation Operation { get;}
        IRevertibleOperationResult PartResult { get; set; }
    }
}
