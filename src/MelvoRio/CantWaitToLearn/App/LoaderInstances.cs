namespace MelvoRio.CantWaitToLearn.App
{
	/// <summary>
	/// Ids of the loader views bound in the container.
	/// </summary>
	public enum LoaderInstances
	{
		GlobalLoader
	}
}
