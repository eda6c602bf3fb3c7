/*
 * Loads and saves a preferences subclass T as JSON at a path under the application-data folder
 * that is set per type, through a swappable file-operations object. Load sets that object on the
 * instance it returns, so later saves use it too. BeginEdit stores a JSON snapshot of the current
 * values. CancelEdit writes the snapshot back over the object and EndEdit drops it, so an edit can
 * be undone only between BeginEdit and one of those calls.
 */
using System;
using System.IO;
using Newtonsoft.Json;

namespace GurLoader.Preferences
{
    /// <summary>
    /// Preferences kept as JSON in the user's application-data folder, with an edit session that
    /// can be cancelled.
    /// </summary>
    public abstract class ApplicationPreferencesBase<T> where T : ApplicationPreferencesBase<T>, new()
    {
        private IFileOperations fileOperations = new LocalIOFileOperations();
        private string editSnapshot;

        public static string DefaultFileName
        {
            // For T named GurLoaderPreferences this is the ApplicationData folder, then GurLoader,
            // then GurLoaderPreferences.json.
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GurLoader", typeof(T).Name + ".json"); }
        }

        public event EventHandler PreferencesSaved;

        /// <summary>
        /// Defaults when the default file does not exist.
        /// </summary>
        public static T Load(IFileOperations fileOperations)
        {
            T preferences = fileOperations.FileExists(DefaultFileName)
                ? JsonConvert.DeserializeObject<T>(fileOperations.ReadAllText(DefaultFileName))
                : new T();
            preferences.fileOperations = fileOperations;
            return preferences;
        }

        public void Save()
        {
            Save(DefaultFileName);
        }

        public virtual void Save(string fileName, bool suppressSavedEvent = false)
        {
            string directory = fileOperations.GetDirectoryName(fileName);
            // Creating the folder first lets the very first save succeed before the GurLoader
            // folder exists.
            if (!fileOperations.DirectoryExists(directory))
            {
                fileOperations.CreateDirectory(directory);
            }
            fileOperations.WriteAllText(fileName, JsonConvert.SerializeObject(this, Formatting.Indented));
            if (!suppressSavedEvent)
            {
                PreferencesSaved?.Invoke(this, EventArgs.Empty);
            }
        }

        public void BeginEdit()
        {
            editSnapshot = JsonConvert.SerializeObject(this);
        }

        public void EndEdit()
        {
            editSnapshot = null;
        }

        /// <summary>
        /// Puts back the values the preferences had at BeginEdit.
        /// </summary>
        public void CancelEdit()
        {
            if (editSnapshot != null)
            {
                // PopulateObject overwrites the snapshot's properties on this same instance, so
                // anything holding a reference to it sees the restored values.
                JsonConvert.PopulateObject(editSnapshot, this);
                editSnapshot = null;
            }
        }
    }
}
