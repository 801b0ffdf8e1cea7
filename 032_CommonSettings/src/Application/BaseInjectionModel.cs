using Unity;

namespace Common.Settings.Application
{
    /// <summary>
    /// An injection model that registers its services in the container it was made for.
    /// </summary>
    public abstract class BaseInjectionModel : IInjectionModel
    {
        private readonly IUnityContainer _container;

        protected BaseInjectionModel(InjectionModelContext context, IUnityContainer container)
        {
            Context = context;
            _container = container;
        }

        protected InjectionModelContext Context { get; }

        public void InitIOC()
        {
            InitIOC(_container);
        }

        protected abstract void InitIOC(IUnityContainer container);
    }
}
