/*
 * Tests the progress window's view model against a real anonymous upload of two images. The first
 * image is read through a GatedStream, so its upload can be held part way. The constructor
 * connects the model to the shared Progress and CancellationTokenSource and builds an unstarted
 * batch task over the two images. Each test starts an upload, waits on model.CommandProgress with
 * Support.WaitUntil, and opens the gate. It then checks the cancel, browser and clipboard
 * commands, the statuses, and the stored bytes. Every test must open the gate, or a thread stays
 * blocked in Read.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using GurLoader.Service;
using GurLoader.Service.ImgurTaskBuilder;
using GurLoader.Util;
using GurLoader.ViewModel;
using Imgur.Net;
using Xunit;

namespace GurLoader.Tests
{
    public class ProgressWindowTests
    {
        /// <summary>Image data that can't be read until the gate opens.</summary>
        private class GatedStream : MemoryStream
        {
            /// <summary>
            /// The gate starts closed, so every read blocks until a test calls Set. The upload
            /// copies the stream, so it stops at this image.
            /// </summary>
            public readonly ManualResetEventSlim Gate = new ManualResetEventSlim();

            public GatedStream(byte[] data) : base(data)
            {
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                Gate.Wait();
                return base.Read(buffer, offset, count);
            }
        }

        /// <summary>
        /// This progress reports on the thread pool, so ProgressChanged handlers run off the test
        /// thread and the tests have to poll for their effects.
        /// </summary>
        private readonly Progress<IDelegatingCommandProgress> progress = Support.NewProgress();
        private readonly GurLoaderViewModel model;
        private readonly GatedStream gatedImage = new GatedStream(new byte[] { 0x89, 1 });
        private readonly Task<ImgurProcessResult> task;
        private readonly CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
        private readonly ImageContent[] images;

        public ProgressWindowTests()
        {
            model = new GurLoaderViewModel(progress, cancellationTokenSource, new CountingCommandManager());
            images = new[] { new ImageContent(gatedImage, "first.png"), new ImageContent(new MemoryStream(new byte[] { 0x89, 2 }), "second.png") };
            // The batch task is built here but not started; each test starts it, or starts an
            // album upload over the same images instead.
            task = Support.AnonymousTaskBuilder().UploadImages(images, progress, cancellationTokenSource.Token, true, new InlineDispatcher(), false);
        }

        [Fact]
        public void ProgressWindowFollowsTheUploadAndOffersTheLinks()
        {
            IDelegatingCommandProgress firstReport = null;
            // CompareExchange keeps only the first report, even when later reports come in on
            // other pool threads.
            progress.ProgressChanged += (sender, report) => Interlocked.CompareExchange(ref firstReport, report, null);
            // Before the upload starts there is nothing to cancel.
            Assert.False(model.RequestCancelCommand.CanExecute(null));

            task.Start();
            // Both handlers run in the same report, the view model's first.
            Support.WaitUntil(() => model.CommandProgress != null && firstReport != null);
            Assert.Same(firstReport, model.CommandProgress);
            Assert.True(model.RequestCancelCommand.CanExecute(null));

            // Opening the gate lets the first image's upload read its data and go on.
            gatedImage.Gate.Set();
            // Result blocks until both images are uploaded.
            var batch = Assert.IsType<BatchImageUploadResult>(task.Result);
            // Completion reaches the model through the progress reports, which may arrive after
            // Result returns, so the test waits for it.
            Support.WaitUntil(() => model.CommandProgress.IsTotalProgressComplete);
            Assert.False(model.RequestCancelCommand.CanExecute(null));
            foreach (CommandProgress child in model.CommandProgress.Children)
            {
                Assert.True(model.BrowserOpenItemLinkCommand.CanExecute(child));
                Assert.True(model.ClipboardCopyItemLinkCommand.CanExecute(child));
            }
            string link = LinkHelper.GetLinkUrl(model.CommandProgress.Children[0].Result);
            Assert.Equal(batch.Results[0].ImageInfo.Link, link);
            // The first child's link must lead to the gated image's bytes.
            Assert.Equal(new byte[] { 0x89, 1 }, File.ReadAllBytes(Support.LocalPath(link)));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void CancelMarksEveryImageCancelledAndTheUnfinishedOnesSaySo(bool album)
        {
            // The album upload reports its progress as soon as it is built; the batch only once it runs.
            var upload = album ? Support.AnonymousTaskBuilder().UploadAlbum(images, "Trip", "Holiday", LayoutStyle.grid, progress, cancellationTokenSource.Token, true, new InlineDispatcher(), false) : task;
            // For the batch case this starts the task the constructor built.
            upload.Start();
            // The second image is not gated, so it completes while the first one is still blocked
            // at the gate.
            Support.WaitUntil(() => model.CommandProgress != null && model.CommandProgress.Children.Count == 2 && model.CommandProgress.Children[1].IsComplete);

            // The cancel is asked for while the first image is stuck reading its data.
            model.RequestCancelCommand.Execute(null);
            // The test expects the task to finish while that read is still blocked.
            Support.WaitUntil(() => upload.IsCompleted);
            // Opening the gate frees the thread that is still blocked in Read.
            gatedImage.Gate.Set();

            // A cancelled upload ends with no result rather than faulting.
            Assert.Null(upload.Result);

            Assert.False(model.RequestCancelCommand.CanExecute(null));
            // The image that never finished says it was cancelled, while the one that finished
            // keeps its completion status.
            Assert.Equal("Operation cancelled.", model.CommandProgress.Children[0].Status);
            Assert.Equal("Image upload complete.", model.CommandProgress.Children[1].Status);
            // Even so, every child is flagged as cancelled, and so is the whole operation.
            Assert.All(model.CommandProgress.Children, child => Assert.True(child.IsCancelled));
            Assert.Equal("Operation cancelled.", model.CommandProgress.Status);
            Assert.True(model.CommandProgress.IsCancelled);
        }
    }
}
