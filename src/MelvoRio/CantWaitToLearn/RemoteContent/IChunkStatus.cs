/*
 * A read-only view of a chunk's state; only chunks marked Download have their selected packages
 * fetched when the status is applied.
 */
using System.Collections.Generic;

namespace MelvoRio.CantWaitToLearn.RemoteContent
{
	public interface IChunkStatus
	{
		public enum ChunkAction
		{
			None,
			Download
		}

		Chunk Chunk { get; }

		ChunkAction Action { get; }

		IEnumerable<PackageArchiveManifest> SelectedPackages { get; }
	}
}
