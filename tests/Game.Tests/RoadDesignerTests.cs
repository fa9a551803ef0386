/*
 * Builds small scenes from JSON descriptions through Host and checks four components: one places
 * the driven vehicle at a StartPos child and has the camera follow it, one attaches driving to an
 * assigned vehicle prefab, one generates a path terrain with a given material, and one fills an
 * image with a screenshot on a button click. Each test advances time with Host.Frame or Host.Run
 * before asserting, because the components act in their update steps.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The designers' scenes: a road with a driveable vehicle, a floor terrain and a screenshot test.
public class RoadDesignerTests : RoadTest
{
	[Fact]
	public void TestTerrainPutsADriveableVehicleAtTheStartAndFollowsIt()
	{
		LoadConfig();
		// The road object r0 holds a StartPos child at local (2,1,0), and after one frame the
		// vehicle must stand exactly there.
		Host.BuildScene(@"[{""name"":""Camera"",""tag"":""MainCamera"",""components"":[{""type"":""Camera""},{""type"":""TestTerrainController""}]},
			{""name"":""r0"",""children"":[{""name"":""StartPos"",""components"":[{""type"":""Transform"",""localPosition"":[2,1,0]}]}]}]");
		Host.Frame();
		Assert.Equal(new Vector3(2, 1, 0), DriveController.vehicle.position);
		Assert.True(GameObject.Find("Canvas/MobileDialog(Clone)/Boost").activeSelf);
		Speed(6);
		Host.Run(0.5f);
		// The camera leads the vehicle by 2 units on x, compared to two decimal places.
		Assert.Equal(DriveController.vehicle.position.x + 2, Camera.main.transform.position.x, 2);
		Assert.True(DriveController.vehicle.position.x > 4);
	}

	[Fact]
	public void TestSceneDrivesItsVehicleAndFollowsIt()
	{
		LoadConfig();
		GameObject vehicle = AssetLoader.LoadGameObject(AssetFamily.PrefabVehicle, "Vehicle1");
		Host.Build(@"{""name"":""Camera"",""tag"":""MainCamera"",""components"":[{""type"":""Camera""},{""type"":""TestScene""}]}")
			.GetComponent<TestScene>().m_vehicleGameObject = vehicle;
		Host.Frame();
		Assert.NotNull(vehicle.GetComponent<DriveController>());
		Axes(0, 1);
		Host.Run(0.5f);
		Assert.True(DriveController.vehicle.position.x > 0.5f);
		// This camera keeps the full offset (5,3,0) from the vehicle, compared exactly rather than
		// only on x.
		Assert.Equal(DriveController.vehicle.position + new Vector3(5, 3, 0), Camera.main.transform.position);
	}

	[Fact]
	public void FloorTerrainBuildsAFloor()
	{
		GameObject floor = Host.Build(@"{""name"":""Floor"",""components"":[{""type"":""FloorTerainController"",""m_terrainMaterial"":[""M""]}],
			""children"":[{""name"":""M"",""components"":[{""type"":""Ferr2DT_TerrainMaterial""}]}]}");
		Host.Frame();
		GameObject terrain = GameObject.Find("Terrain");
		// The generated floor path has three vertices.
		Assert.Equal(3, terrain.GetComponent<Ferr2D_Path>().pathVerts.Count);
		Ferr2DT_PathTerrain path = terrain.GetComponent<Ferr2DT_PathTerrain>();
		Assert.Same(floor.transform.Find("M").GetComponent<Ferr2DT_TerrainMaterial>(), path.TerrainMaterial);
		Assert.True(path.useEdgeCollider && path.fill == Ferr2DT_FillMode.Skirt);
		Assert.NotNull(terrain.GetComponent<MeshFilter>());
	}

	[Fact]
	public void TestShowsACapturedScreenshot()
	{
		StartRoad();
		GameObject test = Host.Build(@"{""name"":""Test"",""components"":[{""type"":""Test"",""m_screen"":""Screen"",""m_button"":""Button""}],
			""children"":[{""name"":""Screen"",""active"":false,""components"":[{""type"":""Image""}]},{""name"":""Button"",""components"":[{""type"":""Button""}]}]}");
		Host.Run(0.3f);
		Click("Test/Button");
		Image screen = test.transform.Find("Screen").GetComponent<Image>();
		Assert.True(screen.gameObject.activeSelf);
		Assert.NotNull(screen.sprite);
	}
}
