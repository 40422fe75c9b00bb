namespace MelvoRio.CantWaitToLearn.Grades
{
	public static class Grade
	{
		/// <summary>
		/// Example: 3 gives "grade-3".
		/// </summary>
		public static string IdFromNumber(int number) => $"grade-{number}";
	}
}
