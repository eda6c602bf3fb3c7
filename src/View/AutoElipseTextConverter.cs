/*
 * A one-way WPF converter that shortens a path to at most 40 characters. It keeps the end of the
 * file name and puts "..." between the path head and the name; converting back throws.
 */
using System;
using System.IO;
using System.Windows.Data;
using System.Globalization;

namespace GurLoader.View
{
    public class AutoElipseTextConverter : BaseConverter, IValueConverter
    {
        const int MaxCharacters = 40;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }

            var path = value.ToString();

            if (String.IsNullOrEmpty(path))
            {
                return string.Empty;
            }

            // Paths of 40 characters or fewer are returned unchanged.
            if (path.Length <= MaxCharacters)
            {
                return path;
            }

            string fileNameOnly = Path.GetFileName(path);
            bool truncatedFileName = false;
            // A file name longer than 31 characters keeps only its last 31 characters, and the
            // separator is dropped: the first 5 path characters, "...", and 31 name characters
            // give 39 characters.
            if (fileNameOnly.Length > 31)
            {
                fileNameOnly = fileNameOnly.Substring(fileNameOnly.Length - 31);
                truncatedFileName = true;
            }
            // With "C:\Users\someone\Pictures\Vacation\beach.png" (44 characters), the name is 9
            // characters long, so 40 - 13 = 27 characters are kept. That gives
            // "C:\Users\someone\Pictures\V...\beach.png", exactly 40 characters.
            string pathOnly = path.Substring(0, MaxCharacters - (fileNameOnly.Length + 4));
            string separatorString = Path.DirectorySeparatorChar.ToString();
            // A trailing separator is removed so the output does not show it twice around the
            // "...".
            if (pathOnly.EndsWith(separatorString))
            {
                pathOnly = pathOnly.Substring(0, pathOnly.Length - separatorString.Length);
            }
            if (truncatedFileName)
            {
                return string.Format("{0}...{1}", pathOnly, fileNameOnly);
            }
            return string.Format("{0}...{1}{2}", pathOnly, Path.DirectorySeparatorChar, fileNameOnly);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
