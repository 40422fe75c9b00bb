/*
 * A programme identified only by its id, which cannot be changed.
 */
namespace MelvoRio.CantWaitToLearn.Programme.Model
{
	public class Programme
	{
		public Programme(string id)
		{
			Id = id;
		}

		public string Id { get; }
	}
}
