/*
 * Stand-in for UnityEngine's value types and plain components that the game's scripts use:
 * vectors, colours, rectangles, sprites, texts, colliders, particles, sounds, the loading screen's
 * animation events and the UI input field. Not Unity: only the members the scripts call.
 */
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
        public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        internal static Vector3 Inverse(Vector3 a) { return new Vector3(1 / a.x, 1 / a.y, 1 / a.z); }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero { get { return new Vector2(0, 0); } }
    }

    // Only the angles that Rotate adds up; positions leave rotation out.
    public struct Quaternion
    {
        internal Vector3 eulerAngles;

        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }
        public static Color operator +(Color x, Color y) { return new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a); }
        public static Color operator -(Color x, Color y) { return new Color(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a); }
        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
        /// <summary>
        /// Gives 0 to 255 red, green and blue values without alpha, unlike Unity's RGBA text of
        /// fractions.
        /// </summary>
        public override string ToString() { return string.Format("{0},{1},{2}", (int)Math.Round(r * 255), (int)Math.Round(g * 255), (int)Math.Round(b * 255)); }
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public enum TextureFormat { RGB24 }

    // Keeps bytes: what it was made from, or the screen that ReadPixels read; the encoders return them.
    public class Texture2D : Object
    {
        internal byte[] bytes = new byte[0];

        public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGB24, bool mipChain = false) { this.width = width; this.height = height; }

        // A PNG's size is read from its header.
        internal Texture2D(byte[] data) : this(1, 1)
        {
            bytes = data;
            if (data.Length > 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            }
        }

        public int width { get; private set; }
        public int height { get; private set; }
        /// <summary>
        /// Stores the last printed screen's text as UTF-8 bytes instead of pixels, ignoring the
        /// rectangle and destination.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { bytes = System.Text.Encoding.UTF8.GetBytes(Player.lastScreen); }
        public void Apply() { }
        /// <summary>
        /// Return the kept bytes as they are, where Unity encodes the pixels.
        /// </summary>
        public byte[] EncodeToPNG() { return bytes; }
        public byte[] EncodeToJPG() { return bytes; }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// Rect and pivot are ignored; the sprite gets only the texture's name.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { name = texture.name }; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class BoxCollider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;
    }

    // Stops again after its duration; the screen shows a playing one as '*'.
    public class ParticleSystem : MonoBehaviour
    {
        public float duration = 0.5f;
        float left;

        public bool isStopped { get { return left <= 0; } }
        public void Play() { left = duration; }
        void Update() { left -= Time.deltaTime; }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Keeps only the name; no sample data is made.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) { return new AudioClip { name = name }; }
    }

    // Prints a line for each sound it plays.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;

        public void Play() { PlayOneShot(clip); }

        public void PlayOneShot(AudioClip clip)
        {
            if (!mute) Console.WriteLine("sound: " + clip.name + (loop && clip == this.clip ? " (loop)" : ""));
        }
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    // Stand-in for an Animator playing one clip: each time its object is switched on it calls the
    // clip's animation events by name at their times.
    public class Animator : MonoBehaviour
    {
        public AnimationEvent[] events = new AnimationEvent[0];
        float time;
        int next;

        void OnEnable() { time = 0; next = 0; }

        void Update()
        {
            time += Time.deltaTime;
            while (next < events.Length && time >= events[next].time) gameObject.SendMessage(events[next++].functionName);
        }
    }

    public class GUIStyle { }

    public static class GUI
    {
        /// <summary>
        /// Only collects the text; position and style are ignored and nothing is drawn.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) { Player.labels.Add(text); }
    }

    public enum KeyCode { Escape, X }

    // Intents and the activity print what they would send.
    public class AndroidJavaObject
    {
        string className, action, type;
        string extras = "";

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public T Call<T>(string methodName, params object[] args)
        {
            if (methodName == "setAction") action = (string)args[0];
            else if (methodName == "setType") type = (string)args[0];
            else if (methodName == "putExtra") extras += " " + args[0] + "=" + args[1];
            // Every call returns this object itself, whatever the method, where Unity calls the
            // Java method and converts its result.
            return (T)(object)this;
        }

        public void Call(string methodName, params object[] args)
        {
            var intent = (AndroidJavaObject)args[0];
            Console.WriteLine("android: " + className + "." + methodName + " " + intent.action + " " + intent.type + intent.extras);
        }

        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) != typeof(string)) return (T)(object)new AndroidJavaObject(fieldName);
            var i = fieldName.IndexOf('_');
            // Builds the name from the field name instead of reading the Java field: ACTION_SEND
            // gives android.intent.action.SEND, and a name without '_' throws.
            return (T)(object)("android.intent." + fieldName.Substring(0, i).ToLower() + "." + fieldName.Substring(i + 1));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.UI
{
    public class InputField : MonoBehaviour
    {
        public string text = "";
    }
}
