// Stand-in for the home.MemoryEncrypt plug-in: an int or long held XOR-masked with a per-instance random key.
using System;

namespace home.MemoryEncrypt
{
	public class EncryptInt
	{
		public int Key { get; set; }
		public int Masked { get; set; }

		public EncryptInt(int value)
		{
			Key = Random.Shared.Next();
			Masked = value ^ Key;
		}

		public static implicit operator int(EncryptInt e)
		{
			return e == null ? 0 : e.Masked ^ e.Key;
		}

		public static implicit operator EncryptInt(int value)
		{
			return new EncryptInt(value);
		}

		public override string ToString()
		{
			return ((int)this).ToString();
		}
	}

	public class EncryptLong
	{
		public long Key { get; set; }
		public long Masked { get; set; }

		public EncryptLong(long value)
		{
			Key = Random.Shared.NextInt64();
			Masked = value ^ Key;
		}

		public static implicit operator long(EncryptLong e)
		{
			return e == null ? 0 : e.Masked ^ e.Key;
		}

		public static implicit operator EncryptLong(long value)
		{
			return new EncryptLong(value);
		}

		public override string ToString()
		{
			return ((long)this).ToString();
		}
	}
}
