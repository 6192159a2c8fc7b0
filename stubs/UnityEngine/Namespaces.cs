// Stand-in for Unity's engine (UnityEngine): namespaces the game imports but uses nothing of; one
// empty Unity type each so the `using` directives compile. See README.md.
namespace UnityEngine.Assertions
{
    public class AssertionException : System.Exception { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest { }
}

namespace UnityEngine.Serialization
{
    public sealed class FormerlySerializedAsAttribute : System.Attribute { }
}
