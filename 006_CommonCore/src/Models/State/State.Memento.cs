namespace Common.Core.Models.State
{
    using System;

    using Common.Core.Interfaces;

    /// <summary>
    /// Memento pattern implementation
    /// </summary>
    public class Memento<T> : IMemento<T>
    {
        /// <summary>
        /// Stored data
        /// </summary>
        private T _data;

        public Memento(T data)
        {
            _data = data;
        }

        public U GetData<U>()
        {
            // Convert.ChangeType works only for values convertible to U and throws otherwise.
            return (U)Convert.ChangeType(_data, typeof(U));
        }

        public T GetData()
        {
            // The stored reference is returned as is, so reference-type state can be changed
            // through it.
            return _data;
        }

        /// <summary>
        /// Set data to the memento
        /// </summary>
        /// <param name="data">data to be saved</param>
        public void SetData(T data)
        {
            _data = data;
        }
    }
}
