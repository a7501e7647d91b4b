/*
 * Reads and writes avatar data for a user and bot in the local SQLite database through
 * OrmSqliteScript, behind a lazily created singleton. SaveAvatarInfo upserts the current bot,
 * default suit, per-point accessories, and the full accessory, suit, action, rig and effect lists,
 * then drops the cached AvatarInfo. GetAvatarInfo rebuilds one from those tables and keeps it
 * until the next save or clear. Smaller methods keep the user's current bot and activated bots in
 * the database and the last animation name in memory only. CreateTable must have run on a loaded
 * database first; while the database is not loaded, every method logs and skips its work.
 */
using System;
using System.Collections.Generic;


/// <summary>
/// Avatar info cache utils.
/// </summary>
public class AvatarInfoCacheUtils
{
    /// <summary>
    /// The track.
    /// </summary>
    private const string TAG = "devB debug unity AvatarInfoCacheUtils ";

    /// <summary>
    /// The m instance
    /// </summary>
    private static AvatarInfoCacheUtils mInstance = null;


    //[PATCH]dynamic replace avatar suit||action
    /// <summary>
    /// The avatar info.
    /// </summary>
    private AvatarInfo avatarInfo;

    //save current animation state..
    private CurrentAnimationInfo m_curAnimInfo;

    /// <summary>
    /// Singleton GetInstance this instance.
    /// </summary>
    private AvatarInfoCacheUtils() { }

    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <returns>The instance.</returns>
    public static AvatarInfoCacheUtils GetInstance()
    {
        // Double-checked creation: the outer check avoids locking once the instance exists, and
        // the inner one stops two threads that both saw null from each creating an instance.
        if (mInstance == null)
        {
            lock (Type.GetType("AvatarInfoCacheUtils"))
            {
                if (mInstance == null)
                {
                    mInstance = new AvatarInfoCacheUtils();
                }
            }
        }
        return mInstance;
    }

    /// <summary>
    /// Doubles single quotes so text can sit inside a quoted SQL literal, e.g. a'b becomes a''b;
    /// null passes through.
    /// </summary>
    private static string EscapeSql(string value)
    {
        return value == null ? null : value.Replace("'", "''");
    }

    /// <summary>
    /// [PATCH]编辑器创建sql并首次执行.
    /// </summary>
    public void CreateTable()
    {
        var db = OrmSqliteScript.GetInstance().GetDb();
        if (db == null)
        {
            LogUtils.e(TAG, "CreateTable called before db is loaded. will not create!");
            return;
        }
        //所有模型已激活botId
        db.CreateTable<ActiveBotInfo>();
        //存储当前模型动画状态
        db.CreateTable<CurrentAnimationInfo>();
        //当前显示botId
        db.CreateTable<CurrentBotInfo>();
        //存储默认服饰信息
        db.CreateTable<AvatarSuitInfo>();
        //存储当前附属物信息
        db.CreateTable<CurrentAvatarAccessoriesInfo>();
        //存储LoadingUi界面信息
        db.CreateTable<LoadingUiInfo>();
        //avatar rig信息
        db.CreateTable<RigInfo>();
        //存储当前模型服饰列表信息
        db.CreateTable<SuitInfo>();
        // Holds the full accessory list per botId and avcVersion, written by SaveAvatarInfo, as
        // distinct from the point-to-name rows of CurrentAvatarAccessoriesInfo.
        db.CreateTable<AccessoriesInfo>();
        //存储当前模型动作列表信息
        db.CreateTable<ActionInfo>();
        //动作特效
        db.CreateTable<EffectInfo>();
    }

