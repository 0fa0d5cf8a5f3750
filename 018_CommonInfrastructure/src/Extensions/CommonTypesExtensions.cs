using System;

namespace Common.Infrastructure.Extensions
{
    public static class CommonTypesExtensions
    {
        /// <summary>
        /// Verifies that the source object is not null.
        /// </summary>
        /// <typeparam name="T">Type of the source object.</typeparam>
        /// <param name="source">Source object.</param>
        /// <param name="name">Friendly name of the source object.</param>
        /// <exception cref="ArgumentNullException">If source object is null.</exception>
        public static void VerifyNotNull<T>(this T source, string name) where T : class
        {
            if (source is null)
            {
                throw new ArgumentNullException(name);
            }
        }
        /// <summary>
        /// Returns the argument when it is not null, so the check and an assignment fit in one
        /// expression. The name becomes the exception's parameter name.
        /// </summary>
        public static T OrThrowIfNull<T>(this T argument, string name) where T : class
        {
            if (argument == null)
                throw new ArgumentNullException(name);

            return argument;
        }
    }
}
