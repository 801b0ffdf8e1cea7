using Unity;

namespace Common.Infrastructure.Extensions
{
    public static class UnityContainerExtensions
    {
        /// <summary>
        /// Registers TTo as a singleton and maps both interfaces to that one instance, so what is
        /// done through one interface is seen through the other.
        /// </summary>
        public static IUnityContainer RegisterSingletons<TFrom1, TFrom2, TTo>(this IUnityContainer container)
            where TTo : TFrom1, TFrom2
        {
            container.RegisterSingleton<TTo>();
            container.RegisterFactory<TFrom1>(c => c.Resolve<TTo>());
            container.RegisterFactory<TFrom2>(c => c.Resolve<TTo>());
            return container;
        }
    }
}
