/// <summary>
/// Adds no members of its own, so all its behaviour comes from TagPrefabDestroyer.
/// </summary>
public class DefaultHandler : TagPrefabDestroyer
{
}
