// Stand-in for Prime31's social plugins: the P31RestKit namespace (imported by the HUD) and the
// SocialManager component the share dialog looks up. Nothing is posted.
using UnityEngine;

namespace P31RestKit
{
    /// <summary>Prime31's REST helper kit; the scripts only import its namespace.</summary>
    public static class P31Rest
    {
    }
}

namespace Prime31
{
    /// <summary>The object tagged "SocialManager" that holds the social plugins.</summary>
    public class SocialManager : MonoBehaviour
    {
    }
}
