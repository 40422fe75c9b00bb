/*
 * Talks to the content server for every programme. RefreshRemoteContentStatus fetches each
 * programme's manifest.json in turn and feeds its chunks into a per-programme status cached by id,
 * so later lookups and the caller's action choices act on the same object. ApplyContentStatus then
 * downloads each selected archive of the chunks marked Download into memory, extracts it into that
 * grade's folder, and reports download and extraction progress as it goes. A grade counts as
 * needing a download while its folder is absent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ALVERIX.Utils;
using Cysharp.Threading.Tasks;
using MelvoRio.CantWaitToLearn.Network;
using MelvoRio.CantWaitToLearn.Utils;
using UnityEngine;

namespace MelvoRio.CantWaitToLearn.RemoteContent
{
	/// <summary>
	/// Reads each programme's manifest from the content server and extracts the chosen package
	/// archives into {persistentDataPath}/content/{programmeId}/{gradeId}/.
	/// </summary>
	public class RemoteContentService : IRemoteContentService
	{
		private static readonly HttpClient Http = new HttpClient();

		private readonly string _contentUrl;
		private readonly Dictionary<string, ProgrammeRemoteContentStatus> _statuses = new Dictionary<string, ProgrammeRemoteContentStatus>();

		public RemoteContentService(string contentUrl)
		{
			_contentUrl = contentUrl;
		}

		public async UniTask RefreshRemoteContentStatus(IEnumerable<Programme.Model.Programme> programmes)
		{
			foreach (var programme in programmes)
			{
				// Programmes are fetched one after another. A failing request throws out of the
				// loop: earlier programmes stay updated and later ones are left as they were.
				using var response = await GetAsync(UrlUtils.UrlCombine(_contentUrl, programme.Id, "manifest.json"), CancellationToken.None);
				(await response.Content.ReadAsStringAsync()).TryFromJson(out Manifest manifest);
				// A manifest that gives no chunk list clears this programme's chunk statuses
				// instead of keeping the old ones.
				StatusOf(programme).Update(manifest?.Chunks ?? new List<Chunk>());
			}
		}

		public IProgrammeRemoteContentStatus GetProgrammeContentStatus(Programme.Model.Programme programme) => StatusOf(programme);

		public async UniTask ApplyContentStatus(IProgrammeRemoteContentStatus status, Action<IRemoteContentService.IContentProgress> onProgress, CancellationToken cancellationToken)
		{
			var chunks = status.ChunkStatuses.Where(chunk => chunk.Action == IChunkStatus.ChunkAction.Download).ToList();
			// This is the divisor for extraction progress. When it is zero no package loop runs,
			// so nothing is ever divided by it.
			var packageCount = chunks.Sum(chunk => chunk.SelectedPackages.Count());
			// Kept at least 1 so the fraction stays finite when the selected sizes add up to zero.
			// Example: sizes 600 and 400 give 1000, and after 250 bytes are read
			// DownloadProgress01 is 0.25.
			var totalBytes = Math.Max(1, status.GetTotalDownloadSizeBytes());
			var downloadedBytes = 0L;
			var extractedPackages = 0;
			var progress = new ContentProgress();
			// One buffer is reused for every read of every package.
			var buffer = new byte[81920];

			foreach (var chunk in chunks)
			{
				foreach (var package in chunk.SelectedPackages)
				{
					// The body is read in pieces so progress can be reported as bytes arrive, but
					// the whole archive is held in memory until it is extracted.
					using var response = await GetAsync(UrlUtils.UrlCombine(_contentUrl, status.Programme.Id, package.Name + ".zip"), cancellationToken);
					using var archive = new MemoryStream();
					using (var download = await response.Content.ReadAsStreamAsync(cancellationToken))
					{
						int read;
						// Cancellation is checked by the request and by each read. Extraction
						// itself does not check it, and grades already extracted stay on disk
						// after a cancel.
						while ((read = await download.ReadAsync(buffer, cancellationToken)) > 0)
						{
							archive.Write(buffer, 0, read);
							downloadedBytes += read;
							// Min keeps the fraction at 1 when more bytes arrive than the manifest
							// sizes declare.
							progress.DownloadProgress01 = Math.Min(1f, (float)downloadedBytes / totalBytes);
							onProgress?.Invoke(progress);
						}
					}

					// Writing leaves the position at the end, so it is rewound for extraction to
					// read from the start.
					archive.Position = 0;
					// Overwrite is on, so files already in the folder are replaced instead of
					// causing a throw. Extraction also creates the folder, which makes
					// GradeNeedsDownload false afterwards.
					ZipFile.ExtractToDirectory(archive, GradeFolder(status.Programme, chunk.Chunk.GradeId), true);
					// Example: the second of four packages sets this to 0.5. It counts whole
					// packages, while download progress counts bytes across all of them.
					progress.ExtractionProgress01 = (float)++extractedPackages / packageCount;
					onProgress?.Invoke(progress);
				}
			}
		}

		public bool GradeNeedsDownload(Programme.Model.Programme programme, string gradeId)
		{
			// Only the folder's existence is checked, not its files.
			return !Directory.Exists(GradeFolder(programme, gradeId));
		}

		private ProgrammeRemoteContentStatus StatusOf(Programme.Model.Programme programme)
		{
			// Keyed by programme id, so another Programme object with the same id gets the same
			// status, which keeps the first object as its Programme.
			if (!_statuses.TryGetValue(programme.Id, out var status))
			{
				_statuses[programme.Id] = status = new ProgrammeRemoteContentStatus(programme);
			}

			return status;
		}

		private static string GradeFolder(Programme.Model.Programme programme, string gradeId)
		{
			// Example: programme id p and grade grade-3 give
			// {persistentDataPath}/content/p/grade-3.
			return Path.Combine(Application.persistentDataPath, "content", programme.Id, gradeId);
		}

		/// <summary>
		/// A server that cannot be reached throws RequiredConnectionNotAvailableException.
		/// </summary>
		private static async Task<HttpResponseMessage> GetAsync(string url, CancellationToken cancellationToken)
		{
			HttpResponseMessage response;
			try
			{
				// ResponseHeadersRead returns as soon as the headers arrive, which lets callers
				// stream the body. A cancelled request throws TaskCanceledException and is not
				// wrapped.
				response = await Http.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cancellationToken);
			}
			catch (HttpRequestException e)
			{
				throw new RequiredConnectionNotAvailableException(e);
			}

			// An error status from a server that was reached throws HttpRequestException here,
			// outside the try, so it is not reported as a connection failure.
			return response.EnsureSuccessStatusCode();
		}

		/// <summary>
		/// Shape of manifest.json as read by TryFromJson: a list of chunks.
		/// </summary>
		private class Manifest
		{
			public List<Chunk> Chunks { get; set; }
		}

		private class ContentProgress : IRemoteContentService.IContentProgress
		{
			public float DownloadProgress01 { get; set; }

			public float ExtractionProgress01 { get; set; }
		}
	}
}
