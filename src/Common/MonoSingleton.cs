using UnityEngine;

/// <summary>
/// A component with one shared instance. Subclasses set instance in their Awake; until then
/// Instance finds the component in the scene, or creates a GameObject that carries it.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }

            if (instance == null)
            {
                var go = new GameObject(typeof(T).Name);
                var component = go.AddComponent<T>();
                // Awake may already have set instance; keep the component either way.
                instance = component;
            }

            return instance;
        }
    }
}
