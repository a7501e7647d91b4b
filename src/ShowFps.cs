/*
 * Sets the frame-rate cap at startup, slowly rotates the skybox, and measures frames per second
 * over a fixed window. Awake caps the rate at 20 in the wallpaper process and at _FPS otherwise.
 * Update spins the skybox material and recomputes _finalFPS whenever _updateRateTime seconds of
 * real time have passed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowFps : MonoBehaviour
{
	
    public float _updateRateTime = 1;
	public int _FPS = 30;
	
	private float _lastUpdateShowTime;
	private int _frameCount;
	private float _finalFPS;
	

	private Skybox sky;
	 public float rot = 0.0f;
    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
		GL.Clear (true, true, Vector4.zero );
		
        bool sIsWallPaperProcess = PelneTroBridge.GetInstance().isWallPaperProcess();
		
		if(sIsWallPaperProcess){
			 
			 Application.targetFrameRate = 20;
		
		}else{
			Application.targetFrameRate = _FPS;
			
		}
       
		// A vSyncCount of 0 lets Application.targetFrameRate take effect; with a nonzero value the
		// frame rate follows the display refresh instead.
		QualitySettings. vSyncCount = 0;
		sky = GetComponent<Skybox>();
		
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        _lastUpdateShowTime = Time.realtimeSinceStartup;        //开一个计时器 
        _frameCount = 0;
    }

	// Update is called once per frame
    void Update()
    {
		// Turns at 2 degrees per second, and the modulo keeps rot below 360.
		rot += 2* Time.deltaTime;
		
		rot = rot % 360;
		if ( sky !=null) {	
			if ( sky.material !=null) {	
			sky.material.SetFloat ("_Rotation", rot);
			}
		}
	
            ++_frameCount;
            float now = Time.realtimeSinceStartup;
            if (now - _lastUpdateShowTime >= _updateRateTime) //如果计时时间到
			{	
                // Frames divided by elapsed real time: 45 frames over 1.5 seconds gives 30.
                _finalFPS = _frameCount / (now - _lastUpdateShowTime);   //这里算出FPS
                _lastUpdateShowTime = now;
                _frameCount = 0;                        //计数器归0
            }
       
    }
	
	void OnGUIxxx() {
		GUIStyle bb = new GUIStyle();
		bb.normal.background = null;    //这是设置背景填充的
		bb.normal.textColor = new Color(1.0f, 0.0f, 0.0f);   //设置字体颜色的
		bb.alignment= TextAnchor.UpperRight;
		bb.fontSize= 72;       //当然，这是字体大小
		GUI.Label (new Rect(Screen.width-100 , 300, 100, 100), "FPS: " + string.Format("{0:f2}", _finalFPS), bb);//在指定位置输出FPS，这条语句放在void OnGUI()里面执行
	}
}
