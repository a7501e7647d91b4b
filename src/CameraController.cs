/*
 * Moves the model camera along its local z to zoom toward the model and back again. Start looks up
 * the camera by tag, saves its starting position and finds the model's spine bone. Every frame,
 * RollController steps z forward by 0.05 while rollController is true, centring the camera on the
 * spine's x. When rollController is false it steps z back by 0.05, so z stays between about 1.55
 * and just past 3.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {
    /** 模型*/
    public GameObject uniTmp;

    /** 骨骼*/
    public Transform uniSpine;

    /** 主摄像机 */
    private GameObject modelCamera;

    /** 主摄像机初始位置 */
    private Vector3 origPosition;

    /** 是否需要放大 */
    public bool rollController = false;

    private float step = 0.05f;
    /// <summary>
    /// Starts at the lower limit 1.55, so while rollController stays false the camera is held at
    /// its saved position with z set to 1.55.
    /// </summary>
    private float newZ = 1.55f;

    void Start() {
        modelCamera = GameObject.FindWithTag(UniConfig.TAG_MODECAMERA);
        // 记录初始位置
        origPosition = modelCamera.transform.position;

        //获取模型头部
        Transform[] trans = uniTmp.GetComponentsInChildren<Transform>();
        // The bone found here replaces any spine set in the Inspector; if no child is named
        // "Bip001 Spine", uniSpine keeps its assigned value, and RollController reads it as soon
        // as zooming starts.
        foreach (Transform tran in trans) {
            if (tran.name.Equals("Bip001 Spine")) {
                uniSpine = tran;
                break;
            }
        }
    }

    void Update() {
        RollController();
    }

    // 视角控制处理
    private void RollController() {
        // 视角居中
        if (rollController) {
            // 向前拉近摄像机
            modelCamera.transform.localPosition = new Vector3(uniSpine.position.x, modelCamera.transform.localPosition.y,
                modelCamera.transform.localPosition.z);
            step = 0.05f;
        } else {
            step = -0.05f;
        }

        // 视角回归初始位置
        if (step > 0 && (newZ - 3 > 0.0001) ||
            step < 0 && (newZ - 1.55f < 0.0001)) {
            // When zooming out reaches the lower limit, the saved start position is restored
            // before z is set to newZ below, e.g. newZ 1.55 gives the start x and y with z 1.55.
            if (step < 0 && (newZ - 1.55f < 0.0001)) {
                modelCamera.transform.localPosition = origPosition;
            }
        } else {
            // Otherwise the target moves one step from the camera's current z, e.g. z 1.60 with
            // rollController true gives 1.65. The limit test uses newZ from the previous frame, so
            // zooming in stops about one step past 3, near 3.05, and stays there until the
            // direction flips.
            newZ = modelCamera.transform.localPosition.z + step;
        }

        // Runs every frame, so z is rewritten to newZ even when no step was taken.
        modelCamera.transform.localPosition = new Vector3(modelCamera.transform.localPosition.x,
            modelCamera.transform.localPosition.y, newZ);
    }
}
