/// <summary>
/// Language codes, compared with GameDataManager.LanguageSelect.
/// </summary>
public static class LanguageType
{
    public const int CN = 0;
    public const int EN = 1;
}
