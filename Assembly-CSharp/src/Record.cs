/*
 * Stores a piece of text with its offset, length and numeric code, built either from direct values
 * or parsed from four consecutive string fields.
 */
using System;

public class Record
{
    private int _Length;
    private int _Offset;
    private int _Code;
    private string _Text;

    public Record(int Code, string Text, int Offset, int Length)
    {
        _Text = Text;
        _Offset = Offset;
        _Length = Length;
        _Code = Code;
    }

    /// <summary>
    /// Code is left at its default of 0 here.
    /// </summary>
    public Record(string Text, int Offset, int Length)
    {
        _Text = Text;
        _Offset = Offset;
        _Length = Length;
    }

    /// <summary>
    /// Reads Fields[Start] through Fields[Start+3] as text, length, offset and code, so length
    /// comes before offset; {"ab","2","5","7"} at Start 0 gives Length 2, Offset 5.
    /// </summary>
    public Record(string[] Fields, int Start)
    {
        _Text = Fields[Start];
        _Length = System.Convert.ToInt32(Fields[Start + 1]);
        _Offset = System.Convert.ToInt32(Fields[Start + 2]);
        _Code = System.Convert.ToInt32(Fields[Start + 3]);
    }

    public int Length
    {
        get { return _Length; }
    }

    public int Offset
    {
        get { return _Offset; }
    }

    public int Code
    {
        get { return _Code; }
    }

    public string Text
    {
        get { return _Text; }
    }
}
