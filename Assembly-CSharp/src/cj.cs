using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// Holds a message payload under its id and counts sends that are still waiting for delivery
/// reports.
/// </summary>
public class PendingDelivery
{
    private byte[] payload;
    private int messageId;
    private int pendingCount;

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

    /// <summary>
    /// The listener for this id is cleared only when the count reaches exactly zero, so two sends
    /// need two deliveries; a delivery before any send drops it to -1 and skips clearing.
    /// </summary>
    public void ReportDeliveredMessage()
    {
        pendingCount--;
        if (pendingCount == 0)
        {
            MonoSingleton<ReliableMessageListener>.Instance.ClearReliableMessageListener(messageId);
        }
    }

    public void ReportSentMessage()
    {
        pendingCount++;
    }

    public PendingDelivery(int messageId, byte[] payload)
    {
        this.messageId = messageId;
        this.payload = payload;
    }
}


public class jg : CodeLabel
{
    private int sequenceNumber;
    private byte[] body;

    public int SequenceNumber
    {
        get
        {
            return sequenceNumber;
        }
    }

    /// <summary>
    /// Code and label go to the CodeLabel constructor; sequence number and body are stored as
    /// given.
    /// </summary>
    public jg(string code, string label, int sequenceNumber, byte[] body) : base(code, label)
    {
        this.sequenceNumber = sequenceNumber;
        this.body = body;
    }

    public byte[] Body
    {
        get
        {
            return body;
        }
    }
}
