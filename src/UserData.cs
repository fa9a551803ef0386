/*
 * Runtime copy of the player's scalar progress, filled from a StorageData. Each value is held in
 * an EncryptInt or EncryptLong field that converts to and from plain int and long on every read
 * and write.
 */
using home.MemoryEncrypt;

public class UserData
{
	/// <summary>
	/// The constructor always overwrites these initializer values.
	/// </summary>
	private EncryptLong m_money = 0;
	private EncryptInt m_day = 0;
	private EncryptInt m_times = 0;
	private EncryptInt m_vehicleId = 0;
	private EncryptInt m_signId = 0;
	private EncryptLong m_signTime = 0;
	private EncryptInt m_pattern = 1;
	private EncryptInt m_hardLv = 1;

	public UserData(StorageData data)
	{
		m_money = data.money;
		m_day = data.day;
		m_times = data.times;
		m_vehicleId = data.vehicleId;
		m_signId = data.signId;
		m_signTime = data.signTime;
		m_pattern = data.pattern;
		m_hardLv = data.hardLv;
	}

	public long money {
		get { return m_money; }
		set {
			long tmp = value;
			// Negative amounts are clamped to zero, so spending 500 out of 300 leaves 0 rather
			// than -200; no other setter checks its value.
			if (tmp < 0) {
				tmp = 0;
			}
			m_money = tmp;
		}
	}

	public int pattern {
		get { return m_pattern; }
		set { m_pattern = value; }
	}

	public int day {
		get { return m_day; }
		set { m_day = value; }
	}

	public int signId {
		get { return m_signId; }
		set { m_signId = value; }
	}

	public long signTime {
		get { return m_signTime; }
		set { m_signTime = value; }
	}

	public int times {
		get { return m_times; }
		set { m_times = value; }
	}

	public int vehicleId {
		get { return m_vehicleId; }
		set { m_vehicleId = value; }
	}

	public int hardLv {
		get { return m_hardLv; }
		set { m_hardLv = value; }
	}
}
