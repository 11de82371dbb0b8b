using System;
using System.Collections.Generic;

public class EncodedMessage
{

    private string sourceText;
    private byte[] byteData;

    public string SourceText
    {
        get
        {
            return this.sourceText;
        }
    }

    public byte[] ByteData
    {
        get
        {
            return this.byteData;
        }
    }

    public EncodedMessage(string resourceID, string receivedData)
    {
        this.sourceText = resourceID;
        this.byteData = EncodedMessage.ConvertStringToByteData(receivedData);
    }

    /// <summary>
    /// This function split the received data into byte data and return it as byte[].
    /// </summary>
    /// <param name="receivedData"></param>
    /// <returns></returns>
    public static byte[] ConvertStringToByteData(string receivedData)
    {
        if (receivedData == null) { return null; }

        // check whether the given byte data is not null.
        receivedData = receivedData.Replace("endofline", string.Empty);
        // Input holding only the marker yields null, not an empty array.
        if (receivedData.Equals(string.Empty)) { return null; }

        // split the all of byte data using ','.
        string[] serverData = receivedData.Split(',');

        List<byte> listBytes = new List<byte>();

        foreach (string item in serverData)
        {
            // A non-numeric or empty item, such as one left by a trailing comma, throws rather
            // than being skipped.
            int getValue = System.Convert.ToInt32(item);
            // Negatives wrap by adding 256, so -1 becomes 255 and -128 becomes 128; anything still
            // outside 0–255 makes ToByte throw.
            int filteredValue = (getValue < 0) ? 256 + getValue : getValue;

            listBytes.Add(System.Convert.ToByte(filteredValue));
        }

        // List<byte>를 byte[]로 변환해서 반환.
        return listBytes.ToArray();
    }
}
