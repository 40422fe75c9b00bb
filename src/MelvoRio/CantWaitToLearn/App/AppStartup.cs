using System;
using Cysharp.Threading.Tasks;
using MelvoRio.CantWaitToLearn.Programme.Model;
using MelvoRio.CantWaitToLearn.RemoteContent;
using MelvoRio.CantWaitToLearn.Utils.GameContent;
using Syvovo.ScreenTransition;
using UnityEngine;
using Zenject;

namespace MelvoRio.CantWaitToLearn.App
{
	/// <summary>
	/// The start of the game: brings the content that the user's saved grades need.
	/// </summary>
	public class AppStartup : MonoBehaviour
	{
		[Inject(Id = LoaderInstances.GlobalLoader)] private readonly FadeLoaderView globalLoaderView = null;
		[Inject] private readonly IRemoteContentService remoteContentService = null;
		[Inject] private readonly ProgrammeLibrary programmeLibrary = null;
		[Inject] private readonly NotificationDialog notificationDialog = null;
		[Inject] private readonly DiContainer diContainer = null;

		/// <summary>
		/// Returns false when the download was cancelled or failed.
		/// </summary>
		public async UniTask<bool> DownloadMissingContent(Guid userGuid)
		{
			await globalLoaderView.ShowAsync(true, 0);

			// The downloader expects the statuses to be filled once before it picks grades.
			await remoteContentService.RefreshRemoteContentStatus(programmeLibrary.Programmes);

			var downloader = new MissingGameContentDownloader(diContainer, notificationDialog);
			var result = await downloader.DownloadMissingGrades(userGuid);

			await globalLoaderView.HideAsync();

			return result;
		}
	}
}
