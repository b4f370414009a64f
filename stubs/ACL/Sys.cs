// Stands in for the maker's ACL library (ACL.Sys): only the members the Square gateway program calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace ACL.Sys
{
    /// <summary>
    /// Command-line arguments of the form -name=value or -name; names compare without regard to case.
    /// </summary>
    public class AppArguments
    {
        readonly Dictionary<string, string> _Values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public AppArguments(string[] args)
        {
            foreach (string arg in args)
            {
                if (!arg.StartsWith("-"))
                    continue;
                int equals = arg.IndexOf('=');
                if (equals < 0)
                    _Values[arg.Substring(1)] = null;
                else
                    _Values[arg.Substring(1, equals - 1)] = arg.Substring(equals + 1);
            }
        }

        /// <summary>The value of -name=value; null when the argument is absent or has no value.</summary>
        public string this[string name] => _Values.TryGetValue(name, out string value) ? value : null;

        public bool Exists(string name) => _Values.ContainsKey(name);
    }

    /// <summary>
    /// Settings stored as JSON in an etc file.
    /// </summary>
    public static class EtcHandler<T> where T : new()
    {
        static readonly JsonSerializerOptions _Options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        /// <summary>
        /// Reads the file that the environment variable names, else path; a missing file is created
        /// holding a new T.
        /// </summary>
        public static T LoadOrCreate(string variable, string path)
        {
            path = Environment.GetEnvironmentVariable(variable) ?? path;
            if (File.Exists(path))
                return JsonSerializer.Deserialize<T>(File.ReadAllText(path), _Options);

            var value = new T();
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, JsonSerializer.Serialize(value, _Options));
            return value;
        }
    }

    public static class Tools
    {
        /// <summary>The full path of etc/name.json under the current folder.</summary>
        public static string GetFullEtcPath(string name) => Path.GetFullPath(Path.Combine("etc", name + ".json"));
    }
}
