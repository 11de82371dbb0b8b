/// <summary>
/// Holds language code strings as compile-time constants, copied into each caller at build. Most
/// are two-letter ISO 639-1 codes, and the Chinese entries add a region after an underscore.
/// </summary>
public class LanguageCodes
{
  public const string LanguageKorean = "ko";
  public const string LanguageEnglish = "en";
  public const string LanguageJapanese = "ja";
  public const string LanguageChineseSimplified = "zh_CN";
  public const string LanguageChineseTraditional = "zh_TW";
  public const string LanguageThai = "th";
  public const string LanguageSpanish = "es";
  public const string LanguageGerman = "de";
  public const string LanguageFrench = "fr";
  public const string LanguageRussian = "ru";

  /// <summary>
  /// Indonesian uses the older code in rather than id.
  /// </summary>
  public const string LanguageIndonesian = "in";
  public const string LanguageVietnamese = "vi";
  public const string LanguageItalian = "it";
  public const string LanguagePortuguese = "pt";
  public const string LanguageTurkish = "tr";
}
