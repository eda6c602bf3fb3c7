using System.Collections.Specialized;

namespace GurLoader
{
    /// <summary>
    /// The application's settings, behind an interface so readers can be given other values.
    /// </summary>
    public interface IAppConfiguration
    {
        NameValueCollection Settings { get; }
    }
}
