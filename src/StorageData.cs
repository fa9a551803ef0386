/*
 * Plain save record whose constructor sets the values for a new player: 300 money, day 1, sign-in
 * id 1, mode and difficulty 1, copy 10001, and vehicle 1 owned.
 */
using System.Collections.Generic;

public class StorageData
{
	public long money;
	public int day;
	public int signId;
	public long signTime;
	public int pattern;
	public int hardLv;
	public int times;
	public int vehicleId;
	public int copyId;
	public Dictionary<int, Dictionary<GameDefine.AccesoriesType, int>> vehicles;
	public float historyDistance;

	public StorageData()
	{
		this.money = 300;
		this.day = 1;
		this.signId = 1;
		this.pattern = 1;
		this.hardLv = 1;
		this.copyId = 10001;
		
		// Vehicle 1 gets the same five level-1 parts that AddNewVehicle gives; vehicleId, times,
		// signTime and historyDistance stay at 0.
		vehicles = new Dictionary<int, Dictionary<GameDefine.AccesoriesType, int>>();
		Dictionary<GameDefine.AccesoriesType, int> accessoriesLevel = new Dictionary<GameDefine.AccesoriesType, int>();
		accessoriesLevel.Add(GameDefine.AccesoriesType.Engine, 1);
		accessoriesLevel.Add(GameDefine.AccesoriesType.Wheels, 1);
		accessoriesLevel.Add(GameDefine.AccesoriesType.Transmission, 1);
		accessoriesLevel.Add(GameDefine.AccesoriesType.FuelTank, 1);
		accessoriesLevel.Add(GameDefine.AccesoriesType.Boost, 1);
		vehicles.Add(1, accessoriesLevel);
	}
}
