/*
 * Declares one call that shares files, given as an array of paths, by email.
 */
namespace Common.Core.Interfaces {
    public interface IMailSender {
		void ShareFilesEmail(string[] pathes);
	}
}
