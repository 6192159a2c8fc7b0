// Stand-in for Unity's engine (UnityEngine): namespaces the game imports but uses nothing of; one
// Unity type each so the `using` directives compile. See README.md.
namespace UnityEngine.Assertions
{
    public class AssertionException : System.Exception
    {
        public AssertionException(string message, string userMessage) : base(message + " " + userMessage) { }
    }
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
    [System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : System.Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
        public string oldName { get; }
    }
}
