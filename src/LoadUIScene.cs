/*
 * On Start, loads scene_ui additively unless an open scene with that name is already loaded. When
 * it skips the load, it logs that fact.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadUIScene : MonoBehaviour {

    private const string TAG = "obralin Unity----->LoadUIScene ";

	void Start () {
        int loadedSceneCount = SceneManager.sceneCount;
        // SceneManager.sceneCount is read once before the loop, so the loop checks the scenes open
        // at Start.
        for (int i=0;i< loadedSceneCount;i++) {
            Scene scene_0 = SceneManager.GetSceneAt(i);
            if(scene_0.name.Equals("scene_ui") && scene_0.isLoaded) {
                LogUtils.i(TAG, "----scene has been loaded---" + scene_0.name);
                return;
            }
        }
        // Additive mode keeps the current scenes open alongside the UI scene.
        SceneManager.LoadScene("scene_ui", LoadSceneMode.Additive);
    }
}
