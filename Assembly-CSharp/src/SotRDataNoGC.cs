/// <summary>
/// Holds an integer value that is kept encrypted in memory.
/// </summary>
public class ProtectedInt
{
	private int data = XorCipher.Encrypt(0);

	public ProtectedInt ()
	{
		Value = 0;
	}

	public ProtectedInt (int value)
	{
		Value = value;
	}

	public int Value {
		get {
			return XorCipher.Decrypt (data);
		}

		set {
			data = XorCipher.Encrypt (value);
		}
	}
}

/// <summary>
/// Holds an unsigned short value that is kept encrypted in memory.
/// </summary>
public class ProtectedUShort
{
	private ushort data = XorCipher.Encrypt((ushort)0);

	public ProtectedUShort ()
	{
	}

	public ushort Value {
		get {
			return XorCipher.Decrypt (data);
		}

		set {
			data = XorCipher.Encrypt (value);
		}
	}
}

/// <summary>
/// Holds a short value that is kept encrypted in memory.
/// </summary>
public class ProtectedShort
{
	private short data = XorCipher.Encrypt((short)0);

	public ProtectedShort ()
	{
	}

	public short Value {
		get {
			return XorCipher.Decrypt (data);
		}

		set {
			data = XorCipher.Encrypt (value);
		}
	}
}

public class BitField
{
	public byte[] Bytes;

	public void Reset ()
	{
		for (int index = 0; index < this.Bytes.Length; ++index)
			this.Bytes [index] = (byte)0;
	}

	~BitField ()
	{
		this.Bytes = (byte[])null;
	}

	/// <summary>
	/// The flag's byte is offset &gt;&gt; 3 and its bit is offset &amp; 7, so offset 10 sets bit 2
	/// (mask 0x04) of byte 1. Offsets must lie from 0 to 8 × Bytes.Length − 1, or the array index
	/// throws.
	/// </summary>
	public void Set (int offset, bool val)
	{
		if (val)
			this.Bytes [offset >> 3] |= (byte)(1 << (7 & offset));
		else
			this.Bytes [offset >> 3] &= (byte)~(1 << (7 & offset));
	}

	public bool Get (int offset)
	{
		return 0 < ((int)this.Bytes [offset >> 3] & (int)(byte)(1 << (7 & offset)));
	}

	/// <summary>
	/// Counts set flags; a byte of 0x05 adds 2.
	/// </summary>
	public int Sum ()
	{
		int num = 0;
		for (int index1 = 0; index1 < this.Bytes.Length; ++index1)
		{
			for (int index2 = 0; index2 < 8; ++index2)
				num += (int)this.Bytes [index1] >> index2 & 1;
		}
		return num;
	}

	/// <summary>
	/// length counts bytes, so the field holds eight times that many flags.
	/// </summary>
	public BitField (int length)
	{
		this.Bytes = new byte[length];
		for (int index = 0; index < length; ++index)
			this.Bytes [index] = (byte)0;
	}
}
