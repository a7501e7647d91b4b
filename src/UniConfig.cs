/*
 * Acts as a process-wide store of configuration and shared state for the avatar app, marked with
 * XLua's LuaCallCSharp so Lua scripts can reach it as well as C#. Most members are fixed names:
 * component and game-object types, database tables, UI and collider names, tags, bot, item and
 * wallpaper ids, effect and action names, intents, events and JS function names. The enums number
 * speech action types and their subtypes, and static dictionaries link numeric item ids to those
 * subtypes and back. Mutable static fields hold flags, scores and asset paths that any caller can
 * read or overwrite at any time. A few helpers build Unity rich-text tags, derive Android asset
 * and database paths, compare lists and return the current epoch time in milliseconds.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using XLua;

[LuaCallCSharp]
public class UniConfig
{
    /// <summary>
    /// These are const ints, so their values are compiled into any C# code that references them; a
    /// change only reaches that code when it is rebuilt. The static fields further down are read at
    /// run time instead.
    /// </summary>
    public const int LOCAL_CAR_UNIFRAME_VERSION = 1;
    public const int LOCAL_UNIFRAME_VERSION = 6;
    /// <summary>
    /// No values are given, so the members number from zero: All is 0, Android 1, iOS 2.
    /// </summary>
    public enum Platform
    {
        All,
        Android,
        iOS
    }

    /// <summary>
    /// Type names of component models, kept as exact strings.
    /// </summary>
    public const string CTYPE_SCENE = "SceneComponentModel";
    public const string CTYPE_CAMERA = "CameraComponentModel";
    public const string CTYPE_LIGHT = "LightComponentModel";
    public const string CTYPE_TRANSFORM = "TransformComponentModel";
    public const string CTYPE_SCRIPT = "ScriptComponentModel";
    public const string CTYPE_INPUT = "InputComponentModel";
    public const string CTYPE_AVATA = "AvatarSkinComponentModel";

    public const string GTYPE_AVATAR = "Avatar";
    public const string GTYPE_NORMAL = "Normal";
    public const string GTYPE_CAMERA = "CAMERA";
    public const string GTYPE_LIGHT = "LIGHT";

    // unity资源
    public const string PNAME_RESLOADINGUI = "ResLoaingUIPrefab";
    public const string PNAME_RESLOADING = "ResLoaingPrefab";
    public const string PNAME_EVENTSYSTEM = "";
    public const string PNAME_ASR_MANAGER = "AsrManager";

    //数据库名字
    public const string DB_PATH = "/uniavatar.db";

    //数据库表名
    public const string TABLE_AVCFGINFO = "avcfginfo";
    /// <summary>
    /// Table names in the database whose file name is DB_PATH, which GetDbFullPath joins to the
    /// Android root path.
    /// </summary>
    public const string TABLE_RESINFO = "resinfos";
    public const string TABLE_CURAVATARSUITINFO = "avatarsuitinfos";
    public const string TABLE_CURAVATAEACCESSORIESINFO = "avataraccessoriesinfos";
    public const string TABLE_SCENEINFO = "sceneinfo";
    public const string TABLE_CURRENTBOT = "curbotid";
    public const string TABLE_CURRENT_ANIMATION_STATE = "curranimstate";
    public const string TABLE_RIG = "rig";
    public const string TABLE_SUITS = "suits";
    public const string TABLE_ACCESSORIES = "accessories";
    public const string TABLE_ACTIONS = "actions";
    public const string TABLE_LOADINGUIINFO = "loadinguiinfo";

    public const string TABLE_ITEM = "item";
    public const string TABLE_EFFECT = "effect";
    public const string TABLE_CONFIG = "config";
    public const string TABLE_ITEM_RED_POINT = "itemredpoint";
    public const string TABLE_ABILITY_RED_POINT = "abilityredpoint";
    public const string TABLE_ACTIVE_BOT = "activebot";
    public const string TABLE_WALLPAPER = "wallpaper";

    // UI的组件
    public const string UI_BTN_CONFIRM = "ConfrimBtn";
    public const string UI_BTN_RETRY = "RetryBtn";
    public const string UI_SLIDER_LOADING = "LoadingSlider";
    public const string UI_IMAGE_LOADINGBGIMG = "LoadingBGIMG";
    public const string UI_IMAGE_LOADINGDESCIMG = "LoadingDescIMG";
    public const string UI_RETRYOBJ = "RetryObj";
    public const string DEFAULT_SCENE_NAME = "Default";

    // 触摸碰撞体名字
    public const string AHOGE = "ahoge";
    /// <summary>
    /// Collider names used for touch detection. ZENNEMEX_TOUCH_CHEST is defined as CHEST, so
    /// renaming CHEST also renames the Live2D chest drawable.
    /// </summary>
    public const string HEAD = "bounding_head";
    public const string HANDL = "bounding_handL";
    public const string HANDR = "bounding_handR";
    public const string HANDLUP = "bounding_handLup";
    public const string HANDRUP = "bounding_handRup";
    public const string SKIRT = "bounding_skirt";
    public const string CHEST = "bounding_chest";
    public const string WAIST = "bounding_waist";
    public const string LEGL = "bounding_LegL";
    public const string LEGR = "bounding_LegR";
    public const string TAIL = "bounding_tail";

    // GameObject名字
    public static string IDLE = "idle01";
    /// <summary>
    /// These are static, not const, so they can be reassigned at run time from C# or Lua.
    /// TAG_MODELINSTANCE holds the same text as TAG_MODEL_INSTANCE below, and TAG_MAINCAMERA the
    /// same text as TAG_MAIN_CAMERA.
    /// </summary>
    public static string TAG_MODELSPRITE = "ModelSprite";
    public static string TAG_SPRITE_CONTROLLER = "SpriteController";
    public static string TAG_MAIN_MODEL = "Model";
    public static string TAG_MODELINSTANCE = "ModelInstance";
    public static string TAG_MODECAMERA = "ModelCamera";
    public static string TAG_MAINCAMERA = "MainCamera";
    public static string TAG_TOUCHCAMERA = "TouchCamera";
    public static string TAG_RETR = "Gate";
    public static string TAG_ROTATEBASE = "HeroRotateBase";
    public static string TAG_FILTER = "[Unity-Filter]-";
    public static string MAT_A_Alpha_Value = "_A_AlphaValue";
    /// <summary>
    /// Holds the file URI scheme prefix.
    /// </summary>
    public static string FLAG_PATH_STREAMING_ASSERT = "file:///";

    // Tag名字
    public const string TAG_ROBOT = "Robot";
    /// <summary>
    /// Const tag names. Two of them repeat the text of static names above, so changing one copy
    /// leaves the other unchanged.
    /// </summary>
    public const string TAG_UI_CANVAS = "UICanvas";
    public const string TAG_MODEL_INSTANCE = "ModelInstance";
    public const string TAG_MUSIC_PANEL = "MusicPanel";
    public const string TAG_ASRMANAGER = "ASRManager";
    public const string TAG_VOICE_EFFECT = "VoiceEffect";
    public const string TAG_MAIN_CAMERA = "MainCamera";
    public const string TAG_FULL_SCREEN_PANEL_NODE = "FullScreenPanelNode";
    public const string TAG_UI_BOTTON = "UI_Button";


    // unity查找、生成父节点路径 ； 注意不要修改以下名字路径 [unity原生需要]
    public static readonly string LOCAL_PREFAB_ASSETS_PATH = "Prefab/";
    public static readonly string LOCAL_UI_ASSETS_PATH = "UI/";
    /// <summary>
    /// The Android root path. It is private and changes only through SetAndroidAbAssetPath. The two
    /// public defaults below are exactly what that setter derives from "/sdcard" (for example
    /// "/sdcard/prefab").
    /// </summary>
    private static string ANDROID_AB_ASSETS_PATH = "/sdcard";
    public static string ANDROID_AB_PREFAB_ASSETS_PATH = "/sdcard/prefab";
    public static string ANDROID_ZIP_PATH = "/sdcard/zip";
    //专供IOS AB资源加载
    public static string PC_AB_PREFAB_ASSETS_PATH = "/prefab";

    /// <summary>
    /// Shared flags. Each starts as false and can be set by any caller.
    /// </summary>
    public static bool IsCar = false;
    // 是否展示语音卡片
    public static bool IsShowVoiceCard = false;

    public static bool HasRolePanel = false;

    //记录上一个舞蹈动画id
    public static int LastDanceIndex;

    //舞蹈列表
    public static List<string> DANCE_ACTION_LIST = new List<string>() { "scene_dance01", "scene_dance02", "scene_dance03", "scene_dance04" };

    //测试用的botid
    public static int BOTID = -1;
    /// <summary>
    /// Hardware and car bot ids. They are plain static ints, not consts, so they can be changed at
    /// run time.
    /// </summary>
    public static int HARDWARE_BOTID = 3004;
    public static int CAR_BOTID = 20004;
    public static int HARDWARE_NVPU_BOTID = 3005;

    // 三国机芯botId
    public static int HARDWARE_LVBU_BOTID = 1001;
    public static int HARDWARE_SUNSHANGXIANG_BOTID = 1002;
    public static int HARDWARE_LIUBEI_BOTID = 1003;

    public static int HARDWARE_UKYO_BOTID = 3007;
    public static int HARDWARE_NAKERURU_BOTID = 3008;

    /// <summary>
    /// TAIKONG_DAJI (14004) and NVPU_DAJI (14005) are the two bots whose four dances the CHAT_TYPE
    /// aliases below refer to.
    /// </summary>
    public static int TAIKONG_DAJI = 14004;
    public static int NVPU_DAJI = 14005;

    //二次元botid
    public static int BOTID_UKYO = 14007;
    public static int BOTID_NAKORURU = 14008;

    // 动态壁纸id
    public static int LIVE_WALLPAPER_STARRY = 10413;
    /// <summary>
    /// Live wallpaper ids.
    /// </summary>
    public static int LIVE_WALLPAPER_MAID = 10513;
    public static int LIVE_WALLPAPER_UKYO = 10703;
    public static int LIVE_WALLPAPER_NAKORURU = 10803;

    //动态壁纸皮肤对应action
    public static string SCENE_DAJI_TAIKONG = "scene_dajitaikong";
    /// <summary>
    /// Scene action names for the wallpaper skins. SCENE_JYJ and SCENE_NKLL hold the same text.
    /// </summary>
    public static string SCENE_DAJI_NVPU = "scene_dajinvpu";
    public static string SCENE_JYJ = "bj";
    public static string SCENE_NKLL = "bj";

    //动态壁纸道具id
    public static int SCNE_ITEM_ID_DAJI_TAIKONG = 61001;
    public static int SCNE_ITEM_ID_DAJI_NVPU = 61002;

    /// <summary>
    /// SCNE_ITEM_ID_SNK starts a separate id block from the Daji scene items above it.
    /// </summary>
    public static int SCNE_ITEM_ID_SNK = 60001;

    // boss展示先绑定的图片前缀（后面拼接boosId）
    public static string BIND_PANEL_IMG_PREFIX = "bindBg2x_";

    // 动作选择请求标志位
    public static bool NEED_TO_SEND_REQ = true;
    // 是否是从探索详情页跳转过来, 防止在首页弹出
    public static bool GO_TO_CHARACTER_PANEL = false;
    /// <summary>
    /// User-facing message texts and sound names, kept as mutable static strings.
    /// </summary>
    public static string ERROR_NO_ROBOT = "主人名下暂无此机器人\n请绑定后再试";
    public static string ABILITY_MORE = "更多能力开发中\n敬请期待";
    public static string NETWORK_ERROR = "网络异常，请主人稍后再试";
    public static string NETWORK_ERROR_MP3 = "network_error";
    public static string ASR_TIME_OUT_MP3 = "asrTimeOut";
    public static string TOUCH_MP3 = "yi";
    public static string RECORD_MP3 = "record";
    public static string MIC_ERROR = "请先开启麦克风权限!";
    public static string DANCE_ALERT = "妲己正在努力学习更多舞蹈";
    public static string NO_ROBOT = "请绑定音箱后再试一次";
    public static string HAS_DANCE = "主人，您想看哪咦个舞蹈呢";
    public static string NO_DANCE = "主人，先给妲己购买一个水晶舞鞋，妲己就可以学习舞蹈啦";
    public static string MEDIA_SILENCE_TIPS = "调大音量才能听见机器人的声音";
    public static string BUY_WALLPAPER = "请先购买壁纸道具！";
    public static string LAST_PAGE = "-1";
    public static bool IS_OPEN_CHARACTER = false;

    // ttsURl
    public const string URL = "https://tts.example/ttscommon";
    public static readonly string CACHE_DIR_PATH = "/cache";
    public static readonly string TURE_ANIM = string.Empty;

    /// <summary>
    /// Name of the track used for TTS.
    /// </summary>
    public const string TTS_TRACK_NAME = "TtsTrack";

    public const string SCENE_ANIMATION = "scene_stand_tiakong";

    // 想听听什么
    public const string NEXT_SONG = "下一个";
    public const string PAUSE_SONG = "暂停";

    //特效
    public const string EFFECT_QINGTIAN = "qingtian";
    public const string EFFECT_YUTIAN = "yutian";
    public const string EFFECT_XUETIAN = "xuetian";
    public const string EFFECT_MAITIAN = "maitian";
    public const string EFFECT_DUOYUN = "duoyun";
    public const string EFFECT_TIANQI = "tianqi";
    public const string EFFECT_CHUNJIE = "chunjie";
    public const string EFFECT_LAODONGJIE = "laodongjie";
    public const string EFFECT_GUOQINGJIE = "guoqingjie";
    public const string EFFECT_DAJIBG = "dajibg";
    public const string EFFECT_NEWS = "xinwenlianbo";
    public const string EFFECT_NEWS_ACTION = "basic_work01loop";
    public const string EFFECT_MUSIC = "tingyinyue";
    public const string EFFECT_MUSIC_ACTION = "basic_music02loop";
    public const string EFFECT_PLAY_GAME = "wanyouxi";
    public const string EFFECT_PLAY_GAME_ACTION = "basic_game02loop";
    public const string EFFECT_SLEEP = "shuijiao";
    public const string EFFECT_SLEEP_ACTION = "basic_sleep02loop";
    public const string EFFECT_LOW_BATT = "kuidianbaojing";
    public const string EFFECT_LOW_BATT_ACTION = "serve_kuidian01";
    public const string EFFECT_RING_FINGER = "daxiangzhi";
    public const string EFFECT_RING_FINGER_ACTION = "serve_jiadian01";
    public const string EFFECT_CHUANG_LIAN = "chuanglian";
    public const string EFFECT_CHUANG_LIAN_ACTION = "serve_jiadian01";
    public const string EFFECT_DENG_PAO = "dengpao";
    public const string EFFECT_DENG_PAO_ACTION = "serve_jiadian01";
    public const string EFFECT_KONG_TIAO = "kaikongtiao";
    public const string EFFECT_KONG_TIAO_ACTION = "serve_jiadian01";
    public const string EFFECT_NAVI = "dakaiguanbidaohang";
    public const string EFFECT_NAVI_ACTION = "serve_play01";

    //意图
    // 意图数据
    // 举例，适用于 weatherAction
    public const string INTENT_WEATHER = "weather";
    /// <summary>
    /// Intent names. INTENT_OTHER differs from the rest: it packs several intent names into one
    /// semicolon-separated string rather than holding a single name.
    /// </summary>
    public const string INTENT_MUSIC = "music";
    public const string INTENT_MEDIA_STOP = "sys_stop";
    public const string INTENT_MEDIA_RESUME = "sys_resume";
    public const string INTENT_FM = "fm";
    public const string INTENT_NEWS = "news";
    public const string INTENT_DANCE = "bot_dance";
    public const string INTENT_REMIND = "remind";
    public const string INTENT_JOKE = "joke";
    public const string INTENT_SMART_HOME = "smarthome";
    public const string INTENT_TRANSLATE = "bot_translate";
    public const string INTENT_SOUND = "sound";
    public const string INTENT_CAR_START = "bot_car_start";
    public const string INTENT_CAR_STOP = "bot_car_stop";
    public const string INTENT_CAR_OPEN_AIR_CONDITION = "bot_car_open_air_conditioner";
    public const string INTENT_CAR_CLOSE_AIR_CONDITION = "bot_car_close_air_conditioner";
    public const string INTENT_VOLUME_DOWN = "sys_volume_turndown";
    public const string INTENT_VOLUME_UP = "sys_volume_turnup";
    public const string INTENT_NAVIGATION = "navigation";
    public const string INTENT_CHAT = "chat";
    public const string INTENT_POEM = "ancient_poem";
    public const string INTENT_PLAY_GAME = "sys_gamemode_turnon";
    public const string INTENT_OTHER = "holiday;geography;astro;science;cityinfo;almanac;stock;htwhys;chengyu;finance;";
    public const string INTENT_ENTERSCENE = "enterscene";

    //事件名
    public static string EVENT_FADE_OUT_SUCCESS = "fade_out_success";
    public static string EVENT_GOTOSTORYLINE_COMPLETE = "gotostoryline_complete";
    public static string EVENT_FADE_IN_SUCCESS = "fade_in_success";
    public static string EVENT_MODEL_LOAD_SUCCESS = "model_load_success";
    public static string EVENT_GOTOSTORYLINE_BREAK = "gotostoryline_break";

    // JS方法名
    public static string FUNCS_SENDQEVENTFROMUNITY = "sendQeventFromUnity";
    public static string FUNCS_ISHOMEFORGROUND = "isHomeForground";
    public static string FUNCS_ISSHOWFIRMEETINGVIEW = "isShowFirstMeetingView";
    public static string FUNCS_GETCURRENTSUITNAME = "getCurrentSuitName";

    /// <summary>
    /// Subtypes of an ITEM_ACTION task, numbered from zero in member order. itemActionDic maps item
    /// ids onto them.
    /// </summary>
    public enum ITEM_ACTION_SUBTYPE
    {
        NONE,
        STRAWBERRY_CAKE,
        ROSE,
        COFFEE,
        MILK_TEA,
        SUGAR,
        APPLE,
        FLOWER
    }

    /// <summary>
    /// The members after NONE follow the same order as in LONG_IDLE_TYPE, but LONG_IDLE_TYPE
    /// inserts BASIC at 1. Every shared name is therefore one higher there: MONITOR is 1 here and 2
    /// in LONG_IDLE_TYPE. Convert between the two by name or through the id dictionaries, never by
    /// casting.
    /// </summary>
    public enum ITEM_ACTION_STATE_SUBTYPE
    {
        NONE,
        MONITOR,
        DRAW,
        SOFA,
        SWITCH,
        SPEAKER,
        BOOK,
        TV,
        HUAJUAN,
        READING
    }

    /// <summary>
    /// Dance subtypes, 0 to 4. danceDic maps the ids 20102 to 20105 onto HAPPY through SEA.
    /// </summary>
    public enum DANCE_SUBTYPE
    {
        NONE,
        HAPPY,
        LOVE,
        GO,
        SEA
    }

    public enum PHONE_STATE_SUBTYPE
    {
        NONE,
        OFFLINE,
        OTHER_ERROR,
        REOCRDING
    }

    public enum SHORT_IDLE_SUBTYPE
    {
        NONE,
        SHORT_IDLE,
    }

    public enum LONG_IDLE_TYPE
    {
        NONE,
        BASIC,
        MONITOR,
        DRAW,
        SOFA,
        SWITCH,
        SPEAKER,
        BOOK,
        TV,
        HUAJUAN,
        READING
    }

    /// <summary>
    /// The values are set explicitly and are not in member order. NONE is 0, DANCE 2, ITEM 3, GIFT
    /// 4, FUNCTION 5, SCENE 6 and EFFECT 7, and no member has the value 1. The hex literals equal
    /// their decimal values.
    /// </summary>
    public enum ITEM_TYPE
    {
        NONE,
        ITEM = 0x003,
        GIFT = 0x004,
        DANCE = 0x002,
        FUNCTION = 0x005,
        SCENE = 0x006,
        EFFECT = 0x007
    }

    /// <summary>
    /// Exposed to Lua. The values are positional, running from NONE 0 up to ITEM_ACTION_STATE 12,
    /// with TERMINAL fixed at 99. Action_Type.ITEM is built from ITEM_ACTION (11), so inserting a
    /// member before it would shift that value and every number checked elsewhere.
    /// </summary>
    [LuaCallCSharp]
    public enum SPEECH_ACTION_TYPE
    {
        NONE,
        WEATHER,
        TOUCH_FEEDBACK,
        PHONE_STATE,
        TALK,
        SHORT_IDLE,
        LONG_IDLE,
        DANCE,
        ACTIVE,
        PLAY_CONTENT,
        CONTENT_CARD,
        ITEM_ACTION,
        ITEM_ACTION_STATE,
        TERMINAL = 99,
        // Older names of task types 5 and 7, kept for TouchEventListener (the Live2D touch path
        // checks the same numbers 6, 7 and 12 directly).
        IDLE = SHORT_IDLE,
        /// <summary>
        /// Aliases share their target's number, so IDLE equals SHORT_IDLE (5) and AUTO_WAKED_UP
        /// equals DANCE (7). A switch cannot list both names of one value as separate cases.
        /// </summary>
        AUTO_WAKED_UP = DANCE
    }

    public enum WEATHER_SUBTYPE
    {
        NONE,
        SUN,
        RAINY,
        HOT
    }

    /// <summary>
    /// Exposed to Lua. HEAD is 1, and so on up to UNDER_WAIST at 7.
    /// </summary>
    [LuaCallCSharp]
    public enum TOUCH_FEEDBACK_SUBTYPE
    {
        NONE,
        HEAD,
        CHEST,
        WAIST,
        LEFT_HAND,
        RIGHT_HAND,
        TAIL,
        UNDER_WAIST,
    }

    public enum TALK_SUBTYPE
    {
        NONE,
        GENERAL,
        HAPPY,
        EMOTIONAL,
        ANGRY,
        JEALOUS
    }

    /// <summary>
    /// Because NONE is 0, each CHATn has the value n. Each alias below shares its target's value,
    /// so the two names form the same key in chatDic. Enum.ToString on a shared value may return
    /// either name.
    /// </summary>
    public enum CHAT_TYPE
    {
        NONE,
        CHAT1,
        CHAT2,
        CHAT3,
        CHAT4,
        CHAT5,
        CHAT6,
        CHAT7,
        CHAT8,
        CHAT9,
        CHAT10,
        CHAT11,
        CHAT12,
        CHAT13,
        CHAT14,
        CHAT15,
        CHAT16,
        CHAT17,
        CHAT18,
        CHAT19,
        CHAT20,
        CHAT21,
        CHAT22,
        CHAT23,
        CHAT24,
        CHAT25,
        CHAT26,
        CHAT27,
        CHAT28,
        CHAT29,
        CHAT30,
        CHAT31,
        CHAT32,
        CHAT33,
        CHAT34,
        CHAT35,
        CHAT36,
        CHAT37,
        CHAT38,
        CHAT39,
        // Names of chat types by their use (see chatDic): plain chat, the two generic dances
        // (item 0), the four dances of bot 14004 and of bot 14005 (items 20102..20105), and the
        // wallpaper chats (item 50102).
        UNI_CHAT = CHAT1,
        DANCE_1_CHAT = CHAT13,
        DANCE_2_CHAT = CHAT14,
        DANCE_3_CHAT = CHAT15,
        DANCE_4_CHAT = CHAT16,
        DANCE_5_CHAT = CHAT17,
        DANCE_6_CHAT = CHAT27,
        DANCE_7_CHAT = CHAT28,
        DANCE_8_CHAT = CHAT29,
        DANCE_9_CHAT = CHAT30,
        DANCE_10_CHAT = CHAT31,
        CHAT_ITEM_19 = CHAT19,
        CHAT_ITEM_33 = CHAT33,
        CHAT_ITEM_36 = CHAT36,
        CHAT_ITEM_39 = CHAT39
    }

    //emotion speech下的气泡谈话结果subType
    public enum CHAT_EMOTION_TYPE
    {
        /// <summary>
        /// There is no NONE member, so CHAT_EMOTION_COMMON is 0 and is the default value of this
        /// enum.
        /// </summary>
        CHAT_EMOTION_COMMON,
        CHAT_EMOTION_HAPPY,
        CHAT_EMOTION_HEARTFELT,
        CHAT_EMOTION_ANGRY,
        CHAT_EMOTION_JEALOUS,
    }

    /// <summary>
    /// Role states: NONE 0, LOCK 1, USING 2, UNUSED 3.
    /// </summary>
    public enum ROLE_STATE
    {
        NONE,
        LOCK,
        USING,
        UNUSED
    }

    public enum ACTIVE_SUBTYPE
    {
        NONE,
        ACTIVE,
    }

    public enum CONTENT_CARD_SUBTYPE
    {
        NONE,
        CONTENT_CARD,
    }

    public enum RED_POINT_FROM
    {
        NONE,
        BTN_WUPIN,
        BTN_TEXIAO,
        BTN_SHOP
    }

    /// <summary>
    /// App deep links. They differ only in the page query value.
    /// </summary>
    public static string JUMP_TASK = "uniavatar://AvatarAva?page=mission_center";
    public static string JUMP_GAME = "uniavatar://AvatarAva?page=flutter_battle_push";

    public static string JUMP_ORDERLIST = "uniavatar://AvatarAva?page=order_list";
    // 界面侧滑按钮保存设置key常量
    public static string KEY_CONFIG_SETTING_ROLES = "robotRolesInfo";
    // 界面侧滑按钮保存设置key常量
    public static string KEY_CONFIG_SETTING_ABILITY = "robotAbilityInfo";
    /// <summary>
    /// Touch name for the chest, separate from the collider name CHEST.
    /// </summary>
    public static string SNK_TOUCH_CHEST = "touch_chest";
    public static string TEXT_ROLE_USING = "使用中";
    public static string TEXT_ROLE_UNUSED = "使用";
    public static string TEXT_ABILITY_MORE = "更多";
    /// <summary>
    /// Keys run from 40102 to 40108. FU_DAI (40101) is not a key, so the indexer throws
    /// KeyNotFoundException for it, while TryGetValue returns false.
    /// </summary>
    public static Dictionary<int, ITEM_ACTION_SUBTYPE> itemActionDic = new Dictionary<int, ITEM_ACTION_SUBTYPE>()
    {
        {40102 , ITEM_ACTION_SUBTYPE.ROSE},
        { 40103, ITEM_ACTION_SUBTYPE.MILK_TEA},
        { 40104, ITEM_ACTION_SUBTYPE.COFFEE},
        { 40105, ITEM_ACTION_SUBTYPE.STRAWBERRY_CAKE},
        { 40106, ITEM_ACTION_SUBTYPE.SUGAR},
        { 40107, ITEM_ACTION_SUBTYPE.APPLE},
        { 40108, ITEM_ACTION_SUBTYPE.FLOWER}
    };
    /// <summary>
    /// Uses the same nine ids as longIdleDic. The ids 30108 and 30109 are absent from both.
    /// </summary>
    public static Dictionary<int, ITEM_ACTION_STATE_SUBTYPE> itemActionStateDic = new Dictionary<int, ITEM_ACTION_STATE_SUBTYPE>()
    {
        {30101, ITEM_ACTION_STATE_SUBTYPE.BOOK },
        {30102, ITEM_ACTION_STATE_SUBTYPE.DRAW },
        {30103, ITEM_ACTION_STATE_SUBTYPE.SOFA },
        {30104, ITEM_ACTION_STATE_SUBTYPE.MONITOR },
        {30105, ITEM_ACTION_STATE_SUBTYPE.SWITCH },
        {30106, ITEM_ACTION_STATE_SUBTYPE.SPEAKER },
        {30107, ITEM_ACTION_STATE_SUBTYPE.TV },
        {30110, ITEM_ACTION_STATE_SUBTYPE.HUAJUAN },
        {30111, ITEM_ACTION_STATE_SUBTYPE.READING }
    };
    public static Dictionary<int, DANCE_SUBTYPE> danceDic = new Dictionary<int, DANCE_SUBTYPE>()
    {
        {20102, DANCE_SUBTYPE.HAPPY },
        { 20103, DANCE_SUBTYPE.LOVE },
        { 20104, DANCE_SUBTYPE.GO },
        { 20105, DANCE_SUBTYPE.SEA }
    };
    /// <summary>
    /// Maps an item id to its long-idle type. For example, 30103 gives SOFA, the id also named
    /// ITEM_SAFA.
    /// </summary>
    public static Dictionary<int, LONG_IDLE_TYPE> longIdleDic = new Dictionary<int, LONG_IDLE_TYPE>()
    {
        {30101, LONG_IDLE_TYPE.BOOK },
        {30102, LONG_IDLE_TYPE.DRAW },
        {30103, LONG_IDLE_TYPE.SOFA },
        {30104, LONG_IDLE_TYPE.MONITOR },
        {30105, LONG_IDLE_TYPE.SWITCH },
        {30106, LONG_IDLE_TYPE.SPEAKER },
        {30107, LONG_IDLE_TYPE.TV },
        {30110, LONG_IDLE_TYPE.HUAJUAN },
        {30111, LONG_IDLE_TYPE.READING }
    };
    /// <summary>
    /// The exact inverse of longIdleDic. Adding a long-idle item means adding it to both
    /// dictionaries, or lookups in one direction will miss it.
    /// </summary>
    public static Dictionary<LONG_IDLE_TYPE, int> longIdleItemDic = new Dictionary<LONG_IDLE_TYPE, int>()
    {
        {LONG_IDLE_TYPE.BOOK, 30101 },
        {LONG_IDLE_TYPE.DRAW, 30102 },
        {LONG_IDLE_TYPE.SOFA, 30103 },
        {LONG_IDLE_TYPE.MONITOR, 30104 },
        {LONG_IDLE_TYPE.SWITCH, 30105 },
        {LONG_IDLE_TYPE.SPEAKER, 30106 },
        {LONG_IDLE_TYPE.TV, 30107 },
        {LONG_IDLE_TYPE.HUAJUAN, 30110 },
        {LONG_IDLE_TYPE.READING, 30111 }
    };

    /// <summary>
    /// Maps a chat type to an item id. CHAT1 to CHAT5 map to -1, and CHAT13 and CHAT27 map to 0.
    /// Example: DANCE_2_CHAT is CHAT14, which gives 20102, and danceDic maps that to HAPPY. Several
    /// chat types share one id, such as CHAT6 and CHAT20, which both give 30101.
    /// </summary>
    public static Dictionary<CHAT_TYPE, int> chatDic = new Dictionary<CHAT_TYPE, int>()
    {
        {CHAT_TYPE.CHAT1, -1 },
        {CHAT_TYPE.CHAT2, -1 },
        {CHAT_TYPE.CHAT3, -1 },
        {CHAT_TYPE.CHAT4, -1 },
        {CHAT_TYPE.CHAT5, -1 },
        {CHAT_TYPE.CHAT6, 30101 },
        {CHAT_TYPE.CHAT7, 30102 },
        {CHAT_TYPE.CHAT8, 30103 },
        {CHAT_TYPE.CHAT9, 30104 },
        {CHAT_TYPE.CHAT10, 30105 },
        {CHAT_TYPE.CHAT11, 30106 },
        {CHAT_TYPE.CHAT12, 30107 },
        {CHAT_TYPE.CHAT13, 0 },
        {CHAT_TYPE.CHAT14, 20102 },
        {CHAT_TYPE.CHAT15, 20103 },
        {CHAT_TYPE.CHAT16, 20104 },
        {CHAT_TYPE.CHAT17, 20105 },
        {CHAT_TYPE.CHAT18, 50101 },
        {CHAT_TYPE.CHAT19, 50102 },
        {CHAT_TYPE.CHAT20, 30101 },
        {CHAT_TYPE.CHAT21, 30102 },
        {CHAT_TYPE.CHAT22, 30103 },
        {CHAT_TYPE.CHAT23, 30104 },
        {CHAT_TYPE.CHAT24, 30105 },
        {CHAT_TYPE.CHAT25, 30106 },
        {CHAT_TYPE.CHAT26, 30107 },
        {CHAT_TYPE.CHAT27, 0 },
        {CHAT_TYPE.CHAT28, 20102 },
        {CHAT_TYPE.CHAT29, 20103 },
        {CHAT_TYPE.CHAT30, 20104 },
        {CHAT_TYPE.CHAT31, 20105 },
        {CHAT_TYPE.CHAT32, 50101 },
        {CHAT_TYPE.CHAT33, 50102 },
        {CHAT_TYPE.CHAT34, 30110 },
        {CHAT_TYPE.CHAT35, 50101 },
        {CHAT_TYPE.CHAT36, 50102 },
        {CHAT_TYPE.CHAT37, 30111 },
        {CHAT_TYPE.CHAT38, 50101 },
        {CHAT_TYPE.CHAT39, 50102 }

    };

    // Dance item ids.
    public const int ITEM_ID_20102 = 20102;
    /// <summary>
    /// These equal the danceDic keys and the dance item ids in chatDic.
    /// </summary>
    public const int ITEM_ID_20103 = 20103;
    public const int ITEM_ID_20104 = 20104;
    public const int ITEM_ID_20105 = 20105;

    /// <summary>
    /// Name of the Live2D drawable that counts as the chest; the same name as the 3D chest collider.
    /// </summary>
    public const string ZENNEMEX_TOUCH_CHEST = CHEST;

    /// <summary>
    /// Condition-weight ids (keys of TTSSpeechCacheManager's weight map, 1 to 11).
    /// </summary>
    public enum JsonEvent
    {
        /// <summary>
        /// HELLO is fixed at 1 and each later member adds one, so TOUCH_LEG is 11. Inserting a
        /// member would renumber every key after it.
        /// </summary>
        HELLO = 1,
        ALARM,
        TOUCH_HOT,
        TOUCH_HOT_HEAD,
        TOUCH_HOT_ARM,
        TOUCH_HOT_LEG,
        TOUCH,
        TOUCH_HEAD,
        TOUCH_ARM,
        TOUCH_STOMACH,
        TOUCH_LEG
    }

    /// <summary>
    /// Default condition keys that SACondition fills: 4, 5 (mood) and 6, so that a condition whose
    /// sender sets only the type and part still holds every key a speech strategy is matched on.
    /// </summary>
    public enum COND_TYPE
    {
        /// <summary>
        /// The values are fixed at 4 to 6, so the order of the members does not matter.
        /// </summary>
        COND_TYPE_SELECT_CITY = 4,
        COND_TYPE_MOODVALUE = 5,
        COND_TYPE_TEACH = 6
    }

    public enum COND_MOOD_TYPE
    {
        /// <summary>
        /// The idle mood is the value 0.
        /// </summary>
        COND_MOOD_IDLE = 0
    }

    /// <summary>
    /// Condition keys of an item action: key 1 is the task type, key 2 the item's action.
    /// </summary>
    public enum Action_Cond_Key
    {
        /// <summary>
        /// Keys 1 and 2 are fixed explicitly.
        /// </summary>
        ACTION_TYPE = 1,
        ITEM_ID = 2
    }

    public enum Action_Type
    {
        /// <summary>
        /// Evaluates to 11, the value of SPEECH_ACTION_TYPE.ITEM_ACTION.
        /// </summary>
        ITEM = (int)SPEECH_ACTION_TYPE.ITEM_ACTION
    }

    /// <summary>
    /// Report types of touches on the avatar (jce.EUserActionType values).
    /// </summary>
    public enum USER_REPORT_TYPE
    {
        /// <summary>
        /// Each value is copied from jce.EUserActionType through an int cast, so the two enums can
        /// be cast to each other.
        /// </summary>
        atWAIST = (int)jce.EUserActionType.E_USER_ACTION_TYPE_APP_PRURITUS_DAJI,
        atHAND = (int)jce.EUserActionType.E_USER_ACTION_TYPE_APP_TOUCH_DAJI_HAND,
        atHEAD = (int)jce.EUserActionType.E_USER_ACTION_TYPE_APP_TOUCH_DAJI_HEAD,
        atTAIL = (int)jce.EUserActionType.E_USER_ACTION_TYPE_APP_TOUCH_DAJI_TAIL
    }

    /// <summary>
    /// Item ids. ROSE (40102) is an itemActionDic key and ITEM_SAFA (30103) is the SOFA key in the
    /// long-idle maps. DANCE_SHOE (20101) is not a danceDic key. WALLPAPER_ID and DESKTOP_DAJI are
    /// the 50102 and 50101 values found in chatDic.
    /// </summary>
    public const int NO_EFFECT_ID = 70000;
    public const int WALLPAPER_ID = 50102;
    public const int FU_DAI = 40101;
    public const int ROSE = 40102;
    public const int DANCE_SHOE = 20101;
    public const int DESKTOP_DAJI = 50101;
    public const int ITEM_SAFA = 30103;
    /// <summary>
    /// Single-character weather words.
    /// </summary>
    public const string SUN = "晴";
    public const string CLOUD = "云";
    public const string RAINY = "雨";
    public const string SNOW = "雪";
    public const string HAZE = "霾";
    /// <summary>
    /// Hex color strings in the form GetColorStrStart takes.
    /// </summary>
    public const string COLOR_YELLOW = "#C59F00";
    public const string COLOR_YELLOW2 = "#FED836";

    /// <summary>
    /// Holds only the last page passed to SetBeconSourcePage. It stays empty until the first call,
    /// and each later call overwrites it.
    /// </summary>
    private static string BECON_SOURCE_PAGE = string.Empty; // beacon来源

    public static void SetBeconSourcePage(string page)
    {
        BECON_SOURCE_PAGE = page;
        LogUtils.d("----set becon source page--------" + page);
    }

    public static string GetBeconSourcePage()
    {
        // Logs and returns the stored value without clearing it, so repeated calls return the same
        // page.
        LogUtils.d("---GetBeconSourcePage------" + BECON_SOURCE_PAGE);
        return BECON_SOURCE_PAGE;
    }

    public static string PAGE_APP = "homepage";
    public static string PAGE_CHARACTER_LOADING = "Avatar_loading";
    public static string PAGE_CHARACTER = "Avatar";
    public static string PAGE_CHARACTER_STORE = "Avatar_market";
    public static string PAGE_CHARACTER_INTIMACY = "Avatar_intimacy";
    public static string PAGE_CHARACTER_SCORE = "Avatar_coin";
    public static string PAGE_CHARACTER_SHOP = "Avatar_shop";

    public static string GetColorStrStart(string colorStr)
    {
        // Opens a Unity rich-text color tag, to be closed with GetColorStrEnd. For example,
        // COLOR_YELLOW gives "<color=#C59F00>".
        string c = "<color=" + colorStr + ">";
        return c;
    }

    public static string GetColorStrEnd()
    {
        return "</color>";
    }

    public static string GetFontSizeStrStart(int fontSize)
    {
        // The int is converted through string concatenation, so 24 gives "<size=24>". Close the
        // tag with GetFontSizeStrEnd.
        string c = "<size=" + fontSize + ">";
        return c;
    }

    public static string GetFontSizeStrEnd()
    {
        return "</size>";
    }

    /// <summary>
    /// Shared playback state, readable and writable by any caller.
    /// </summary>
    public static bool isStopByMySelf = false; // true 表示用户手动停止
    public static bool isCanNext = false;
    public static string cacheURL = string.Empty;
    /// <summary>
    /// 记录第一次分数
    /// </summary>
    public static int FirstScore = 0;
    /// <summary>
    /// FirstScore and HistoryScore both start at 0.
    /// </summary>
    public static int HistoryScore = 0;
    public static bool EnterUniAvatar = false; //uniavatar进入为true，activity关闭为false，场景不销毁

    // 设置Android解压后的路径
    public static void SetAndroidAbAssetPathByPlanC(string path)
    {
        // Replaces only the prefab path; the root and zip paths stay as they were. A later
        // SetAndroidAbAssetPath call overwrites this value, so this call has to come after it to
        // take effect.
        ANDROID_AB_PREFAB_ASSETS_PATH = path;
    }

    //android AB资源 根路径
    public static void SetAndroidAbAssetPath(string path)
    {
        // The root path is stored first because the next two lines build on it. For example,
        // "/data/x" gives "/data/x/prefab" and "/data/x/zip".
        ANDROID_AB_ASSETS_PATH = path;
        ANDROID_AB_PREFAB_ASSETS_PATH = ANDROID_AB_ASSETS_PATH + "/prefab";
        ANDROID_ZIP_PATH = ANDROID_AB_ASSETS_PATH + "/zip";
    }

    // 获取Android AB资源根路径
    public static string GetAndroidAbAssetPath()
    {
        // Returns the root path, which is "/sdcard" until SetAndroidAbAssetPath is called.
        return ANDROID_AB_ASSETS_PATH;
    }

    //动态拼接db
    public static string GetDbFullPath()
    {
        // Reads the root path at the moment of the call and appends DB_PATH. With the default root
        // this gives "/sdcard/uniavatar.db".
        string path = string.Format("{0}{1}", GetAndroidAbAssetPath(), DB_PATH);
        return path;
    }


    public static string LOCAL_DB_PATH = string.Empty;

    public static bool CheckListIsEqual(ArrayList arrayList1, ArrayList arrayList2)
    {
        // Compares the lists without regard to order: the counts must match, and each item of the
        // first list must be found in the second. Contains uses Equals, so boxed ints compare by
        // value. For example, [1,2] and [2,1] give true. A null argument throws
        // NullReferenceException at this Count call.
        if (arrayList1.Count != arrayList2.Count)
            return false;
        // Checking each item is a linear search inside a loop, so the cost grows with the product
        // of the two list sizes.
        for (int i = 0; i < arrayList1.Count; i++)
            if (!arrayList2.Contains(arrayList1[i]))
                return false;
        // Two empty lists are considered equal.
        return true;
    }

    /// <summary>
    /// A shared, untyped list of bound robots, readable and changeable from anywhere.
    /// </summary>
    public static ArrayList BIND_ROBOT_LIST = new ArrayList();

    public static void CanGoToLongIdle(bool flag, string source)
    {
        // Sends the flag and the caller's source label to the shared EventDispatcher under the
        // name "on_can_go_long_idle".
        EventDispatcher.Instance.Dispatch("on_can_go_long_idle", flag, source);
    }

    public static long CurrMillis()
    {
        // DateTime.UtcNow is UTC, so the result is Unix epoch milliseconds regardless of the
        // local time zone. Ticks are 100 ns units, so dividing by 10000 gives milliseconds.
        long ticks = System.DateTime.UtcNow.Ticks;
        // The epoch value has DateTimeKind Unspecified. Only its Ticks are used, so the kind does
        // not change the result.
        System.DateTime dtFrom = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
        // Integer division drops any remainder below one millisecond. For example, 15000 ticks
        // becomes 1 ms.
        long currentMillis = (ticks - dtFrom.Ticks) / 10000;
        return currentMillis;
    }
}
