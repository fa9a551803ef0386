/*
 * Builds a Ferr2D path terrain at runtime on a new "Terrain" object and exposes setters to swap
 * its path points and material. Start must run before the setters, since they read components from
 * the object it creates. Path and material changes show only after PathTerrainUpdate rebuilds the
 * mesh.
 */
using UnityEngine;

public class FloorTerainController : MonoBehaviour {

	private GameObject m_mapGameObject;

	[SerializeField]
	private Ferr2DT_TerrainMaterial[] m_terrainMaterial; 

	void Start () {

		m_mapGameObject = new GameObject ("Terrain");

		// Add MeshRenderer and MeshFilter Component
		m_mapGameObject.AddComponent<MeshRenderer> ();
		m_mapGameObject.AddComponent<MeshFilter> ();
		
		Ferr2D_Path path = m_mapGameObject.AddComponent<Ferr2D_Path>();

		// Starts as a flat three-point line at height 3 until SetPathVerts replaces it.
		path.pathVerts = new System.Collections.Generic.List<Vector2> {
                new Vector2(0,3), new Vector2(3,3), new Vector2(6,3)
            };

		Ferr2DT_PathTerrain terrain = m_mapGameObject.AddComponent<Ferr2DT_PathTerrain>();
        terrain.TerrainMaterial = GetMaret(TerrainMaterialType.FloorTerain);
        terrain.fill = Ferr2DT_FillMode.Skirt;
        terrain.useEdgeCollider = true;
        terrain.pixelsPerUnit = 100;
        terrain.Build(true);

	}

	/// <summary>
	/// Maps the three floor types to slots 0, 1 and 2 of the serialized array; any other type gives
	/// null.
	/// </summary>
	private Ferr2DT_TerrainMaterial GetMaret(TerrainMaterialType type) {
		if (type == TerrainMaterialType.FloorTerain) {
			return m_terrainMaterial[0];
		} else if (type == TerrainMaterialType.FloorTerain2) {
				return m_terrainMaterial[1];
		} else if (type == TerrainMaterialType.FloorTerain3) {
				return m_terrainMaterial[2];
		} 

		return null;
	}

	/// <summary>
	/// Only replaces the points; call PathTerrainUpdate to rebuild the mesh.
	/// </summary>
	public void SetPathVerts(System.Collections.Generic.List<Vector2> pathList) {
		Ferr2D_Path path = m_mapGameObject.GetComponent<Ferr2D_Path>();
		path.pathVerts = pathList;
	}

	public void SetTerrainMaterial(TerrainMaterialType type) {
		Ferr2DT_PathTerrain terrain = m_mapGameObject.GetComponent<Ferr2DT_PathTerrain>();
		terrain.TerrainMaterial = GetMaret(type);
	}

	public GameObject GetMap() {
		return m_mapGameObject;
	}

	public void PathTerrainUpdate() {

		Ferr2DT_PathTerrain terrain = m_mapGameObject.GetComponent<Ferr2DT_PathTerrain>();
		terrain.Build (true);

	}
}
