/*
 * Holds one programme's chunk statuses. Update rebuilds the list from a fresh manifest and reuses
 * the status object of any grade it has seen before, so that grade keeps its action and selection.
 * SetChunkAction records a choice and filters the chunk's packages. The total size adds up the
 * selected packages of all chunks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelvoRio.CantWaitToLearn.RemoteContent
{
	public class ProgrammeRemoteContentStatus : IProgrammeRemoteContentStatus
	{
		private List<ChunkStatus> _chunkStatuses = new List<ChunkStatus>();

		public ProgrammeRemoteContentStatus(Programme.Model.Programme programme)
		{
			Programme = programme;
		}

		public Programme.Model.Programme Programme { get; }

		public IEnumerable<IChunkStatus> ChunkStatuses => _chunkStatuses;

		/// <summary>
		/// Takes the chunks of a new manifest; a grade already listed keeps its status and action.
		/// </summary>
		public void Update(IEnumerable<Chunk> chunks)
		{
			_chunkStatuses = chunks.Select(chunk =>
			{
				var status = _chunkStatuses.FirstOrDefault(s => s.Chunk.GradeId == chunk.GradeId) ?? new ChunkStatus();
				status.Chunk = chunk;
				return status;
			}).ToList();
		}

		public void SetChunkAction(IChunkStatus chunkStatus, IChunkStatus.ChunkAction action, Func<PackageArchiveManifest, bool> packageFilter)
		{
			// The cast only accepts a ChunkStatus; any other IChunkStatus throws
			// InvalidCastException.
			var status = (ChunkStatus)chunkStatus;
			status.Action = action;
			status.SelectedPackages = action == IChunkStatus.ChunkAction.Download
				? status.Chunk.Packages.Where(packageFilter).ToList()
				: new List<PackageArchiveManifest>();
		}

		public long GetTotalDownloadSizeBytes()
		{
			// Example: packages of 300 and 200 bytes selected in one chunk and 500 in another give
			// 1000. A chunk set to None by SetChunkAction adds nothing, because its selection is
			// emptied.
			return _chunkStatuses.SelectMany(status => status.SelectedPackages).Sum(package => package.SizeBytes);
		}
	}
}
