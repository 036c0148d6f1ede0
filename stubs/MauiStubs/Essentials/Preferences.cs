// Stand-in for Microsoft.Maui.Storage.Preferences / IPreferences (.NET MAUI Essentials): persisted to a JSON file.
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Microsoft.Maui.Storage;

public interface IPreferences
{
    bool ContainsKey(string key, string sharedName = null);
    void Remove(string key, string sharedName = null);
    void Clear(string sharedName = null);
    void Set<T>(string key, T value, string sharedName = null);
    T Get<T>(string key, T defaultValue, string sharedName = null);
}

public static class Preferences
{
    public static IPreferences Default { get; } = new JsonFilePreferences();

    // stand-in: the file the values live in ($JETTY_PREFERENCES_FILE, else <AppDataDirectory>/preferences.json)
    public static string FilePath
    {
        get
        {
            var path = Environment.GetEnvironmentVariable("JETTY_PREFERENCES_FILE");
            return string.IsNullOrWhiteSpace(path) ? Path.Combine(FileSystem.AppDataDirectory, "preferences.json") : path;
        }
    }

    // The file holds { "<shared name or empty>": { "<key>": value } }; values are read back on every process start.
    private sealed class JsonFilePreferences : IPreferences
    {
        private readonly object _lock = new();
        private string _loadedPath;
        private JsonObject _root;

        public bool ContainsKey(string key, string sharedName = null)
        {
            lock (_lock)
                return Section(sharedName, false)?.ContainsKey(key) == true;
        }

        public void Remove(string key, string sharedName = null)
        {
            lock (_lock)
                if (Section(sharedName, false)?.Remove(key) == true)
                    Save();
        }

        public void Clear(string sharedName = null)
        {
            lock (_lock)
                if (Load().Remove(sharedName ?? ""))
                    Save();
        }

        public void Set<T>(string key, T value, string sharedName = null)
        {
            ArgumentNullException.ThrowIfNull(key);
            lock (_lock)
            {
                var section = Section(sharedName, true);
                if (value is null)
                    section.Remove(key);
                else
                    section[key] = ToNode(value);
                Save();
            }
        }

        public T Get<T>(string key, T defaultValue, string sharedName = null)
        {
            lock (_lock)
            {
                if (Section(sharedName, false) is not { } section || !section.TryGetPropertyValue(key, out var node) || node is null)
                    return defaultValue;
                try { return FromNode<T>(node); }
                catch (Exception ex) when (ex is FormatException or InvalidOperationException or JsonException or InvalidCastException or OverflowException) { return defaultValue; }
            }
        }

        private JsonObject Load()
        {
            var path = Preferences.FilePath;
            if (_root != null && path == _loadedPath)
                return _root;
            _loadedPath = path;
            _root = File.Exists(path) && JsonNode.Parse(File.ReadAllText(path)) is JsonObject root ? root : new JsonObject();
            return _root;
        }

        private JsonObject Section(string sharedName, bool create)
        {
            var root = Load();
            if (root[sharedName ?? ""] is JsonObject section)
                return section;
            if (!create)
                return null;
            section = new JsonObject();
            root[sharedName ?? ""] = section;
            return section;
        }

        private void Save()
        {
            var root = Load();
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_loadedPath)));
            var temp = _loadedPath + ".tmp";
            File.WriteAllText(temp, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
            File.Move(temp, _loadedPath, true);
        }

        /// <summary>
        /// decimal is accepted here, though .NET MAUI Preferences rejects it with
        /// NotSupportedException.
        /// </summary>
        private static JsonNode ToNode<T>(T value) => value switch
        {
            DateTime date => JsonValue.Create(date.ToString("O", CultureInfo.InvariantCulture)),
            DateTimeOffset date => JsonValue.Create(date.ToString("O", CultureInfo.InvariantCulture)),
            string or bool or int or long or double or float or decimal => JsonSerializer.SerializeToNode(value),
            _ => throw new NotSupportedException($"Value of type {typeof(T).Name} is not supported."),
        };

        private static T FromNode<T>(JsonNode node)
        {
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (type == typeof(DateTime))
                return (T)(object)DateTime.Parse(node.GetValue<string>(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            if (type == typeof(DateTimeOffset))
                return (T)(object)DateTimeOffset.Parse(node.GetValue<string>(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            return (T)node.Deserialize(type);
        }
    }
}
