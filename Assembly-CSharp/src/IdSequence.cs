/// <summary>
/// Hands out increasing integer ids, starting at 1, from shared static state.
/// </summary>
public class IdSequence
{
  private static int lastId;

  public static int NextId
  {
    get
    {
      int num = IdSequence.lastId + 1;
      IdSequence.lastId = num;
      return num;
    }
  }
}
