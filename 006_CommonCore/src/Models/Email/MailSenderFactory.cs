/*
 * One shared instance, and each GetMailSender call returns a new MapiMailSender, the only sender
 * it offers.
 */
using Common.Core.Interfaces;
using Common.Core.Models.Email.MAPI;

namespace Common.Core.Models.Email
{
	public class MailSenderFactory
	{
		public static MailSenderFactory Instance { get; } = new MailSenderFactory();

		private MailSenderFactory()
		{
		}

		public IMailSender GetMailSender()
		{
			return new MapiMailSender();
		}
	}
}
