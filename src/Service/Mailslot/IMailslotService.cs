/*
 * Exposes a CommandReceived event whose handler type MailslotService defines.
 */
namespace GurLoader.Service.Mailslot
{
	public interface IMailslotService
	{
		event MailslotService.CommandReceivedEventHandler CommandReceived;
	}
}
