namespace MelvoRio.CantWaitToLearn.DownloadMode
{
	public class DownloadModeModel
	{
		/// <summary>
		/// When set, streamable packages are not downloaded.
		/// </summary>
		public bool PreferStreaming { get; set; }
	}
}
