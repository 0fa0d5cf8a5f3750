using System;

namespace Common.Core.Tasks.OperationItems
{
	/// <summary>
	/// Hands out items one at a time; consumers wait for NextItemAvailable while the provider is
	/// empty.
	/// </summary>
	public interface IItemsProvider<TItem>
	{
		// Сработает, если в провайдере появлится новый элемент для выдачи.
		event Action NextItemAvailable;

		// Признак, что провайдер пуст
		// когда пуст (ожидает изменения), вызывается событие NextItemAvailable
		bool IsEmpty { get; }

		// Получение элемента с удалением из провайдера.
		TItem GetNext();

		// Получить следующий операционный элемент.
		bool TryGetNext(out TItem operation);
	}
}
