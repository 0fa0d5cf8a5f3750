namespace Common.Update.DataModels;

/// <summary>
/// Структура обьекта с изменениями
/// </summary>
[Serializable]
public class DescritpionObject
{
    /// <summary>
    /// Язык
    /// </summary>
    public string Lang { get; set; } = null!;

    /// <summary>
    /// Ссылка на файл с и3менениями
    /// </summary>
    public string? Url { get; set; }
}
