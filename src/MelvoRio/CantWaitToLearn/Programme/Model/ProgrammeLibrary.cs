/*
 * A fixed list of two programmes built from constant ids; each library instance gets its own
 * objects.
 */
using System.Collections.Generic;
using ALVERIX.Utils;

namespace MelvoRio.CantWaitToLearn.Programme.Model
{
	public class ProgrammeLibrary
	{
		public IReadOnlyList<Programme> Programmes { get; } = new[]
		{
			new Programme(Constants.MathProgrammeId),
			new Programme(Constants.ReadingProgrammeId)
		};
	}
}
