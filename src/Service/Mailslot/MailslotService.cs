/*
 * Polls a mailslot server by name on a background task and raises CommandReceived with each
 * non-empty message it reads. The constructor validates the name and polling interval and opens
 * the server. Start launches a long-running loop that sleeps, checks for cancellation, then reads
 * one message per cycle. Stop cancels the loop and waits for it, and Dispose stops a still-running
 * loop and releases the server. Handlers run on the polling thread, not the caller's.
 */
using System;
using System.Threading.Tasks;
using MailSlot;
using System.Threading;

namespace GurLoader.Service.Mailslot
{
    public class MailslotService : IDisposable, IMailslotService
    {
        private readonly MailslotServer mailslotServer;
        private CancellationTokenSource cancellation;
        private Task listenerTask;

        public MailslotService(string mailslotName) : this(mailslotName, 1000)
        {            
        }

        public MailslotService(string mailslotName, int pollingWaitTime)
        {
            if (string.IsNullOrEmpty(mailslotName))
            {
                throw new ArgumentException("Mailslot name must not be null or empty.");
            }

            // The interval is in milliseconds, 1 to 300000 inclusive; the single-argument
            // constructor uses 1000.
            if (pollingWaitTime < 1 || pollingWaitTime > 300000)
            {
                throw new ArgumentException("Polling wait time must be between 1ms and 5 mins.");
            }
            
            MailslotName = mailslotName;
            PollingWaitTime = pollingWaitTime;
            mailslotServer = new MailslotServer(MailslotName);
        }
        
        public string MailslotName { get; private set; }

        public int PollingWaitTime { get; private set; }

        public bool IsRunning
        {
            get
            {
                if (listenerTask == null)
                {
                    return false;
                }
                // True only while the task is executing; a task that is queued but not yet
                // started, or one that has ended, reads as false.
                return listenerTask.Status == TaskStatus.Running; 
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public delegate void CommandReceivedEventHandler(object sender, CommandEventArgs args);
        public event CommandReceivedEventHandler CommandReceived;  

        public void Start()
        {
            // Spin up a polling thread. 
            // create cancellation so the polling can be cancelled
            cancellation = new CancellationTokenSource();  
            // Each Start replaces the token source and the task. The token is also passed to
            // StartNew, so cancelling before the task begins leaves it Canceled instead of
            // running.
            var cancelToken = cancellation.Token;

            listenerTask = Task.Factory.StartNew(() =>
            {
                while(true)
                {              
                    // Sleeping before the cancellation check means Stop can take up to one full
                    // interval to end the loop, and the first read happens one interval after
                    // Start.
                    Thread.Sleep(PollingWaitTime);
                    if (cancelToken.IsCancellationRequested)
                    {
                        return;
                    }                    

                    string message = mailslotServer.GetNextMessage();

                    // If GetNextMessage returns with a message, then act
                    if (!string.IsNullOrEmpty(message))
                    {
                        // Copying the delegate to a local avoids a race where the last handler
                        // unsubscribes between the null check and the call. An exception thrown by
                        // a handler ends the loop and faults the task.
                        var commandReceived = CommandReceived;
                        if (commandReceived != null)
                        {
                            commandReceived(this, new CommandEventArgs(message));
                        }                        
                    }                    
                }
            }, cancelToken, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }

        public void Stop()
        {
            // This only stops the polling thread
            if (cancellation != null)
            {
                cancellation.Cancel();
            }

            if (listenerTask != null)
            {
                try
                {
                    // Waits at most ten seconds; if the loop has not ended by then, Wait returns
                    // false, Stop returns without error and the task keeps running.
                    listenerTask.Wait(10000);
                }
                catch(AggregateException e)
                {
                    bool isExpected = false;
                    // A task cancelled before it started surfaces as a lone TaskCanceledException,
                    // which is treated as expected; any other fault, such as a handler exception,
                    // is rethrown.
                    if (e.InnerExceptions.Count == 1 &&
                        e.InnerException.GetType() == typeof(TaskCanceledException))
                    {
                        isExpected = true;
                    }
                    
                    if (!isExpected)
                    {
                        throw e;
                    }
                }              
            }
        }

        protected virtual void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                if (listenerTask != null)
                {
                    // Task.Dispose throws on a task that hasn't completed, so polling is stopped
                    // first. A task that Stop's wait did not see end is left to end on its own.
                    if (!listenerTask.IsCompleted)
                    {
                        Stop();
                    }
                    
                    if (listenerTask.IsCompleted)
                    {
                        listenerTask.Dispose();
                    }
                }

                mailslotServer.Dispose();
            }
        }
    }
}
