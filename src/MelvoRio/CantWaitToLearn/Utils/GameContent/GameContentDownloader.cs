/*
 * Chooses which grade chunks of each library programme to fetch and then downloads them programme
 * by programme. The constructor snapshots one remote-content status per programme.
 * SetContentToDownload marks chunks through UpdateChunk, and GetTotalSizeBytes sums what the
 * statuses report. DownloadAsync refreshes and applies the statuses in order, relaying progress on
 * the main thread. Chunks must be selected before DownloadAsync runs, because applying a status
 * acts on the chunk actions already set on it.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using MelvoRio.CantWaitToLearn.App;
using MelvoRio.CantWaitToLearn.AppSupport;
using MelvoRio.CantWaitToLearn.DownloadableContent;
using MelvoRio.CantWaitToLearn.Grades;
using MelvoRio.CantWaitToLearn.Network;
using MelvoRio.CantWaitToLearn.Network.Events;
using MelvoRio.CantWaitToLearn.RemoteContent;
using MelvoRio.CantWaitToLearn.Programme.Model;
using MelvoRio.CantWaitToLearn.DownloadMode;

using Zenject;

namespace MelvoRio.CantWaitToLearn.Utils.GameContent
{
	public class GameContentDownloader
	{
		[Inject] private readonly AppScreenService appScreenService;
		[Inject] private readonly IRemoteContentService contentService = null;
		[Inject] private readonly Syvovo.Events.IEventDispatcher eventDispatcher = null;
		[Inject] private readonly ProgrammeLibrary programmeLibrary = null;
		[Inject] private readonly DownloadModeModel downloadModeModel = null;

		/// <summary>
		/// Resolved only when DownloadAsync finishes without an exception, carrying
		/// DownloadFinished and the list of programmes.
		/// </summary>
		private readonly UniTaskCompletionSource<DownloadContentResult> completionSource;

		/// <summary>
		/// Holds one status per library programme, in library order. The index in this list is the
		/// step number reported to progress callbacks.
		/// </summary>
		private List<IProgrammeRemoteContentStatus> _programmeStatuses = new List<IProgrammeRemoteContentStatus>();

		public GameContentDownloader(DiContainer diContainer)
		{
			// This call must come first: the library and content service are field-injected and
			// are read on the next line.
			diContainer.Inject(this);
			_programmeStatuses = programmeLibrary.Programmes
				.Select(p => contentService.GetProgrammeContentStatus(p)).ToList();

			if (completionSource != null)
			{
				if (completionSource.Task.Status == UniTaskStatus.Pending)
				{
					completionSource.TrySetResult(
						new DownloadContentResult(DownloadContentResult.ResultState.Aborted));
				}
			}

			completionSource = new UniTaskCompletionSource<DownloadContentResult>();
		}

		public long GetTotalSizeBytes()
		{
			// Sums each programme's reported total download size; an empty library gives 0.
			return _programmeStatuses.Sum(status => status.GetTotalDownloadSizeBytes());
		}

		public async UniTask DownloadAsync(Action<IRemoteContentService.IContentProgress, int, int> onProgressChanged = null, CancellationToken cancellationToken = default)
		{
			// Set before any work, so the flag is stored even if the download then fails or is
			// cancelled.
			PlayerPrefsUtils.SetBool(PlayerPrefBools.QueueCleanUnusedContentAtStartup, true);
			var completionResult = DownloadContentResult.ResultState.Failed;
			var downloadedProgrammes = new List<Programme.Model.Programme>();
			
			try
			{
				appScreenService.SetScreenNeverSleep(true);
				// Refreshes the remote status of every programme once, before any content is
				// applied.
				await contentService.RefreshRemoteContentStatus(_programmeStatuses.Select(status => status.Programme));
				
				for (int i = 0; i < _programmeStatuses.Count; ++i)
				{
					var programmeStatus = _programmeStatuses[i];
					// Copies the loop index because the progress callback may run after i has
					// advanced, and capturing i itself would report a later step.
					var step = i;

					// Programmes are applied one at a time: each await finishes before the next
					// starts, so steps are reported in order.
					await contentService.ApplyContentStatus(programmeStatus,
						async progress =>
						{
							// Invoke in Main Thread
							await UniTask.SwitchToMainThread();
							onProgressChanged?.Invoke(progress, step, _programmeStatuses.Count);
						},
						cancellationToken
					);
				}

				completionResult = DownloadContentResult.ResultState.DownloadFinished;
				downloadedProgrammes = _programmeStatuses.Select(status => status.Programme).ToList();
			}
			catch (RequiredConnectionNotAvailableException)
			{
				// A lost connection is reported and rethrown. Any other exception, including
				// cancellation, raises a blocking error and is rethrown.
				completionResult = DownloadContentResult.ResultState.Failed;
				eventDispatcher.DispatchEvent(new RequiredConnectionNotAvailableEvent());
				throw;
			}
			catch (Exception)
			{
				eventDispatcher.DispatchEvent(new BlockingErrorEvent("generic-error-title", "generic-error-message", false));
				throw;
			}
			finally
			{
				// Restores normal screen sleep on success and on every exception.
				appScreenService.SetScreenNeverSleep(false);
			}

			// Only reached when no exception escaped, so the result is DownloadFinished.
			completionSource?.TrySetResult(new DownloadContentResult(completionResult, downloadedProgrammes));
		}

		public void UpdateChunk(IProgrammeRemoteContentStatus programmeStatus, IChunkStatus chunkStatus, IChunkStatus.ChunkAction action)
		{
			// The predicate answers false only for a streamable package when the download mode
			// prefers streaming. It answers true for non-streamable packages, and for any package
			// when streaming is not preferred.
			programmeStatus.SetChunkAction(chunkStatus, action, packageArchiveManifest =>
			{
				if (!packageArchiveManifest.IsStreamable)
				{
					return true;
				}

				if (packageArchiveManifest.IsStreamable && downloadModeModel.PreferStreaming)
				{
					return false;
				}

				return true;
			});
		}

		public void SetContentToDownload(Dictionary<Programme.Model.Programme, HashSet<int>> request)
		{
			// Clears every chunk of every programme first, so grades absent from the request end
			// up with no action.
			foreach (var programmeStatus in _programmeStatuses)
			{
				foreach (var chunkStatus in programmeStatus.ChunkStatuses)
				{
					UpdateChunk(programmeStatus, chunkStatus, IChunkStatus.ChunkAction.None);
				}
			}
			
			foreach (var (programme, gradeNumbers) in request)
			{
				foreach (var gradeNumber in gradeNumbers)
				{
					var programmeStatus =
						_programmeStatuses.Where(p => p.Programme.Id == programme.Id)
							.FirstOrDefault();
					// Matches the chunk by grade id; a requested grade with no matching chunk is
					// skipped.
					var chunkStatus = programmeStatus.ChunkStatuses
						.FirstOrDefault(cs => cs.Chunk.GradeId == Grade.IdFromNumber(gradeNumber));
					
					if (chunkStatus != null)
					{
						// A requested grade that the service reports as not needing a download
						// gets None.
						var needDownload = contentService.GradeNeedsDownload(programme, chunkStatus.Chunk.GradeId);
						UpdateChunk(programmeStatus, chunkStatus, needDownload ? IChunkStatus.ChunkAction.Download : IChunkStatus.ChunkAction.None);
					}
				}
			}
		}
	}
}
