/*
 * Tracks OpenGL support and load state and sets up shared application storages.
 */
namespace Common.Core.Containers.Interfaces
{
	public interface ILoaderApp
	{
		bool IsOpenGLSupported { get; set; }
		bool IsOpenGLLoaded { get; set; }

		void InitAppStorages();
	}
}
