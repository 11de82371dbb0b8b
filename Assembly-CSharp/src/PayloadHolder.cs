/// <summary>
/// Plain container passing one ResponseStatus through its public Payload field.
/// </summary>
public class PayloadHolder
{
  public ResponseStatus Payload;

  public PayloadHolder()
  {
  }
}
