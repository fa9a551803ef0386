/*
 * Combines one vehicle's config row with its per-part upgrade levels to produce driving stats,
 * prices and display texts. Every stat getter reads the current level of a part, finds that part's
 * row through the matching Get*ByLevel method, and returns one field of it. When the level is 0 or
 * has no row, the getter returns a fixed fallback. Part tables are keyed by the part id stored in
 * the vehicle row and filtered by Level, and a table's row count is taken as the part's maximum
 * level. Texts go through GetText, which resolves ids in the vehicle text table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;

public class VehicleData
{
	/// <summary>
	/// Config row for the vehicle; every part lookup uses its per-part ids as the table key.
	/// </summary>
	private Config.ConfigVehicleItem m_vehicle;
	/// <summary>
	/// Level per part type; a type that is absent reads as level 0, which means the part is not
	/// fitted.
	/// </summary>
	private Dictionary<GameDefine.AccesoriesType, int> m_accessoriesLevel;

	public VehicleData(int vehicleId, Dictionary<GameDefine.AccesoriesType, int> accessoriesData)
	{
		m_accessoriesLevel = new Dictionary<GameDefine.AccesoriesType, int>();

		m_vehicle = Config.ConfigManager.GetInstance().Vehicle.Query(vehicleId);
		
		// Copies the given map entry by entry so the caller's dictionary is never shared;
		// duplicate keys cannot occur because the source is itself a dictionary.
		foreach (KeyValuePair<GameDefine.AccesoriesType, int> kvp in accessoriesData) {
			m_accessoriesLevel.Add(kvp.Key, kvp.Value);
		}
	}

	public VehicleData(int vehicleId)
	{
		// Sets only the config row and leaves the level map unset, so only members that read
		// m_vehicle alone, such as the texts and clips, apply to such an instance.
		m_vehicle = Config.ConfigManager.GetInstance().Vehicle.Query(vehicleId);
	}

	public string Desc1 {
		// The template from the text table receives the ratio as a percentage, so a
		// MoneyMultiRatio of 0.25 fills in 25.
		get { return string.Format(GetText(m_vehicle.Dscp1), m_vehicle.MoneyMultiRatio*100); }
	}

	public string Desc2 {
		get { return string.Format(GetText(m_vehicle.Dscp2), m_vehicle.CapabilityRatio*100); }
	}

	public string Desc3 {
		get { return string.Format(GetText(m_vehicle.Dscp3), m_vehicle.EnhanceRatio*100); }
	}

	public string VehicleName {
		get { return string.Format(GetText(m_vehicle.VehicleName), m_vehicle.VehicleName); }
	}

	public Dictionary<GameDefine.AccesoriesType, int> accessoriesLevel {
		get { return m_accessoriesLevel; }
	}

	public bool accessoriesFull {
		get {
			// Casts 0 through 7 to the part enum, so it relies on the eight part types having
			// those values. One part below its maximum, or a missing part whose table has rows,
			// makes this false.
			for (int type = 0; type < kAccessoriesTypeCount; type++) {
				int level = GetAccessoriesLevel((GameDefine.AccesoriesType)type);
				int maxLevel = GetAccessoriesMaxLevel((GameDefine.AccesoriesType)type);
				if (level != maxLevel) {
					return false;
				}
			}
			
			return true;
		}
	}

	public bool enableBoost {
		get {
			// Boost counts as fitted from level 1 upward; a missing Boost entry reads as 0.
			return GetAccessoriesLevel(GameDefine.AccesoriesType.Boost) > 0;
		}
	}

	public void AddAccessoriesLevel(GameDefine.AccesoriesType type)
	{
		if (m_accessoriesLevel.ContainsKey(type)) {
			// No cap is applied here, so the caller checks GetAccessoriesMaxLevel first; a type
			// with no entry yet starts at 1.
			m_accessoriesLevel[type] ++;
		} else {
			m_accessoriesLevel[type] = 1;
		}
	}

	public int GetAccessoriesLevel(GameDefine.AccesoriesType type)
	{
		if (m_accessoriesLevel.ContainsKey(type)) {
			return m_accessoriesLevel[type];
		}
		
		return 0;
	}

	/// <summary>
	/// The maximum is the number of rows in that part's table for this vehicle's part id, so levels
	/// are expected to run from 1 to that count; an unknown type gives 0.
	/// </summary>
	public int GetAccessoriesMaxLevel(GameDefine.AccesoriesType type)
	{
		int max = 0;
		switch (type) {
		case GameDefine.AccesoriesType.Engine:
			max = Config.ConfigManager.GetInstance().VehicleEngine.QueryArray(m_vehicle.Engine).Length;
			break;
		case GameDefine.AccesoriesType.Transmission:
			max = Config.ConfigManager.GetInstance().VehicleTransmission.QueryArray(m_vehicle.Transmission).Length;
			break;
		case GameDefine.AccesoriesType.Boost:
			max = Config.ConfigManager.GetInstance().VehicleBoost.QueryArray(m_vehicle.Boost).Length;
			break;
		case GameDefine.AccesoriesType.Gun:
			max = Config.ConfigManager.GetInstance().VehicleGun.QueryArray(m_vehicle.Gun).Length;
			break;
		case GameDefine.AccesoriesType.FuelTank:
			max = Config.ConfigManager.GetInstance().VehicleFuelTank.QueryArray(m_vehicle.FuelTank).Length;
			break;
		case GameDefine.AccesoriesType.Weight:
			max = Config.ConfigManager.GetInstance().VehicleWeight.QueryArray(m_vehicle.Weight).Length;
			break;
		case GameDefine.AccesoriesType.Armor:
			max = Config.ConfigManager.GetInstance().VehicleArmor.QueryArray(m_vehicle.Armor).Length;
			break;
		case GameDefine.AccesoriesType.Wheels:
			max = Config.ConfigManager.GetInstance().VehicleWheels.QueryArray(m_vehicle.Wheels).Length;
			break;
		default:
			break;
		}
		
		return max;
	}

	private object GetFieldValue(object obj, string fieldName)
	{
		// Reads a public instance field by name through reflection; if no such field exists,
		// GetField returns null and this line throws.
		return obj.GetType().GetField(fieldName).GetValue(obj);
	}

	/// <summary>
	/// Dispatches to the matching Get*ByLevel lookup and reads fieldName from the row it returns;
	/// level 0, a missing row or an unknown type all return null.
	/// </summary>
	public object GetAccessoriesFieldValue(GameDefine.AccesoriesType type, string fieldName, int level)
	{
		object value = null;
		switch (type) {
		case GameDefine.AccesoriesType.Engine:
			Config.ConfigVehicleEngineItem engine = GetEngineByLevel(level);
			if (engine != null) {
				value = GetFieldValue(engine, fieldName);
			}
			break;
		case GameDefine.AccesoriesType.Transmission:
			Config.ConfigVehicleTransmissionItem transmission = GetTransmissionByLevel(level);
			if (transmission != null) {
				value = GetFieldValue(transmission, fieldName);
			}
			break;
		case GameDefine.AccesoriesType.Boost:
			Config.ConfigVehicleBoostItem boost = GetBoostByLevel(level);
			if (boost != null) {
				value = GetFieldValue(boost, fieldName);
			}
			break;
		case GameDefine.AccesoriesType.Gun:
			Config.ConfigVehicleGunItem gun = GetGunByLevel(level);
			if (gun != null) {
				value = GetFieldValue(gun, fieldName);
			}
			break;
		case GameDefine.AccesoriesType.FuelTank:
			Config.ConfigVehicleFuelTankItem fuelTank = GetFuelTankByLevel(level);
			if (fuelTank != null) {
				value = GetFieldValue(fuelTank, fieldName);
			}
			break;
		case GameDefine.AccesoriesType.Weight:
			Config.ConfigVehicleWeightItem weight = GetWeightByLevel(level);
			if (weight != null) {
				value = GetFieldValue(weight, fieldName);
			}
			break;
		case GameDefine.AccesoriesType.Armor:
			Config.ConfigVehicleArmorItem armor = GetArmorByLevel(level);
			if (armor != null) {
				value = GetFieldValue(armor, fieldName);
			}
			break;
		case GameDefine.AccesoriesType.Wheels:
			Config.ConfigVehicleWheelsItem wheels = GetWheelsByLevel(level);
			if (wheels != null) {
				value = GetFieldValue(wheels, fieldName);
			}
			break;
		default:
			break;
		}
		
		return value;
	}

	public string GetAccessoriesName(GameDefine.AccesoriesType type, int level)
	{
		// The Name field holds a text id, taken through ToString and Convert.ToInt32 so any
		// numeric field type works; a null value from a missing row throws here.
		return GetText(Convert.ToInt32(GetAccessoriesFieldValue(type, "Name", level).ToString()));
	}

	public string GetAccessoriesDescription(GameDefine.AccesoriesType type, int level)
	{
		return GetText(Convert.ToInt32(GetAccessoriesFieldValue(type, "Description", level).ToString()));
	}

	public string GetAccessoriesIcon(GameDefine.AccesoriesType type, int level)
	{
		// Icon is returned in its string form, without any text lookup.
		return GetAccessoriesFieldValue(type, "Icon", level).ToString();
	}

	public int GetAccessoriesPrice(GameDefine.AccesoriesType type, int level)
	{
		// Price is read for the level passed in, independent of the vehicle's current level.
		return Convert.ToInt32(GetAccessoriesFieldValue(type, "Price", level).ToString());
	}

	/// <summary>
	/// Audio clip names come straight from the vehicle row.
	/// </summary>
	public string startEngineClip {
		get { return m_vehicle.StartEngineClip; }
	}

	public string stopEngineClip {
		get { return m_vehicle.StopEngineClip; }
	}
	
	public string boostClip {
		get { return m_vehicle.BoostClip; }
	}

	public string gunClip {
		get { return m_vehicle.GunClip; }
	}
	
	public float mass {
		get {
			// Body weight plus the Weight of the current weight part: a body of 1000 and a row of
			// 150 give 1150, and level 0 leaves the body weight alone.
			float mass = m_vehicle.BodyWeight;
			
			Config.ConfigVehicleWeightItem weightItem = GetWeightByLevel(GetAccessoriesLevel(GameDefine.AccesoriesType.Weight));
			if (weightItem != null) {
				mass += weightItem.Weight;
			}
			
			return mass;
		}
	}

	public float wheelsVelocity {
		get {
			Config.ConfigVehicleTransmissionItem item = GetTransmissionByLevel(GetAccessoriesLevel(GameDefine.AccesoriesType.Transmission));
			if (item != null) {
				float velocity = item.Velocity;
					
				// A fully upgraded vehicle gets its top speed scaled, so a velocity of 20 with a
				// MaxVelocityRatio of 1.2 gives 24.
				if (accessoriesFull) {
					velocity *= m_vehicle.MaxVelocityRatio;
				}
				
				return velocity;
			}
			
			return 0.0f;
		}
	}

	public float wheelsTorque {
		get {
			Config.ConfigVehicleTransmissionItem item = GetTransmissionByLevel(GetAccessoriesLevel(GameDefine.AccesoriesType.Transmission));
			if (item != null) {
				return item.Torque;
			}
			
			return 0.0f;
		}
	}

	public float wheelsWeight {
		get {
			Config.ConfigVehicleWheelsItem item = GetWheelsByLevel(GetAccessoriesLevel(GameDefine.AccesoriesType.Wheels));
			if (item != null) {
				return item.Weight;
			}
			
			return 0.0f;
		}
	}

	public float wheelsFriction {
		get {
			Config.ConfigVehicleWheelsItem item = GetWheelsByLevel(GetAccessoriesLevel(GameDefine.AccesoriesType.Wheels));
			if (item != null) {
				return item.Friction;
			}
			
			// Friction, fuel consumption, gun weight and boost weight fall back to 1 when no row
			// exists; the other stats fall back to 0.
			return 1.0f;
		}
	}

	public float fuel {
		get {
			// Fuel capacity of the current tank row; with no FuelTank entry the tank holds 0.
			Config.ConfigVehicleFuelTankItem item = GetFuelTankByLevel(GetAccessoriesLevel(GameDefine.AccesoriesType.FuelTank));
			if (item != null) {
				return item.Fuel;
			}
			
			return 0.0f;
		}
	}

	public float fuelConsumption {
		get {
			Config.ConfigVehicleEngineItem item = GetEngineByLevel(GetAccessoriesLevel(GameDefine.AccesoriesType.Engine));
			if (item != null) {
				return item.FuelConsumption;
			}
			
			return 1.0f;
		}
	}

	public int bulletCount {
		get {
			Config.ConfigVehicleGunItem item = GetGunByLevel(GetAccessoriesLevel(GameDefine.AccesoriesType.Gun));
			if (item != null) {
				return item.BulletCount;
			}
			
			return 0;
		}
	}
	
	public float boostTime {
		get {
			Config.ConfigVehicleBoostItem item = GetBoostByLevel(GetAccessoriesLevel(GameDefine.AccesoriesType.Boost));
			if (item != null) {
				return item.DurationTime;
			}
			
			return 0.0f;
		}
	}

	public float boostForce {
		get {
			Config.ConfigVehicleBoostItem item = GetBoostByLevel(GetAccessoriesLevel(GameDefine.AccesoriesType.Boost));
			if (item != null) {
				return item.Force;
			}
			
			return 0.0f;
		}
	}

	public float moneyMultiRatio {
		get {
			// Unlike the other stat getters, this one checks m_vehicle for null and returns 1 in
			// that case.
			if (m_vehicle != null) {
				return m_vehicle.MoneyMultiRatio;
			}
			
			return 1.0f;
		}
	}

	public float gunWeight {
		get {
			Config.ConfigVehicleGunItem item = GetGunByLevel(GetAccessoriesLevel(GameDefine.AccesoriesType.Gun));
			if (item != null) {
				return item.Weight;
			}
			return 1.0f;
		}
	}

	public float boostWeight {
		get {
			Config.ConfigVehicleBoostItem item = GetBoostByLevel(GetAccessoriesLevel(GameDefine.AccesoriesType.Boost));
			if (item != null) {
				return item.Weight;
			}
			
			return 1.0f;
		}
	}

	/// <summary>
	/// Collects the Weight of every armor row up to and including level, keyed by the row's level;
	/// for level 3 with rows 1 to 5, the result has keys 1, 2 and 3.
	/// </summary>
	public void GetArmorWeights(int level, out Dictionary<int, float> weights)
	{
		weights = new Dictionary<int, float>();
		
		Config.ConfigVehicleArmorItem[] items = Config.ConfigManager.GetInstance().VehicleArmor.QueryArray(m_vehicle.Armor, 
		                                                                                                   
		                                                                                                   delegate (Config.ConfigVehicleArmorItem item) {
			return item.Level <= level;
		});
		
		foreach (Config.ConfigVehicleArmorItem item in items) {
			// Uses indexer assignment, so a repeated Level keeps the last row instead of throwing.
			weights[item.Level] = item.Weight;
		}
	}

	public Config.ConfigVehicleEngineItem GetEngineByLevel(int level)
	{
		// Level 0 returns null without querying, so an unfitted part never matches a table row;
		// the other Get*ByLevel methods follow the same pattern.
		if (level == 0) {
			return null;
		}
		
		// Queries with the vehicle's engine id as the key and a predicate that selects the row
		// whose Level equals the requested one.
		Config.ConfigVehicleEngineItem item = Config.ConfigManager.GetInstance().VehicleEngine.Query(m_vehicle.Engine, 
			
			delegate (Config.ConfigVehicleEngineItem entry) {
			return entry.Level == level;
		});
		
		return item;
	}

	public Config.ConfigVehicleTransmissionItem GetTransmissionByLevel(int level)
	{
		if (level == 0) {
			return null;
		}
		
		Config.ConfigVehicleTransmissionItem item = Config.ConfigManager.GetInstance().VehicleTransmission.Query(m_vehicle.Transmission, 
		                                                                                                         
		                                                                                                         delegate (Config.ConfigVehicleTransmissionItem entry) {
			return entry.Level == level;
		});
		
		return item;
	}

	public Config.ConfigVehicleWheelsItem GetWheelsByLevel(int level)
	{
		if (level == 0) {
			return null;
		}
		
		Config.ConfigVehicleWheelsItem item = Config.ConfigManager.GetInstance().VehicleWheels.Query(m_vehicle.Wheels, 
		                                                                                             
		                                                                                             delegate (Config.ConfigVehicleWheelsItem entry) {
			return entry.Level == level;
		});
		
		return item;
	}

	public Config.ConfigVehicleGunItem GetGunByLevel(int level)
	{
		if (level == 0) {
			return null;
		}
		
		Config.ConfigVehicleGunItem item = Config.ConfigManager.GetInstance().VehicleGun.Query(m_vehicle.Gun, 
		                                                                                       
		                                                                                       delegate (Config.ConfigVehicleGunItem entry) {
			return entry.Level == level;
		});
		
		return item;
	}

	public Config.ConfigVehicleWeightItem GetWeightByLevel(int level)
	{
		if (level == 0) {
			return null;
		}
		
		Config.ConfigVehicleWeightItem item = Config.ConfigManager.GetInstance().VehicleWeight.Query(m_vehicle.Weight, 
		                                                                                             
		                                                                                             delegate (Config.ConfigVehicleWeightItem entry) {
			return entry.Level == level;
		});
		
		return item;
	}

	public Config.ConfigVehicleBoostItem GetBoostByLevel(int level)
	{
		if (level == 0) {
			return null;
		}
		
		Config.ConfigVehicleBoostItem item = Config.ConfigManager.GetInstance().VehicleBoost.Query(m_vehicle.Boost, 
		                                                                                           
		                                                                                           delegate (Config.ConfigVehicleBoostItem entry) {
			return entry.Level == level;
		});
		
		return item;
	}

	public Config.ConfigVehicleArmorItem GetArmorByLevel(int level)
	{
		if (level == 0) {
			return null;
		}
		
		Config.ConfigVehicleArmorItem item = Config.ConfigManager.GetInstance().VehicleArmor.Query(m_vehicle.Armor, 
		                                                                                           
		                                                                                           delegate (Config.ConfigVehicleArmorItem entry) {
			return entry.Level == level;
		});
		
		return item;
	}

	public Config.ConfigVehicleFuelTankItem GetFuelTankByLevel(int level)
	{
		if (level == 0) {
			return null;
		}
		
		Config.ConfigVehicleFuelTankItem item = Config.ConfigManager.GetInstance().VehicleFuelTank.Query(m_vehicle.FuelTank, 
		                                                                                                 
		                                                                                                 delegate (Config.ConfigVehicleFuelTankItem entry) {
			return entry.Level == level;
		});
		
		return item;
	}

	public string GetText(int textId)
	{
		Config.ConfigVehicleTextItem item = Config.ConfigManager.GetInstance().VehicleText.Query(textId);
		if (item != null) {
			// Arabic text passes through RTLService's word-wrap conversion before display; other
			// languages return the table text unchanged.
			if (Localization.GetInstance().localization == GameDefine.LocalizationType.Arabic) {
				return RTLService.RTL.ConvertWordWrap(item.Text, 0, RTLService.RTL.NumberFormat.Context, false);
			}
			
			return item.Text;
		}
		
		// Unknown text ids yield null.
		return null;
	}

	/// <summary>
	/// Must equal the number of part types that accessoriesFull walks.
	/// </summary>
	const int kAccessoriesTypeCount = 8;
}
