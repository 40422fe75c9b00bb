/*
 * One archive of a chunk; the service fetches Name plus .zip.
 */
namespace MelvoRio.CantWaitToLearn.RemoteContent
{
	public class PackageArchiveManifest
	{
		public string Name { get; set; }

		public long SizeBytes { get; set; }

		public bool IsStreamable { get; set; }
	}
}
