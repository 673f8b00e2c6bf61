// Stand-in for Unity's UnityEngine (engine not available here): Camera, an orthographic projection around its transform
// over the whole Screen (the game's cameras are all orthographic NGUI-style cameras).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> cameras = new List<Camera>();

        public float orthographicSize = 1f;     // NGUI cameras see 2 world units top to bottom
        public float nearClipPlane = 0.3f;

        // The first active, enabled camera tagged "MainCamera"; without such a tag, the first active, enabled camera.
        public static Camera main
        {
            get
            {
                cameras.RemoveAll(c => c == null);
                Camera first = null;
                foreach (Camera c in cameras)
                {
                    if (!c.isActiveAndEnabled) continue;
                    if (c.gameObject.tag == "MainCamera") return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        protected internal override void OnAttached() { base.OnAttached(); if (!cameras.Contains(this)) cameras.Add(this); }
        protected internal override void OnDetached() { cameras.Remove(this); base.OnDetached(); }

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }

        Vector3 Right { get { return transform.rotation * Vector3.right; } }
        Vector3 Up { get { return transform.rotation * Vector3.up; } }
        Vector3 Forward { get { return transform.rotation * Vector3.forward; } }

        // Viewport (0..1, 0..1, distance along the view direction) to world.
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float halfH = orthographicSize, halfW = halfH * aspect;
            return transform.position + Right * ((v.x - 0.5f) * 2f * halfW) + Up * ((v.y - 0.5f) * 2f * halfH) + Forward * v.z;
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            float halfH = orthographicSize, halfW = halfH * aspect;
            Vector3 d = p - transform.position;
            return new Vector3(
                halfW != 0f ? Vector3.Dot(d, Right) / (2f * halfW) + 0.5f : 0.5f,
                halfH != 0f ? Vector3.Dot(d, Up) / (2f * halfH) + 0.5f : 0.5f,
                Vector3.Dot(d, Forward));
        }

        public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z); }
        public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }

        // Starts on the near plane under the screen point and looks along the camera's forward.
        public Ray ScreenPointToRay(Vector3 s)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane)), Forward);
        }
    }
}
