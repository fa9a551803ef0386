/*
 * Turns speed, fuel and boost values into rotations of three dial needles and shows a speed number
 * on the first dial. Start finds the needles and label, so the setters work only after Start has
 * run.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 转速表控制器
/// </summary>
public class DialController : MonoBehaviour 
{
	private RectTransform m_velocity;
	private RectTransform m_fuel;
	private RectTransform m_boost;
	private Text m_velocityText;

	/// <summary>
	/// 初始化
	/// </summary>
	void Start()
	{
		m_velocity = transform.FindChild("Velocity").FindChild("Pointer").GetComponent<RectTransform>();
		m_fuel = transform.FindChild("Fuel").FindChild("Pointer").GetComponent<RectTransform>();
		m_boost = transform.FindChild("Boost").FindChild("Pointer").GetComponent<RectTransform>();
		m_velocityText = transform.FindChild("Velocity").FindChild("Text").GetComponent<Text>();
	}
	
	/// <summary>
	/// 设置第一个表
	/// </summary>
	/// <param name="velocity"></param>
	public void SetVelocity(float velocity)
	{
		// Speed is clamped at 0 and each unit turns the needle 5 degrees down from 300, stopping
		// at 62: 0 gives 300, 20 gives 200, and 48 or more gives 62.
		m_velocity.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, Mathf.Max(300.0f - Mathf.Max(velocity, 0.0f) * 5.0f, 62.0f)));
	}

	/// <summary>
	/// 第一个表指针的角度
	/// </summary>
	/// <value>The velocity.</value>
	public float velocity 
	{
		get 
		{
			// Measures the angle from identity minus 60, so a needle at rest at 300 degrees, which
			// is 60 degrees from identity, reads 0.
			return Quaternion.Angle(m_velocity.rotation, Quaternion.identity) - 60;
		}
	}

	/// <summary>
	/// 设置第二个表
	/// </summary>
	/// <param name="percentage"></param>
	public void SetFuel(float percentage)
	{
		// Full fuel (1) gives 32 degrees and empty (0) gives 150; values above 1 stay at 32.
		m_fuel.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 32.0f + Mathf.Max(0.0f, 1.0f - percentage) * 118.0f));
	}
	
	/// <summary>
	/// 设置第三个表
	/// </summary>
	/// <param name="percentage"></param>
	public void SetBoost(float percentage)
	{
		// Same mapping over 30 to 150 degrees: 1 gives 30 and 0 gives 150.
		m_boost.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 30.0f + Mathf.Max(0.0f, 1.0f - percentage) * 120.0f));
	}
	
	/// <summary>
	/// 设置第一个表中央的数字
	/// </summary>
	/// <param name="velocity"></param>
	public void SetVelocityText(float velocity)
	{
		// Clamps at 0, multiplies by 6 and drops the fraction: 10.9 shows 65.
		int textNumber = (int)(Mathf.Max(velocity, 0.0f) * 6.0f); // s=v*t
		m_velocityText.text = textNumber.ToString();
	}
}
