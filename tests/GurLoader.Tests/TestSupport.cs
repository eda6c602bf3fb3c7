/*
 * Test doubles and helpers shared by the tests: a dispatcher that runs delegates in place, an
 * in-memory file store for preferences, a command manager that counts requery requests, and an
 * execution service that records each task and starts it. Support builds anonymous task builders,
 * turns store links into local paths, finds stored images, makes progress objects and temporary
 * files, and polls for conditions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using GurLoader.Preferences;
using GurLoader.Service;
using GurLoader.Service.ImgurTaskBuilder;
using GurLoader.Service.TaskExecution;
using GurLoader.Util;
using Imgur.Net;
using Imgur.Net.Auth;

namespace GurLoader.Tests
{
    /// <summary>Runs each delegate in place, where the program's dispatcher would use the UI thread.</summary>
    public class InlineDispatcher : IDispatcher
    {
        public object Invoke(Delegate method, DispatcherPriority priority, params object[] pObjects)
        {
            // The priority is ignored. DynamicInvoke wraps any exception the delegate throws in a
            // TargetInvocationException.
            return method.DynamicInvoke(pObjects);
        }
    }

    public class MemoryFileOperations : IFileOperations
    {
        /// <summary>
        /// The saved text of each file, keyed by its path.
        /// </summary>
        public readonly Dictionary<string, string> Files = new Dictionary<string, string>();
        private readonly HashSet<string> directories = new HashSet<string>();

        public string GetDirectoryName(string fileName) => Path.GetDirectoryName(fileName);
        /// <summary>
        /// A directory exists only once it has been created through this object.
        /// </summary>
        public bool DirectoryExists(string directory) => directories.Contains(directory);
        public void CreateDirectory(string directory) => directories.Add(directory);
        public void WriteAllText(string fileName, string data) => Files[fileName] = data;
        public bool FileExists(string fileName) => Files.ContainsKey(fileName);
        /// <summary>
        /// Reading a file that was never written throws KeyNotFoundException.
        /// </summary>
        public string ReadAllText(string fileName) => Files[fileName];
        /// <summary>
        /// Gives back a GUID string, not a real path; that name lives only in Files.
        /// </summary>
        public string GetTempFileName() => Guid.NewGuid().ToString();
        /// <summary>
        /// Removing a missing file does nothing.
        /// </summary>
        public void DeleteFile(string filename) => Files.Remove(filename);
    }

    public class CountingCommandManager : ICommandManager
    {
        public int Requeries;
        /// <summary>
        /// Interlocked keeps the count right when requeries are asked for from pool threads.
        /// </summary>
        public void InvalidateRequerySuggested() => Interlocked.Increment(ref Requeries);
    }

    /// <summary>Starts each task it is handed, as the program's execution service does.</summary>
    public class StartingExecutionService : ITaskExecutionService
    {
        /// <summary>
        /// Every task handed over, in the order given, so tests can read their results by index.
        /// </summary>
        public readonly List<Task<ImgurProcessResult>> Tasks = new List<Task<ImgurProcessResult>>();

        public void ExecuteTask(Task<ImgurProcessResult> task, Progress<IDelegatingCommandProgress> progress, CancellationTokenSource cancellationTokenSource, ICommandManager commandManager)
        {
            Tasks.Add(task);
            // The progress, cancellation source and command manager are ignored here.
            task.Start();
        }
    }

    public static class Support
    {
        public static ImgurTaskBuilderService AnonymousTaskBuilder()
        {
            // The image and album wrappers share one anonymous provider.
            var auth = new AnonymousAuthenticationProvider("test-client");
            return new ImgurTaskBuilderService(new ImageProviderWrapper(new DefaultImageProvider(auth)), new AlbumProviderWrapper(new DefaultAlbumProvider(auth)));
        }

        /// <summary>
        /// Turns a file URI link from the store into a path on disk.
        /// </summary>
        public static string LocalPath(string link) => new Uri(link).LocalPath;

        /// <summary>A progress made off the test's synchronization context reports on the thread pool.</summary>
        public static Progress<IDelegatingCommandProgress> NewProgress() => Task.Run(() => new Progress<IDelegatingCommandProgress>()).Result;

        /// <summary>The file the Imgur stand-in keeps an uploaded image in.</summary>
        public static string StoredImage(string id)
        {
            // This must choose the root the same way the store does, from the environment variable
            // or else the temporary folder.
            string root = Environment.GetEnvironmentVariable("IMGUR_STAND_IN_STORE");
            string images = Path.Combine(string.IsNullOrEmpty(root) ? Path.Combine(Path.GetTempPath(), "imgur-stand-in") : root, "images");
            // Matches the id followed by any extension; Single throws when no file, or more than
            // one, matches.
            return Directory.GetFiles(images, id + "*").Single();
        }

        public static string WriteTempFile(byte[] data, string name = "image.png")
        {
            // Each call writes into a new folder, so the same name can be used more than once.
            string folder = Path.Combine(Path.GetTempPath(), "gurloader-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, name);
            File.WriteAllBytes(path, data);
            return path;
        }

        /// <summary>
        /// Checks the condition every 20 ms on the calling thread, and throws TimeoutException once
        /// 20 seconds have passed.
        /// </summary>
        public static void WaitUntil(Func<bool> condition)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed > TimeSpan.FromSeconds(20)) throw new TimeoutException();
                Thread.Sleep(20);
            }
        }
    }
}