    /// <summary>
    /// [PATCH]储存avatar到sqlite.
    /// </summary>
    /// <param name="avatarInfo">Avatar info.</param>
    public void SaveAvatarInfo(AvatarInfo avatarInfo)
    {
        LogUtils.d(TAG, "===============SaveAvatarInfo======================");
        // Any exception in the writes below is logged and swallowed; rows written before it stay
        // written.
        try
        {
            var db = OrmSqliteScript.GetInstance().GetDb();
            if (db == null)
            {
                LogUtils.e(TAG, "SaveAvatarInfo called before db is loaded. will not save the data!");
                return;
            }

            //保存当前botId
            if (db.Select<CurrentBotInfo>(new string[] { "uId='" + EscapeSql(avatarInfo.uId) + "'" }) != null)
            {
                // Each section below is an upsert: Select with the key conditions, Update the
                // matching row when one exists, Insert otherwise. CurrentBotInfo is keyed by uId
                // alone, so a user keeps one current botId.
                db.Update(new CurrentBotInfo()
                {
                    botId = avatarInfo.botId,
                    uId = avatarInfo.uId
                }, new string[] { "uId='" + EscapeSql(avatarInfo.uId) + "'" });
            }
            else
            {
                db.Insert(new CurrentBotInfo()
                {
                    botId = avatarInfo.botId,
                    uId = avatarInfo.uId
                });
            }

            //保存默认suit信息
            avatarInfo.defaultSuitInfo.botId = avatarInfo.botId;
            avatarInfo.defaultSuitInfo.uId = avatarInfo.uId;
            // The default suit is stamped with botId and uId just above and keyed by both, so each
            // user has one default suit per bot.
            if (db.Select<AvatarSuitInfo>(new string[] { "botId=" + avatarInfo.botId, "uId='" + EscapeSql(avatarInfo.uId) + "'" }) != null)
            {
                db.Update(avatarInfo.defaultSuitInfo, new string[]
                    { "botId=" + avatarInfo.botId, "uId='" + EscapeSql(avatarInfo.uId) + "'" });
            }
            else
            {
                db.Insert(avatarInfo.defaultSuitInfo);
            }

            //保存当前附属物信息
            var currentAvatarAccessoriesInfos = avatarInfo.GetAccessoriesNames();
            // One row per attachment point, keyed by botId, uId and point name; points missing
            // from the dictionary keep whatever row they already had.
            foreach (var keyValue in currentAvatarAccessoriesInfos)
            {
                if (db.Select<CurrentAvatarAccessoriesInfo>(new string[] { "botId=" + avatarInfo.botId, "uId='" + EscapeSql(avatarInfo.uId) + "'",
                    "accessoriesPoint='" + EscapeSql(keyValue.Key) + "'" }) != null)
                {
                    db.Update(new CurrentAvatarAccessoriesInfo()
                    {
                        botId = avatarInfo.botId,
                        uId = avatarInfo.uId,
                        accessoriesPoint = keyValue.Key,
                        accessoriesName = keyValue.Value
                    }, new string[]
                        { "botId=" + avatarInfo.botId, "uId='" + EscapeSql(avatarInfo.uId) + "'", "accessoriesPoint='" + EscapeSql(keyValue.Key) + "'" });
                }
                else
                {
                    db.Insert(new CurrentAvatarAccessoriesInfo()
                    {
                        botId = avatarInfo.botId,
                        uId = avatarInfo.uId,
                        accessoriesPoint = keyValue.Key,
                        accessoriesName = keyValue.Value
                    });
                }
            }

            //保存模型全部附属物信息
            foreach (var item in avatarInfo.avatarAccessoriesInfo.Values)
            {
                // The full accessory, suit and action lists take botId and avcVersion from
                // avatarInfo and are keyed by botId, alias and version without uId, so every user
                // of that bot and version shares them.
                item.botId = avatarInfo.botId;
                item.avcVersion = avatarInfo.avcVersion;
                if (db.Select<AccessoriesInfo>(new string[] { "botId=" + avatarInfo.botId, "accessoriesNameAlias='" +
                    EscapeSql(item.accessoriesNameAlias) + "'", "avcVersion=" + avatarInfo.avcVersion }) != null)
                {
                    db.Update(item, new string[] { "botId=" + avatarInfo.botId, "accessoriesNameAlias='" + EscapeSql(item.accessoriesNameAlias)
                    + "'", "avcVersion=" + avatarInfo.avcVersion });
                }
                else
                {
                    db.Insert(item);
                }
            }

            //保存模型全部服饰信息
            foreach (var item in avatarInfo.avatarSuitInfos.Values)
            {
                item.botId = avatarInfo.botId;
                item.avcVersion = avatarInfo.avcVersion;
                if (db.Select<SuitInfo>(new string[] { "botId=" + avatarInfo.botId, "suitNameAlias='" +
                    EscapeSql(item.suitNameAlias) + "'", "avcVersion=" + avatarInfo.avcVersion }) != null)
                {
                    db.Update(item, new string[] { "botId=" + avatarInfo.botId, "suitNameAlias='" + EscapeSql(item.suitNameAlias)
                    + "'", "avcVersion=" + avatarInfo.avcVersion });
                }
                else
                {
                    db.Insert(item);
                }
            }

            //保存模型全部动作信息
            foreach (var item in avatarInfo.avatarActionInfos.Values)
            {
                item.botId = avatarInfo.botId;
                item.avcVersion = avatarInfo.avcVersion;
                if (db.Select<ActionInfo>(new string[] { "botId=" + avatarInfo.botId, "actionNameAlias='" +
                    EscapeSql(item.actionNameAlias) + "'", "avcVersion=" + avatarInfo.avcVersion }) != null)
                {
                    db.Update(item, new string[] { "botId=" + avatarInfo.botId, "actionNameAlias='" + EscapeSql(item.actionNameAlias)
                    + "'", "avcVersion=" + avatarInfo.avcVersion });
                }
                else
                {
                    db.Insert(item);
                }
            }

            //保存rig信息
            avatarInfo.avatarRigInfo.botId = avatarInfo.botId;
            // The rig has one row per botId and avcVersion.
            avatarInfo.avatarRigInfo.avcVersion = avatarInfo.avcVersion;
            if (db.Select<RigInfo>(new string[] { "botId = " + avatarInfo.botId, "avcVersion = "
                                    + avatarInfo.avcVersion }) != null)
            {
                db.Update(avatarInfo.avatarRigInfo, new string[] { "botId = " + avatarInfo.botId,
                    "avcVersion = " + avatarInfo.avcVersion });
            }
            else
            {
                db.Insert(avatarInfo.avatarRigInfo);
            }

            //保存动作特效
            var effectInfos = avatarInfo.effectInfos;
            for (int i = 0; i < avatarInfo.effectInfos.Count; i++)
            {
                EffectInfo effectInfo = effectInfos[i];
                effectInfo.botId = avatarInfo.botId;
                // Effects store avcVersion in effectVer and are keyed by botId, version and
                // effectName.
                effectInfo.effectVer = avatarInfo.avcVersion;
                if (db.Select<EffectInfo>(new string[] { "botId=" + avatarInfo.botId,"effectVer="+avatarInfo.avcVersion,
                                            "effectName='"+EscapeSql(effectInfo.effectName) + "'" }) != null)
                {
                    db.Update(effectInfo, new string[] { "botId=" + avatarInfo.botId, "effectVer="
                                    + avatarInfo.avcVersion, "effectName='" + EscapeSql(effectInfo.effectName) + "'" });
                }
                else
                {
                    db.Insert(effectInfo);
                }
            }
        }
        catch (Exception e)
        {
            LogUtils.d(TAG, string.Empty + e.Message);
        }
        // Reached after a completed save or a caught exception, but not after the early return for
        // a missing database; the next GetAvatarInfo then reloads from the tables just written.
        ClearAvatarInfo();
        LogUtils.d(TAG, "===============SaveAvatarInfo========end==============");
    }

