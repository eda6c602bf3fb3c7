using System;
using System.Windows.Markup;

namespace GurLoader.View
{
    /// <summary>
    /// Base Converter class
    /// </summary>
    public abstract class BaseConverter : MarkupExtension
    {
        /// <summary>
        /// Method to provide the value of the converter instance
        /// </summary>
        /// <param name="serviceProvider">Provided service provider for the markupextension</param>
        /// <returns>Returns the value of the converter</returns>
        public override Object ProvideValue(System.IServiceProvider serviceProvider)
        {
            // Returning itself lets XAML use a derived converter inline as a markup extension,
            // with no resource declaration.
            return this;
        }
    }
}
