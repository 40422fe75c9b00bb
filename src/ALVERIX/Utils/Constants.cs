/*
 * Shared constant values: programme identifiers, a centred normalized point, preference keys for
 * homework data and tutorial states, an API route prefix and user role names.
 */
using UnityEngine;


namespace ALVERIX.Utils
{
    public static class Constants
    {
        public const string MathProgrammeId = "ua-uk-math";
        public const string ReadingProgrammeId = "ua-uk-reading";

        /// <summary>
        /// (0.5, 0.5) is the middle in normalized coordinates, as used for anchors and pivots.
        /// </summary>
        public static readonly Vector2 Center = new Vector2(0.5f, 0.5f);

        public const string HomeworkPrefsKey = "Homework";
        public const string CompletedHomeworkExercisesPrefsKey = "CompletedHomeworkExercises";
        /// <summary>
        /// The trailing slash lets callers append an endpoint name directly.
        /// </summary>
        public const string TeacherToolApiRoute = "api/teacher-tool/";


        public static class PlayerPrefsKeys
        {
            public const string TutorialTeacherToolState = "TutorialTeacherToolState";
            public const string TutorialStudentRegistration = "TutorialStudentRegistration";
            public const string TutorialTeacherRegistration = "TutorialTeacherRegistration";
        }

        public static class UserRoles
        {
            public const string Student = "Student";
            public const string Teacher = "Teacher";
        }
    }
}
