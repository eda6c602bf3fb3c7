/*
 * Checks GurLoaderPreferences and its window's view model against an in-memory file store. Values
 * that are changed and confirmed with OK must come back from a fresh Load of the same store.
 * Cancel must restore the values the model saw when it was built. Save must raise
 * AuthContextTypeChanged on every call, but PreferencesSaved only when it is not suppressed.
 */
using System;
using System.Windows.Input;
using GurLoader.Preferences;
using GurLoader.ViewModel;
using Imgur.Net.Auth;
using Xunit;

namespace GurLoader.Tests
{
    public class PreferencesTests
    {
        [Fact]
        public void PreferencesChangedInTheWindowAreSavedAndLoadedBack()
        {
            // Both Load calls share this store, so the second one reads what OK saved.
            var store = new MemoryFileOperations();
            GurLoaderPreferences preferences = GurLoaderPreferences.Load(store);
            // These are the values a fresh store loads with.
            Assert.True(preferences.OpenWhenComplete);
            Assert.True(preferences.UseAnonymousContext);
            Assert.False(preferences.FullScreenCaptureEnabled);
            Assert.False(preferences.AreaScreenCaptureEnabled);

            // The model is built before the edits, so they count as changes made in the window.
            var model = new PreferencesViewModel(preferences, new CountingCommandManager());
            DateTime expiresAt = DateTime.Now.AddHours(1);
            preferences.OpenWhenComplete = false;
            preferences.UseAnonymousContext = false;
            preferences.FullScreenCaptureEnabled = true;
            preferences.FullScreenCaptureKey = Key.F12;
            preferences.FullScreenCaptureModifierKeys = ModifierKeys.Control | ModifierKeys.Shift;
            preferences.AreaScreenCaptureKey = Key.F11;
            preferences.AreaScreenCaptureModifierKeys = ModifierKeys.Alt;
            preferences.RegistrationTokens = new DefaultRegistrationTokenContext("access", "refresh", expiresAt);
            // The test expects OK to be available with these values and to save them when run.
            Assert.True(model.OkCommand.CanExecute(null));
            model.OkCommand.Execute(null);

            GurLoaderPreferences loaded = GurLoaderPreferences.Load(store);
            Assert.False(loaded.OpenWhenComplete);
            Assert.False(loaded.UseAnonymousContext);
            Assert.True(loaded.FullScreenCaptureEnabled);
            Assert.Equal(Key.F12, loaded.FullScreenCaptureKey);
            Assert.Equal(ModifierKeys.Control | ModifierKeys.Shift, loaded.FullScreenCaptureModifierKeys);
            // Only the area key and its modifiers were set, not its enabled flag, so the flag
            // stays false.
            Assert.False(loaded.AreaScreenCaptureEnabled);
            Assert.Equal(Key.F11, loaded.AreaScreenCaptureKey);
            Assert.Equal(ModifierKeys.Alt, loaded.AreaScreenCaptureModifierKeys);
            var tokens = Assert.IsType<DefaultRegistrationTokenContext>(loaded.RegistrationTokens);
            Assert.Equal("access", tokens.AccessToken);
            Assert.Equal("refresh", tokens.RefreshToken);
            // DateTime equality compares ticks, so the saved expiry must keep its full precision.
            Assert.Equal(expiresAt, tokens.ExpiresAt);
        }

        [Fact]
        public void CancelPutsBackTheValuesFromTheStartOfTheEdit()
        {
            GurLoaderPreferences preferences = GurLoaderPreferences.Load(new MemoryFileOperations());
            // F5 is set before the model is built, so F5 is the value that Cancel must restore.
            preferences.FullScreenCaptureKey = Key.F5;
            var model = new PreferencesViewModel(preferences, new CountingCommandManager());
            preferences.FullScreenCaptureKey = Key.F6;
            preferences.OpenWhenComplete = false;
            // A freshly loaded store has no tokens, so Cancel has to bring back null.
            preferences.RegistrationTokens = new DefaultRegistrationTokenContext("a", "r", DateTime.Now);

            model.CancelCommand.Execute(null);

            Assert.Equal(Key.F5, preferences.FullScreenCaptureKey);
            Assert.True(preferences.OpenWhenComplete);
            Assert.Null(preferences.RegistrationTokens);
        }

        [Fact]
        public void SaveRaisesSavedUnlessSuppressedAndTheAuthContextEachTime()
        {
            GurLoaderPreferences preferences = GurLoaderPreferences.Load(new MemoryFileOperations());
            int saved = 0;
            bool? anonymous = null;
            preferences.PreferencesSaved += (sender, args) => saved++;
            preferences.AuthContextTypeChanged += (sender, args) => anonymous = args.UseAnonymousAuthContext;

            // A plain Save raises PreferencesSaved once and reports the default anonymous context.
            preferences.Save();
            Assert.Equal(1, saved);
            Assert.True(anonymous);

            preferences.UseAnonymousContext = false;
            // True suppresses PreferencesSaved, but AuthContextTypeChanged still fires and reports
            // the account context.
            preferences.Save(GurLoaderPreferences.DefaultFileName, true);
            Assert.Equal(1, saved);
            Assert.False(anonymous);
        }
    }
}
