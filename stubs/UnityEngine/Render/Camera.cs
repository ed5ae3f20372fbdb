// Stand-in for the Unity engine: Camera with real perspective/orthographic maths; rendering fills the target with the background colour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        private static readonly List<Camera> all = new List<Camera>();
        private float _aspect = -1f;

        public Camera() { lock (all) all.Add(this); }
        internal override void OnAttached() { lock (all) if (!all.Contains(this)) all.Add(this); }

        private static List<Camera> Live()
        {
            lock (all)
            {
                all.RemoveAll(c => c == null);
                return all.FindAll(c => c.gameObject != null && c.enabled && c.gameObject.activeInHierarchy);
            }
        }
        public static Camera main
        {
            get
            {
                var live = Live();
                // Unity returns the first enabled camera tagged MainCamera, or null if there is
                // none, but this stub falls back to a camera named Main Camera and then to the
                // first live camera.
                return live.Find(c => c.gameObject.tag == "MainCamera") ?? live.Find(c => c.gameObject.name == "Main Camera") ??
                    (live.Count > 0 ? live[0] : null);
            }
        }
        public static Camera current { get; private set; }
        public static void SetupCurrent(Camera cur) => current = cur;

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width, h = targetTexture != null ? targetTexture.height : Screen.height;
                var r = rect;
                return new Rect(r.x * w, r.y * h, r.width * w, r.height * h);
            }
        }
        public int pixelWidth => (int)Math.Round(pixelRect.width);
        public int pixelHeight => (int)Math.Round(pixelRect.height);
        public float aspect
        {
            get => _aspect > 0f ? _aspect : pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f;
            set => _aspect = value;
        }

        private void Basis(out Vector3 pos, out Vector3 right, out Vector3 up, out Vector3 fwd)
        {
            var rot = transform.rotation;
            pos = transform.position;
            right = rot * new Vector3(1, 0, 0); up = rot * new Vector3(0, 1, 0); fwd = rot * new Vector3(0, 0, 1);
        }
        private float TanHalf => (float)Math.Tan(fieldOfView * 0.5 * Math.PI / 180.0);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Basis(out var p, out var r, out var u, out var f);
            var d = position - p;
            float xc = Vector3.Dot(d, r), yc = Vector3.Dot(d, u), zc = Vector3.Dot(d, f), nx, ny;
            if (orthographic) { nx = xc / (orthographicSize * aspect); ny = yc / orthographicSize; }
            else { nx = xc / (zc * TanHalf * aspect); ny = yc / (zc * TanHalf); }
            var pr = pixelRect;
            return new Vector3(pr.x + (nx + 1f) * 0.5f * pr.width, pr.y + (ny + 1f) * 0.5f * pr.height, zc);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Basis(out var p, out var r, out var u, out var f);
            var pr = pixelRect;
            float nx = (position.x - pr.x) / pr.width * 2f - 1f, ny = (position.y - pr.y) / pr.height * 2f - 1f, z = position.z;
            float hx = orthographic ? orthographicSize * aspect : z * TanHalf * aspect, hy = orthographic ? orthographicSize : z * TanHalf;
            return p + r * (nx * hx) + u * (ny * hy) + f * z;
        }
        public Ray ScreenPointToRay(Vector3 pos)
        {
            var origin = ScreenToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane));
            var dir = orthographic ? transform.rotation * new Vector3(0, 0, 1) : (origin - transform.position).normalized;
            return new Ray(origin, dir);
        }

        public void Render()
        {
            var prev = current;
            current = this;
            // Unity draws the skybox for Skybox clear flags, but this stub fills the target
            // texture with backgroundColor for Skybox just as for SolidColor, and Render does
            // nothing without a target texture.
            if (targetTexture != null && clearFlags != CameraClearFlags.Depth && clearFlags != CameraClearFlags.Nothing)
                targetTexture.pixels.Fill(backgroundColor);
            current = prev;
        }
        public bool RenderToCubemap(Cubemap cubemap, int faceMask = 63)
        {
            if (cubemap == null) return false;
            for (int i = 0; i < 6; i++)
                if ((faceMask & (1 << i)) != 0) cubemap.faces[i].Fill(backgroundColor);
            return true;
        }
    }
}
