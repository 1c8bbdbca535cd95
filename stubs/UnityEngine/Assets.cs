// Stand-in for Unity's meshes, renderers, materials, terrain data, audio, particles and animator.
// Nothing is drawn or heard: each keeps the state the scripts read back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
        public Vector4[] tangents = new Vector4[0];
        public Color[] colors = new Color[0];
        public Bounds bounds;

        /** Setting the vertices recalculates the bounds, as in Unity. */
        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set { m_Vertices = (Vector3[])value.Clone(); RecalculateBounds(); }
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (var v in m_Vertices) b.Encapsulate(v);
            bounds = b;
        }

        /** Each vertex's normal: the sum of its triangles' normals, weighted by their area. */
        public void RecalculateNormals()
        {
            var n = new Vector3[m_Vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                var face = Vector3.Cross(m_Vertices[triangles[i + 1]] - m_Vertices[triangles[i]], m_Vertices[triangles[i + 2]] - m_Vertices[triangles[i]]);
                for (int k = 0; k < 3; k++) n[triangles[i + k]] += face;
            }
            normals = n.Select(v => v.normalized).ToArray();
        }

        /** Joins the meshes, each moved by its instance's matrix. */
        public void CombineMeshes(CombineInstance[] combine)
        {
            var verts = new List<Vector3>();
            var norms = new List<Vector3>();
            var uvs = new List<Vector2>();
            var tris = new List<int>();
            foreach (var ci in combine)
            {
                tris.AddRange(ci.mesh.triangles.Select(t => t + verts.Count));
                verts.AddRange(ci.mesh.m_Vertices.Select(v => ci.transform.MultiplyPoint3x4(v)));
                norms.AddRange(ci.mesh.normals.Select(v => ci.transform.MultiplyVector(v).normalized));
                uvs.AddRange(ci.mesh.uv);
            }
            vertices = verts.ToArray();
            normals = norms.ToArray();
            uv = uvs.ToArray();
            triangles = tris.ToArray();
        }

        /// <summary>
        /// This does nothing, so the mesh stays readable whatever markNoLongerReadable says; Unity
        /// uploads the mesh to the GPU and, given true, frees its readable copy.
        /// </summary>
        public void UploadMeshData(bool markNoLongerReadable) { }
        public void MarkDynamic() { }

        internal Mesh Copy()
        {
            // MemberwiseClone leaves normals, uv, triangles, tangents and colors shared with the
            // original, so changing an element of one of them in place changes both meshes;
            // Unity's instance has its own data.
            var m = (Mesh)MemberwiseClone();
            m.name = name + " Instance";
            return m;
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        /** The object's own copy of the shared mesh, made on first use. */
        public Mesh mesh
        {
            get
            {
                // A mesh counts as this object's own copy only when its name ends in " Instance";
                // Unity tracks the instance itself, whatever its name.
                if (sharedMesh != null && !sharedMesh.name.EndsWith(" Instance")) sharedMesh = sharedMesh.Copy();
                return sharedMesh;
            }
        }
    }

    public class Material : Object { }
    public class Sprite : Object { }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        internal virtual Mesh RenderedMesh => GetComponent<MeshFilter>()?.sharedMesh;

        /** The world box around the rendered mesh. */
        public Bounds bounds => RenderedMesh == null ? new Bounds(transform.position, Vector3.zero) : Collider.WorldBox(transform, RenderedMesh.bounds);
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public struct TreeInstance
    {
        public Vector3 position;
    }

    public class TerrainData : Object
    {
        public TreeInstance[] treeInstances = new TreeInstance[0];
        public int treeInstanceCount => treeInstances.Length;
        public TreeInstance GetTreeInstance(int index) => treeInstances[index];
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        /** A clip named for its file; its length from the WAV header (bytes of data / bytes a second). */
        internal static AudioClip FromWav(string file)
        {
            var bytes = File.ReadAllBytes(file);
            int byteRate = BitConverter.ToInt32(bytes, 28), data = 0;
            for (int i = 12; i + 8 <= bytes.Length; i += 8 + BitConverter.ToInt32(bytes, i + 4))
                if (System.Text.Encoding.ASCII.GetString(bytes, i, 4) == "data")
                {
                    data = BitConverter.ToInt32(bytes, i + 4);
                    break;
                }
            return new AudioClip { name = Path.GetFileNameWithoutExtension(file), length = byteRate > 0 ? (float)data / byteRate : 0 };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        /// <summary>
        /// This flag is only stored, and nothing plays when the object wakes, unlike Unity, which
        /// starts the clip then.
        /// </summary>
        public bool playOnAwake = true;
        [NonSerialized] bool playing;
        [NonSerialized] float startedAt;

        /** True for the clip's length after Play, unless looped or stopped. */
        public bool isPlaying => playing && clip != null && (loop || Time.unscaledTime - startedAt < clip.length);

        public void Play()
        {
            playing = true;
            startedAt = Time.unscaledTime;
        }

        public void Stop() => playing = false;
    }

    public class ParticleSystem : Component
    {
        [NonSerialized] bool playing;
        public bool isPlaying => playing;

        public void Play(bool withChildren = true) => Each(withChildren, p => p.playing = true);
        public void Stop(bool withChildren = true) => Each(withChildren, p => p.playing = false);

        /** Fast-forwards to that time and pauses there. */
        public void Simulate(float t) => playing = false;

        void Each(bool withChildren, Action<ParticleSystem> act)
        {
            foreach (var p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this })
                act(p);
        }
    }

    public struct AnimatorStateInfo { }

    public class Animator : Behaviour
    {
        /** No animation state machine runs here: there is no trigger to clear. */
        public void ResetTrigger(string name) { }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
