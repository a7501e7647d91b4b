using UnityEngine;

/// <summary>
/// Base of the app's single-instance components: Instance finds the object named after T (or
/// creates it, kept across scene loads) and returns its T component, adding one when missing.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static readonly object s_lock = new object();
    private static T s_instance;

    public static T Instance
    {
        get
        {
            lock (s_lock)
            {
                if (s_instance == null)
                {
                    string name = typeof(T).Name;
                    GameObject go = GameObject.Find(name);
                    if (go != null)
                    {
                        s_instance = go.GetComponent<T>();
                    }
                    if (s_instance == null)
                    {
                        if (go == null)
                        {
                            go = new GameObject(name);
                            DontDestroyOnLoad(go);
                        }
                        s_instance = go.AddComponent<T>();
                    }
                }
                return s_instance;
            }
        }
    }
}