    /// <summary>
    /// [PATCH]清除内存avatar引用数据.
    /// </summary>
    public void ClearAvatarInfo()
    {
        LogUtils.i(TAG, "==ClearAvatarInfo==");
        // Drops only the in-memory copy; database rows are untouched.
        avatarInfo = null;
    }

    /// <summary>
    /// [PATCH]获取avatarInfo ，内存读取，sqlite保存的avatar数据.
    ///  一次读取所有配置信息,运行时忽略这里sqlite的任何变更...
    /// </summary>
    /// <returns>The avatar info.</returns>
    public AvatarInfo GetAvatarInfo(int botId, string uId, int avcVersion)
    {
        // The cached object is returned only for the same botId, uId and version; a save clears it.
        if (avatarInfo != null && avatarInfo.botId == botId && avatarInfo.uId == uId && avatarInfo.avcVersion == avcVersion)
        {
            LogUtils.w(TAG, "already exec GetAvatarInfo op, return cache avatarInfo!");
            return avatarInfo;
        }
        LogUtils.d(TAG, "===============GetAvatarInfo start======================");

        // Assigned before the database check; when the database is not loaded an empty object
        // is returned but not kept in the cache.
        avatarInfo = new AvatarInfo();
        avatarInfo.botId = botId;
        avatarInfo.uId = uId;
        avatarInfo.avcVersion = avcVersion;
        var db = OrmSqliteScript.GetInstance().GetDb();
        if (db == null)
        {
            LogUtils.e(TAG, "GetAvatarInfo called before db is loaded. will not get the data!");
            var emptyInfo = avatarInfo;
            avatarInfo = null;
            return emptyInfo;
        }
        //默认服饰信息
        avatarInfo.defaultSuitInfo = db.Select<AvatarSuitInfo>(new string[] { "botId=" + botId, "uId='" + EscapeSql(uId) + "'" });
        //avatar附属物信息
        var accessoriesInfos = db.List<CurrentAvatarAccessoriesInfo>(new string[] { "botId=" + botId, "uId='" + EscapeSql(uId) + "'" });
        // List may return null, so each list read is null-checked before its rows are merged into
        // avatarInfo.
        if (accessoriesInfos != null)
        {
            foreach (var item in accessoriesInfos)
            {
                //附属物都存到对象里面，取值时不读sqlite
                avatarInfo.AddAccessories(item.accessoriesPoint, item.accessoriesName);
            }
        }
        //全部附属物列表信息
        var avatarAccessoriesInfos = db.List<AccessoriesInfo>(new string[] { "botId=" + botId,
                                        "avcVersion=" + avatarInfo.avcVersion });
        if (avatarAccessoriesInfos != null)
        {
            foreach (var item in avatarAccessoriesInfos)
            {
                // Dictionary.Add throws on a duplicate key, so two rows with the same alias for
                // this bot and version would stop the load; the suit and action loops below behave
                // the same way.
                avatarInfo.avatarAccessoriesInfo.Add(item.accessoriesNameAlias, item);
            }
        }
        //全部服饰列表信息
        var avatarSuitInfos = db.List<SuitInfo>(new string[] { "botId=" + botId, "avcVersion=" + avatarInfo.avcVersion });
        if (avatarSuitInfos != null)
        {
            foreach (var item in avatarSuitInfos)
            {
                avatarInfo.avatarSuitInfos.Add(item.suitNameAlias, item);
            }
        }
        //全部动作列表信息
        var avatarActionInfos = db.List<ActionInfo>(new string[] { "botId=" + botId, "avcVersion=" + avatarInfo.avcVersion });
        if (avatarActionInfos != null)
        {
            foreach (var item in avatarActionInfos)
            {
                avatarInfo.avatarActionInfos.Add(item.actionNameAlias, item);
            }
        }
        //rig信息
        avatarInfo.avatarRigInfo = db.Select<RigInfo>(new string[] { "botId = " + botId, "avcVersion = " + avatarInfo.avcVersion });
        //获取动作特效信息
        var effectInfos = db.List<EffectInfo>(new string[] { "botId=" + botId, "effectVer=" + avatarInfo.avcVersion });
        if(effectInfos != null)
        {
            foreach (var item in effectInfos)
            {
                avatarInfo.effectInfos.Add(item);
            }
        }
        
        // Groups the loaded actions by actionGroupName into avatarActionDic, creating a group's
        // list on first sight; e.g. actions a and b in group g and c in group h give g to [a, b]
        // and h to [c].
        foreach (var item in avatarInfo.avatarActionInfos)
        {
            var aInfo = item.Value as ActionInfo;
            if (!avatarInfo.avatarActionDic.ContainsKey(aInfo.actionGroupName))
            {
                avatarInfo.avatarActionDic[aInfo.actionGroupName] = new List<ActionInfo>();
            }

            avatarInfo.avatarActionDic[aInfo.actionGroupName].Add(aInfo);
        }

        LogUtils.d(TAG, "===============GetAvatarInfo end======================");
        return avatarInfo;
    }

