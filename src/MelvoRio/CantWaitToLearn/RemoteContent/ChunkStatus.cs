/*
 * Mutable download state of one grade: its chunk, the chosen action, and the packages picked for
 * download, which stay empty until set.
 */
using System.Collections.Generic;
using System.Linq;

namespace MelvoRio.CantWaitToLearn.RemoteContent
{
	public class ChunkStatus : IChunkStatus
	{
		public Chunk Chunk { get; set; }

		public IChunkStatus.ChunkAction Action { get; set; }

		public IEnumerable<PackageArchiveManifest> SelectedPackages { get; set; } = Enumerable.Empty<PackageArchiveManifest>();
	}
}
