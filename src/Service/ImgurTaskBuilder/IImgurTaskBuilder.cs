/*
 * Declares the Imgur upload contract: wrappers exposing image and album providers whose auth
 * provider can be replaced, and a builder returning tasks that upload images separately or as an
 * album.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Threading;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Threading;
using GurLoader.Util;
using Imgur.Net;
using Imgur.Net.Auth;

namespace GurLoader.Service.ImgurTaskBuilder
{
	// mockable IImageProvider
	public interface IImageProvider {
		ImageProvider Provider { get; }
		void UpdateAuthProvider (ImgurAuthProvider ctx);
	}

	// mockable IAlbumProvider
	public interface IAlbumProvider {
		AlbumProvider Provider { get; }
		void UpdateAuthProvider (ImgurAuthProvider ctx);
	}


	public interface ITaskBuilderService 
	{
		/// <summary>
		/// Takes album title, description and layout on top of the images, progress, cancellation,
		/// dispose flag, dispatcher and open-on-complete arguments it shares with UploadImages.
		/// </summary>
		Task<ImgurProcessResult> UploadAlbum(IEnumerable<ImageContent> images, string title, string description, LayoutStyle layoutStyle, IProgress<IDelegatingCommandProgress> progress, CancellationToken cancellationToken , bool disposeImages, IDispatcher dispatcher, bool openWhenComplete);
		Task<ImgurProcessResult> UploadImages(IEnumerable<ImageContent> images, IProgress<IDelegatingCommandProgress> progress, CancellationToken cancellationToken, bool disposeImages, IDispatcher dispatcher, bool openWhenComplete);
	}
}
