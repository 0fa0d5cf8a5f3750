/*
 * Contract for applying a template file under a directory name and reporting success.
 */
using System.Threading.Tasks;

namespace Common.PresetsList.Models.Interfaces
{
	public interface ITemplateApplier
	{
		Task<bool> ApplyTemplateAsync(string templatePath, string directoryName);
	}
}
