// Stands in for Unity namespaces that the scripts only import.
namespace UnityEngine.SceneManagement { internal static class Imported { } }
namespace UnityEngine.Networking { internal static class Imported { } }
namespace UnityEngine.Advertisements { internal static class Imported { } }
namespace UnityEngine.SocialPlatforms.Impl { internal static class Imported { } }
