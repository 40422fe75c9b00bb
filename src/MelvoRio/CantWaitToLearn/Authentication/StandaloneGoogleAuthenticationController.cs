// Stand-in: Google sign-in is not rebuilt here, and nothing calls a member of the controllers.
namespace MelvoRio.CantWaitToLearn.Authentication
{
	public class StandaloneGoogleAuthenticationController : AbstractGoogleAuthenticationController
	{
	}
}
