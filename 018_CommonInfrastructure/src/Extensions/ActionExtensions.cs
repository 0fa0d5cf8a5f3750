using System;

namespace Common.Infrastructure.Extensions
{
    public static class ActionExtensions
    {
        /// <summary>
        /// A function that runs the action and then returns the given result.
        /// </summary>
        public static Func<T, TResult> ToFunc<T, TResult>(this Action<T> action, TResult result)
        {
            return argument =>
            {
                action(argument);
                return result;
            };
        }
    }
}
