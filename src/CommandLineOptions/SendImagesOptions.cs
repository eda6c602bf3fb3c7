/*
 * Defines the arguments of the SendImages verb, a list of file paths plus the registered-account
 * flag, and reports the SendImages command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommandLine;

namespace GurLoader.CommandLineOptions
{
    [Verb("SendImages", HelpText = "Send a series of images to Imgur.")]
    public class SendImagesOptions : ICommandLineOptions
    {
        /// <summary>
        /// The parser accepts between 1 and 40 paths here. Validate repeats the non-empty check, so
        /// an instance filled in by code is checked too.
        /// </summary>
        [Value(0, Min = 1, Max = 40, Required = true)]
        public IEnumerable<string> Files { get; set; }

        [Option('r', "registereduser", HelpText = "Use a registered Imgur account to upload content. If missing data will be sent anonymously.", Required = false)]
        public bool RegisteredUserAccount { get; set; } 

        public Command CommandAction { get { return Command.SendImages; } }

        public void Validate()
        {
            if (Files == null || !Files.Any())
            {
                throw new Exception("No files specified.");
            }
        }
    }
}
