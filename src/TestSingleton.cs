using UnityEngine;

/// <summary>
/// Reached through Singleton&lt;TestSingleton&gt;.Instance, the same way LocalAudioPlayer is
/// accessed.
/// </summary>
public class TestSingleton : Singleton<TestSingleton>
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
