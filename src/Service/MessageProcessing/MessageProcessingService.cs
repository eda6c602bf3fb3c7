/*
 * Declares turning a command string into a task yielding an ImgurProcessResult or subtype, given a
 * progress reporter and cancellation token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GurLoader.Preferences;
using GurLoader.Service.ImgurTaskBuilder;
using GurLoader.Util;
using GurLoader.View;
using Imgur.Net;

namespace GurLoader.Service.MessageProcessing
{
	public interface MessageProcessingService {
		Task<T> ProcessMessage<T>(string command, IProgress<IDelegatingCommandProgress> progress, CancellationToken cancellationToken) where T : ImgurProcessResult;
	}
}
