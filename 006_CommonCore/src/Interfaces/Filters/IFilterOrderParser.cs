namespace Common.Core.Interfaces.Filters
{
    /// <summary>
    /// Парсер FilterIdentifier приходящих из мипла.
    /// Подразумевается что все filterIdentifier сгруппированны в порядке нпример для группы RAW = 100
    /// , SIMPLE = 200, MAIN= 300. тогда если нужно получить номер порядка для нпример
    /// цветового фильтра "ee.app.rf2.rawcolor" нужно обрезать от него тысячную часть, полчучется 200
    /// и к результату можно прибавить любое целое число не больше 99
    /// </summary>
	public interface IFilterOrderParser
	{
		/// <summary>
		/// Returns the order group of the identifier plus any offset under 100, e.g. group 200 plus
		/// 5 gives 205.
		/// </summary>
		int GetOrderNumber(string filterIdentifier);
	}

}
