/*
 * Exposes a RequerySuggested event for objects whose command state can change.
 */
using System;

namespace GurLoader.View
{
	public interface IRequeryable
	{
		event EventHandler RequerySuggested;
	}
}
