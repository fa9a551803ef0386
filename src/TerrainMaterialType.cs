/// <summary>
/// Names three kinds of terrain floor material, valued 0, 1 and 2 in declared order.
/// </summary>
public enum TerrainMaterialType
{
	FloorTerain,
	FloorTerain2,
	FloorTerain3
}
