namespace Common.Infrastructure.Common.Errors;

/// <summary>
/// Интерфейс обработчика ошибок
/// </summary>
public interface IErrorHandler
{
    /// <summary>
    /// Обрабатывает ошибку на клиенте
    /// </summary>
    void HandleError(Exception ex);
}
