namespace Common.Update.DataModels;

/// <summary>
/// Непеременяемая структура описывающая данные обновления.
/// </summary>
public readonly struct UpdateInfo
{
    /// <summary>
    /// Версия нового пакета.
    /// </summary>
    public string Version { get; }

    /// <summary>
    /// Описание обновления.
    /// </summary>
    public string Description { get; }

    /// <summary>
    /// Признак того, что описание в HTML.
    /// </summary>
    public bool IsHtml { get; }

    /// <summary>
    /// Создает данные об обновлении.
    /// </summary>
    public UpdateInfo(string version, string description, bool isHtml)
    {
        // The value is fixed at construction; IsHtml tells the consumer how to render Description.
        Version = version;
        Description = description;
        IsHtml = isHtml;
    }
}
