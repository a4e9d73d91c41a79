// Stand-in for the Unity engine's UI: the fields the game's scripts set. Draws nothing.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        /// <summary>
        /// Only stored here; Unity's Text also redraws when this is set.
        /// </summary>
        public string text;
    }

    public class RawImage : Component
    {
        public Texture texture;
    }

    public class Image : Component
    {
        public Color color;
    }
}
