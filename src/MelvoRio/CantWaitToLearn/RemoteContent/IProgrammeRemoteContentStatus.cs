using System;
using System.Collections.Generic;

namespace MelvoRio.CantWaitToLearn.RemoteContent
{
	public interface IProgrammeRemoteContentStatus
	{
		Programme.Model.Programme Programme { get; }

		IEnumerable<IChunkStatus> ChunkStatuses { get; }

		/// <summary>
		/// The packages that the filter lets through are the ones the chunk will download.
		/// </summary>
		void SetChunkAction(IChunkStatus chunkStatus, IChunkStatus.ChunkAction action, Func<PackageArchiveManifest, bool> packageFilter);

		long GetTotalDownloadSizeBytes();
	}
}
