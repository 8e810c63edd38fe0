/*
 * Wraps a PlayPrefsSaver behind one shared instance: values are written to its cache with a true
 * flag and read back with a default, and SaveToDisk flushes them all.
 */
using UnityEngine;

namespace CNBData
{
    public class CNBPrefsHelper : Singleton<CNBPrefsHelper>
    {
        private IDataSaver mDataSaver;

        public CNBPrefsHelper()
        {
            mDataSaver = new PlayPrefsSaver();
        }
        
        public void SaveValue<T>(string key,T value)
        {
            mDataSaver.SaveToCache(key,value,true);
        }
        public T GetValue<T>(string key,T defaultValue)
        {
            return mDataSaver.GetValue(key,defaultValue,true);
        }

        public void SaveToDisk()
        {
            mDataSaver.SaveAllToDisk();
        }
    }
}
