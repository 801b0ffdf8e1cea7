/*
 * Registers core services on a Unity container. ImageComposerCreator goes in through
 * RegisterSingletons for IImageComposerCreator and IImageComposerStorage, and the injection
 * model's InitIOC runs only after that registration is in place.
 */
using Unity;
using FenteNo.DAM.Core;
using Common.Settings.Application;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.ImageProcessing;
using FenteNo.DAM.Core.Interfaces;
using TalleLin.Core.ImageProcessing;
using TalleLin.Core.Models;

namespace TalleLin.Core.Extensions;

public static class UnityContainerExtension
{
    public static void RegisterCore(this IUnityContainer container, InjectionModelContext context)
    {
        var injectionModel = new L5InjectionModel(container, context);
        container.RegisterSingletons<IImageComposerCreator, IImageComposerStorage, ImageComposerCreator>();
        injectionModel.InitIOC();
    }
}
