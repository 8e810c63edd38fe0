/// <summary>
/// Key/value storage for preferences. writeThrough puts the value into the backing store at once;
/// otherwise it waits in the saver's cache until SaveAllToDisk. readCache lets reads see values
/// still waiting in the cache.
/// </summary>
public interface IDataSaver
{
    void SaveToCache<T>(string key, T value, bool writeThrough);

    T GetValue<T>(string key, T defaultValue, bool readCache);

    void SaveAllToDisk();
}
