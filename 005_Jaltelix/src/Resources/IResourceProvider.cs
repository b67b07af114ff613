/*
 * Reads an assembly's resource by key, either as text or as a stream.
 */
using System.IO;
using System.Reflection;

namespace Jaltelix.Resources
{
	public interface IResourceProvider
	{
		string GetResource(Assembly assembly, string key);
		Stream GetResourceStream(Assembly assembly, string key);
	}
}
