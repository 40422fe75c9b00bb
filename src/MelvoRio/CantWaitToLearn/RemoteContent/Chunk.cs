using System.Collections.Generic;

namespace MelvoRio.CantWaitToLearn.RemoteContent
{
	/// <summary>
	/// The content of one grade, in one or more package archives.
	/// </summary>
	public class Chunk
	{
		public string GradeId { get; set; }

		public List<PackageArchiveManifest> Packages { get; set; } = new List<PackageArchiveManifest>();
	}
}
