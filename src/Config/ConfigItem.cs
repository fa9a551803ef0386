using System.Reflection;
using SimpleJSON;

namespace Config {
	/// <summary>
	/// A config table row: Init fills each public field from the row's key of the same name.
	/// </summary>
	public abstract class ConfigItem
	{
		public int Id;

		public virtual void Init(JSONNode node)
		{
			foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				JSONNode value = node[field.Name];
				if (value == null)
				{
					continue;
				}

				if (field.FieldType == typeof(int))
				{
					field.SetValue(this, value.AsInt);
				}
				else if (field.FieldType == typeof(float))
				{
					field.SetValue(this, value.AsFloat);
				}
				else
				{
					field.SetValue(this, value.Value);
				}
			}
		}
	}
}
