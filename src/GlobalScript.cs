using UnityEngine;

/// <summary>
/// Global对象
/// </summary>
public class GlobalScript : MonoBehaviour
{
    /// <summary>
    /// 初始化事件
    /// </summary>
    void Awake()
    {
        //最开始执行，做初始化工作

        //作为全局对象常驻
        DontDestroyOnLoad(gameObject);

        #region Init ClassUtils Global Coroutine

        //init some class that  need to have global coroutine
        AssetItemCoroutineUtils.InitGlobalCoroutine(this);

        #endregion
    }
}
