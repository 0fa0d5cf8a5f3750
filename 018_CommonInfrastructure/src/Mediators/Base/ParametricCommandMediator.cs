using System;
using Prism.Commands;

namespace Common.Infrastructure.Mediators.Base
{
    /// <summary>
    /// A command mediator whose handler takes a parameter of type T.
    /// </summary>
    public class ParametricCommandMediator<T>
    {
        public Action<T> ActionExecute { get; set; }

        public void Execute(T parameter)
        {
            ActionExecute?.Invoke(parameter);
        }

        public DelegateCommand ToDelegateCommand(T parameter)
        {
            return new DelegateCommand(() => Execute(parameter), () => ActionExecute != null);
        }
    }
}
