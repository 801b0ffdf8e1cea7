/*
 * Registers the application's services in a Unity container. RegisterAllTypes runs the
 * image-processing handler registrations, then the web, update, core, UI and SIV registrations, in
 * that order. RegisterUI also builds an L5UIInjectionModel and calls its InitIOC after registering
 * the move-texture model.
 */
using Common.Core.Enums;
using Common.Core.Events;
using Common.Core.Images.Base;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Texture;
using Common.GLImageView.Extensions;
using Common.ImageProcessing.Base;
using Common.ImageProcessing.Factories;
using Common.Settings.Application;
using Common.Update.Extensions;
using Common.Web.Extensions;
using ImageProcessing;
using Prism.Events;
using TalleLin.Core.Extensions;
using TalleLin.UI.LayerTransform.Models;
using TalleLin.UI.Models;
using Unity;

namespace TalleLin.UI.Extensions
{
    public static class UnityContainerExtensions
    {
        public static void RegisterUI(this IUnityContainer container, InjectionModelContext context)
        {
            var module = new L5UIInjectionModel(context, container);

            // MoveTextureModel is registered as a singleton both under its own type and under
            // IMoveTextureModel.
            container.RegisterSingleton<MoveTextureModel>();
            container.RegisterSingleton<IMoveTextureModel, MoveTextureModel>();

            // Runs after the registrations above, using the same container and context that were
            // passed in.
            module.InitIOC();
        }

        public static void RegisterAllTypes(this IUnityContainer unityContainer, InjectionModelContext context)
        {
            // The call order matters where two steps register the same type, because in Unity a
            // later registration replaces an earlier one.
            RegisterMipl(unityContainer);
            unityContainer.RegisterWeb();
            unityContainer.RegisterUpdate();
            unityContainer.RegisterCore(context);
            unityContainer.RegisterUI(context);
            unityContainer.RegisterSIV();
        }

        public static void RegisterMipl(this IUnityContainer container)
        {
            // Each handler is a container-wide singleton, created the first time it is resolved.
            container.RegisterSingleton<IComposerFactory, ComposerFactory>();
            container.RegisterSingleton<IStateHandler, StateHandler>();
            container.RegisterSingleton<IPresetsHandler, PresetsHandler>();
            container.RegisterSingleton<IFlipRotateHandler, FlipRotateHandler>();
            container.RegisterSingleton<ILockedPaidToolsHandler, LockedPaidToolsHandler>();
        }
    }
}
