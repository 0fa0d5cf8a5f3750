/*
 * Registers the update services in a Unity container as singletons, so each resolve of the update
 * dialog, view model, model or request helper from that container returns one shared instance.
 */
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Update.Helpers;
using Common.Update.Interfaces;
using Common.Update.Models;
using Common.Update.ViewModels;
using Unity;

namespace Common.Update.Extensions;

public static class UnityContainerExtension
{
    /// <summary>
    /// Регистрация сервисов для обновления через микрософт стор
    /// </summary>
    public static void RegisterUpdate(this IUnityContainer container)
    {
        container.RegisterSingleton<IUpdateDialog, UpdateDialog>();
        container.RegisterSingleton<UpdateViewModel>();
        container.RegisterSingleton<UpdateModel>();
        container.RegisterSingleton<IRequestHelper, HttpRequestHelper>();
    }
}
