// Stand-in for the Unity engine's built-in components (camera, renderers, audio, collider) and
// assets (material, audio clip): plain holders of the values the game's scripts set. Nothing is
// drawn or played: the renderer and the sound device are not here.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Color backgroundColor;
        public Rect rect = new Rect(0, 0, 1, 1);
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
    }

    public class Material : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
        public static bool pause;
    }

    public class Collider : Component
    {
    }
}
