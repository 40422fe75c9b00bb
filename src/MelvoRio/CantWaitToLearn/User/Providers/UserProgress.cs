/*
 * A user's saved progress in a programme, holding the player's grade number.
 */
namespace MelvoRio.CantWaitToLearn.User.Providers
{
	public class UserProgress
	{
		public int PlayerGrade { get; set; }
	}
}
