/*
 * Row types for the config tables: each class only declares public fields, and ConfigItem.Init
 * fills them by reflection from a parsed row, matching each field to the key of the same name. Int
 * and float fields go through AsInt and AsFloat, and every other field here is a string read
 * through Value. ConfigVehiclePartItem carries the fields common to the eight part row types,
 * whose subclasses add each part's own stats, and ConfigVehicleItem holds one int field per
 * AccesoriesType member.
 */
namespace Config {
	public class ConfigLanguageItem : ConfigItem
	{
		public string Text;
	}

	public class ConfigShopTextItem : ConfigItem
	{
		public string Text;
	}

	public class ConfigVehicleTextItem : ConfigItem
	{
		public string Text;
	}

	public class ConfigCityItem : ConfigItem
	{
		public string Background;
	}

	/// <summary>
	/// Id is the city.
	/// </summary>
	public class ConfigCopyItem : ConfigItem
	{
		public int CopyId;
		/// <summary>
		/// A float field: a key missing from the row leaves it at 0, and text that does not parse
		/// as a number also reads as 0.
		/// </summary>
		public float MoneyMultiRatio;
		public float TotalLength;
	}

	/// <summary>
	/// Id is the stage.
	/// </summary>
	public class ConfigCopyVehicleConsumeFuelItem : ConfigItem
	{
		public int VehicleId;
		public float ConsumeFuelRatio;
	}

	public class ConfigShopItem : ConfigItem
	{
		public string ProductId;
		public int Money;
		public int Price;
		public int Desc;
		public string Picture;
	}

	public class ConfigVehicleShopItem : ConfigItem
	{
		public int VehicleId;
		public int Money;
	}

	public class ConfigSignItemItem : ConfigItem
	{
		public int Money;
		public int Desc;
	}

	/// <summary>
	/// No fields of its own, so Init sets only the inherited Id.
	/// </summary>
	public class ConfigShopPropsItem : ConfigItem
	{
	}

	public class ConfigGiftItemItem : ConfigItem
	{
	}

	public class ConfigVehicleOpenItem : ConfigItem
	{
	}

	public class ConfigVehicleItem : ConfigItem
	{
		public int UnlockCopyId;
		public int EnablePurchase;
		public int VehicleName;
		public int Dscp1;
		public int Dscp2;
		public int Dscp3;
		public float MoneyMultiRatio;
		public float CapabilityRatio;
		public float EnhanceRatio;
		public float MaxVelocityRatio;
		public float BodyWeight;
		/// <summary>
		/// Engine to Wheels follow AccesoriesType's members in name and in order.
		/// </summary>
		public int Engine;
		public int Transmission;
		public int Boost;
		public int Gun;
		public int FuelTank;
		public int Weight;
		public int Armor;
		public int Wheels;
		public string StartEngineClip;
		public string StopEngineClip;
		public string BoostClip;
		public string GunClip;
	}

	/// <summary>
	/// A part row: Id is the part id, one row per Level; Name and Description are vehicle text ids.
	/// </summary>
	public abstract class ConfigVehiclePartItem : ConfigItem
	{
		/// <summary>
		/// Init fills these inherited fields too, since it lists the public instance fields of the
		/// row's actual type.
		/// </summary>
		public int Level;
		public int Name;
		public int Description;
		public string Icon;
		public int Price;
	}

	public class ConfigVehicleEngineItem : ConfigVehiclePartItem
	{
		public float FuelConsumption;
	}

	public class ConfigVehicleTransmissionItem : ConfigVehiclePartItem
	{
		public float Velocity;
		public float Torque;
	}

	public class ConfigVehicleWheelsItem : ConfigVehiclePartItem
	{
		public float Weight;
		public float Friction;
	}

	public class ConfigVehicleGunItem : ConfigVehiclePartItem
	{
		public int BulletCount;
		public float Weight;
	}

	public class ConfigVehicleWeightItem : ConfigVehiclePartItem
	{
		public float Weight;
	}

	public class ConfigVehicleBoostItem : ConfigVehiclePartItem
	{
		public float DurationTime;
		public float Force;
		public float Weight;
	}

	public class ConfigVehicleArmorItem : ConfigVehiclePartItem
	{
		public float Weight;
	}

	public class ConfigVehicleFuelTankItem : ConfigVehiclePartItem
	{
		public float Fuel;
	}
}
