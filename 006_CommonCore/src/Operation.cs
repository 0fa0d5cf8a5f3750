/*
 * Base for operations executed against a manager object of type T.
 */
namespace Common.Core
  {
  public abstract class Operation<T>
    {
    public abstract void Execute(T operationManager);
    }
  }
