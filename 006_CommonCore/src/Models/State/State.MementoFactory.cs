/*
 * Creates DTOs and mementos by reflection. A DTO of type T is made by calling T's constructor with
 * the model, and a memento wraps a DTO, optionally after one named property is overwritten.
 */
namespace Common.Core.Models.State
{
    using System;

    using Common.Core.Interfaces;

    public class MementoFactory : IMementoFactory
    {
        public T GetDTO<T, U>(U model)
        {
            // T must have a public constructor that accepts the model.
            return (T)Activator.CreateInstance(typeof(T), model);
        }


        public IMemento<T> GetMemento<T>(T dto)
        {
            return new Memento<T>(dto);
        }

        public IMemento<T> GetMemento<T, U>(U model, Object newValue, string propertyName)
        {
            var typeOfDtO = typeof(T);
            var dto = (T)Activator.CreateInstance(typeOfDtO, model);
            var propertyInfo = typeOfDtO.GetProperty(propertyName);
            propertyInfo.SetValue(dto, newValue);
            return new Memento<T>(dto);
        }
    }
}
