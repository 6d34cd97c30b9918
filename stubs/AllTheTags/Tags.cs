// Stand-in for the AllTheTags library (several string tags on one object): the tags live on a
// TagList component that the scene builders add; Tags answers the lookups the code makes.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PigeonCoopToolkit.AllTheTags
{
    public class TagList : MonoBehaviour
    {
        public List<string> tags = new List<string>();
    }

    public static class Tags
    {
        /// <summary>Gives an object a tag (what the editor does when tags are assigned).</summary>
        public static GameObject AddTag(this GameObject go, string tag)
        {
            var list = go.GetComponent<TagList>() ?? go.AddComponent<TagList>();
            if (!list.tags.Contains(tag)) list.tags.Add(tag);
            return go;
        }

        static IEnumerable<string> Of(GameObject go)
        {
            var list = go == null ? null : go.GetComponent<TagList>();
            return list == null ? Enumerable.Empty<string>() : list.tags;
        }

        public static bool HasTag(this GameObject go, string tag) { return Of(go).Contains(tag); }
        public static bool HasTagEndingWith(this GameObject go, string ending) { return Of(go).Any(t => t.EndsWith(ending)); }

        public static IEnumerable<GameObject> FindGameObjectsWithTag(string tag)
        {
            return Object.FindObjectsOfType<TagList>().Where(l => l.tags.Contains(tag)).Select(l => l.gameObject).ToArray();
        }

        public static void ReleaseAllState() { }
    }
}
