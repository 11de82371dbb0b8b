/// <summary>
/// Keeps float and long values only in XOR-scrambled form. SecureFloat and SecureLong store the
/// output of XorCipher.Encrypt and call Decrypt on each read, so a reader gets back what was
/// written, because XOR with the same key twice cancels out. XorCipher holds one fixed key for each
/// type, and both float overloads go through a single shared FloatLongOverlay.
/// </summary>
public class SecureFloat
{
    private float encryptedValue=XorCipher.Encrypt(0.0f);
    public SecureFloat(){
        Value=0.0f;
    }
    public SecureFloat(float a){
        Value=a;
    }
    public float Value{
        get{return XorCipher.Decrypt(encryptedValue);}
        set{encryptedValue=XorCipher.Encrypt(value);}
    }
}
public class SecureLong
{
    /// <summary>
    /// A new instance reads back 0 because this initializer stores the scrambled zero, and the
    /// empty constructor adds nothing.
    /// </summary>
    private long encryptedValue=XorCipher.Encrypt(0L);
    public SecureLong(){
    }
    public long Value{
        get{return XorCipher.Decrypt(encryptedValue);}
        set{encryptedValue=XorCipher.Encrypt(value);}
    }
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
public class FloatLongOverlay
{
    [System.Runtime.InteropServices.FieldOffset(0)]
    public float FloatBits;
    /// <summary>
    /// Both fields start at byte 0, so XORing LongBits changes the bits that FloatBits reads, with
    /// no numeric conversion.
    /// </summary>
    [System.Runtime.InteropServices.FieldOffset(0)]
    public long LongBits;
}

public static class XorCipher
{
    public static readonly int IntKey=43312;
    public static readonly ushort UShortKey=43312;
    public static readonly short ShortKey=4312;
    public static readonly long FloatMask=4686686L;
    public static readonly long LongKey=4343653L;
    public static readonly byte ByteKey=122;
    public static readonly int IntArrayKey=425445;
    /// <summary>
    /// Encrypt and Decrypt are the same XOR, so for example Decrypt(Encrypt(5)) returns 5.
    /// </summary>
    public static int Encrypt(int a){a^=IntKey;return a;}
    public static ushort Encrypt(ushort a){a^=UShortKey;return a;}
    public static short Encrypt(short a){a^=ShortKey;return a;}
    /// <summary>
    /// Every float Encrypt and Decrypt call writes and then reads this one instance.
    /// </summary>
    private static FloatLongOverlay overlay=new FloatLongOverlay();
    public static float Encrypt(float a){overlay.FloatBits=a;overlay.LongBits^=FloatMask;return overlay.FloatBits;}
    public static long Encrypt(long a){a^=LongKey;return a;}
    public static string Encrypt(string a){byte[]b=System.Text.Encoding.UTF8.GetBytes(a);for(int c=0;c<b.Length;c++){b[c]^=ByteKey;}return System.Text.Encoding.Default.GetString(b);}
    /// <summary>
    /// XORs the passed array in place and returns that same array, so the caller's data changes
    /// too, and a second call restores it.
    /// </summary>
    public static int[] Encrypt(int[] a){for(int b=0;b<a.Length;b++){a[b]^=IntArrayKey;}return a;}
    public static int Decrypt(int a){a^=IntKey;return a;}
    public static ushort Decrypt(ushort a){a^=UShortKey;return a;}
    public static short Decrypt(short a){a^=ShortKey;return a;}
    public static float Decrypt(float a){overlay.FloatBits=a;overlay.LongBits^=FloatMask;return overlay.FloatBits;}
    public static long Decrypt(long a){a^=LongKey;return a;}
    public static string Decrypt(string a){byte[]b=System.Text.Encoding.UTF8.GetBytes(a);for(int c=0;c<b.Length;c++){b[c]^=ByteKey;}return System.Text.Encoding.Default.GetString(b);}
    public static int[] Decrypt(int[] a){for(int b=0;b<a.Length;b++){a[b]^=IntArrayKey;}return a;}
}
