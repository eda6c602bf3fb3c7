/*
 * Defines the arguments of the SendImage verb: one required file path, an optional title and
 * description, and the registered-account flag. It reports the SendImage command, and Validate
 * rejects a missing path.
 */
using System;
using CommandLine;

namespace GurLoader.CommandLineOptions
{
    [Verb("SendImage", HelpText = "Send a single image to Imgur, optionally with metadata.")]
    public class SendImageOptions : ICommandLineOptions
    {
        [Option('f', "file", HelpText = "Path of the file to be sent.", Required = true)]
        public string File { get; set; }

        [Option('t', "title", HelpText = "Title to use for the image.", Required = false)]
        public string Title { get; set; }

        [Option('d', "description", HelpText = "Description of the image.", Required = false)]
        public string Description { get; set; }

        [Option('r', "registereduser", HelpText = "Use a registered Imgur account to upload content. If missing data will be sent anonymously.", Required = false)]
        public bool RegisteredUserAccount { get; set; }

        public Command CommandAction { get { return Command.SendImage; } }

        public void Validate()
        {
            // IsNullOrEmpty rejects an empty string as well as a missing value, which Required
            // alone does not check.
            if (string.IsNullOrEmpty(File))
            {
                throw new Exception("File not specified.");
            }
        }
    }
}
