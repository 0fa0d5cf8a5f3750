/*
 * Wraps Unity container calls so that registrations and resolutions can be keyed by a
 * UnityContainerTypeNames value, whose description from GetDescription serves as the registration
 * name. A type registered under a name must be resolved with the same enum value.
 */
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using System;
using Unity;
using Unity.Injection;
using Unity.Lifetime;
using Unity.Resolution;

namespace Common.Infrastructure.Extensions
{
    public static class ContainerExtensions
    {
        public static T Resolve<T>(this IUnityContainer container,UnityContainerTypeNames containerTypeName, params ResolverOverride[] overrides)
        {
            // The name comes from the enum value's description, not from its identifier.
            var name = containerTypeName.GetDescription<UnityContainerTypeNames>();
            // A null container raises ArgumentNullException before any resolution is attempted.
            return (T)(container ?? throw new ArgumentNullException(nameof(container)))  .Resolve(typeof(T), name, overrides);
        }

        public static IUnityContainer RegisterSingleton<TFrom, TTo>(this IUnityContainer container, UnityContainerTypeNames containerTypeName, params InjectionMember[] injectionMembers) where TTo : TFrom
        {
            var name = containerTypeName.GetDescription<UnityContainerTypeNames>();
           // ContainerControlledLifetimeManager makes the container keep one instance for this
           // named mapping.
           return (container ?? throw new ArgumentNullException(nameof(container))).RegisterType(typeof(TFrom), typeof(TTo), name, new ContainerControlledLifetimeManager(), injectionMembers);
        }

        /// <summary>
        /// One instance of TTo answers both interfaces.
        /// </summary>
        public static IUnityContainer RegisterSingletons<TFrom1, TFrom2, TTo>(this IUnityContainer container) where TTo : TFrom1, TFrom2
        {
            // Both factories below delegate to this single registration, so resolving either
            // interface yields the same instance.
            container.RegisterSingleton<TTo>();
            container.RegisterFactory<TFrom1>(c => c.Resolve<TTo>());
            return container.RegisterFactory<TFrom2>(c => c.Resolve<TTo>());
        }
    }
}
