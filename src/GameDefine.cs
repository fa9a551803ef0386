/*
 * Enums for part kinds, facing, language, payment result, zombie states and site states, none with
 * explicit values.
 */
namespace GameDefine
{
	public enum AccesoriesType { Engine, Transmission, Boost, Gun, FuelTank, Weight, Armor, Wheels }

	public enum Direction { Left, Right }

	public enum LocalizationType { None, Chinese, English, Arabic }

	public enum PayState { fail }

	public enum ZombieState { Walk, Run, Stand, Jump }

	public enum SiteState { Start, End }
}
