/*
 * Shows and hides two Spine animation layers, a background effect and an action effect, and
 * switches the main camera between a skybox and a static background sprite. ShowEffect loads an
 * effect's assets asynchronously and applies them on the main thread. The hide methods run cached
 * coroutines that turn an effect off and bring the sprite back. Each Show call stops its layer's
 * pending hide coroutine first, so a hide started before a show cannot switch the new effect off.
 */
using System.Collections;
using Spine.Unity;
using UnityEngine;

public class SpineEffectManager : MonoBehaviour
{
    private const string TAG = "-- unity -- SkyBoxManager-- ";
    [SerializeField]
    GameObject m_Dajibg;
    [SerializeField]
    GameObject m_BgEffect;
    [SerializeField]
    GameObject m_ActionEffect;
    IEnumerator m_HideBgEffect = null;
    IEnumerator m_HideActionEffect = null;
    Vector3 m_DefaultBgPosition;
    Vector3 m_DefaultActionPosition;
    Vector3 m_DefaultActionRotation;


    void Start()
    {
    }

    void Awake()
    {
        // Default placements for the one-argument Show overloads; the action effect is rotated 180
        // degrees about Y.
        m_DefaultBgPosition = new Vector3(-8.14f, -5.17f, 0f);
        m_DefaultActionPosition = new Vector3(-1.5f, -1.33f, -0.3995152f);
        m_DefaultActionRotation = new Vector3(0, -180, 0);
    }

    void Update()
    {
    }

    public void HideBgEffect()
    {
        if (m_HideBgEffect == null)
        {
            // The enumerator is kept in a field so that ShowBgEffect can stop this exact
            // coroutine; a new one is created only when the field is empty.
            m_HideBgEffect = HideBgEffectCoroutine();
        }
        AssetItemCoroutineUtils.StartCoroutine(m_HideBgEffect);
    }

    public void HideActionEffect()
    {
        if (m_HideActionEffect == null)
        {
            // Called with no argument, so the delay is the default of 0 seconds.
            m_HideActionEffect = HideActionEffectCoroutine();
        }
        AssetItemCoroutineUtils.StartCoroutine(m_HideActionEffect);
    }

    
    public IEnumerator HideBgEffectCoroutine()
    {
        // After three seconds, the skybox is disabled, the background sprite and its
        // SpriteRenderer are enabled, and the background effect object is deactivated.
        yield return new WaitForSeconds(3f);
        Camera.main.GetComponent<Skybox>().enabled = false;
        if (m_Dajibg != null)
        {
            m_Dajibg.SetActive(true);
            m_Dajibg.GetComponent<SpriteRenderer>().enabled = true;
        }
        if (m_BgEffect != null)
        {
            m_BgEffect.SetActive(false);
        }
    }

    public IEnumerator HideActionEffectCoroutine(int delaySeconds = 0)
    {
        yield return new WaitForSeconds(delaySeconds);
        // The plain background is restored only when no background effect is active. While one is
        // active, it keeps the skybox and only the action effect is hidden.
        if (m_BgEffect == null || !m_BgEffect.activeSelf)
        {
            Camera.main.GetComponent<Skybox>().enabled = false;
            if (m_Dajibg != null)
            {
                m_Dajibg.SetActive(true);
            }
        }

        if (m_ActionEffect != null)
        {
            m_ActionEffect.SetActive(false);
        }
    }

    public void ShowBgEffect(string effectName)
    {
        ShowBgEffect(effectName, m_DefaultBgPosition);
    }

    public void ShowBgEffect(string effectName, Vector3 position)
    {
        // Stops any pending hide and clears the field so the next HideBgEffect builds a new
        // coroutine. The background effect is always shown unrotated.
        if (m_HideBgEffect != null)
        {
            AssetItemCoroutineUtils.StopCoroutine(m_HideBgEffect);
            m_HideBgEffect = null;
        }
        ShowEffect(m_BgEffect, effectName, effectName, position, new Vector3(0, 0, 0));
    }

