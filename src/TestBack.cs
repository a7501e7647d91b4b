using UnityEngine;
public class TestBack: MonoBehaviour
{
  
    // Start is called before the first frame update
    void Start()
    {
       
        UnityEngine.Debug.Log("TestBackTestBackTestBackTestBackTestBack");
    }

    // Update is called once per frame
    void Update()
    {
        // Logs every frame, so the console fills fast; Escape is the key Unity reports for the
        // Android back button.
        UnityEngine.Debug.Log("UpdateUpdateUpdateUpdateUpdate");
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            UnityEngine.Debug.Log(" click physics back btn."+ KeyCode.Escape);
        }  
        if (Input.GetKeyDown(KeyCode.Home))
        {
            UnityEngine.Debug.Log(" click physics home btn.");
        }
    }
  
}
