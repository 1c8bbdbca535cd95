/*
 * Rebuilds this object's mesh on every physics step while something stays in contact with it. For
 * each contact point, AddVertex builds four quads around the local origin, clamps their corners
 * into the current mesh bounds and turns them to face the contact normal. It combines them into a
 * new mesh that replaces both the MeshFilter and the MeshCollider mesh. The vertices array caches
 * the latest vertex positions and is written back after each collision step. PressMesh applies
 * radius-based displacement to that same cache.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestDirttrigger : MonoBehaviour
{


    public MeshFilter mf;
    public MeshCollider mc;
    public List<Vector3> normals;
    public Rigidbody Shere;

    /// <summary>
    /// Cached vertex positions, replaced after each rebuild and written back to the shared mesh in
    /// OnCollisionStay.
    /// </summary>
    private Vector3[] vertices;


    private Transform trans;

    /// <summary>
    /// Displacement scale and reach used by PressMesh, in the mesh's local units.
    /// </summary>
    public float maxDeformDelta = 1;
    public float radius = 0.5f;

    private void Awake()
    {
        trans = GetComponent<Transform>();
        mf = gameObject.GetComponent<MeshFilter>();
        // Reading mf.mesh makes Unity create a per-object mesh instance, so later edits through
        // sharedMesh change this object's copy and not the imported asset.
        vertices = mf.mesh.vertices;
    }

    private void Start()
    {
    }


    private void OnCollisionStay(Collision other)
    {
        Debug.Log(other.contacts.Length);
        foreach (var contact in other.contacts)
        {
            Debug.Log(contact.point);
            Debug.Log(contact.normal);
            Deform(contact);

        }
        // Debug.Break pauses the editor once this step's contacts have been handled.
        Debug.Break();
        // Writes the cached vertices, which are by now those of the rebuilt mesh, back to the
        // mesh, then recomputes normals and bounds from them.
        mf.sharedMesh.vertices = vertices;
        mf.sharedMesh.RecalculateNormals();
        mf.sharedMesh.RecalculateBounds();

    }



    [ContextMenu("RevertQaud")]
    void RevertQaud()
    {
        // Unit quad at the local origin, with corners zero, right, right+up and up.
        var temp = Quad(Vector3.zero, Vector3.up, Vector3.right);
        // Clearing the vertices and then combining the single quad leaves the shared mesh holding
        // just that quad; UploadMeshData(true) then frees the CPU copy, so the mesh can no longer
        // be read from script.
        mf.sharedMesh.vertices = new Vector3[0];
        var ci = new CombineInstance();
        ci.mesh = temp;
        ci.transform = Matrix4x4.identity;
        mf.sharedMesh.CombineMeshes(new[] { ci });
        mf.sharedMesh.UploadMeshData(true);
    }

    /// <summary>
    /// Corners run origin, origin+length, origin+length+width and origin+width, joined as triangles
    /// 0-1-2 and 0-2-3; the normal is length cross width, so length=right and width=up gives
    /// (0,0,1).
    /// </summary>
    public static Mesh Quad(Vector3 origin, Vector3 width, Vector3 length)
    {
        var normal = Vector3.Cross(length, width).normalized;
        var me = new Mesh
        {
            vertices = new[]
            {
                origin,
                origin + length,
                origin + length + width,
                origin + width
            },
            normals = new[]
            {
                normal,
                normal,
                normal,
                normal
            },
            uv = new[]
            {
                new Vector2(0f, 0f),
                new Vector2(0f, 1f),
                new Vector2(1f, 1f),
                new Vector2(1f, 0f)
            },
            triangles = new[]
            {
                0,
                1,
                2,
                0,
                2,
                3
            }
        };
        return me;
    }


    /// <summary>
    /// Copies the geometry arrays into a new mesh and marks it dynamic for frequent vertex updates.
    /// </summary>
    private Mesh CopyMesh(Mesh oldmesh)
    {
        var m = new Mesh();
        m.vertices = oldmesh.vertices;
        m.triangles = oldmesh.triangles;
        m.uv = oldmesh.uv;
        m.normals = oldmesh.normals;
        m.tangents = oldmesh.tangents;
        m.colors = oldmesh.colors;
        m.bounds = oldmesh.bounds;

        m.MarkDynamic();
        return m;
    }



    private void Deform(ContactPoint contact)
    {
        AddVertex(contact);

        Debug.Break();
    }
    private void AddVertex(ContactPoint contact)
    {
        var combine = new List<CombineInstance>();

        // These are half-length axes, so the four quads below form a 2x2 grid of half-size cells,
        // one unit across in total.
        var right = transform.right / 2;
        var up = transform.up/2;
        var origin = transform.position;
        var forward = contact.normal;
        Debug.LogFormat("right {0}", right);
        Debug.LogFormat("up {0}", up);
        // Converting the object's own position into its local space gives the local origin,
        // (0,0,0).
        origin = transform.InverseTransformPoint(origin);
        var mesh = EnterQuadInMe(origin,right, up);

        // The quads start at origin, origin-right, origin-right-up and origin-up, one in each
        // quadrant; e.g. with right=(0.5,0,0) and up=(0,0.5,0) their corners span -0.5 to 0.5 on x
        // and y.
        combine.Add(InitCombine(mesh, origin, up, forward));
        mesh = EnterQuadInMe(origin - right, right, up);
        combine.Add(InitCombine(mesh, origin, up, forward));
        mesh = EnterQuadInMe(origin - right - up, right, up);
        combine.Add(InitCombine(mesh, origin, up, forward));
        mesh = EnterQuadInMe(origin - up, right, up);
        combine.Add(InitCombine(mesh, origin, up, forward));




        // The quads are combined into a fresh mesh, and then the temporary quads and the previous
        // shared mesh are destroyed so no mesh objects pile up; filter and collider both switch to
        // the new mesh.
        mesh = new Mesh();
        mesh.CombineMeshes(combine.ToArray());
        foreach (var part in combine)
            Destroy(part.mesh);
        Destroy(mf.sharedMesh);

        mf.sharedMesh = mesh;
        mc.sharedMesh = mesh;
        vertices = mesh.vertices;

    }

    private Mesh EnterQuadInMe(Vector3 origin,Vector3 right, Vector3 up)
    {
        var mesh = Quad( origin, right, up);
        mesh = EnterPointsInTheMesh(mesh);
        return mesh;
    }

    /// <summary>
    /// Any corner outside the current shared mesh's local bounds is moved to the nearest point on
    /// them; e.g. with bounds spanning x from -0.5 to 0.5, a corner at x=1 is clamped to 0.5.
    /// </summary>
    private Mesh EnterPointsInTheMesh(Mesh mesh)
    {
        var meshVertices = mesh.vertices;
        for (var i = 0; i < meshVertices.Length; i++)
        {
            var vert = meshVertices[i];
            if (!mf.sharedMesh.bounds.Contains(vert))
                meshVertices[i] = mf.sharedMesh.bounds.ClosestPoint(vert);
        }
        mesh.vertices = meshVertices;
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
        return mesh;
    }

    private CombineInstance InitCombine(Mesh mesh, Vector3 origin, Vector3 up, Vector3 forward)
    {
        var combine = new CombineInstance();

        combine.mesh = mesh;
        // Turns each quad so that its forward faces the contact normal, using up as the roll
        // reference, and places it at origin with unit scale.
        var rot = Quaternion.LookRotation(forward, up);
        combine.transform = Matrix4x4.TRS(origin, rot, Vector3.one);
        return combine;

    }

    /// <summary>
    /// Moves each cached vertex that lies within radius of the point, in local space, by dir times
    /// maxDeformDelta; with radius 0.5, a vertex 0.3 away moves and one 0.6 away stays. The change
    /// shows only once the cache is written back to the mesh.
    /// </summary>
    void PressMesh(Vector3 point, Vector3 dir)
    {
        var origin = trans.InverseTransformPoint(point);

        for (int i = 0; i < vertices.Length; i++)
        {
            var dist = (origin - vertices[i]).magnitude;
            if (dist <= radius)
                vertices[i] += dir * maxDeformDelta;

        }
    }

}
