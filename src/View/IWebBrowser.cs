/*
 * Exposes a browser's Source address as a settable Uri.
 */
using System;

namespace GurLoader.View
{
	public interface IWebBrowser
	{
		Uri Source { get; set; }
	}
}
