// Stand-in for the Unity engine, not Unity's code: sound, cameras, the HUD's types and the empty
// scene manager. There is no renderer and no sound device.
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public float time;
        public bool isPlaying;
        [SerializeField] private float loudness = 1;

        public float volume
        {
            get => loudness;
            set => loudness = Mathf.Clamp(value, 0, 1);
        }

        // The speaker's stand-in: says what would sound.
        public void Play()
        {
            isPlaying = true;
            Console.WriteLine($"sound: {gameObject.name} volume {volume:0.00}");
        }
    }

    public class Camera : Behaviour
    {
        // The first enabled camera on an active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject gameObject in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera camera = gameObject.GetComponent<Camera>();
                    if (camera is not null && camera.enabled)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    public class Material : Object
    {
    }

    public class Sprite : Object
    {
    }
}

namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        [SerializeField] private float maximum = 1;
        [SerializeField] private float current;

        // Lowering the maximum pulls the value down with it.
        public float maxValue
        {
            get => maximum;
            set
            {
                maximum = value;
                this.value = current;
            }
        }

        // Held within 0 and maxValue.
        public float value
        {
            get => current;
            set => current = Mathf.Clamp(value, 0, maximum);
        }
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.SceneManagement
{
    // Named by GameManager's using; the match has one scene.
    public static class SceneManager
    {
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text;
    }
}
