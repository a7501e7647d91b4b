/*
 * Drives the garbage-clean, speed-up and gate effect objects in the scene from animation clip
 * events. One shared instance caches up to three objects per effect group, found by name in
 * refresh, which must run before any play or reset call or those calls reach empty slots. Public
 * play and reset calls run at once on Unity's main thread and are queued there through Loom
 * otherwise, so all object toggling happens on the main thread. OnClipStart maps clip names to a
 * garbage type and step, and DoPlayGarbageEffect remembers the last pair to skip certain repeats.
 */
using UnityEngine;

public class EffectManager {
    public static int TYPE_CLEAN = 1;
    public static int TYPE_SPEED = 2;

    public static int STEP_START = 0;
    public static int STEP_LOOP = 1;
    public static int STEP_END = 2;

    public static int TYPE_NORMAL = 0;
    public static int TYPE_WEAK = 1;
    public static int TYPE_STRONG = 2;
    public static int TYPE_MODEL_DISSAPER = 3;

    /// <summary>
    /// Guards the first creation of the singleton, so two threads calling GetInstance together
    /// still build only one instance.
    /// </summary>
    private static readonly object syncObject = new object();
    private static EffectManager singleton;

    // 垃圾清除特效数组
    private GameObject[] mSpeedUp;
    /// <summary>
    /// Each array has three slots, indexed by step (start, loop, end) for the garbage groups and by
    /// gate light number minus one for the gate.
    /// </summary>
    private GameObject[] mCleanUp;
    private GameObject[] mGateEffect;

    /// <summary>
    /// The last garbage type and step played; -1 means nothing has been played since creation or
    /// the last reset.
    /// </summary>
    private int lastType = -1;
    private int lastStep = -1;


    private EffectManager() {
        mCleanUp = new GameObject[3];
        mSpeedUp = new GameObject[3];
        mGateEffect = new GameObject[3];
    }

    /// <summary>
    /// Double-checked locking: the outer test skips the lock once the instance exists, and the
    /// inner test stops a second construction by a thread that waited on the lock.
    /// </summary>
    public static EffectManager GetInstance() {
        if (singleton == null) {
            lock (syncObject) {
                if (singleton == null) {
                    singleton = new EffectManager();
                }
            }
        }

        return singleton;
    }

    /// <summary>
    /// Looks up children of the GarbageEffect and Gate objects by name; a missing container or
    /// child leaves that slot unchanged, which means null if it was never found.
    /// </summary>
    public void refresh() {
        var container = GameObject.Find("GarbageEffect");
        if (container != null) {
            for (var i = 0; i < mCleanUp.Length; i++) {
                // Names are numbered from 1, e.g. slot 0 looks for uni@effect_garbage01_fx_1.
                var foundObject = container.transform.Find("uni@effect_garbage01_fx_" + (i + 1));
                if (foundObject != null) {
                    if (LogUtils.EnableLog) {
                        LogUtils.d("find garbage " + i);
                    }
                    mCleanUp[i] = foundObject.gameObject;
                }
            }

            for (var i = 0; i < mSpeedUp.Length; i++) {
                var foundObject = container.transform.Find("uni@effect_speed01_fx_" + (i + 1));
                if (foundObject != null) {
                    if (LogUtils.EnableLog) {
                        LogUtils.d("find speed " + i);
                    }
                    mSpeedUp[i] = foundObject.gameObject;
                }
            }
        }

        container = GameObject.Find("Gate");
        if (container != null) {
            for (var i = 0; i < mGateEffect.Length; i++) {
                // D2 pads the number to two digits, so slot 0 looks for uni@scene_gatelight01_fx.
                var foundObject = container.transform.Find(string.Format("uni@scene_gatelight{0:D2}_fx", i + 1));
                if (foundObject != null) {
                    if (LogUtils.EnableLog) {
                        LogUtils.d("find garbage " + i);
                    }
                    mGateEffect[i] = foundObject.gameObject;
                }
            }
        }
    }

    public void Reset() {
        if (UnityDirector.IsMainThread) {
            DoReset();
        } else {
            // Queued work runs later on the main thread, so the effects are not yet hidden when
            // Reset returns.
            Loom.QueueOnMainThread(() => { DoReset(); });
        }
    }

    public void DoReset() {
        // Clearing the last type and step means the next garbage effect call is never skipped;
        // gate objects are left as they are.
        lastType = -1;
        lastStep = -1;
        for (var i = 0; i < mSpeedUp.Length; i++) {
            mSpeedUp[i].SetActive(false);
        }

        for (int i = 0; i < mCleanUp.Length; i++) {
            mCleanUp[i].SetActive(false);
        }
    }

