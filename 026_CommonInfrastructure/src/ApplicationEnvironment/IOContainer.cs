using Unity;

namespace Common.Infrastructure.ApplicationEnvironment
{
    /// <summary>
    /// The application's dependency-injection container, set once at startup.
    /// </summary>
    public static class IOContainer
    {
        public static IUnityContainer Instance { get; private set; }

        public static void Init(IUnityContainer container)
        {
            Instance = container;
        }

        /// <summary>
        /// Fills the [Dependency] members of an instance made by hand from the container and
        /// returns it.
        /// </summary>
        public static T WithDependencies<T>(T instance)
        {
            return Instance.BuildUp(instance);
        }

        /// <summary>
        /// Fills the [Dependency] members of an object, as its runtime type declares them.
        /// </summary>
        public static void ResolveDependencies(object instance)
        {
            Instance.BuildUp(instance.GetType(), instance);
        }
    }
}
