/*
 * Switches the scene between two camera setups: a fade setup with the model, background and fade
 * cameras active, and a normal setup with only the touch camera active. One shared instance finds
 * the four cameras by tag when it is first created and keeps those references. Switching runs on
 * the main thread and is queued through Loom when called from elsewhere.
 */
using UnityEngine;

class FadeCameraSwitcher {
    private static readonly object syncObject = new object();
    private static FadeCameraSwitcher singleton;

    public const int TYPE_FADE = 0;
    public const int TYPE_NORMAL = 1;

    private GameObject modelCamera;
    private GameObject bgCamera;
    private GameObject fadeCamera;
    private GameObject normalCamera;
    /// <summary>
    /// The last type passed to DoSwitchTo; it is 0, equal to TYPE_FADE, until the first switch,
    /// even though no camera has been changed by then.
    /// </summary>
    int mState;

    /// <summary>
    /// FindGameObjectWithTag returns only active objects, so the cameras must be active when the
    /// instance is first created; a camera that is inactive at that moment is never looked up
    /// again.
    /// </summary>
    private FadeCameraSwitcher() {
        modelCamera = GameObject.FindGameObjectWithTag(UniConfig.TAG_MODECAMERA);
        fadeCamera = GameObject.FindGameObjectWithTag(UniConfig.TAG_MAINCAMERA);
        bgCamera = GameObject.FindGameObjectWithTag("BG");
        normalCamera = GameObject.FindGameObjectWithTag(UniConfig.TAG_TOUCHCAMERA);
    }

    /// <summary>
    /// Double-checked locking, so concurrent first calls create only one instance.
    /// </summary>
    public static FadeCameraSwitcher GetInstance() {
        if (singleton == null) {
            lock (syncObject) {
                if (singleton == null) {
                    singleton = new FadeCameraSwitcher();
                }
            }
        }

        return singleton;
    }

    public int GetCurrentState() {
        return mState;
    }

    public void SwitchTo(int type) {
        if (UnityDirector.IsMainThread) {
            DoSwitchTo(type);
        } else {
            Loom.QueueOnMainThread(() => { DoSwitchTo(type); });
        }
    }

    public void DoSwitchTo(int type) {
        // The state is recorded before the type is checked, so a value other than the two
        // constants is stored without changing any camera.
        this.mState = type;
        if (type == TYPE_FADE) {
            modelCamera.SetActive(true);
            bgCamera.SetActive(true);
            fadeCamera.SetActive(true);

            normalCamera.SetActive(false);
        } else if (type == TYPE_NORMAL) {
            modelCamera.SetActive(false);
            fadeCamera.SetActive(false);
            bgCamera.SetActive(false);
            normalCamera.SetActive(true);
        }

        // These run on every call; vSyncCount 0 turns off vertical sync so the 30 frames per
        // second target takes effect.
        Application.targetFrameRate = 30;
        QualitySettings.vSyncCount = 0;
    }
}
