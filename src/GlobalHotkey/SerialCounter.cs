/*
 * Next increments Current and returns the new value, so new SerialCounter(0) first yields 1.
 */
namespace GurLoader.GlobalHotkey
{
    public class SerialCounter
    {
        public SerialCounter(int start)
        {
            Current = start;
        }

        public int Current { get; private set; }

        public int Next()
        {
            return ++Current;
        }
    }
}
