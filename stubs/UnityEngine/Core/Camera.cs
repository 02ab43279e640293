// Stand-in for Unity's Camera (UnityEngine): keeps its settings, renders nothing, real perspective/orthographic screen geometry.
using System;

namespace UnityEngine
{
    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1,
        DepthNormals = 2,
        MotionVectors = 4
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public int cullingMask = -1;
        public DepthTextureMode depthTextureMode;
        public RenderTexture targetTexture;
        float m_Aspect = -1f;

        internal override void OnAttached()
        {
            EngineLoop.s_Cameras.Add(this);
        }

        public static Camera main
        {
            get
            {
                foreach (Camera c in EngineLoop.s_Cameras)
                    if (!c.m_Destroyed && c.m_GameObject.m_Tag == "MainCamera" && c.isActiveAndEnabled) return c;
                return null;
            }
        }

        public int pixelWidth
        {
            get { return targetTexture != null ? targetTexture.width : Screen.width; }
        }

        public int pixelHeight
        {
            get { return targetTexture != null ? targetTexture.height : Screen.height; }
        }

        public float aspect
        {
            get { return m_Aspect > 0f ? m_Aspect : (float)pixelWidth / Math.Max(1, pixelHeight); }
            set { m_Aspect = value; }
        }

        public void Render()
        {
        }

        Vector3 ViewToCamera(float vx, float vy, float z)
        {
            float nx = vx * 2f - 1f, ny = vy * 2f - 1f;
            if (orthographic) return new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, z);
            float t = (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0);
            return new Vector3(nx * t * aspect * z, ny * t * z, z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Transform tr = transform;
            return tr.position + tr.rotation * ViewToCamera(position.x, position.y, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Transform tr = transform;
            Vector3 near = tr.position + tr.rotation * ViewToCamera(position.x, position.y, nearClipPlane);
            Vector3 dir = orthographic ? tr.forward : near - tr.position;
            return new Ray(near, dir);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(new Vector3(position.x / pixelWidth, position.y / pixelHeight, 0f));
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform tr = transform;
            Vector3 local = Quaternion.Inverse(tr.rotation) * (position - tr.position);
            float z = local.z;
            float hx, hy;
            if (orthographic)
            {
                hx = orthographicSize * aspect;
                hy = orthographicSize;
            }
            else
            {
                float t = (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0);
                hx = t * aspect * z;
                hy = t * z;
            }
            float nx = hx != 0f ? local.x / hx : 0f, ny = hy != 0f ? local.y / hy : 0f;
            return new Vector3((nx + 1f) * 0.5f, (ny + 1f) * 0.5f, z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }
    }
}
