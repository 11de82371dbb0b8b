/// <summary>
/// Stores a message id and payload bytes, set only by the constructor, and hands the response id
/// and received data to the base constructor.
/// </summary>
public class PayloadMessage : CodeLabel
{
    private int messageId;
    private byte[] payload;

    public int MessageId
    {
        get
        {
            return messageId;
        }
    }

    public byte[] Payload
    {
        get
        {
            return payload;
        }
    }

    public PayloadMessage(string responseID, string receivedData, int messageId, byte[] payload) : base(responseID, receivedData)
    {
        this.messageId = messageId;
        // The payload array reference is stored as given, so later changes made by the caller show
        // through Payload.
        this.payload = payload;
    }
}
