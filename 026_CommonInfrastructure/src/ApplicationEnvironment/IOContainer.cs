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
    }
}
