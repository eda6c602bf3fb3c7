/*
 * Defines the arguments of the SendAlbum verb as read by the CommandLine parser: positional file
 * paths, plus an optional title, description, layout style and registered-account flag. It reports
 * itself as the SendAlbum command, and Validate insists that at least one path was given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommandLine;
using Imgur.Net;

namespace GurLoader.CommandLineOptions
{
    [Verb("SendAlbum", HelpText = "Send an album of 1 or more images to Imgur.")]
    public class SendAlbumOptions : ICommandLineOptions
    {
        /// <summary>
        /// Takes every positional value from index 0 on. No Min or Max is set here, unlike
        /// SendImages, so only Validate rejects an empty list.
        /// </summary>
        [Value(0, Required = true)]
        public IEnumerable<string> Files { get; set; }

        [Option('t', "title", HelpText = "Title to use for the album.", Required = false)]
        public string Title { get; set; }

        [Option('d', "description", HelpText = "Description of the album.", Required = false)]
        public string Description { get; set; }

        [Option('l', "layoutstyle", HelpText = "Layout style of the album. ( blog, grid, horizontal or vertical)", Required = false)]
        public LayoutStyle LayoutStyle { get; set; }

        [Option('r', "registereduser", HelpText = "Use a registered Imgur account to upload content. If missing data will be sent anonymously.", Required = false)]
        public bool RegisteredUserAccount { get; set; }

        public Command CommandAction { get { return Command.SendAlbum; } }

        public void Validate()
        {
            // The null test comes first because Any on a null sequence would throw
            // ArgumentNullException instead of this message.
            if (Files == null || !Files.Any())
            {
                throw new Exception("No files specified.");
            }
        }
    }
}
