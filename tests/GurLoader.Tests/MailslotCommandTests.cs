/*
 * Runs the mailslot listener from end to end. Every test instance gets its own slot name.
 * StartListening sets up a ListenerLoop over a MailslotMessageProcessingService that uploads
 * anonymously, and Drop writes the text of a command into the slot's folder as one file. Each
 * command the loop prepares arrives through CommandPrepared in a blocking collection. The test
 * then starts that command's task and compares the stored album record or image bytes with the
 * source files. The last test checks only that disposing the service removes the slot folder.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using GurLoader.Preferences;
using GurLoader.Service.ImgurTaskBuilder;
using GurLoader.Service.Mailslot;
using GurLoader.Service.MessageProcessing;
using Xunit;

namespace GurLoader.Tests
{
    public class MailslotCommandTests
    {
        private class TestConfiguration : IAppConfiguration
        {
            public NameValueCollection Settings { get; } = new NameValueCollection();
        }

        /// <summary>
        /// This counter is static, so message numbers keep rising across every test in the run.
        /// They are padded to six digits, so ordinal name order matches the order of the drops
        /// whenever write times tie.
        /// </summary>
        private static int messageNumber;

        /// <summary>
        /// A fresh slot per test instance, so that tests never read each other's messages.
        /// </summary>
        private readonly string slot = "gurloader-test-" + Guid.NewGuid().ToString("N");
        /// <summary>
        /// CommandPrepared is raised on the listener's side; the blocking collection lets the test
        /// thread wait for it.
        /// </summary>
        private readonly BlockingCollection<CommandPreparedEventArgs> prepared = new BlockingCollection<CommandPreparedEventArgs>();
        private readonly GurLoaderPreferences preferences = GurLoaderPreferences.Load(new MemoryFileOperations());

        private void StartListening()
        {
            preferences.OpenWhenComplete = false;
            var configuration = new TestConfiguration();
            // The listener takes the slot name from the mailslotName setting.
            configuration.Settings["mailslotName"] = slot;
            var processing = new MailslotMessageProcessingService(Support.AnonymousTaskBuilder(), new InlineDispatcher(), preferences);
            var loop = new ListenerLoop(preferences, processing, configuration);
            loop.CommandPrepared += (sender, args) => prepared.Add(args);
            loop.Start();
        }

        private void Drop(string message)
        {
            // The message is written to a temporary file first and only then moved into the slot,
            // so the listener only ever finds a complete message file.
            string file = Path.GetTempFileName();
            File.WriteAllText(file, message);
            // The target is the folder that the mailslot server keeps for this slot under the
            // temporary folder.
            File.Move(file, Path.Combine(Path.GetTempPath(), "mailslot", slot, Interlocked.Increment(ref messageNumber).ToString("D6") + ".msg"));
        }

        private CommandPreparedEventArgs NextPrepared()
        {
            CommandPreparedEventArgs args;
            // Fails if nothing is prepared within 30 seconds.
            Assert.True(prepared.TryTake(out args, TimeSpan.FromSeconds(30)));
            return args;
        }

        [Fact]
        public void SendAlbumCommandUploadsAnAlbumOfTheFilesInOrder()
        {
            StartListening();
            // The space in the name checks that a quoted path stays one argument.
            string first = Support.WriteTempFile(new byte[] { 0x89, 1, 1 }, "a b.png");
            string second = Support.WriteTempFile(new byte[] { 0x89, 2, 2 }, "c.png");

            Drop(string.Format("SendAlbum \"{0}\" \"{1}\" -t Trip -d Holiday -l grid", first, second));
            CommandPreparedEventArgs args = NextPrepared();
            args.Task.Start();

            var album = Assert.IsType<AlbumUploadResult>(args.Task.Result);
            string[] record = File.ReadAllLines(Support.LocalPath(album.AlbumInfo.Link));
            // The record holds title, description, privacy and layout, then one image id per line.
            // Two images give six lines.
            Assert.Equal(new[] { "Trip", "Holiday", "Public", "grid" }, record.Take(4));
            Assert.Equal(6, record.Length);
            // Each id in the record must point to the bytes of the matching source file, in
            // command order.
            Assert.Equal(File.ReadAllBytes(first), File.ReadAllBytes(Support.StoredImage(record[4])));
            Assert.Equal(File.ReadAllBytes(second), File.ReadAllBytes(Support.StoredImage(record[5])));
        }

        [Fact]
        public void CommandsThatDoNotParseOrValidateAreDroppedAndListeningGoesOn()
        {
            StartListening();
            int saved = 0;
            preferences.PreferencesSaved += (sender, e) => saved++;
            string file = Support.WriteTempFile(new byte[] { 0x89, 3 });

            // An empty file path, then an unknown command, then a valid upload: only the third one
            // should be prepared.
            Drop("SendImage -f \"\"");
            Drop("Bogus " + file);
            Drop(string.Format("SendImage -f \"{0}\" -r", file));
            CommandPreparedEventArgs args = NextPrepared();
            // Messages are taken in the order they were dropped, so by the time the third command
            // is prepared the first two have been handled. An empty collection shows that both
            // were dropped.
            Assert.Empty(prepared);

            // The account flag switches the upload context and saves it without a PreferencesSaved.
            Assert.False(preferences.UseAnonymousContext);
            Assert.Equal(0, saved);

            args.Task.Start();
            // SendImage yields a batch with one result, whose stored bytes must equal the file's.
            var batch = Assert.IsType<BatchImageUploadResult>(args.Task.Result);
            Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(Support.LocalPath(Assert.Single(batch.Results).ImageInfo.Link)));
        }

        [Fact]
        public void DisposeClosesTheSlotEvenWhilePollingStillSleeps()
        {
            var service = new MailslotService(slot, 300000);
            service.Start();
            // Waits until the polling loop reports that it is running, so Dispose stops a service
            // that really started.
            Support.WaitUntil(() => service.IsRunning);

            // Stop waits ten seconds for the polling task, which sleeps on for five minutes.
            service.Dispose();
            // The folder being gone shows that the slot was closed, even though the polling task
            // had not finished.
            Assert.False(Directory.Exists(Path.Combine(Path.GetTempPath(), "mailslot", slot)));
        }
    }
}
