/*
 * Works out which grades of each programme a user still needs and downloads them behind the global
 * loader. It reads the user's progress from the remote repository. For each programme whose
 * current grade still needs downloading, it gathers grades 1 up to the player's grade. It hands
 * that request to a GameContentDownloader and shows progress as a percentage. Losing internet
 * reachability cancels the run, which then ends with an error dialog. The result is true on
 * success or when nothing is missing, and false otherwise.
 */
using Cysharp.Threading.Tasks;
using Syvovo.ScreenTransition;

using System;
using System.Collections.Generic;
using System.Threading;

using UniRx;

using MelvoRio.CantWaitToLearn.App;
using MelvoRio.CantWaitToLearn.Grades;
using MelvoRio.CantWaitToLearn.Network;
using MelvoRio.CantWaitToLearn.Programme.Model;
using MelvoRio.CantWaitToLearn.RemoteContent;
using MelvoRio.CantWaitToLearn.User.Providers;

using UnityEngine;

using Zenject;

namespace MelvoRio.CantWaitToLearn.Utils.GameContent
{
	public class MissingGameContentDownloader
	{
		[Inject(Id = LoaderInstances.GlobalLoader)] private readonly FadeLoaderView globalLoaderView = null;
		[Inject] private readonly IRemoteContentService remoteContentService = null;
		[Inject] private readonly ProgrammeLibrary programmeLibrary = null;
		[Inject] private readonly IRemoteRepository remoteRepository = null;
		[Inject] private readonly IOnlineStatusChecker onlineStatusChecker = null;
		
		private CancellationTokenSource _cts;
		
		private readonly GameContentDownloader _contentDownloader;
		private readonly NotificationDialog _notification;

		public MissingGameContentDownloader(DiContainer diContainer, NotificationDialog notification)
		{
			diContainer.Inject(this);
			_notification = notification;

			_contentDownloader = new GameContentDownloader(diContainer);
		}

		public async UniTask<bool> DownloadMissingGrades(Guid userGuid)
		{
			// A fresh source is created per call and disposed in finally; it is the source the
			// reachability watcher cancels.
			_cts = new CancellationTokenSource();
			
			var reachabilitySubscription = onlineStatusChecker.IsInternetReachable.ObserveAnyChange()
				.Subscribe(_ =>
				{
					if (!onlineStatusChecker.IsInternetReachable.Value)
					{
						_cts.Cancel();	
					}
				});
			// Also drops the subscription as soon as the token is cancelled.
			reachabilitySubscription.AddTo(_cts.Token);
			
			var contentToDownload = new Dictionary<Programme.Model.Programme, HashSet<int>>();

			try
			{
				foreach (var programme in programmeLibrary.Programmes)
				{
					// Если грейдов/игр на сервере нету, то закачивать их не нужно
					var userProgress = await remoteRepository.GetUserProgress(userGuid, programme);
					if (userProgress == null)
						continue;
					var playerGrade = userProgress.PlayerGrade;
				
					var gradeId = Grade.IdFromNumber(playerGrade);

					// Если грейды отмечены как скаченные, то стоит проигнорировать
					if (!remoteContentService.GradeNeedsDownload(programme, gradeId))
						continue;

					// Добавляем грейды для закачивания
					if (!contentToDownload.ContainsKey(programme))
					{
						contentToDownload.Add(programme, new HashSet<int>());
					}

					// For grade 3 the set gets 1, 2 and 3; for grade 1 or lower only that number
					// is added. SetContentToDownload filters the lower grades again, chunk by
					// chunk.
					if (playerGrade > 1)
					{
						for (int i = 1; i <= playerGrade; i++)
						{
							contentToDownload[programme].Add(i);
						}
					}
					else
					{
						contentToDownload[programme].Add(playerGrade);
					}
				
				}

				// Called even for an empty request, which still resets every chunk action to None.
				_contentDownloader.SetContentToDownload(contentToDownload);

				if (contentToDownload.Count > 0)
				{			
					await _contentDownloader.DownloadAsync(OnContentDownloadProgressChanged, _cts.Token);
				}

				return true;
			}
			catch (OperationCanceledException)
			{
				globalLoaderView.Message = "";
				if (_notification == null)
					return false;
				// Completes when the user dismisses the dialog. The method returns false only
				// after that and after the loader has hidden.
				var tcs = new UniTaskCompletionSource();
				_notification.Show("Помилка", "Сталася помилка при завантажені контенту. Будь ласка спробуйте перезавантажити гру.", () =>
				{
					globalLoaderView.ShowAsync( false, 0);
					tcs.TrySetResult();
				});
				await globalLoaderView.HideAsync();
				await tcs.Task;
				return false;
			}
			catch (Exception e)
			{
				// Any other failure is only logged and reported as false.
				Debug.LogError(e);
				return false;
			}
			finally
			{
				reachabilitySubscription.Dispose();
				_cts.Dispose();
				globalLoaderView.Message = "";
			}
		}
		
		private void OnContentDownloadProgressChanged(IRemoteContentService.IContentProgress progress, int step, int count)
		{
			// Download and extraction count equally. Example: step 1 of 4 with download 0.6 and
			// extraction 0.2 gives 0.4 for the programme, then (1 + 0.4) / 4 * 100 = 35; the int
			// cast truncates.
			var programmeProgress01 = (progress.DownloadProgress01 + progress.ExtractionProgress01) / 2;
			var totalProgress = (int) (((step + programmeProgress01) / count) * 100);
			
			globalLoaderView.Message = $"Зачекайте, гра завантажується...\n\n{totalProgress}%";
		}
	}
}
