/*
 * Opens modal popup panels on the UI canvas and tracks the one currently shown, through a single
 * instance created on first use. Each Show method resolves a parent (the caller's, or the object
 * tagged UICanvas) and loads a named panel resource. It then parents the panel, places it at the
 * canvas's plane distance, records it in mAlertList and wires the panel's button callbacks. Those
 * callbacks empty the list, run the caller's action, then destroy the view. ShowAlert refuses to
 * open while a panel is tracked, whereas the other Show methods first destroy it through
 * ClearAlert; HasTopPanel reports whether one is up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class UIManager
{
    private const string TAG = "xyz unity-->UIManager ";
    /// <summary>
    /// Holds the instance GetInstance hands out; null until the first call creates it.
    /// </summary>
    private static UIManager mInstance = null;
    /// <summary>
    /// Panels opened by the Show methods and not yet closed. ShowAlert adds only when this is
    /// empty, and every other Show method empties it first, so it holds at most one panel. The
    /// panel callbacks and ClearAlert empty it, and HasTopPanel reads it.
    /// </summary>
    private List<GameObject> mAlertList = new List<GameObject>();
    /// <summary>
    /// Public, so an instance made with new gets its own empty mAlertList, separate from the one
    /// GetInstance returns.
    /// </summary>
    public UIManager()
    {
    }
    /// <summary>
    /// Returns the shared instance, creating it on the first call.
    /// </summary>
    public static UIManager GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new UIManager();
        }
        return mInstance;
    }
    /// <summary>
    /// Shows the plain alert with message content and buttons labelled okBtnName and cancelBtnName.
    /// Unlike the other Show methods it never replaces a tracked panel: if one is up, the call
    /// returns and neither callback ever runs. Either button empties the list, runs the matching
    /// caller action if one was given, and destroys the panel.
    /// </summary>
    public void ShowAlert(string content, Action<GameObject> okCallback = null, Action<GameObject> cancelCallback = null, GameObject parent = null, string okBtnName = "确定", string cancelBtnName = "取消")
    {
        if (parent == null)
        {
            // Without an explicit parent, the panel goes under a GameObject found by the UICanvas
            // tag.
            parent = GameObject.FindGameObjectWithTag("UICanvas");
        }
        // No canvas found: the call only logs and returns, so no panel appears and neither
        // callback will be invoked.
        if (parent == null)
        {
            LogUtils.d(TAG, "parent is null, please check the TAG!!!!");
            return;
        }
        // Refuses a second alert while any panel is tracked, instead of replacing it.
        if (mAlertList.Count > 0)
        {
            return;
        }
        // The parent must carry a Canvas component, because its planeDistance becomes the panel's
        // local z below.
        Canvas canvas = parent.GetComponent<Canvas>();
        GameObject go = (GameObject)ResourceUtils.loadResouceLocal("AlertPanel", string.Empty, "GameObject");
        // Local position, rotation and scale are reset after parenting, so the panel sits at the
        // canvas origin at depth planeDistance, unrotated and at unit scale, however it was
        // loaded.
        go.transform.SetParent(parent.transform);
        go.transform.localPosition = new Vector3(0, 0, canvas.planeDistance);
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        // Tracked before the callbacks are wired, so HasTopPanel stays true until a callback or
        // ClearAlert runs.
        mAlertList.Add(go);
        AlertPanel alertPanel = go.GetComponent<AlertPanel>();
        // Falls back to adding the component when the loaded panel doesn't already carry one.
        if (alertPanel == null)
        {
            alertPanel = go.AddComponent<AlertPanel>();
        }
        alertPanel.SetBtnName(okBtnName, cancelBtnName);
        alertPanel.InitCallBack(content, (GameObject view) =>
        {
            // The list is emptied before the caller's action and not touched afterwards. A panel
            // the action opens therefore stays tracked, and a ShowAlert called from inside the
            // action isn't refused.
            mAlertList.Clear();
            if (okCallback != null)
            {
                //执行回调
                okCallback(view);
            }
            // Destroyed only after the caller's action, so the action still receives the view.
            GameObject.Destroy(view.gameObject);
        }, (GameObject view) =>
        {
            mAlertList.Clear();
            if (cancelCallback != null)
            {
                //执行回调
                cancelCallback(view);
            }
            GameObject.Destroy(view.gameObject);
        });
    }

    /// <summary>
    /// Destroys every tracked panel and empties the list without running any panel callback, so
    /// callers waiting on ok or cancel are never told. Unity's Destroy takes effect at the end of
    /// the frame, so the objects still exist until then.
    /// </summary>
    public void ClearAlert()
    {
        for (int i = 0;i< mAlertList.Count; i++)
        {
            GameObject.Destroy(mAlertList[i]);
        }
        mAlertList.Clear();
    }
    /// <summary>
    /// Shows the BuyPanel resource with an icon, cost and message, after destroying any panel
    /// already up. The trailing false, true and empty string go to BuyPanel.InitCallBack unchanged;
    /// ShowDetailPanel reuses the same resource with other values there.
    /// </summary>
    public void ShowBuyPanel(string iconPath, string cost, string content, Action<GameObject> okCallback = null, Action<GameObject> cancelCallback = null, GameObject parent = null)
    {
        if (parent == null)
        {
            parent = GameObject.FindGameObjectWithTag("UICanvas");
        }
        if (parent == null)
        {
            LogUtils.d(TAG, "parent is null, please check the TAG!!!!");
            return;
        }
        // Unlike ShowAlert, a panel already up is destroyed and replaced, and its callbacks do not
        // run.
        if (mAlertList.Count > 0)
        {
            ClearAlert();
        }
        Canvas canvas = parent.GetComponent<Canvas>();
        GameObject go = (GameObject)ResourceUtils.loadResouceLocal("BuyPanel", string.Empty, "GameObject");
        go.transform.SetParent(parent.transform);
        go.transform.localPosition = new Vector3(0, 0, canvas.planeDistance);
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        mAlertList.Add(go);
        BuyPanel buyPanel = go.GetComponent<BuyPanel>();
        if (buyPanel == null)
        {
            buyPanel = go.AddComponent<BuyPanel>();
        }
        buyPanel.InitCallBack(iconPath, cost, content, (GameObject view) =>
        {
            // Same order as in ShowAlert: empty the list, run the caller's action, destroy the
            // view.
            mAlertList.Clear();
            if (okCallback != null)
            {
                //执行回调
                okCallback(view);
            }
            GameObject.Destroy(view.gameObject);
        }, (GameObject view) =>
        {
            mAlertList.Clear();
            if (cancelCallback != null)
            {
                //执行回调
                cancelCallback(view);
            }
            GameObject.Destroy(view.gameObject);
        }, false, true, string.Empty);

    }

    /// <summary>
    /// Reuses the BuyPanel resource and BuyPanel.InitCallBack with null as the cancel action, flags
    /// true and false, and contentMiddle as the last argument. With no cancel action handed over,
    /// the ok callback is the only one here that empties mAlertList.
    /// </summary>
    public void ShowDetailPanel(string iconPath, string cost, string content,string contentMiddle, Action<GameObject> okCallback = null, GameObject parent = null)
    {
        if (parent == null)
        {
            parent = GameObject.FindGameObjectWithTag("UICanvas");
        }
        if (parent == null)
        {
            LogUtils.d(TAG, "parent is null, please check the TAG!!!!");
            return;
        }
        if (mAlertList.Count > 0)
        {
            ClearAlert();
        }
        Canvas canvas = parent.GetComponent<Canvas>();
        GameObject go = (GameObject)ResourceUtils.loadResouceLocal("BuyPanel", string.Empty, "GameObject");
        go.transform.SetParent(parent.transform);
        go.transform.localPosition = new Vector3(0, 0, canvas.planeDistance);
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        mAlertList.Add(go);
        BuyPanel buyPanel = go.GetComponent<BuyPanel>();
        if (buyPanel == null)
        {
            buyPanel = go.AddComponent<BuyPanel>();
        }
        buyPanel.InitCallBack(iconPath, cost, content, (GameObject view) =>
        {
            mAlertList.Clear();
            if (okCallback != null)
            {
                //执行回调
                okCallback(view);
            }
            GameObject.Destroy(view.gameObject);
        }, null, true,false, contentMiddle);

    }

    /// <summary>
    /// Same flow as ShowAlert, with the TitleAlertPanel resource and a title set on its AlertPanel.
    /// An existing panel is destroyed and replaced rather than blocking the call.
    /// </summary>
    public void ShowTitleAlert(string title, string content, Action<GameObject> okCallback = null, Action<GameObject> cancelCallback = null, GameObject parent = null, string okBtnName = "确定", string cancelBtnName = "取消")
    {
        if (parent == null)
        {
            parent = GameObject.FindGameObjectWithTag("UICanvas");
        }
        if (parent == null)
        {
            LogUtils.d(TAG, "parent is null, please check the TAG!!!!");
            return;
        }
        if (mAlertList.Count > 0)
        {
            ClearAlert();
        }
        Canvas canvas = parent.GetComponent<Canvas>();
        GameObject go = (GameObject)ResourceUtils.loadResouceLocal("TitleAlertPanel", string.Empty, "GameObject");
        go.transform.SetParent(parent.transform);
        go.transform.position = new Vector3(0, 0, canvas.planeDistance);
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        mAlertList.Add(go);
        AlertPanel alertPanel = go.GetComponent<AlertPanel>();
        if (alertPanel == null)
        {
            alertPanel = go.AddComponent<AlertPanel>();
        }
        // Title and button labels are applied before InitCallBack wires the buttons.
        alertPanel.SetTitle(title);
        alertPanel.SetBtnName(okBtnName, cancelBtnName);
        alertPanel.InitCallBack(content, (GameObject view) =>
        {
            mAlertList.Clear();
            if (okCallback != null)
            {
                //执行回调
                okCallback(view);
            }
            GameObject.Destroy(view.gameObject);
        }, (GameObject view) =>
        {
            mAlertList.Clear();
            if (cancelCallback != null)
            {
                //执行回调
                cancelCallback(view);
            }
            GameObject.Destroy(view.gameObject);
        });
    }
    /// <summary>
    /// Loads the GetScorePanel resource and drives it with BuyPanel through the InitCallBack
    /// overload that takes only the two actions and no text.
    /// </summary>
    public void ShowAddScoreMorePanel(Action<GameObject> okCallback = null, Action<GameObject> cancelCallback = null, GameObject parent = null)
    {
        if (parent == null)
        {
            parent = GameObject.FindGameObjectWithTag("UICanvas");
        }
        if (parent == null)
        {
            LogUtils.d(TAG, "parent is null, please check the TAG!!!!");
            return;
        }
        if (mAlertList.Count > 0)
        {
            ClearAlert();
        }
        Canvas canvas = parent.GetComponent<Canvas>();
        GameObject go = (GameObject)ResourceUtils.loadResouceLocal("GetScorePanel", string.Empty, "GameObject");
        go.transform.SetParent(parent.transform);
        go.transform.localPosition = new Vector3(0, 0, canvas.planeDistance);
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        mAlertList.Add(go);
        BuyPanel buyPanel = go.GetComponent<BuyPanel>();
        if (buyPanel == null)
        {
            buyPanel = go.AddComponent<BuyPanel>();
        }
        buyPanel.InitCallBack((GameObject view) =>
        {
            mAlertList.Clear();
            if (okCallback != null)
            {
                //执行回调
                okCallback(view);
            }
            GameObject.Destroy(view.gameObject);
        }, (GameObject view) =>
        {
            mAlertList.Clear();
            if (cancelCallback != null)
            {
                //执行回调
                cancelCallback(view);
            }
            GameObject.Destroy(view.gameObject);
        });
    }

    /// <summary>
    /// Shows HistoryFirstTimeScorePanel with message content and only an ok action. That ok
    /// callback is the only one here that empties mAlertList and destroys the view.
    /// </summary>
    public void ShowHistoryFirstTimeScorePanel(string content, Action<GameObject> okCallback = null, GameObject parent = null)
    {
        if (parent == null)
        {
            parent = GameObject.FindGameObjectWithTag("UICanvas");
        }
        if (parent == null)
        {
            LogUtils.d(TAG, "parent is null, please check the TAG!!!!");
            return;
        }
        if (mAlertList.Count > 0)
        {
            ClearAlert();
        }
        Canvas canvas = parent.GetComponent<Canvas>();
        GameObject go = (GameObject)ResourceUtils.loadResouceLocal("HistoryFirstTimeScorePanel", string.Empty, "GameObject");
        go.transform.SetParent(parent.transform);
        go.transform.localPosition = new Vector3(0, 0, canvas.planeDistance);
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        mAlertList.Add(go);
        BuyPanel buyPanel = go.GetComponent<BuyPanel>();
        if (buyPanel == null)
        {
            buyPanel = go.AddComponent<BuyPanel>();
        }
        buyPanel.InitCallBack(content, (GameObject view) =>
        {
            mAlertList.Clear();
            if (okCallback != null)
            {
                //执行回调
                okCallback(view);
            }
            GameObject.Destroy(view.gameObject);
        });
    }

    /// <summary>
    /// Loads GetIntimacyPanel and passes null as the cancel action, so only the ok path wired here
    /// empties the list and destroys the view.
    /// </summary>
    public void ShowIntimacyPanel(Action<GameObject> okCallback = null, GameObject parent = null)
    {
        if (parent == null)
        {
            parent = GameObject.FindGameObjectWithTag("UICanvas");
        }
        if (parent == null)
        {
            LogUtils.d(TAG, "parent is null, please check the TAG!!!!");
            return;
        }
        if (mAlertList.Count > 0)
        {
            ClearAlert();
        }
        Canvas canvas = parent.GetComponent<Canvas>();
        GameObject go = (GameObject)ResourceUtils.loadResouceLocal("GetIntimacyPanel", string.Empty, "GameObject");
        go.transform.SetParent(parent.transform);
        go.transform.localPosition = new Vector3(0, 0, canvas.planeDistance);
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        mAlertList.Add(go);
        BuyPanel buyPanel = go.GetComponent<BuyPanel>();
        if (buyPanel == null)
        {
            buyPanel = go.AddComponent<BuyPanel>();
        }
        buyPanel.InitCallBack((GameObject view) =>
        {
            mAlertList.Clear();
            if (okCallback != null)
            {
                //执行回调
                okCallback(view);
            }
            GameObject.Destroy(view.gameObject);
        }, null);
    }

    /// <summary>
    /// Shows NeedIntimacyPanel through BuyPanel.InitCallBackForIntimacy. Besides icon, cost and
    /// message, it also receives the intimacy text, the flags true and true, and an empty string,
    /// all passed unchanged.
    /// </summary>
    public void ShowNeedIntimacyPanel(string iconPath, string cost, string intimacy, string content, Action<GameObject> okCallback = null, Action<GameObject> cancelCallback = null, GameObject parent = null)
    {
        if (parent == null)
        {
            parent = GameObject.FindGameObjectWithTag("UICanvas");
        }
        if (parent == null)
        {
            LogUtils.d(TAG, "parent is null, please check the TAG!!!!");
            return;
        }
        if (mAlertList.Count > 0)
        {
            ClearAlert();
        }
        Canvas canvas = parent.GetComponent<Canvas>();
        GameObject go = (GameObject)ResourceUtils.loadResouceLocal("NeedIntimacyPanel", string.Empty, "GameObject");
        go.transform.SetParent(parent.transform);
        go.transform.localPosition = new Vector3(0, 0, canvas.planeDistance);
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        mAlertList.Add(go);
        BuyPanel buyPanel = go.GetComponent<BuyPanel>();
        if (buyPanel == null)
        {
            buyPanel = go.AddComponent<BuyPanel>();
        }
        buyPanel.InitCallBackForIntimacy(iconPath, cost, intimacy, content, (GameObject view) =>
        {
            mAlertList.Clear();
            if (okCallback != null)
            {
                //执行回调
                okCallback(view);
            }
            GameObject.Destroy(view.gameObject);
        }, (GameObject view) =>
        {
            mAlertList.Clear();
            if (cancelCallback != null)
            {
                //执行回调
                cancelCallback(view);
            }
            GameObject.Destroy(view.gameObject);
        }, true, true, string.Empty);

    }

    /// <summary>
    /// Shows BindPanel for botId through BuyPanel.InitBindCallBack, with ok and cancel actions
    /// wired the same way as in ShowAlert.
    /// </summary>
    public void ShowSwitchBindPanel(int botId, Action<GameObject> okCallback = null, Action<GameObject> cancelCallback = null, GameObject parent = null)
    {
        if (parent == null)
        {
            parent = GameObject.FindGameObjectWithTag("UICanvas");
        }
        if (parent == null)
        {
            LogUtils.d(TAG, "parent is null, please check the TAG!!!!");
            return;
        }
        if (mAlertList.Count > 0)
        {
            ClearAlert();
        }
        Canvas canvas = parent.GetComponent<Canvas>();
        GameObject go = (GameObject)ResourceUtils.loadResouceLocal("BindPanel", string.Empty, "GameObject");
        go.transform.SetParent(parent.transform);
        go.transform.localPosition = new Vector3(0, 0, canvas.planeDistance);
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        mAlertList.Add(go);
        BuyPanel buyPanel = go.GetComponent<BuyPanel>();
        if (buyPanel == null)
        {
            buyPanel = go.AddComponent<BuyPanel>();
        }
        buyPanel.InitBindCallBack(botId, (GameObject view) =>
        {
            mAlertList.Clear();
            if (okCallback != null)
            {
                //执行回调
                okCallback(view);
            }
            GameObject.Destroy(view.gameObject);
        }, (GameObject view) =>
        {
            mAlertList.Clear();
            if (cancelCallback != null)
            {
                //执行回调
                cancelCallback(view);
            }
            GameObject.Destroy(view.gameObject);
        });

    }

    /// <summary>
    /// Opens the buyAbilitysPanel resource through BuyAbilityPanel.InitPreviewCallBack. It passes
    /// url, name, ability, content, cost and isScore, plus desc2 (a fixed prompt by default) and
    /// botId (0 by default). ShowAbilityPreviewPanel loads the same resource but calls a different
    /// init method.
    /// </summary>
    public void ShowPreviewPanel(string detailUrl, string name, string ability, string content, string cost, bool isScore, string desc2 = "触发方式：主人可以这么说", Action<GameObject> okCallback = null, Action<GameObject> cancelCallback = null, GameObject parent = null,int botId = 0)
    {
        if (parent == null)
        {
            parent = GameObject.FindGameObjectWithTag("UICanvas");
        }
        if (parent == null)
        {
            LogUtils.d(TAG, "parent is null, please check the TAG!!!!");
            return;
        }
        if (mAlertList.Count > 0)
        {
            ClearAlert();
        }
        Canvas canvas = parent.GetComponent<Canvas>();
        GameObject go = (GameObject)ResourceUtils.loadResouceLocal("buyAbilitysPanel", string.Empty, "GameObject");
        LogUtils.d(TAG, UniConfig.TAG_FILTER + "buyAbilitysPanel ShowPreviewPanel");
        go.transform.SetParent(parent.transform);
        go.transform.localPosition = new Vector3(0, 0, canvas.planeDistance);
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        mAlertList.Add(go);
        BuyAbilityPanel buyAbilitysPanel = go.GetComponent<BuyAbilityPanel>();
        if (buyAbilitysPanel == null)
        {
            buyAbilitysPanel = go.AddComponent<BuyAbilityPanel>();
        }
        // Both wrapped actions follow the usual order, and botId is forwarded after them.
        buyAbilitysPanel.InitPreviewCallBack(detailUrl, name, ability, content, cost, isScore, desc2,(GameObject view) =>
        {
            mAlertList.Clear();
            if (okCallback != null)
            {
                //执行回调
                okCallback(view);
            }
            GameObject.Destroy(view.gameObject);
        }, (GameObject view) =>
        {
            mAlertList.Clear();
            if (cancelCallback != null)
            {
                //执行回调
                cancelCallback(view);
            }
            GameObject.Destroy(view.gameObject);
        }, botId);

    }
    /// <summary>
    /// Shows the same buyAbilitysPanel resource without a cost or ok action. Only the cancel action
    /// is wired, and isActive is logged and forwarded as the first argument to
    /// InitAbilityPreviewCallBack.
    /// </summary>
    public void ShowAbilityPreviewPanel(string detailUrl, string name, string ability, string content, Action<GameObject> cancelCallback = null, GameObject parent = null, int botId = 0, bool isActive = true)
    {
        if (parent == null)
        {
            parent = GameObject.FindGameObjectWithTag("UICanvas");
        }
        if (parent == null)
        {
            LogUtils.d(TAG, "parent is null, please check the TAG!!!!");
            return;
        }
        if (mAlertList.Count > 0)
        {
            ClearAlert();
        }
        Canvas canvas = parent.GetComponent<Canvas>();
        GameObject go = (GameObject)ResourceUtils.loadResouceLocal("buyAbilitysPanel", string.Empty, "GameObject");
        LogUtils.d(TAG, UniConfig.TAG_FILTER + "buyAbilitysPanel ShowAbilityPreviewPanel");
        go.transform.SetParent(parent.transform);
        go.transform.localPosition = new Vector3(0, 0, canvas.planeDistance);
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        mAlertList.Add(go);
        BuyAbilityPanel buyAbilitysPanel = go.GetComponent<BuyAbilityPanel>();
        if (buyAbilitysPanel == null)
        {
            buyAbilitysPanel = go.AddComponent<BuyAbilityPanel>();
        }
        LogUtils.d(TAG, "isActive--->" + isActive);
        buyAbilitysPanel.InitAbilityPreviewCallBack(isActive, detailUrl, name, ability, content, (GameObject view) =>
        {
            mAlertList.Clear();
            if (cancelCallback != null)
            {
                //执行回调
                cancelCallback(view);
            }
            GameObject.Destroy(view.gameObject);
        }, botId);

    }
    /// <summary>
    /// Shows ItemPreviewPanel with icon, name and message and only a cancel action. That action
    /// empties the list, runs cancelCallback and destroys the view.
    /// </summary>
    public void ShowItemPreviewPanel(string iconPath, string name, string content, Action<GameObject> cancelCallback = null, GameObject parent = null)
    {
        if (parent == null)
        {
            parent = GameObject.FindGameObjectWithTag("UICanvas");
        }
        if (parent == null)
        {
            LogUtils.d(TAG, "parent is null, please check the TAG!!!!");
            return;
        }
        if (mAlertList.Count > 0)
        {
            ClearAlert();
        }
        Canvas canvas = parent.GetComponent<Canvas>();
        GameObject go = (GameObject)ResourceUtils.loadResouceLocal("ItemPreviewPanel", string.Empty, "GameObject");
        go.transform.SetParent(parent.transform);
        go.transform.localPosition = new Vector3(0, 0, canvas.planeDistance);
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        mAlertList.Add(go);
        ItemPreviewPanel buyPanel = go.GetComponent<ItemPreviewPanel>();
        if (buyPanel == null)
        {
            buyPanel = go.AddComponent<ItemPreviewPanel>();
        }
        buyPanel.InitItemPreviewCallBack(iconPath, name, content,(GameObject view) =>
        {
            mAlertList.Clear();
            if (cancelCallback != null)
            {
                //执行回调
                cancelCallback(view);
            }
            GameObject.Destroy(view.gameObject);
        });
    }

    /// <summary>
    /// True while a Show method's panel is open and neither its callback nor ClearAlert has run.
    /// VoiceEffect.HideAll reads it to decide whether to dispatch on_hide_touch.
    /// </summary>
    public bool HasTopPanel()
    {
        return mAlertList.Count > 0;
    }

}
