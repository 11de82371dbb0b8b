/*
 * Reads primitive values in order from a byte array at a moving cursor, and packs a mixed list of
 * bytes and byte arrays into one array. Each typed read copies a fixed-width slice at Position,
 * advances Position by that width, and reverses the slice on big-endian hosts, so the data is
 * always read as little-endian. The overloads taking a ref argument check the remaining length
 * first and return false without moving the cursor. The plain overloads skip that check and throw
 * when the read runs past the end. All reads share one Position, so calls must follow the order in
 * which the data was laid out.
 */
using System;
using System.Collections;

public class ByteReader
{
	/// <summary>
	/// Returns false at the end of the buffer, leaving both value and Position unchanged.
	/// </summary>
	public bool ToByte(ref byte value)
	{
		if (this.Position < this.buffer.Length)
		{
			value = this.buffer[this.Position++];
			return true;
		}
		return false;
	}

	public byte ToByte()
	{
		return this.buffer[this.Position++];
	}

	public bool ToBoolean()
	{
		// A one-byte slice reverses to itself. BitConverter.ToBoolean yields true for any nonzero
		// byte.
		byte[] array = new byte[1];
		Buffer.BlockCopy(this.buffer, this.Position, array, 0, array.Length);
		this.Position += array.Length;
		if (!BitConverter.IsLittleEndian)
		{
			Array.Reverse(array);
		}
		return BitConverter.ToBoolean(array, 0);
	}

	public bool ToBoolean(ref bool value)
	{
		byte[] array = new byte[1];
		if (this.buffer.Length < array.Length + this.Position)
		{
			return false;
		}
		Buffer.BlockCopy(this.buffer, this.Position, array, 0, array.Length);
		this.Position += array.Length;
		if (!BitConverter.IsLittleEndian)
		{
			Array.Reverse(array);
		}
		value = BitConverter.ToBoolean(array, 0);
		return true;
	}

	public bool ToInt16(ref short value)
	{
		byte[] array = new byte[2];
		// The read fits when Position plus the width is at most the length. With a length of 10,
		// Position 8 passes and reads bytes 8 and 9, while Position 9 fails.
		if (this.buffer.Length < array.Length + this.Position)
		{
			return false;
		}
		Buffer.BlockCopy(this.buffer, this.Position, array, 0, array.Length);
		this.Position += array.Length;
		if (!BitConverter.IsLittleEndian)
		{
			Array.Reverse(array);
		}
		value = BitConverter.ToInt16(array, 0);
		return true;
	}

	public short ToInt16()
	{
		byte[] array = new byte[2];
		Buffer.BlockCopy(this.buffer, this.Position, array, 0, array.Length);
		this.Position += array.Length;
		if (!BitConverter.IsLittleEndian)
		{
			Array.Reverse(array);
		}
		return BitConverter.ToInt16(array, 0);
	}

	public bool ToInt32(ref int value)
	{
		byte[] array = new byte[4];
		// With a length of 10, Position 6 reads bytes 6 to 9, and Position 7 fails because 4 + 7 =
		// 11.
		if (this.buffer.Length < array.Length + this.Position)
		{
			return false;
		}
		Buffer.BlockCopy(this.buffer, this.Position, array, 0, array.Length);
		this.Position += array.Length;
		if (!BitConverter.IsLittleEndian)
		{
			Array.Reverse(array);
		}
		value = BitConverter.ToInt32(array, 0);
		return true;
	}

	public int ToInt32()
	{
		byte[] array = new byte[4];
		Buffer.BlockCopy(this.buffer, this.Position, array, 0, array.Length);
		this.Position += array.Length;
		if (!BitConverter.IsLittleEndian)
		{
			Array.Reverse(array);
		}
		return BitConverter.ToInt32(array, 0);
	}

	public bool ToSingle(ref float value)
	{
		byte[] array = new byte[4];
		if (this.buffer.Length < array.Length + this.Position)
		{
			return false;
		}
		Buffer.BlockCopy(this.buffer, this.Position, array, 0, array.Length);
		this.Position += array.Length;
		if (!BitConverter.IsLittleEndian)
		{
			Array.Reverse(array);
		}
		value = BitConverter.ToSingle(array, 0);
		return true;
	}

	public float ToSingle()
	{
		byte[] array = new byte[4];
		Buffer.BlockCopy(this.buffer, this.Position, array, 0, array.Length);
		this.Position += array.Length;
		if (!BitConverter.IsLittleEndian)
		{
			Array.Reverse(array);
		}
		return BitConverter.ToSingle(array, 0);
	}

	public bool ToInt64(ref long value)
	{
		byte[] array = new byte[8];
		if (this.buffer.Length < array.Length + this.Position)
		{
			return false;
		}
		Buffer.BlockCopy(this.buffer, this.Position, array, 0, array.Length);
		this.Position += array.Length;
		if (!BitConverter.IsLittleEndian)
		{
			Array.Reverse(array);
		}
		value = BitConverter.ToInt64(array, 0);
		return true;
	}

	public long ToInt64()
	{
		byte[] array = new byte[8];
		Buffer.BlockCopy(this.buffer, this.Position, array, 0, array.Length);
		this.Position += array.Length;
		if (!BitConverter.IsLittleEndian)
		{
			Array.Reverse(array);
		}
		return BitConverter.ToInt64(array, 0);
	}

	public char ToChar()
	{
		// The two bytes are taken as one UTF-16 code unit.
		byte[] array = new byte[2];
		Buffer.BlockCopy(this.buffer, this.Position, array, 0, array.Length);
		this.Position += array.Length;
		if (!BitConverter.IsLittleEndian)
		{
			Array.Reverse(array);
		}
		return BitConverter.ToChar(array, 0);
	}

	private byte[] buffer;

	private int position;

	/// <summary>
	/// Keeps the given array itself rather than a copy. Setting Position directly lets callers skip
	/// ahead or rewind.
	/// </summary>
	public ByteReader(byte[] data, int startPosition)
	{
		this.buffer = data;
		this.position = startPosition;
	}

	public int Position
	{
		get
		{
			return this.position;
		}
		set
		{
			this.position = value;
		}
	}

	public static byte[] ArrayListToByte(ArrayList list, bool reverseOnBigEndian = false)
	{
		// The first pass sizes the output: each element that is not a byte[] counts as one byte,
		// and each array counts as its length. For example, [boxed byte, byte[3], boxed byte]
		// gives 5.
		int num = 0;
		byte[] array = null;
		for (int i = 0; i < list.Count; i++)
		{
			array = (list[i] as byte[]);
			if (array == null)
			{
				num++;
			}
			else
			{
				num += array.Length;
			}
		}
		int num2 = 0;
		byte[] array2 = new byte[num];
		for (int j = 0; j < list.Count; j++)
		{
			array = (list[j] as byte[]);
			if (array == null)
			{
				// The unboxing cast needs a boxed byte, so a null element or a boxed int throws
				// here.
				array2[num2] = (byte)list[j];
				num2++;
			}
			else
			{
				if (reverseOnBigEndian && !BitConverter.IsLittleEndian)
				{
					// The reversal is done in place, so it changes the caller's array held in the
					// list.
					Array.Reverse(array);
				}
				Buffer.BlockCopy(array, 0, array2, num2, array.Length);
				num2 += array.Length;
			}
		}
		return array2;
	}
}
