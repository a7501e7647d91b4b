using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 人物模型加载前的等待
/// </summary>
public class LoadingEffectPanel : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }


    void OnEnable()
    {
    }

    void OnDisable()
    {
    }
}
