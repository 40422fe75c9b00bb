/*
 * Registers the app's services in the Zenject container: the global loader found in the scene,
 * plain singletons, the event dispatcher, the content and API clients, the two per-frame checkers,
 * and the Google sign-in bindings. The clients are built inside InstallBindings from whatever the
 * two serialized addresses hold at that moment, so those fields must be set before the context
 * runs.
 */
using ALVERIX.Utils;
using MelvoRio.CantWaitToLearn.AppSupport;
using MelvoRio.CantWaitToLearn.DownloadMode;
using MelvoRio.CantWaitToLearn.Network;
using MelvoRio.CantWaitToLearn.Programme.Model;
using MelvoRio.CantWaitToLearn.RemoteContent;
using MelvoRio.CantWaitToLearn.User.Providers;
using MelvoRio.CantWaitToLearn.Utils;
using Syvovo.Events;
using Syvovo.ScreenTransition;
using UnityEngine;
using Zenject;

namespace MelvoRio.CantWaitToLearn.App
{
	/// <summary>
	/// The app's bindings; the addresses of the content and API servers are set in the scene.
	/// </summary>
	public class AppInstaller : MonoInstaller
	{
		[SerializeField] private string _contentUrl;
		[SerializeField] private string _apiUrl;

		public override void InstallBindings()
		{
			// The true argument includes inactive objects, which lets a loader that starts hidden
			// still be found.
			Container.Bind<FadeLoaderView>().WithId(LoaderInstances.GlobalLoader).FromComponentInHierarchy(true).AsSingle();
			Container.Bind<AppScreenService>().AsSingle();
			Container.Bind<ProgrammeLibrary>().AsSingle();
			Container.Bind<DownloadModeModel>().AsSingle();
			Container.BindInterfacesAndSelfTo<EventDispatcher>().AsSingle();
			// FromInstance binds this one object, so every consumer of IRemoteContentService
			// shares its cache of programme statuses.
			Container.BindInterfacesAndSelfTo<RemoteContentService>().FromInstance(new RemoteContentService(_contentUrl)).AsSingle();
			Container.BindInterfacesAndSelfTo<RemoteRepository>().FromInstance(new RemoteRepository(_apiUrl)).AsSingle();

			// Both check each frame on a coroutine of this object.
			Container.BindInterfacesAndSelfTo<OnlineStatusChecker>().FromInstance(new OnlineStatusChecker(this)).AsSingle();
			Container.BindInterfacesAndSelfTo<FrameThrottler>().FromInstance(new FrameThrottler(this)).AsSingle();

			GoogleAuthenticationBindingsInstaller.InstallGoogleAuthenticationBindings(Container);
		}
	}
}
