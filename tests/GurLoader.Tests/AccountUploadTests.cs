/*
 * Tests album uploads made under an account sign-in. Each test builds a
 * RegisteredAuthenticationProvider whose sign-in callback first records the page it is handed,
 * puts that provider into both upload wrappers, and then runs a two-image album upload to the end.
 * The first test follows the sign-in page's link through AuthUtils to get tokens, and checks that
 * a second upload reuses them. The second test's callback gives no tokens, and the test expects
 * the upload task to fault.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using GurLoader.Service;
using GurLoader.Service.ImgurTaskBuilder;
using Imgur.Net;
using Imgur.Net.Auth;
using Xunit;

namespace GurLoader.Tests
{
    public class AccountUploadTests
    {
        /// <summary>
        /// Every sign-in page the provider asks for, in order; its count is the number of sign-ins
        /// that happened.
        /// </summary>
        private readonly List<Uri> signIns = new List<Uri>();
        private readonly ImageProviderWrapper images;
        private readonly AlbumProviderWrapper albums;

        public AccountUploadTests()
        {
            // Both wrappers start on an anonymous provider, and SwitchToAccount replaces it on
            // each of them.
            var anonymous = new AnonymousAuthenticationProvider("test-client");
            images = new ImageProviderWrapper(new DefaultImageProvider(anonymous));
            albums = new AlbumProviderWrapper(new DefaultAlbumProvider(anonymous));
        }

        /// <summary>Made as the program makes it with no saved tokens, and swapped in as its AuthContextTypeChanged handler does.</summary>
        private RegisteredAuthenticationProvider SwitchToAccount(Func<Uri, RegistrationTokenContext> signIn)
        {
            // An empty access token that expires now makes the first GetAuthorizationHeader call
            // sign in, because that call checks for an empty token and for ExpiresAt at or before
            // now.
            var provider = new RegisteredAuthenticationProvider("test-client", "test-secret", new DefaultRegistrationTokenContext(string.Empty, string.Empty, DateTime.Now), uri =>
            {
                signIns.Add(uri);
                return signIn(uri);
            });
            images.UpdateAuthProvider(provider);
            albums.UpdateAuthProvider(provider);
            return provider;
        }

        private Task<ImgurProcessResult> UploadAlbum()
        {
            // Each image starts with 0x89, so the store keeps both as .png files.
            var content = new[] { new ImageContent(new MemoryStream(new byte[] { 0x89, 7 }), "a.png"), new ImageContent(new MemoryStream(new byte[] { 0x89, 8 }), "b.png") };
            var task = new ImgurTaskBuilderService(images, albums).UploadAlbum(content, "Mine", "Signed in", LayoutStyle.grid, Support.NewProgress(), CancellationToken.None, true, new InlineDispatcher(), false);
            // The builder hands back an unstarted task, so it has to be started here before its
            // Result is read.
            task.Start();
            return task;
        }

        [Fact]
        public void AccountUploadSignsInOnceAndKeepsTheTokens()
        {
            RegistrationTokenContext signedIn = null;
            RegistrationTokenContext changed = null;
            RegisteredAuthenticationProvider provider = SwitchToAccount(uri =>
            {
                // The sign-in page holds one link, and its href is the redirect URI whose fragment
                // carries the new tokens.
                string redirect = Regex.Match(File.ReadAllText(uri.LocalPath), "href=\"([^\"]+)\"").Groups[1].Value;
                return signedIn = new AuthUtils().ParseOAuthResponse(new Uri(redirect));
            });
            provider.RegistrationTokensChanged += (sender, args) => changed = args.RegistrationTokens;

            // Result blocks until the album is uploaded. The first line of the stored album record
            // is its title.
            var album = Assert.IsType<AlbumUploadResult>(UploadAlbum().Result);
            Assert.Single(signIns);
            Assert.NotNull(signedIn);
            Assert.Same(signedIn, changed);
            Assert.Equal("Mine", File.ReadAllLines(Support.LocalPath(album.AlbumInfo.Link))[0]);

            // The tokens from the first sign-in are valid for 3600 seconds, so this second upload
            // must not sign in again.
            Assert.IsType<AlbumUploadResult>(UploadAlbum().Result);
            Assert.Single(signIns);
        }

        [Fact]
        public void SignInClosedWithoutTokensFailsTheUpload()
        {
            // A null answer from the callback makes GetAuthorizationHeader throw, so the upload
            // cannot finish.
            SwitchToAccount(uri => null);

            Task<ImgurProcessResult> task = UploadAlbum();

            // Wait wraps the task's fault in an AggregateException.
            Assert.Throws<AggregateException>(() => task.Wait());
            Assert.True(task.IsFaulted);
            // The test only requires that some sign-in was asked for before the failure, not how
            // many.
            Assert.NotEmpty(signIns);
        }
    }
}
