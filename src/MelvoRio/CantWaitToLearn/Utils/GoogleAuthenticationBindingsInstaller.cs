/*
 * Registers Google sign-in controllers in a Zenject container. Both the standalone and mobile
 * controllers are bound as singletons. AbstractGoogleAuthenticationController is routed to the
 * standalone one on Windows, macOS and Linux editors and players, and to the mobile one on any
 * other platform.
 */
using MelvoRio.CantWaitToLearn.Authentication;
using Zenject;
using UnityEngine;

namespace MelvoRio.CantWaitToLearn.Utils
{
    public class GoogleAuthenticationBindingsInstaller
    {
        public static void InstallGoogleAuthenticationBindings(DiContainer Container,
            bool bindNotificationDialog = true)
        {
            if (bindNotificationDialog)
            {
                // Taken from the scene, including inactive objects, and resolved at container
                // start because of NonLazy.
                Container.Bind<NotificationDialog>().FromComponentInHierarchy(true).AsSingle().NonLazy();
            }

            // Bind separated implementations
            Container.BindInterfacesAndSelfTo<StandaloneGoogleAuthenticationController>().FromNew().AsSingle();
            Container.BindInterfacesAndSelfTo<MobileGoogleAuthenticationController>().FromNew().AsSingle();
            Container.Bind<UniWebViewAuthenticationFlowGoogle>().FromComponentInHierarchy().AsSingle();

            // Re-route to one implementation depending on the platform
            if (Application.platform == RuntimePlatform.WindowsEditor
                || Application.platform == RuntimePlatform.WindowsPlayer
                || Application.platform == RuntimePlatform.OSXEditor
                || Application.platform == RuntimePlatform.OSXPlayer
                || Application.platform == RuntimePlatform.LinuxEditor
                || Application.platform == RuntimePlatform.LinuxPlayer)
            {
                // FromResolve makes the abstract binding hand out the same singleton as the
                // concrete binding above, not a second instance.
                Container.Bind<AbstractGoogleAuthenticationController>().To<StandaloneGoogleAuthenticationController>()
                    .FromResolve();
            }
            else
            {
                Container.Bind<AbstractGoogleAuthenticationController>().To<MobileGoogleAuthenticationController>()
                    .FromResolve();
            }
        }
    }
}
