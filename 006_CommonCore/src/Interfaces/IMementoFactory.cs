/*
 * Builds DTOs from models and wraps them in mementos; CallerMemberName fills propertyName with the
 * calling member's name when it is omitted.
 */
using System.Runtime.CompilerServices;

namespace Common.Core.Interfaces {
    public interface IMementoFactory {
        T GetDTO<T, U>(U model);
        IMemento<T> GetMemento<T>(T dto);
        IMemento<T> GetMemento<T, U>(U model, object newValue, [CallerMemberName]string propertyName = "");
    }
}
