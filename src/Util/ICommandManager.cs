/*
 * Puts WPF-style InvalidateRequerySuggested behind an interface so it can be called indirectly.
 */
namespace GurLoader.Util {
	public interface ICommandManager
	{
		void InvalidateRequerySuggested();
	}
}
