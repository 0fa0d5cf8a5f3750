/*
 * Stores OpenGL status flags. InitAppStorages places a new OpenGL context in the shared
 * AppStorages, replacing any earlier one.
 */
using Common.Core.Containers.Interfaces;
using SharpGL.WPF;

namespace Common.Core.Containers.Models
{
	public class LoaderApp : ILoaderApp
	{
		public bool IsOpenGLSupported { get; set; }
		public bool IsOpenGLLoaded { get; set; }

		public void InitAppStorages()
		{
			AppStorages.OpenGLContext = new OpenGLContext();
		}
	}
}
