namespace Common.Core.Interfaces
{
	/// <summary>
	/// Специфичные сериализации/десериализации для филдтра, эффекта и т.п.
	/// </summary>
	public interface ISerializeSpecific
	{
		/// <summary>
		/// Получить список всех закешированных файлов.
		/// </summary>
		 System.Collections.Generic.List<string> CachedFilesNames { get; }

		/// <summary>
		/// Дополнительная информация.
		/// Для сохранения в xml истории.
		/// </summary>
		void AdditionData(PListNet.Nodes.DictionaryNode node, bool saveOriginalImage = true);
	}
}
