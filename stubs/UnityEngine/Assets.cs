// Stand-in for Unity's asset types loaded from Resources: TextAsset (the file's text) and blank
// art (Sprite, Material, Mesh) named after their files.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
    }

    public class Mesh : Object
    {
        public Bounds bounds { get; set; }
    }
}
