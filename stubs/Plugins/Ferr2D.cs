// Stand-in for the Ferr2D terrain plug-in: a path of vertices and the terrain settings; no mesh is made.
using System.Collections.Generic;
using UnityEngine;

public enum Ferr2DT_FillMode { Closed, Skirt }

public class Ferr2D_Path : MonoBehaviour
{
	public List<Vector2> pathVerts = new List<Vector2>();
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
