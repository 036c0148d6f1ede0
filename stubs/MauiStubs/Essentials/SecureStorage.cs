// Stand-in for Microsoft.Maui.Storage.SecureStorage / ISecureStorage (.NET MAUI Essentials): the phone's keystore is not
// here, so the values live in a JSON file of their own (<AppDataDirectory>/securestorage.json), apart from the preferences.
using System.Text.Json;

namespace Microsoft.Maui.Storage;

public interface ISecureStorage
{
    Task<string> GetAsync(string key);
    Task SetAsync(string key, string value);
}

public static class SecureStorage
{
    public static ISecureStorage Default { get; } = new JsonFileSecureStorage();

    private sealed class JsonFileSecureStorage : ISecureStorage
    {
        private readonly object _lock = new();

        private static string FilePath => Path.Combine(FileSystem.AppDataDirectory, "securestorage.json");

        public Task<string> GetAsync(string key)
        {
            lock (_lock)
                return Task.FromResult(Load().GetValueOrDefault(key));
        }

        public Task SetAsync(string key, string value)
        {
            // A blank key is kept here, while MAUI rejects a null or white-space key.
            ArgumentNullException.ThrowIfNull(value);
            lock (_lock)
            {
                var values = Load();
                values[key] = value;
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
            }
            return Task.CompletedTask;
        }

        private static Dictionary<string, string> Load() =>
            File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new();
    }
}
