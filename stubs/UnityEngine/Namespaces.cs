// Stand-in for the Unity engine (see README.md): namespaces the game imports.
namespace UnityEngine { internal static class NamespaceMarker { } }
