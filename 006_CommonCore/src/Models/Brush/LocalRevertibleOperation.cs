/*
 * Lets applying a memento to a stateful target count as a revertible operation under the image
 * composer interface. ExecuteAsync pushes the stored memento into the target. It returns a result
 * that carries the memento the target hands back. SetTarget and SetState can swap the target and
 * memento later. Their untyped overloads accept only matching generic types and throw
 * ArgumentException for anything else, including null.
 */
using Common.Core.Enums;
using Common.Core.Interfaces;
using Common.Core.Models.State;
using Common.Infrastructure.ImageProcessing.Composer;

namespace Common.Core.Models.Brush;

public class LocalRevertibleOperation<T> : IRevertibleOperation<T, IImageComposer>
{
    private IStatefullObject<T> _target;
    private IMemento<T> _memento;
    
    /// <inheritdoc />
    public OperationType OperationType => OperationType.General;

    public LocalRevertibleOperation(IStatefullObject<T> target, IMemento<T> memento)
    {
        _target = target;
        _memento = memento;
    }

    /// <inheritdoc />
    public IRevertibleOperation ContinueWith(IRevertibleOperation operation)
    {
        return this;
    }

    /// <inheritdoc />
    public Task<IRevertibleOperationResult> ExecuteAsync()
    {
        var newMemento = _target.SetStateAsync(_memento);
        // SetStateAsync is waited on synchronously through Result, so the returned task is already
        // complete when ExecuteAsync returns.
        return Task.FromResult<IRevertibleOperationResult>(new RevertibleOperationResult(this, newMemento.Result));
    }

    /// <inheritdoc />
    public void MergeState(IMemento state)
    {
        // A state of another type reaches the target as null, because the as cast yields null for
        // it.
        _target.MergeState(state as IMemento<T>);
    }

    /// <inheritdoc />
    public IStatefullObject GetTarget()
    {
        return _target;
    }

    /// <inheritdoc />
    public IRevertibleOperation<T, IImageComposer> SetManager(IImageComposer composer)
    {
        return this;
    }

    /// <inheritdoc />
    public IRevertibleOperation<T, IImageComposer> SetState(IMemento<T> memento)
    {
        _memento = memento;
        return this;
    }

    /// <inheritdoc />
    public IRevertibleOperation SetState(IMemento memento)
    {
        _memento = memento as IMemento<T> ??
                   throw new ArgumentException(nameof(memento));
        return this;
    }

    /// <inheritdoc />
    public IRevertibleOperation<T, IImageComposer> SetTarget(IStatefullObject<T> target)
    {
        _target = target;
        return this;
    }

    /// <inheritdoc />
    public IRevertibleOperation SetTarget(IStatefullObject target)
    {
        _target = target as IStatefullObject<T> ??
                  throw new ArgumentException(nameof(target));
        return this;
    }
}
