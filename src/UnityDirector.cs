/*
 * Scene-level MonoBehaviour that owns the ModelControllerManager on its GameObject, turns touches
 * on 3D colliders into body-touch reports for Java, and caches prefabs loaded from Resources or
 * asset bundles. Awake records the main thread id and fetches the manager. Start refreshes the
 * manager and EffectManager, creates the Java-facing UnityDirectorProxy on Android and iOS, finds
 * the touch camera by tag and announces the scene to C2JavaBridge, which OnDestroy reverses. Every
 * frame Update runs touch handling on mobile and mouse handling elsewhere, and prefab loads are
 * queued onto the main thread through Loom before they touch Unity APIs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal class UnityDirector : MonoBehaviour
{
    public static readonly string NAME = "UnityDirector";
    /// <summary>
    /// TAG_MODEL identifies the manager as a whole and TAG_MODEL_INSTANCE the body controller
    /// inside it.
    /// </summary>
    public static readonly string TAG_MODEL = UniConfig.TAG_MAIN_MODEL;
    public static readonly string TAG_MODEL_INSTANCE = UniConfig.TAG_MODELINSTANCE;
    public static readonly string TOUCH_CAMERA = UniConfig.TAG_TOUCHCAMERA;
    /// <summary>
    /// Touch kinds reported to Java, chosen by GetTouchType from vertical finger travel.
    /// </summary>
    public static int TOUCH_TYPE_NORMAL = 1;
    public static int TOUCH_TYPE_SLIDE_SHORT = 2;
    public static int TOUCH_TYPE_SLIDE_LONG = 3;
    /// <summary>
    /// Null on platforms other than Android and iOS, and passed to C2JavaBridge as is.
    /// </summary>
    private UnityDirectorProxy mProxy;

    private Camera touchCamera;
    private ModelControllerManager mModelController;

    /// <summary>
    /// Loaded prefabs keyed by their load id, either Prefab/name or path/bundle/prefab; emptied in
    /// OnDestroy.
    /// </summary>
    private Dictionary<string, GameObject> prefabMap = new Dictionary<string, GameObject>();

    /// <summary>
    /// Name of the collider hit when the current touch began; cleared once that touch has been
    /// reported.
    /// </summary>
    string touchBody = string.Empty;

    /// <summary>
    /// Set in Awake; static, so the last UnityDirector to wake defines the main thread for
    /// IsMainThread.
    /// </summary>
    public static int mainThreadId;

    public static bool IsMainThread
    {
        get { return System.Threading.Thread.CurrentThread.ManagedThreadId == mainThreadId; }

    }

    void Awake()
    {
        mainThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
        // The manager must sit on the same GameObject, since Start and Update call it directly.
        mModelController = this.GetComponent<ModelControllerManager>();
    }

    void Start()
    {
        mModelController.refresh();
        EffectManager.GetInstance().refresh();
        if (Application.platform == RuntimePlatform.Android
                || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            mProxy = new UnityDirectorProxy(this);
        }

        // The scene must contain an object tagged TOUCH_CAMERA with a Camera, as touch raycasts
        // use it.
        GameObject touchCameraObj = GameObject.FindGameObjectWithTag(TOUCH_CAMERA);

        touchCamera = touchCameraObj.GetComponent<Camera>();


        // On other platforms mProxy is null, so the bridge is notified with null.
        C2JavaBridge.GetInstance().OnSceneLoad(mProxy);

    }

    void OnDestroy()
    {
        prefabMap.Clear();
        C2JavaBridge.GetInstance().OnSceneUnload(mProxy);
    }


    public void SetSubModelController(string tag, ModelController mc)
    {
        if (mModelController != null)
        {
            mModelController.SetSubModelController(tag, mc);
        }
    }

    public ModelControllerManager GetModelControllerManager()
    {
        return mModelController;
    }

    void Update()
    {

        if (!mModelController.IsIdle())
        {
        }
        if (Application.platform == RuntimePlatform.Android
                || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            ProcessTouchEvent();
        }
        else
        {
            ProcessMouseEvent();
        }

    }


    /// <summary>
    /// Vertical screen position where the current touch began, the baseline for GetTouchType.
    /// </summary>
    float preTouchY;
    /// <summary>
    /// Set once the current touch has been reported, so Ended does not report it a second time.
    /// </summary>
    bool isTriger;
    void ProcessTouchEvent()
    {
        // Only the first finger is followed; other touches are ignored.
        if(Input.touchCount>=1)
        {
            Touch touch = Input.GetTouch(0);
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    LogUtils.d("TouchPhase.Began " + touch.position.x + " " + touch.position.y);
                    // This start time drives the 500 ms hold check in the Moved case.
                    currentMillis = getCurrentTimeInMills();
                    isTriger = false;
                    Ray ray = touchCamera.ScreenPointToRay(touch.position);
                    RaycastHit hitInfo;
                    if(Physics.Raycast(ray,out hitInfo))
                    {
                        LogUtils.d("TouchPhase.Began OnBodyTouched " + hitInfo.collider.gameObject.name);
                        // Only the collider's GameObject name is kept, and it is later sent to
                        // Java as the touched body part.
                        touchBody = hitInfo.collider.gameObject.name;
                    }else
                    {
                        if(!mModelController.IsIdle()){
                            LogUtils.d("TouchPhase.Began ikActive true");
                        }
                    }
                    preTouchY = touch.position.y;
                    break;
                case TouchPhase.Moved:
                case TouchPhase.Stationary:
                    LogUtils.d("TouchPhase.Moved " + touch.position.x + " " + touch.position.y);
                    int curtime = System.DateTime.Now.Millisecond;
                    LogUtils.d("TouchPhase.Moved curtime " + curtime);
                    // A hold longer than 500 ms reports the touch while the finger is still down,
                    // and touchBody is then cleared so Ended skips it. Example: a touch still down
                    // 600 ms after it began, with 150 px of vertical travel, reports
                    // TOUCH_TYPE_SLIDE_SHORT.
                    if (!string.IsNullOrEmpty(touchBody) && (getCurrentTimeInMills() - currentMillis > 500))
                    {
                        float delta = System.Math.Abs(touch.position.y - preTouchY);
                        int touchType = GetTouchType(delta);
                        C2JavaBridge.GetInstance().OnBodyTouched(mModelController.GetModelId(), touchBody, touchType);
                        touchBody = string.Empty;
                        isTriger = true;
                    }
                    break;
                case TouchPhase.Ended:
                    if (LogUtils.EnableLog)
                    {
                        LogUtils.d("TouchPhase.Ended " + touch.position.x + " " + touch.position.y);
                    }
                    // A touch released within 500 ms that began on a collider is reported here,
                    // with travel measured at release.
                    if (!string.IsNullOrEmpty(touchBody)&&!isTriger)
                    {
                        float delta =System.Math.Abs(touch.position.y - preTouchY);
                        int touchType = GetTouchType(delta);
                        if (LogUtils.EnableLog)
                        {
                            LogUtils.d("TouchPhase.Ended OnBodyTouched " + touchBody);
                        }

                        C2JavaBridge.GetInstance().OnBodyTouched(mModelController.GetModelId(), touchBody, touchType);
                        touchBody = string.Empty;
                        isTriger = true;
                    }
                    break;
                default: break;
            }
        }
    }


    /// <summary>
    /// Mouse input only logs and draws debug rays from the main, model and touch cameras; the
    /// raycasts use only the touch camera ray, and no touch is reported to Java.
    /// </summary>
    void ProcessMouseEvent()
    {
        GameObject modeCameraObj = GameObject.FindGameObjectWithTag(UniConfig.TAG_MODECAMERA);
        GameObject mainCameraObj = GameObject.FindGameObjectWithTag(UniConfig.TAG_MAINCAMERA);
        Vector3 hitPoint = new Vector3(1, 1, 1);
        if (Input.GetMouseButtonDown(0))
        {
            if(LogUtils.EnableLog){
                LogUtils.d(System.DateTime.Now.ToString("hh-mm-ss ")+" MouseDown " + Input.mousePosition.x + " " + Input.mousePosition.y);
            }
            Ray ray = Camera.main.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
            // Offsets only the red debug ray's origin by (1,1,1); the ray used for the hit test is
            // recomputed below from the touch camera.
            ray.origin -= hitPoint;
            Debug.DrawRay(ray.origin, ray.direction, Color.red);
            modeCameraObj = GameObject.FindGameObjectWithTag(UniConfig.TAG_MODECAMERA);
            Camera modelCamera = modeCameraObj.GetComponent<Camera>();
            ray = modelCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
            Debug.DrawRay(ray.origin, ray.direction, Color.yellow);
            ray = touchCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
            Debug.DrawRay(ray.origin, ray.direction, Color.blue);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                if(LogUtils.EnableLog){
                    LogUtils.d(System.DateTime.Now.ToString("hh-mm-ss ") + " MouseDown " + hit.collider.gameObject.name);
                }
            }
        }
        if (Input.GetMouseButton(0))
        {
            if(LogUtils.EnableLog){
                LogUtils.d(System.DateTime.Now.ToString("hh-mm-ss ")+" MouseMove " + Input.mousePosition.x + " " + Input.mousePosition.y);
            }

            Ray ray = Camera.main.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
            ray.origin = ray.origin - hitPoint;
            Debug.DrawRay(ray.origin, ray.direction, Color.red);
            modeCameraObj = GameObject.FindGameObjectWithTag(UniConfig.TAG_MODECAMERA);
            Camera modelCamera = modeCameraObj.GetComponent<Camera>();
            ray = modelCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
            Debug.DrawRay(ray.origin, ray.direction, Color.yellow);
            ray = touchCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
            if(LogUtils.EnableLog){
                Debug.DrawRay(ray.origin, ray.direction, Color.blue);
            }

            RaycastHit hit;
            // Limited to 100 units while dragging; the down and up raycasts have no distance
            // limit.
            if (Physics.Raycast(ray, out hit, 100))
            {
                if(LogUtils.EnableLog){
                    LogUtils.d(System.DateTime.Now.ToString("hh-mm-ss ") + " MouseMove " + hit.collider.gameObject.name);
                }
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            if(LogUtils.EnableLog){
                LogUtils.d(System.DateTime.Now.ToString("hh-mm-ss ")+ " MouseUp " + Input.mousePosition.x + " " + Input.mousePosition.y);
            }

            Ray ray = Camera.main.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
            ray.origin = ray.origin - hitPoint;
            Debug.DrawRay(ray.origin, ray.direction, Color.red);
            modeCameraObj = GameObject.FindGameObjectWithTag(UniConfig.TAG_MODECAMERA);
            Camera modelCamera = modeCameraObj.GetComponent<Camera>();
            ray = modelCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
            Debug.DrawRay(ray.origin, ray.direction, Color.yellow);
            ray = touchCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
            if(LogUtils.EnableLog){
                Debug.DrawRay(ray.origin, ray.direction, Color.blue);
            }
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit))
            {
                if (LogUtils.EnableLog)
                {
                    LogUtils.d(System.DateTime.Now.ToString("hh-mm-ss ") + " MouseUp " + hit.collider.gameObject.name);
                }
            }
        }
    }


    long currentMillis;
    private long getCurrentTimeInMills()
    {
        long currentTicks = System.DateTime.Now.Ticks;
        DateTime dtStart = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        // DateTime ticks are 100 ns, so dividing by 10000 gives milliseconds since the Unix epoch
        // on the local clock, since DateTime.Now is local. Only differences are used, for the 500
        // ms hold test.
        long nTimeTick = (currentTicks - dtStart.Ticks) / 10000;
        return nTimeTick;
    }

    public int GetTouchType(float delta)
    {

        if (LogUtils.EnableLog)
        {
            LogUtils.d("body delta: " + delta);
        }

        // Vertical travel in screen pixels: under 100 is NORMAL, 100 up to under 300 is
        // SLIDE_SHORT, and 300 or more is SLIDE_LONG; for example, 250 gives 2 and 300 gives 3.
        int touchType = UnityDirector.TOUCH_TYPE_NORMAL;
        if (delta < 100)
        {
            touchType = UnityDirector.TOUCH_TYPE_NORMAL;
        }
        else if (delta >= 100 && delta < 300)
        {
            touchType = UnityDirector.TOUCH_TYPE_SLIDE_SHORT;
        }
        else
        {
            touchType = UnityDirector.TOUCH_TYPE_SLIDE_LONG;
        }
        return touchType;
    }

    protected virtual void GetTouchEvent()
    {
        // Forwards raw first-touch positions to the bridge by phase; Stationary is not forwarded,
        // and the last argument is always 0.
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            Vector2 pos = touch.position;
            if (touch.phase == TouchPhase.Began)
            {
                C2JavaBridge.GetInstance().OnTouchDown(pos.x, pos.y, 0);
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                C2JavaBridge.GetInstance().OnTouchDrag(pos.x, pos.y, 0);
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                C2JavaBridge.GetInstance().OnTouchUp(pos.x, pos.y, 0);
            }
        }
    }

    public void LoadModelInternal(string prefabName)
    {
        // Empty names are ignored before anything is queued.
        if (string.IsNullOrEmpty(prefabName))
        {
            return;
        }

        // The cache key matches the Resources path, so a second call with the same name is
        // skipped.
        string newModelId = string.Format("Prefab/{0}", prefabName);

        // Resources.Load must run on Unity's main thread, hence the queue; the duplicate check
        // also runs there, when the action executes.
        Loom.QueueOnMainThread(() =>
        {
            if (prefabMap.ContainsKey(newModelId))
            {
                return;

            }
            GameObject prefab = (GameObject)Resources.Load("Prefab/" + prefabName);
            if (prefab == null)
            {
                // A missing resource leaves the cache untouched, so a later call tries again.
                return;
            }
            prefabMap[newModelId] = prefab;
        });
    }

    public void LoadModelFromFile(string path, string bundle, string prefabName)
    {
        // The key is built from all three parts, so the same prefab name in different bundles is
        // cached separately.
        string newModelId = string.Format("{0}/{1}/{2}", path, bundle, prefabName);

        Loom.QueueOnMainThread(() =>
        {
            // The check only sees loads whose callback has run; a second request before then
            // starts another coroutine, and the later callback overwrites the entry.
            if (prefabMap.ContainsKey(newModelId))
            {
                return;
            }
            StartCoroutine(AssetBundleLoader.LoadGameObject(path, bundle,
                    prefabName, (AssetBundle ab, GameObject prefab) =>
                    {
                        prefabMap[newModelId] = prefab;
                        // Unload(false) releases the bundle but keeps the already loaded prefab
                        // usable, which is what the cache holds.
                        ab.Unload(false);
                    }));
        });
    }


    internal IEnumerator InitModel(string path, GameObject go)
    {

        // Keeps one live object per tag: every other object sharing go's tag is removed, and then
        // a copy of go is instantiated and activated.
        GameObject[] goLivings = GameObject.FindGameObjectsWithTag(go.tag);
        if (goLivings != null)
        {
            foreach (GameObject goLiving in goLivings)
            {
                if (!goLiving.Equals(go))
                {
                    // Deactivating first hides the object at once, since Destroy only takes effect
                    // at the end of the frame.
                    goLiving.SetActive(false);
                    Destroy(goLiving);
                }
            }
        }

        // The copy carries go's tag, so a later InitModel call with the same template removes this
        // copy in turn.
        GameObject goLiving2 = Instantiate(go);
        if (LogUtils.EnableLog)
        {
            LogUtils.d("Instantiate modelTag: " + goLiving2.tag);
        }
        if (goLiving2 == null)
        {
            yield break;
        }

        goLiving2.SetActive(true);

        ModelController mc = goLiving2.GetComponent<ModelController>();


        if (mc != null)
        {
        }
    }


    

    void OnGUI()
    {
    }
}
