/*
 * Builds unstarted tasks that upload a sequence of images to Imgur through the injected image
 * provider, then either gather them into a new album through the album provider or return them as
 * a batch. Each method returns a cold Task that the caller must Start. When it runs, it enumerates
 * the images, adds one child progress entry per image to a shared parent entry, starts every
 * upload, and waits on a chain of continuations. That chain updates progress, can dispose the
 * image data, and can pass the result link to Process.Start. If the token is cancelled, the parent
 * and every child are marked cancelled and the task yields null.
 */
using GurLoader.Util;
using Imgur.Net;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace GurLoader.Service.ImgurTaskBuilder
{
    public class ImgurTaskBuilderService : ITaskBuilderService
    {
        public ImgurTaskBuilderService(IImageProvider imageProvider,
            IAlbumProvider albumProvider)
        {
            this.ImageProvider = imageProvider;
            this.AlbumProvider = albumProvider;
        }

        /// <summary>
        /// The upload calls go through this provider's Provider member, and the album call goes
        /// through AlbumProvider's Provider.
        /// </summary>
        public IImageProvider ImageProvider { get; private set; }
        public IAlbumProvider AlbumProvider { get; private set; }

        #region Create Album

        /// <summary>
        /// The image ids are sent to CreateAlbum in the order the images were enumerated. If any
        /// upload throws and no cancellation was requested, reading its Result in the album step
        /// rethrows the failure, so the returned task faults.
        /// </summary>
        public Task<ImgurProcessResult> UploadAlbum(IEnumerable<ImageContent> images, string title, string description, LayoutStyle layoutStyle, IProgress<IDelegatingCommandProgress> progress, CancellationToken cancellationToken, bool disposeImages, IDispatcher dispatcher, bool openWhenComplete)
        {
            var commandProgress = new DelegatingCommandProgress(Command.CreateAlbum, 0, "Starting album creation...", dispatcher);
            // This is reported before the task is started, so the caller sees the parent entry at
            // 0% as soon as this method returns.
            progress.Report(commandProgress);

            var task = new Task<ImgurProcessResult>(() =>
            {
                var imageUploadTasks = new List<Task<ImageUploadResult>>();

                var imageUploadStatusTasks = new List<Task<ImageUploadResult>>();
                foreach (var image in images)
                {
                    CommandProgress imgProgress = new CommandProgress(Command.UploadImage, 0, "Starting image upload...");
                    imgProgress.ContentDescription = image.Description;
                    commandProgress.AddChild(imgProgress);


                    progress.Report(commandProgress);
                    // The task is created without starting it, so every child entry and
                    // continuation exists before any upload begins.
                    Task<ImageUploadResult> imageUploadTask = new Task<ImageUploadResult>(() =>
                    {
                        var result = this.ImageProvider.Provider.UploadImage(image.ImageData);
                        return new ImageUploadResult(result);
                    }); // no cancellation because the parent task will cancel

                    imageUploadTasks.Add(imageUploadTask);

                    // A plain ContinueWith runs whatever the upload's outcome, and reading
                    // antecedent.Result rethrows an upload failure wrapped in an
                    // AggregateException.
                    var imageUploadStatusTask = imageUploadTask.ContinueWith(antecedent =>
                    {
                        imgProgress.ProgressPercentage = 100;
                        imgProgress.Status = "Image upload complete.";
                        imgProgress.Result = antecedent.Result;

                        progress.Report(commandProgress);

                        // Disposal waits until the upload has finished, because the upload reads
                        // ImageData.
                        if (disposeImages) image.ImageData.Dispose();
                        return antecedent.Result;
                    }, cancellationToken);

                    imageUploadStatusTasks.Add(imageUploadStatusTask);
                }

                // The uploads start only after the loop, so each one already has its status
                // continuation attached.
                foreach (var imageUploadTask in imageUploadTasks)
                {
                    imageUploadTask.Start();
                }

                // This waits on the status continuations rather than the raw uploads, so every
                // child entry is updated before the album is created. It takes no token, so it
                // still runs after those continuations are cancelled.
                var creationTask = Task.Factory.ContinueWhenAll(imageUploadStatusTasks.ToArray(), antecedents =>
                {
                    var albumInfo = AlbumProvider.Provider.CreateAlbum(imageUploadTasks.Select(task => task.Result.ImageInfo.Id).ToList(), title, description, PrivacyLevel.Public, layoutStyle);
                    return new AlbumUploadResult(albumInfo);
                });

                var synchronizationTask = creationTask.ContinueWith(antecedent =>
                {
                    commandProgress.ProgressPercentage = 100;
                    commandProgress.Status = "Album creation complete.";
                    commandProgress.Result = antecedent.Result;

                    progress.Report(commandProgress);
                    return antecedent.Result;
                }, cancellationToken);


                try
                {
                    // Waiting with the token ends the wait as soon as cancellation is requested,
                    // even while uploads are still running. It surfaces as
                    // OperationCanceledException, or as the cancelled work's fault when that
                    // completes first, so any exception after cancellation counts as cancelled.
                    synchronizationTask.Wait(cancellationToken);
                    if (openWhenComplete)
                    {
                        // The link is opened only after the album's progress has been finalised
                        // and reported.
                        Process.Start(LinkHelper.GetLinkUrl(synchronizationTask.Result.AlbumInfo));
                    }
                }
                catch (Exception) when (cancellationToken.IsCancellationRequested)
                {
                    commandProgress.Status = "Operation cancelled.";
                    commandProgress.IsCancelled = true;
                    // Children that already completed keep their own status text but are still
                    // flagged as cancelled.
                    foreach (var child in commandProgress.Children)
                    {
                        if (!child.IsComplete)
                        {
                            child.Status = "Operation cancelled.";
                        }
                        child.IsCancelled = true;
                    }
                    progress.Report(commandProgress);
                    // The cancelled work has no result to read, so the upload ends without one.
                    return null;
                }

                return synchronizationTask.Result;
            });

            return task;
        }

        /// <summary>
        /// Unlike UploadAlbum, a failing upload is caught and becomes null, so one failure does not
        /// stop the batch. The result holds one entry per image in enumeration order; with three
        /// images where the second fails, it is [r1, null, r3].
        /// </summary>
        public Task<ImgurProcessResult> UploadImages(IEnumerable<ImageContent> images, IProgress<IDelegatingCommandProgress> progress, CancellationToken cancellationToken, bool disposeImages, IDispatcher dispatcher, bool openWhenComplete)
        {
            var commandProgress = new DelegatingCommandProgress(Command.CreateAlbum, 0, "Starting album creation...", dispatcher);
            var task = new Task<ImgurProcessResult>(() =>
            {
                var imageUploadTasks = new List<Task<ImageUploadResult>>();

                var imageUploadStatusTasks = new List<Task<ImageUploadResult>>();
                foreach (var image in images)
                {
                    CommandProgress imgProgress = new CommandProgress(Command.UploadImage, 0, "Starting image upload...");
                    imgProgress.ContentDescription = image.Description;
                    commandProgress.AddChild(imgProgress);


                    progress.Report(commandProgress);
                    Task<ImageUploadResult> imageUploadTask = new Task<ImageUploadResult>(() =>
                    {
                        try
                        {
                            var result = this.ImageProvider.Provider.UploadImage(image.ImageData);
                            return new ImageUploadResult(result);
                        }
                        catch (Exception)
                        {
                            // Null is the failure marker that the status text at 161 and the link
                            // lookup at 196 test for.
                            return null;
                        }

                    }); // no cancellation because the parent task will cancel

                    imageUploadTasks.Add(imageUploadTask);

                    var imageUploadStatusTask = imageUploadTask.ContinueWith(antecedent =>
                    {
                        imgProgress.ProgressPercentage = 100;
                        imgProgress.Status = antecedent.Result == null ? "Image upload failed." : "Image upload complete.";
                        imgProgress.Result = antecedent.Result;

                        progress.Report(commandProgress);

                        if (disposeImages) image.ImageData.Dispose();
                        return antecedent.Result;
                    }, cancellationToken);

                    imageUploadStatusTasks.Add(imageUploadStatusTask);
                }

                // This carries the token, so a cancellation before every status continuation
                // finishes cancels it, and the Wait at 190 then throws.
                var sync = Task.Factory.ContinueWhenAll(imageUploadStatusTasks.ToArray(),
                    antecedents =>
                    {
                        commandProgress.ProgressPercentage = 100;
                        commandProgress.Status = "Image uploading complete.";

                        progress.Report(commandProgress);
                        // The list reads the status tasks, which return their upload's result
                        // unchanged, including null for failures.
                        var resultsList = imageUploadStatusTasks.Select(task => task.Result).ToList();
                        return new BatchImageUploadResult(resultsList);
                    }, cancellationToken);

                try
                {
                    // The uploads are started inside the try, so an exception here while
                    // cancellation is requested is also turned into the cancelled outcome.
                    foreach (var imageUploadTask in imageUploadTasks)
                    {
                        imageUploadTask.Start();
                    }
                    sync.Wait(cancellationToken);

                    if (openWhenComplete)
                    {
                        // Only the link of the first image that uploaded is opened; a failed image has
                        // no result.
                        var firstUploaded = sync.Result.Results.FirstOrDefault(result => result != null);
                        if (firstUploaded != null) Process.Start(LinkHelper.GetLinkUrl(firstUploaded.ImageInfo));
                    }
                }
                catch (Exception) when (cancellationToken.IsCancellationRequested)
                {
                    commandProgress.Status = "Operation cancelled.";
                    commandProgress.IsCancelled = true;
                    foreach (var child in commandProgress.Children)
                    {
                        if (!child.IsComplete)
                        {
                            child.Status = "Operation cancelled.";
                        }
                        child.IsCancelled = true;
                    }
                    progress.Report(commandProgress);
                    // The cancelled work has no result to read, so the upload ends without one.
                    return null;
                }

                return sync.Result;
            });

            return task;
        }

        #endregion
    }

    #region Individual Tasks

    /// <summary>
    /// Wraps the ImageInfo returned by the provider. Its Id feeds album creation, and LinkHelper
    /// turns it into the link that is opened.
    /// </summary>
    public class ImageUploadResult : ImgurProcessResult
    {
        public ImageUploadResult(ImageInfo imageInfo)
        {
            this.ImageInfo = imageInfo;
        }

        public ImageInfo ImageInfo { get; private set; }

    }

    #endregion
}
