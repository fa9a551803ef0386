/*
 * Keeps the player's owned vehicles, keyed by id, and answers ownership, selection and listing
 * questions. The constructor wraps each saved per-part level map in a VehicleData, and GetVehicles
 * turns them back into the same saved shape, so the two form a load/save round trip. The vehicle
 * config table decides which vehicles exist and can be bought. Ownership means only that the id is
 * present in m_vehicles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class GarageData
{
	/// <summary>
	/// Field initializers run before the constructor body, so DataManager's user must already be
	/// loaded when a GarageData is created.
	/// </summary>
	private int m_selectedVehicleId = DataManager.GetInstance().user.vehicleId;
	private Dictionary<int, VehicleData> m_vehicles;

	public GarageData(StorageData data)
	{
		m_vehicles = new Dictionary<int, VehicleData>();
		
		// VehicleData copies each saved level map, so later upgrades do not write into the
		// StorageData dictionaries.
		foreach (KeyValuePair<int, Dictionary<GameDefine.AccesoriesType, int>> temp in data.vehicles) {
			m_vehicles.Add(temp.Key, new VehicleData(temp.Key, temp.Value));
		}
	}

	public VehicleData GetVehicle(int vehicleId)
	{
		if (m_vehicles.ContainsKey(vehicleId)) {
			return m_vehicles[vehicleId];
		}
		
		return null;
	}

	/// <summary>
	/// Builds a throwaway vehicle that is not added to the garage, with every part set to the row
	/// count of its table for this id; a table with 5 engine rows gives engine level 5.
	/// </summary>
	public VehicleData GetDemoVehicle(int vehicleId)
	{
		Dictionary<GameDefine.AccesoriesType, int> accessoriesLevel = new Dictionary<GameDefine.AccesoriesType, int>();
		
		int engineMaxLevel = Config.ConfigManager.GetInstance().VehicleEngine.QueryArray(vehicleId).Length;
		int bodyArmorMaxLevel = Config.ConfigManager.GetInstance().VehicleArmor.QueryArray(vehicleId).Length;
		int boostMaxLevel = Config.ConfigManager.GetInstance().VehicleBoost.QueryArray(vehicleId).Length;
		int fuelTankMaxLevel = Config.ConfigManager.GetInstance().VehicleFuelTank.QueryArray(vehicleId).Length;
		int gunMaxLevel = Config.ConfigManager.GetInstance().VehicleGun.QueryArray(vehicleId).Length;
		int weightMaxLevel = Config.ConfigManager.GetInstance().VehicleWeight.QueryArray(vehicleId).Length;
		int wheelMaxLevel = Config.ConfigManager.GetInstance().VehicleWheels.QueryArray(vehicleId).Length;
		int transmissionMaxLevel = Config.ConfigManager.GetInstance().VehicleTransmission.QueryArray(vehicleId).Length;
		
		accessoriesLevel.Add(GameDefine.AccesoriesType.Engine, engineMaxLevel);
		accessoriesLevel.Add(GameDefine.AccesoriesType.Wheels, wheelMaxLevel);
		accessoriesLevel.Add(GameDefine.AccesoriesType.Transmission, transmissionMaxLevel);
		accessoriesLevel.Add(GameDefine.AccesoriesType.FuelTank, fuelTankMaxLevel);
		accessoriesLevel.Add(GameDefine.AccesoriesType.Gun, gunMaxLevel);
		accessoriesLevel.Add(GameDefine.AccesoriesType.Boost, boostMaxLevel);
		accessoriesLevel.Add(GameDefine.AccesoriesType.Weight, weightMaxLevel);
		accessoriesLevel.Add(GameDefine.AccesoriesType.Armor, bodyArmorMaxLevel);
		
		VehicleData vehicleData = new VehicleData(vehicleId, accessoriesLevel);
		return vehicleData;
	}

	/// <summary>
	/// Locked means not owned; the config table is not consulted, so an unknown id also counts as
	/// locked.
	/// </summary>
	public bool IsLockVehicle(int vehicleId)
	{
		return !m_vehicles.ContainsKey(vehicleId);
	}

	public int UnlockCopyId(int vehicleId)
	{
		Config.ConfigVehicleItem item = Config.ConfigManager.GetInstance().Vehicle.Query(vehicleId);
		if (item != null) {
			return item.UnlockCopyId;
		}
		
		// Ids missing from the vehicle table yield 0.
		return 0;
	}

	public void AddNewVehicle(int vehicleId)
	{
		// An owned vehicle keeps its levels, and ids missing from config are ignored without an
		// error.
		if (m_vehicles.ContainsKey(vehicleId)) {
			return;
		}
		
		Config.ConfigVehicleItem item = Config.ConfigManager.GetInstance().Vehicle.Query(vehicleId);
		if (item != null) {
			// New vehicles start with five parts at level 1; Gun, Weight and Armor are absent, so
			// VehicleData reads them as level 0.
			Dictionary<GameDefine.AccesoriesType, int> accessoriesLevel = new Dictionary<GameDefine.AccesoriesType, int>();
			accessoriesLevel.Add(GameDefine.AccesoriesType.Engine, 1);
			accessoriesLevel.Add(GameDefine.AccesoriesType.Wheels, 1);
			accessoriesLevel.Add(GameDefine.AccesoriesType.Transmission, 1);
			accessoriesLevel.Add(GameDefine.AccesoriesType.FuelTank, 1);
			accessoriesLevel.Add(GameDefine.AccesoriesType.Boost, 1);
			
			m_vehicles.Add(vehicleId, new VehicleData(vehicleId, accessoriesLevel));
		}
	}

	public int selectedVehicleId {
		set { m_selectedVehicleId = value; }
		get { return m_selectedVehicleId; }
	}

	public VehicleData selectedVehicle {
		get {
			// An id of 0 means nothing is selected; a nonzero id that is not owned also yields
			// null through GetVehicle.
			if (m_selectedVehicleId != 0) {
				return GetVehicle(m_selectedVehicleId);
			}
			
			return null;
		}
	}

	public int[] GetVehicleIds()
	{
		Config.ConfigVehicleItem[] items = Config.ConfigManager.GetInstance().Vehicle.QueryArray(delegate (Config.ConfigVehicleItem item) {
			return true;
		});
		
		List<int> vehicles = new List<int>();
		for (int index = 0; index < items.Length; index++) {
			if (items[index].EnablePurchase == kEnablePurchase) {
				vehicles.Add(items[index].Id);
			}
		}
		
		// Owned vehicles come first, then locked ones, each group by ascending id: with 1 and 3
		// owned, ids 1 to 4 come out as 1, 3, 2, 4.
		vehicles.Sort(delegate (int x, int y) {
			if (IsLockVehicle(x) && !IsLockVehicle(y)) {
				return 1;
			} else if (!IsLockVehicle(x) && IsLockVehicle(y)) {
				return -1;
			}
			
			return x < y ? -1 : 1;
		});
		
		return vehicles.ToArray();
	}

	public Dictionary<int, Dictionary<GameDefine.AccesoriesType, int>> GetVehicles()
	{
		Dictionary<int, Dictionary<GameDefine.AccesoriesType, int>> vehicles = new Dictionary<int, Dictionary<GameDefine.AccesoriesType, int>>();
		
		foreach (KeyValuePair<int, VehicleData> kvp in m_vehicles) {
			// The inner maps are the vehicles' live level dictionaries, not copies, so the result
			// reflects later upgrades.
			vehicles.Add(kvp.Key, kvp.Value.accessoriesLevel);
		}
		
		return vehicles;
	}

	const int kEnablePurchase = 1;
}
