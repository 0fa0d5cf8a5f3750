using System.Threading;

namespace Common.Core.Interfaces
{
	/// <summary>
	/// Загрузчик изображений
	/// </summary>
	public interface ITextureLoader
	{
		/// <summary>
		/// Загружает изображение из заданного объекта ImageReader
		/// </summary>
		MiplWrapper.IMiplImage LoadImage(IImageReaderWrapper imageReader, string pathToFile, bool isRawDevelopApply, bool isAddImageLayer, CancellationToken token);
		/// <summary>
		/// Same load without the isAddImageLayer flag.
		/// </summary>
		MiplWrapper.IMiplImage LoadImage(IImageReaderWrapper imageReader, string pathToFile, bool isRawDevelopApply, CancellationToken token);
	}
}
