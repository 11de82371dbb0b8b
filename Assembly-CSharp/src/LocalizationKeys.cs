namespace LocalizationJson
{
}

/// <summary>Localization keys the code names through a constant rather than a literal.</summary>
public static class LocalizationKeys
{
	public const string MissionTimeLimit = "#MISSION_TIMELIMIT";
}
