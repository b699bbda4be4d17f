// Stand-in for UnityEngine rendering types (Unity engine): Camera, renderers, Material, textures, Sprite, Graphics,
// ParticleSystem. Nothing is drawn; they hold what they are given.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public RenderTexture targetTexture;

        // The first enabled camera tagged MainCamera, else the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera[] cams = Object.FindObjectsOfType<Camera>();
                Camera first = null;
                foreach (Camera cam in cams)
                {
                    if (cam == null || !cam.enabled)
                    {
                        continue;
                    }
                    if (cam.tag == "MainCamera")
                    {
                        return cam;
                    }
                    if (first == null)
                    {
                        first = cam;
                    }
                }
                // With no enabled camera tagged MainCamera this falls back to the first enabled
                // camera, where Unity's Camera.main gives null.
                return first;
            }
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private Material[] m_Materials;
        private bool instanced;

        public bool enabled { get; set; } = true;

        // A renderer without art still has its one (blank) material, as a real one would.
        private Material[] Shared()
        {
            if (m_Materials == null || m_Materials.Length == 0)
            {
                m_Materials = new Material[] { new Material() };
            }
            return m_Materials;
        }

        // Reading material(s) gives this renderer its own copies, as in Unity.
        private Material[] Instanced()
        {
            Material[] mats = Shared();
            if (!instanced)
            {
                for (int i = 0; i < mats.Length; i++)
                {
                    if (mats[i] != null)
                    {
                        mats[i] = new Material(mats[i]);
                    }
                }
                instanced = true;
            }
            return mats;
        }

        public Material material
        {
            get { return Instanced()[0]; }
            set { Shared()[0] = value; instanced = true; }
        }

        public Material[] materials
        {
            get { return (Material[])Instanced().Clone(); }
            set { m_Materials = value; instanced = true; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        private readonly Dictionary<int, float> blendShapeWeights = new Dictionary<int, float>();

        public float GetBlendShapeWeight(int index)
        {
            float w;
            return blendShapeWeights.TryGetValue(index, out w) ? w : 0f;
        }

        public void SetBlendShapeWeight(int index, float value)
        {
            blendShapeWeights[index] = value;
        }
    }

    public class Material : Object
    {
        public Material()
        {
        }

        public Material(Material source)
        {
            if (source != null)
            {
                name = source.name + " (Instance)";
            }
        }

        // Nothing is drawn: the offset is not kept.
        public void SetTextureOffset(string name, Vector2 value)
        {
        }
    }

    public class Texture : Object
    {
        public int width { get; set; } = 256;
        public int height { get; set; } = 256;
    }

    public class RenderTexture : Texture
    {
        public RenderTexture()
        {
        }

        /// <summary>
        /// The depth argument is ignored here; Unity keeps it as the texture's depth buffer bits.
        /// </summary>
        public RenderTexture(int width, int height, int depth = 24)
        {
            this.width = width;
            this.height = height;
        }

        public bool Create()
        {
            // Always reports success, since nothing is allocated; Unity returns false when the
            // texture could not be created.
            return true;
        }

        public void Release()
        {
        }
    }

    public class Sprite : Object
    {
    }

    public static class Graphics
    {
        // Image effects draw nothing here.
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }

        public static void Blit(Texture source, RenderTexture dest)
        {
        }
    }

    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1
    }

    public struct ParticleSystemMinMaxCurve
    {
        public float constant;

        public ParticleSystemMinMaxCurve(float constant)
        {
            this.constant = constant;
        }

        public static implicit operator ParticleSystemMinMaxCurve(float constant)
        {
            return new ParticleSystemMinMaxCurve(constant);
        }
    }

    // Keeps play state; the module structs write through to their system.
    public class ParticleSystem : Component
    {
        private bool playing;
        private bool paused;
        private bool emissionEnabled = true;
        private ParticleSystemMinMaxCurve rotX, rotY, rotZ;

        public bool isPlaying { get { return playing && !paused; } }
        public bool isPaused { get { return paused; } }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public struct MainModule
        {
            private readonly ParticleSystem ps;

            internal MainModule(ParticleSystem ps)
            {
                this.ps = ps;
            }

            public ParticleSystemMinMaxCurve startRotationX { get { return ps.rotX; } set { ps.rotX = value; } }
            public ParticleSystemMinMaxCurve startRotationY { get { return ps.rotY; } set { ps.rotY = value; } }
            public ParticleSystemMinMaxCurve startRotationZ { get { return ps.rotZ; } set { ps.rotZ = value; } }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem ps;

            internal EmissionModule(ParticleSystem ps)
            {
                this.ps = ps;
            }

            public bool enabled { get { return ps.emissionEnabled; } set { ps.emissionEnabled = value; } }
        }

        private IEnumerable<ParticleSystem> Targets(bool withChildren)
        {
            if (withChildren)
            {
                return GetComponentsInChildren<ParticleSystem>();
            }
            return new[] { this };
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
            {
                ps.playing = true;
                ps.paused = false;
            }
        }

        public void Stop()
        {
            Stop(true, ParticleSystemStopBehavior.StopEmitting);
        }

        /// <summary>
        /// The stop behaviour is ignored here; in Unity StopEmittingAndClear also removes the
        /// particles already alive.
        /// </summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
            {
                ps.playing = false;
                ps.paused = false;
            }
        }

        public void Pause()
        {
            Pause(true);
        }

        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
            {
                ps.paused = true;
            }
        }

        // No particles are made: clearing and emitting change nothing.
        public void Clear()
        {
        }

        public void Emit(int count)
        {
        }
    }
}