    public void ShowActionEffect(string effectName)
    {
        ShowActionEffect(effectName, m_DefaultActionPosition, m_DefaultActionRotation);
    }

    public void ShowActionEffect(string effectName, Vector3 position, Vector3 rotation)
    {
        if (m_HideActionEffect != null)
        {
            AssetItemCoroutineUtils.StopCoroutine(m_HideActionEffect);
            m_HideActionEffect = null;
        }
        ShowEffect(m_ActionEffect, effectName, effectName, position, rotation);
    }

    void ShowEffect(GameObject target, string effectName, string animName, Vector3 position, Vector3 rotation)
    {
        LogUtils.i(TAG, "ShowEffect called. effectName:" + effectName + ". animName:" + animName + ". position:(" + position.x + "," + position.y + "," + position.z + ")");

        // Asset paths come from the current avatar's bot id and version, so without a current
        // avatar nothing is loaded.
        AvatarInfo curAvatarInfo = UASceneManager.self.GetCurAvatarInfo();
        if (curAvatarInfo == null)
        {
            LogUtils.e(TAG, "ShowEffect >> GetCurAvatarInfo return null!");
            return;
        }
        // The second argument is the effect name plus "_SkeletonData"; for example, "rain" loads
        // "rain" from "rain_SkeletonData". The callback receives every loaded object.
        AssetManager.Instance.LoadAsset(effectName, effectName + "_SkeletonData", ResourceUtils.GetResPathStr(curAvatarInfo.botId, curAvatarInfo.avcVersion), typeof(GameObject), (g1) =>
        {
            SkeletonDataAsset skda = null;
            Material skyboxMaterial = null;
            foreach (var item in g1)
            {
                // Loaded items are sorted by name suffix or type. A "_skybox_mat" material becomes
                // the new skybox, a "_Material" material gets the Spine/Skeleton shader, and a
                // SkeletonDataAsset drives the animation. Each one is instantiated, so the loaded
                // asset itself is not changed.
                if (item.name.EndsWith("_skybox_mat"))
                {
                    skyboxMaterial = Instantiate(item) as Material;
                }
                else if (item.name.EndsWith("_Material"))
                {
                    Material skettonMaterial = Instantiate(item) as Material;
                    skettonMaterial.shader = Shader.Find("Spine/Skeleton");
                }
                else if (item is SkeletonDataAsset)
                {
                    skda = Instantiate(item) as SkeletonDataAsset;
                }
            }
            if (target != null)
            {
                Loom.MakeSureRunInMainThread(() =>
                {
                    // An effect with its own skybox material hides the background sprite and shows
                    // the skybox; one without it falls back to the sprite with the skybox off.
                    if (skyboxMaterial != null)
                    {
                        if (m_Dajibg != null)
                        {
                            m_Dajibg.SetActive(false);
                        }
                        Camera.main.GetComponent<Skybox>().material = skyboxMaterial;
                        Camera.main.GetComponent<Skybox>().enabled = true;
                    }
                    else
                    {
                        if (m_Dajibg != null)
                        {
                            m_Dajibg.SetActive(true);
                        }
                        Camera.main.GetComponent<Skybox>().enabled = false;
                    }
                    if (skda != null)
                    {
                        target.transform.position = position;
                        target.transform.rotation = Quaternion.Euler(rotation);
                        target.SetActive(true);
                        SkeletonAnimation skeletonAnimation = target.GetComponent<SkeletonAnimation>();
                        skeletonAnimation.skeletonDataAsset = skda;
                        // Initialize(true) rebuilds the skeleton from the newly assigned data
                        // before the named animation is set and looped.
                        skeletonAnimation.Initialize(true);
                        skeletonAnimation.AnimationName = animName;
                        skeletonAnimation.loop = true;
                    }
                });

            }
        }, null, true);
    }

}
