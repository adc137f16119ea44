// Stand-in for the Unity engine: values and the physics and audio parts that the scripts touch.
namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public static Vector3 zero
        {
            get { return new Vector3(); }
        }
    }

    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion { eulerAngles = new Vector3 { x = x, y = y, z = z } };
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white
        {
            get { return new Color(1f, 1f, 1f, 1f); }
        }

        public static Color red
        {
            get { return new Color(1f, 0f, 0f, 1f); }
        }

        public static Color Lerp(Color a, Color b, float t)
        {
            t = System.Math.Clamp(t, 0f, 1f);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// Velocity moves nothing in this stub, unlike Unity, where physics moves the body each
        /// step.
        /// </summary>
        public Vector3 velocity;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// No sound device here: Play only takes the clip.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void Play()
        {
        }
    }
}
