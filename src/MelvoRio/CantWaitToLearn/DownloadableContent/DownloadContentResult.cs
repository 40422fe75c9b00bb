/*
 * Outcome of a content download: how it ended and the programmes involved. A null list becomes an
 * empty one, so readers need no null check.
 */
using System.Collections.Generic;

namespace MelvoRio.CantWaitToLearn.DownloadableContent
{
	public class DownloadContentResult
	{
		public enum ResultState
		{
			Aborted,
			Failed,
			DownloadFinished
		}

		public DownloadContentResult(ResultState state, List<Programme.Model.Programme> programmes = null)
		{
			State = state;
			Programmes = programmes ?? new List<Programme.Model.Programme>();
		}

		public ResultState State { get; }

		public List<Programme.Model.Programme> Programmes { get; }
	}
}
