/*
 * Exposes keyboard modifier state as WPF ModifierKeys through an interface.
 */
using System.Windows.Input;

namespace GurLoader.View
{
	public interface IKeyboard
	{
		ModifierKeys Modifiers { get; }
	}
}