    public void PlayGarbageEffect(int type, int step) {
        if (UnityDirector.IsMainThread) {
            DoPlayGarbageEffect(type, step);
        } else {
            Loom.QueueOnMainThread(() => { DoPlayGarbageEffect(type, step); });
        }
    }

    private void DoPlayGarbageEffect(int type, int step) {
        if (LogUtils.EnableLog) {
            LogUtils.d("playEffect " + type + " step " + step);
        }
        // Skips a call with the same type whose step is exactly one below the last, e.g. CLEAN END
        // (2) followed by CLEAN LOOP (1) is ignored, while LOOP (1) after START (0), or a repeat
        // of the same step, is played.
        if (lastType == type && lastStep - step == 1) {
            return;
        }

        // The pair is stored before the type is checked, so an unknown type still updates it
        // without touching any object.
        lastType = type;
        lastStep = step;

        // Only the object whose index equals step is shown, and every other object in both groups
        // is hidden, so at most one garbage or speed object is visible afterwards; a step outside
        // 0 to 2 hides them all.
        if (type == TYPE_CLEAN) {
            for (var i = 0; i < mCleanUp.Length; i++) {
                if (step == i) {
                    mCleanUp[i].SetActive(true);
                } else {
                    mCleanUp[i].SetActive(false);
                }
            }

            for (var i = 0; i < mSpeedUp.Length; i++) {
                mSpeedUp[i].SetActive(false);
            }
        } else if (type == TYPE_SPEED) {
            for (var i = 0; i < mSpeedUp.Length; i++) {
                if (step == i) {
                    mSpeedUp[i].SetActive(true);
                } else {
                    mSpeedUp[i].SetActive(false);
                }
            }

            for (var i = 0; i < mCleanUp.Length; i++) {
                mCleanUp[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns the cached gate object for index 0 to 2; it is null if refresh did not find it, and
    /// any other index throws.
    /// </summary>
    public GameObject getGateEffect(int witch) {
        return mGateEffect[witch];
    }

    public void PlayGateEffect(int state) {
        if (UnityDirector.IsMainThread) {
            DoPlayGateEffect(state);
        } else {
            Loom.QueueOnMainThread(() => { DoPlayGateEffect(state); });
        }
    }

    /// <summary>
    /// NORMAL hides lights 0 and 1, WEAK shows only light 1 and STRONG shows only light 0, while
    /// MODEL_DISSAPER shows light 2 without changing the other two; any other value does nothing.
    /// </summary>
    private void DoPlayGateEffect(int state) {
        if (state == TYPE_NORMAL) {
            mGateEffect[0].SetActive(false);
            mGateEffect[1].SetActive(false);
        } else if (state == TYPE_WEAK) {
            mGateEffect[0].SetActive(false);
            mGateEffect[1].SetActive(true);
        } else if (state == TYPE_STRONG) {
            mGateEffect[0].SetActive(true);
            mGateEffect[1].SetActive(false);
        } else if (state == TYPE_MODEL_DISSAPER) {
            mGateEffect[2].SetActive(true);
        }
    }

    /// <summary>
    /// Matching is by substring and the first match wins: "garbage" is tested before "speed", and
    /// "start" before "loop" before "end", so a name containing both start and end plays the start
    /// step. Names matching neither group are ignored, a null name throws, and the call goes
    /// through the singleton rather than this instance.
    /// </summary>
    public void OnClipStart(string clipName) {
        if (clipName.Contains("garbage")) {
            if (clipName.Contains("start")) {
                GetInstance().PlayGarbageEffect(TYPE_CLEAN, STEP_START);
            } else if (clipName.Contains("loop")) {
                GetInstance().PlayGarbageEffect(TYPE_CLEAN, STEP_LOOP);
            } else if (clipName.Contains("end")) {
                GetInstance().PlayGarbageEffect(TYPE_CLEAN, STEP_END);
            }
        } else if (clipName.Contains("speed")) {
            if (clipName.Contains("start")) {
                GetInstance().PlayGarbageEffect(TYPE_SPEED, STEP_START);
            } else if (clipName.Contains("loop")) {
                GetInstance().PlayGarbageEffect(TYPE_SPEED, STEP_LOOP);
            } else if (clipName.Contains("end")) {
                GetInstance().PlayGarbageEffect(TYPE_SPEED, STEP_END);
            }
        }
    }

    public void OnClipEnd(string clipName) {
        if (clipName.Contains("garbage")) {
            if (clipName.Contains("end")) {
            }
        } else if (clipName.Contains("speed")) {
            if (clipName.Contains("end")) {
            }
        }
    }
}
