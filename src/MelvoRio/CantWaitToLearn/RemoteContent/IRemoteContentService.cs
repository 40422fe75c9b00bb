/*
 * Contract for the content service: refresh each programme's remote status, read that status,
 * apply it with progress reports and cancellation, and ask whether a grade needs downloading.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Cysharp.Threading.Tasks;

namespace MelvoRio.CantWaitToLearn.RemoteContent
{
	public interface IRemoteContentService
	{
		/// <summary>
		/// Progress of one apply call; in the service each value is a fraction from 0 to 1.
		/// </summary>
		public interface IContentProgress
		{
			float DownloadProgress01 { get; }

			float ExtractionProgress01 { get; }
		}

		UniTask RefreshRemoteContentStatus(IEnumerable<Programme.Model.Programme> programmes);

		IProgrammeRemoteContentStatus GetProgrammeContentStatus(Programme.Model.Programme programme);

		UniTask ApplyContentStatus(IProgrammeRemoteContentStatus status, Action<IContentProgress> onProgress, CancellationToken cancellationToken);

		bool GradeNeedsDownload(Programme.Model.Programme programme, string gradeId);
	}
}
