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
	}
}
