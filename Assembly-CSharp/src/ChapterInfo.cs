/// <summary>
/// Holds one chapter's title, subtitle and whether it is unlocked.
/// </summary>
public class ChapterInfo
{
    public string ChapterTitle = string.Empty;
    public string Subtitle = string.Empty;
    public bool IsUnlocked;
};
