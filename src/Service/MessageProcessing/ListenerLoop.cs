using System;
using System.Threading;
using System.Threading.Tasks;
using GurLoader.Preferences;
using GurLoader.Service.ImgurTaskBuilder;
using GurLoader.Service.Mailslot;

namespace GurLoader.Service.MessageProcessing
{
    /// <summary>
    /// Listens on the mailslot named by the "mailslotName" setting and raises CommandPrepared with
    /// an unstarted upload task for each command that parses.
    /// </summary>
    public class ListenerLoop
    {
        public ListenerLoop(GurLoaderPreferences appPreferences, MessageProcessingService messageProcessingService, IAppConfiguration appConfiguration)
        {
            MessageProcessingService = messageProcessingService;
            AppConfiguration = appConfiguration;
        }

        public event EventHandler<CommandPreparedEventArgs> CommandPrepared;

        private MessageProcessingService MessageProcessingService { get; set; }
        private IAppConfiguration AppConfiguration { get; set; }

        public void Start()
        {
            var mailslotService = new MailslotService(AppConfiguration.Settings["mailslotName"]);
            mailslotService.CommandReceived += OnCommandReceived;
            mailslotService.Start();
        }

        private void OnCommandReceived(object sender, CommandEventArgs args)
        {
            var cancellationTokenSource = new CancellationTokenSource();
            var progress = new Progress<IDelegatingCommandProgress>();
            Task<ImgurProcessResult> task;
            try
            {
                task = MessageProcessingService.ProcessMessage<ImgurProcessResult>(args.Message, progress, cancellationTokenSource.Token);
            }
            catch (Exception)
            {
                // A command that fails to parse, or names a file that can't be read, is dropped;
                // an exception here would end the polling.
                return;
            }

            CommandPrepared?.Invoke(this, new CommandPreparedEventArgs(task, cancellationTokenSource, progress));
        }
    }
}
