// Stand-in for the Ferr2D terrain plug-in: a path of vertices and the terrain settings; no mesh is drawn, the
// MeshFilter's shared mesh only takes the path's bounds.
using System.Collections.Generic;
using UnityEngine;

public enum Ferr2DT_FillMode { Closed, Skirt }

public class Ferr2D_Path : MonoBehaviour
{
	public List<Vector2> pathVerts = new List<Vector2>();

	// Ferr2D keeps the mesh that it built from the path on the MeshFilter; here that mesh has the path's bounds.
	void Awake()
	{
		MeshFilter filter = GetComponent<MeshFilter>();
		if (filter == null || pathVerts.Count == 0) return;
		Vector2 min = pathVerts[0], max = pathVerts[0];
		foreach (Vector2 v in pathVerts)
		{
			min = new Vector2(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y));
			max = new Vector2(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y));
		}
		filter.sharedMesh = new Mesh { bounds = new Bounds((min + max) / 2, max - min) };
	}
}

public class Ferr2DT_TerrainMaterial : MonoBehaviour
{
}

public class Ferr2DT_PathTerrain : MonoBehaviour
{
	public Ferr2DT_TerrainMaterial TerrainMaterial;
	public Ferr2DT_FillMode fill = Ferr2DT_FillMode.Closed;
	public bool useEdgeCollider;
	public float pixelsPerUnit = 32;

	// Ferr2D rebuilds the mesh and collider from the path here; the stand-in draws nothing.
	public void Build(bool fullBuild)
	{
	}
}
