// Stand-in for the DOTween and Hellmade libraries: the code only imports their namespaces, so
// each holds one empty internal marker.
namespace DG.Tweening { internal static class NamespaceMarker { } }
namespace Hellmade { internal static class NamespaceMarker { } }
