// Stand-in for Unity's Camera, Material, Shader, Texture2D, Sprite, MeshRenderer and Gizmos (not the engine): nothing is drawn.
using System;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        // The enabled camera of an active object named "Main Camera", else the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (!c.enabled) continue;
                    if (c.name == "Main Camera") return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        // A pinhole projection looking along the camera's forward axis (vertical field of view), z = depth.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float f = Screen.height / 2f / (float)Math.Tan(Math.PI / 6); // vertical field of view 60°
            return new Vector3(Screen.width / 2f + p.x / p.z * f, Screen.height / 2f + p.y / p.z * f, p.z);
        }
    }

    public sealed class Shader : Object
    {
        Shader() { }
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Vector2 mainTextureScale = Vector2.one, mainTextureOffset;

        public Material(Shader shader) { }
        public Material(Material source)
        {
            name = source.name;
            mainTextureScale = source.mainTextureScale;
            mainTextureOffset = source.mainTextureOffset;
        }
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height) { }
    }

    public sealed class Sprite : Object
    {
        Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite(); }
    }

    public class MeshRenderer : Component
    {
        public Material sharedMaterial;
    }

    public static class Gizmos
    {
        public static Color color = Color.white;
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static void DrawIcon(Vector3 center, string name, bool allowScaling = true) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }
}
