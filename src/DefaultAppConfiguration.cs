/*
 * Exposes ConfigurationManager.AppSettings as the IAppConfiguration settings, fetched on every
 * read.
 */
using System.Collections.Specialized;
using System.Configuration;

namespace GurLoader
{
    public class DefaultAppConfiguration : IAppConfiguration
    {
        public NameValueCollection Settings => ConfigurationManager.AppSettings;
    }
}
