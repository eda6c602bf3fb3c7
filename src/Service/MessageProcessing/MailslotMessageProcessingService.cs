/*
 * Parses a command text into one of three option types and builds an unstarted upload task for it.
 * ProcessMessage splits the text with ArgumentPattern and runs the command line parser. It then
 * brings the anonymous-upload preference in line with the command, opens every named file and
 * hands the streams to the task builder. The builder's task is wrapped in a new task that starts
 * it only when the wrapper itself runs, so the caller decides when uploading begins.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using CommandLine;
using GurLoader.CommandLineOptions;
using GurLoader.Preferences;
using GurLoader.Service.ImgurTaskBuilder;

namespace GurLoader.Service.MessageProcessing
{
    /// <summary>
    /// Turns the text of a SendImage, SendImages or SendAlbum command into an upload task.
    /// </summary>
    public class MailslotMessageProcessingService : MessageProcessingService
    {
        // A double-quoted argument may hold spaces; otherwise arguments are split on white space.
        private static readonly Regex ArgumentPattern = new Regex("\"([^\"]*)\"|(\\S+)");

        public MailslotMessageProcessingService(ITaskBuilderService taskBuilder, IDispatcher dispatcher, GurLoaderPreferences appPreferences)
        {
            TaskBuilder = taskBuilder;
            Dispatcher = dispatcher;
            AppPreferences = appPreferences;
        }

        private ITaskBuilderService TaskBuilder { get; set; }
        private IDispatcher Dispatcher { get; set; }
        private GurLoaderPreferences AppPreferences { get; set; }

        /// <summary>
        /// Throws CommandLineParsingException for text that does not parse or validate. The task
        /// returned is not started.
        /// </summary>
        public Task<T> ProcessMessage<T>(string command, IProgress<IDelegatingCommandProgress> progress, CancellationToken cancellationToken) where T : ImgurProcessResult
        {
            ICommandLineOptions options = Parse(command);

            // A save switches the upload context through the preferences' AuthContextTypeChanged.
            if (options.RegisteredUserAccount == AppPreferences.UseAnonymousContext)
            {
                // For example, a command with RegisteredUserAccount true while UseAnonymousContext
                // is true sets the flag to false. The save passes true to suppress
                // PreferencesSaved, and it happens only when the flag actually differs.
                AppPreferences.UseAnonymousContext = !options.RegisteredUserAccount;
                AppPreferences.Save(GurLoaderPreferences.DefaultFileName, true);
            }

            Task<ImgurProcessResult> upload;
            switch (options.CommandAction)
            {
                case Command.SendImage:
                    upload = TaskBuilder.UploadImages(ToImages(new[] { ((SendImageOptions)options).File }), progress, cancellationToken, true, Dispatcher, AppPreferences.OpenWhenComplete);
                    break;
                case Command.SendImages:
                    upload = TaskBuilder.UploadImages(ToImages(((SendImagesOptions)options).Files), progress, cancellationToken, true, Dispatcher, AppPreferences.OpenWhenComplete);
                    break;
                // Every action other than the two above is treated as an album; the cast throws
                // InvalidCastException if the options are not SendAlbumOptions.
                default:
                    var album = (SendAlbumOptions)options;
                    upload = TaskBuilder.UploadAlbum(ToImages(album.Files), album.Title, album.Description, album.LayoutStyle, progress, cancellationToken, true, Dispatcher, AppPreferences.OpenWhenComplete);
                    break;
            }

            // GetAwaiter().GetResult() rethrows the upload's own exception rather than an
            // AggregateException, so the wrapper faults with that exception. The cast to T throws
            // if the result is of another type.
            return new Task<T>(() =>
            {
                upload.Start();
                return (T)upload.GetAwaiter().GetResult();
            });
        }

        private static ICommandLineOptions Parse(string command)
        {
            // Group 1 holds quoted text without its quotes and group 2 holds a bare word. For
            // example, a "b c" d yields the three arguments a, b c and d.
            IEnumerable<string> arguments = ArgumentPattern.Matches(command).Cast<Match>()
                .Select(match => match.Groups[1].Success ? match.Groups[1].Value : match.Groups[2].Value);

            ICommandLineOptions options = null;
            // WithParsed runs only on success, so options stays null when the verb is unknown or
            // the arguments don't fit any of the three types.
            Parser.Default.ParseArguments<SendImageOptions, SendImagesOptions, SendAlbumOptions>(arguments)
                .WithParsed(parsed => options = (ICommandLineOptions)parsed);
            if (options == null)
            {
                throw new CommandLineParsingException("The command could not be parsed: " + command);
            }

            try
            {
                options.Validate();
            }
            catch (Exception e)
            {
                // Validation errors are rewrapped so that callers catch one exception type, and
                // the original error is kept as the inner exception.
                throw new CommandLineParsingException(e.Message, e);
            }
            return options;
        }

        private static List<ImageContent> ToImages(IEnumerable<string> files)
        {
            // Each file is opened here, so a missing or unreadable file throws before any task
            // exists. The path becomes the description shown in the progress window.
            return files.Select(file => new ImageContent(File.OpenRead(file), file)).ToList();
        }
    }
}
