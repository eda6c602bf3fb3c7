using System.Windows.Input;

namespace GurLoader.View
{
    /// <summary>
    /// Defines the default keyboard wrapper to the keyboard input
    /// </summary>
    public class DefaultKeyboardWrapper : IKeyboard
    {
        /// <summary>
        /// Initializes an instance of <see cref="DefaultKeyboardWrapper"/>
        /// </summary>
        public DefaultKeyboardWrapper()
        {
        }

        /// <summary>
        /// Gets the activiated modifier keys that have been pressed.
        /// </summary>
        public ModifierKeys Modifiers
        {
            get
            {
                // Read on every call, so it reflects the modifiers held at that moment.
                return Keyboard.Modifiers;
            }
        }
    }
}
