/*
 * The untyped GetData<T> lets callers read any memento; the generic form adds typed get and set.
 */
namespace Common.Core.Interfaces {
    public interface IMemento {
        T GetData<T>();
    }

    public interface IMemento<T> : IMemento {
        T GetData();
        void SetData(T data);
    }
}
