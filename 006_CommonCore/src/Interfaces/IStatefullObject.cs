using System.Threading.Tasks;

namespace Common.Core.Interfaces
{
	/// <summary>
	/// Класс, хранящий своё состояние.
	/// </summary>
	public interface IStatefullObject<T> : IStatefullObject
	{
		/// <summary>
		/// Не дорогостоящая операция для установки состояния объекта
		/// </summary>
		Task<IMemento<T>> SetStateAsync(IMemento<T> state);

		/// <summary>
		/// Folds the given state into the current one.
		/// </summary>
		void MergeState(IMemento<T> state);
	}
}
