// Stand-in for the Unity engine's UnityEngine.UI (Image, Text, Slider) and
// UnityEngine.SceneManagement (SceneManager): plain values, and LoadScene handed to the host at the
// end of the frame, as Unity loads a scene.
using System;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public float fillAmount = 1f;
    }

    public class Text : Behaviour
    {
        public string text = string.Empty;
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The host's part: builds the scene of that build index.</summary>
        public static Action<int> sceneLoader;
        static int? pending;

        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;

        internal static void LoadPending()
        {
            if (pending is int index)
            {
                pending = null;
                Engine.Clear(keepTime: true);
                sceneLoader?.Invoke(index);
            }
        }
    }
}