    /// <summary>
    /// [PATCH]browser初始化/第三方显示那个模型.
    /// </summary>
    /// <returns>The current model identifier.</returns>
    /// <param name="uId">User identifier.</param>
    public int GetCurBotId(string uId)
    {
        // -1 means no current bot is recorded for this user, or the database is not loaded.
        int botId = -1;
        var db = OrmSqliteScript.GetInstance().GetDb();
        if (db != null)
        {
            var currentBotInfo = db.Select<CurrentBotInfo>(new string[] { "uId='" + EscapeSql(uId) + "'" });
            if (currentBotInfo != null)
            {
                botId = currentBotInfo.botId;
            }
        }
        else
        {
            LogUtils.e(TAG, "GetCurBotId called before db is loaded.");
        }
        return botId;
    }
    /// <summary>
    /// [PATCH]用户选择对应的botId发送到unity方案二.
    /// </summary>
    /// <param name="uId">User identifier.</param>
    /// <param name="botId">Bot identifier.</param>
    public void SetCurBotId(string uId, int botId)
    {
        LogUtils.d(TAG, "======uId======" + uId + "=====botId========" + botId);

        // The static config is set before the database check, so it changes even when the row
        // cannot be written.
        UniConfig.BOTID = botId;
        //保存当前botId
        var db = OrmSqliteScript.GetInstance().GetDb();
        if (db != null)
        {
            // Same uId-keyed upsert as in SaveAvatarInfo, so both methods write the same
            // current-bot row per user.
            if (db.Select<CurrentBotInfo>(new string[] { "uId='" + EscapeSql(uId) + "'" }) != null)
            {
                db.Update(new CurrentBotInfo()
                {
                    uId = uId,
                    botId = botId
                }, new string[] { "uId='" + EscapeSql(uId) + "'" });
            }
            else
            {
                db.Insert(new CurrentBotInfo()
                {
                    uId = uId,
                    botId = botId
                });
            }
        }
        else
        {
            LogUtils.e(TAG, "SetCurBotId called before db is loaded.");
        }
    }

