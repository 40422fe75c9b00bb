// Stand-in for UniWebView's Google sign-in flow: a bare component; sign-in is not rebuilt.
public class UniWebViewAuthenticationFlowGoogle : UnityEngine.MonoBehaviour { }
