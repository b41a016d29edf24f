// Stand-in for UnityEngine.SceneManagement: one scene, the one Engine.LoadScene builds.
namespace UnityEngine.SceneManagement
{
    // Nothing calls into it; the type keeps the namespace, which GameManager.cs imports.
    public static class SceneManager
    {
    }
}
