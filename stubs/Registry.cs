// Stand-in for the Windows registry (Microsoft.Win32.Registry and RegistryKey), which does not
// exist on Linux. Only the test build compiles it, in place of the framework's type; it holds
// just what StartupRegistrationService calls, with keys and values kept in memory.
namespace Microsoft.Win32;

/// <summary>
/// The registry's root keys; HKEY_CURRENT_USER comes with the Run key that Windows has.
/// </summary>
public static class Registry
{
    public static RegistryKey CurrentUser { get; } =
        RegistryKey.CreateRoot(@"Software\Microsoft\Windows\CurrentVersion\Run");
}

/// <summary>
/// One key's view of its subkeys and values; a key opened read-only refuses changes.
/// </summary>
public sealed class RegistryKey : IDisposable
{
    private readonly Dictionary<string, RegistryKey> _subKeys;
    private readonly Dictionary<string, object> _values;
    private readonly bool _writable;

    private RegistryKey(Dictionary<string, RegistryKey> subKeys, Dictionary<string, object> values, bool writable)
    {
        _subKeys = subKeys;
        _values = values;
        _writable = writable;
    }

    internal static RegistryKey CreateRoot(string existingPath)
    {
        var root = NewKey();
        var key = root;
        foreach (var name in existingPath.Split('\\'))
        {
            key = key._subKeys[name] = NewKey();
        }

        return root;
    }

    public RegistryKey? OpenSubKey(string name, bool writable)
    {
        var key = this;
        foreach (var part in name.Split('\\'))
        {
            if (!key._subKeys.TryGetValue(part, out key))
            {
                return null;
            }
        }

        return new RegistryKey(key._subKeys, key._values, writable);
    }

    public object? GetValue(string? name)
    {
        return _values.GetValueOrDefault(name ?? string.Empty);
    }

    public void SetValue(string? name, object value)
    {
        EnsureWritable();
        _values[name ?? string.Empty] = value;
    }

    public void DeleteValue(string name, bool throwOnMissingValue)
    {
        EnsureWritable();
        if (!_values.Remove(name) && throwOnMissingValue)
        {
            throw new ArgumentException($"No value named {name} exists.", nameof(name));
        }
    }

    public void Dispose()
    {
    }

    private static RegistryKey NewKey()
    {
        return new RegistryKey(
            new Dictionary<string, RegistryKey>(StringComparer.OrdinalIgnoreCase),
            new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase),
            true);
    }

    private void EnsureWritable()
    {
        if (!_writable)
        {
            throw new UnauthorizedAccessException("Cannot write to the registry key.");
        }
    }
}
