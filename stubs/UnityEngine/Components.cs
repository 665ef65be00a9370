// A stand-in for the Unity engine: the audio and UI components the game's scripts call. Nothing is
// drawn or heard; the host reads their state.
namespace UnityEngine
{
    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying = true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
        public Color color;
    }

    public class Button : Component
    {
        public bool interactable = true;
    }

    public class Outline : Component
    {
        public Vector2 effectDistance = new Vector2(1, -1);
    }
}