    /// <summary>
    /// 当前用户的botId是否存在.
    /// </summary>
    /// <param name="uId"></param>
    /// <param name="botId"></param>
    public bool IsBotIdExists(string uId, int botId)
    {
        bool isExists = false;
        var db = OrmSqliteScript.GetInstance().GetDb();
        if (db != null)
        {
            // Checks the CurrentBotInfo table; with SetCurBotId and SaveAvatarInfo keeping one row
            // per uId, this is true only when botId is the user's current bot.
            var currentBotInfo = db.Select<CurrentBotInfo>(new string[] { "uId='" + EscapeSql(uId) + "'", "botId=" + botId });
            isExists = (currentBotInfo != null);
        }
        else
        {
            LogUtils.e(TAG, "IsBotIdExists called before db is loaded.");
        }
        return isExists;
    }

    /// <summary>
    /// [PATCH]保存当前状态动画，内存缓存.
    /// </summary>
    /// <param name="animationInfo">Animation info.</param>
    public void SetCurrentAnimationState(CurrentAnimationInfo animationInfo)
    {
        LogUtils.i(TAG, "SetCurrentAnimationState-->botId-->" + animationInfo.botId +
                ", uId-->" + animationInfo.uId + ", anim-->" + animationInfo.animName);

        // Held in memory only; nothing is written to the CurrentAnimationInfo table here.
        m_curAnimInfo = animationInfo;
    }

    /// <summary>
    /// [PATCH]获取当前botId模型最后动作.
    /// </summary>
    /// <returns>The current animation state.</returns>
    /// <param name="botId">Bot identifier.</param>
    /// <param name="uId">User identifier.</param>
    public string GetCurrentAnimationState(int botId, string uId)
    {
        LogUtils.i(TAG, "GetCurrentAnimationState-->botId-->" + botId + ", uId-->" + uId);

        // Answers only for the bot and user last set; any other pair, or no earlier call, gives an
        // empty string. string.Equals treats two null uIds as equal.
        if (m_curAnimInfo != null && m_curAnimInfo.botId == botId && string.Equals(m_curAnimInfo.uId, uId))
        {
            return m_curAnimInfo.animName;
        }
        return string.Empty;
    }

    /// <summary>
    /// [PATCH]保存激活模型.
    /// </summary>
    /// <param name="botId">Bot identifier.</param>
    public void SaveActiveBot(int botId)
    {
        LogUtils.d(TAG, "SaveActiveBot-->botId-->" + botId);

        // The user comes from UInfoUtils rather than a parameter. Rows are keyed by uId and botId,
        // so each activated pair is stored once and a repeat call rewrites the same values.
        var uId = UInfoUtils.GetUid();
        var db = OrmSqliteScript.GetInstance().GetDb();
        if (db != null)
        {
            if (db.Select<ActiveBotInfo>(new string[] { "uId='" + EscapeSql(UInfoUtils.GetUid()) + "'", "botId=" + botId }) != null)
            {
                db.Update(new ActiveBotInfo()
                {
                    botId = botId,
                    uId = uId
                }, new string[] { "uId='" + EscapeSql(uId) + "'", "botId=" + botId });
            }
            else
            {
                db.Insert(new ActiveBotInfo()
                {
                    botId = botId,
                    uId = uId
                });
            }
        }
        else
        {
            LogUtils.e(TAG, "SaveActiveBot called but db not loaded. will not save.");
        }
    }

    /// <summary>
    /// [PATCH]当前botId是否激活?.
    /// </summary>
    /// <returns><c>true</c>, if cur bot actived was ised, <c>false</c> otherwise.</returns>
    /// <param name="curBotId">Current bot identifier.</param>
    public bool IsCurBotActived(int curBotId)
    {
        bool isActive = false;
        var db = OrmSqliteScript.GetInstance().GetDb();
        if (db != null)
        {
            // True when SaveActiveBot has stored this botId for the current user.
            var activeBotInfo = db.Select<ActiveBotInfo>(new string[] { "uId='" + EscapeSql(UInfoUtils.GetUid()) + "'", "botId=" + curBotId });
            isActive = (activeBotInfo != null);
        }
        else
        {
            LogUtils.e(TAG, "IsCurBotActived called but db not loaded.");
        }
        return isActive;
    }
}
