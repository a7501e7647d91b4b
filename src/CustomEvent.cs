/// <summary>
/// 自定义事件类
/// 所有事件，在这里声明
/// </summary>
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class CustomEvent
{
    /// <summary>
    /// Each constant is an event key for EventDispatcher, whose Dictionary&lt;string, Delegate&gt;
    /// matches keys exactly and case-sensitively, so listener and dispatcher must use the same
    /// string. Using these constants guarantees that. As const values they are copied into every
    /// compiled caller, so changing a value means rebuilding the code that uses it. The class is
    /// marked for XLua, so Lua scripts can read the constants by name, and renaming one affects
    /// those scripts even when the C# still compiles.
    /// </summary>
    public const string NETWORK_OR_SERVER_ERROR = "network_or_server_error";
    public const string CENTER_OBJECT = "center_object";
    public const string STOP_DOWMLOAD = "stop_download";
    /// <summary>
    /// UPDATE_BOTID ("update_botId") and ON_UPDATE_BOTID ("on_update_botId") are two separate keys;
    /// a listener on one never hears dispatches on the other.
    /// </summary>
    public const string UPDATE_BOTID = "update_botId";
    public const string ON_RES_SIZE_PROGRESS = "on_res_size_progress";
    public const string ON_RES_PROGRESS = "on_res_progress";
    public const string ON_RES_COMPLETE = "on_res_complete";
    public const string ON_CHARACTER_COMPLETE = "on_character_complete";
    public const string ON_ALL_CHARACTER_COMPLETE = "on_all_character_complete";
    public const string ON_CLICK_RECORD_BTN = "on_click_record_btn";
    public const string ON_FINISH_M4A_AUDIO = "on_finish_m4a_audio";

    public const string ON_ALL_AUDIO_PLAY_COMPLETE = "on_all_audio_play_complete";

    public const string ON_MOVE_CHATACTER = "on_move_character";

    //on_tts_complete
    public const string ON_TTS_COMPLETE = "on_tts_complete";

    //第一个远场唤醒词
    public const string ON_WAKE_UP = "on_wake_up";

    //意图回响意图
    public const string ON_INTENT = "on_intent";

    //自动开启asr 流程
    public const string ON_START_ASR = "on_start_asr";

    public const string ON_AVATAR_LOAD_FINISH = "on_avatar_load_finish";

    //返回待机
    public const string ON_BACK_TO_IDLE = "on_back_to_idle";

    public const string ON_CONTINUE_MUSIC_OR_OTHERS = "on_continue_music_or_others";

    public const string ON_POWER_OFF = "on_power_off";

    public const string ON_STOP_TTS = "on_stop_tts";

    /// <summary>
    /// Unlike most keys here, this value has no "on_" prefix; listeners must use "change_avatar"
    /// exactly.
    /// </summary>
    public const string ON_AVATAR_CHANGE_MSG = "change_avatar";

    //ON_ASR_SUCCESS
    public const string ON_ASR_SUCCESS = "on_asr_success";

    //ON_ASR_FAIL
    public const string ON_ASR_FAIL = "on_asr_fail";

    //ON_ASR_SILENT_TIMEOUT
    public const string ON_ASR_SILENT_TIMEOUT = "on_asr_silent_timeout";

    public const string ON_ASR_TOTAL_TIMEOUT = "on_asr_total_timeout";

    //ON_ASR_STOP_RECORD
    public const string ON_ASR_STOP_RECORD = "on_asr_stop_record";

    //ON_ASR_FINISH
    public const string ON_ASR_FINISH = "on_asr_finish";

    //ON_LIP_DATA
    public const string ON_LIP_DATA = "on_lip_data";

    //ON_START_PLAY_LIP
    public const string ON_START_PLAY_LIP = "on_start_play_lip";

    public const string ON_HIDE_VOICE_EFFECT = "on_hide_voice_effect";

    public const string ON_GET_RES = "on_get_res";

    public const string ON_GET_ROLE_INFO = "on_get_role_info";
    public const string ON_GET_ABILITY_INFO = "on_get_ability_info";
    public const string ON_GET_ROLE_DETAIL_INFO = "on_get_role_detail_info";

    public const string ON_START_UNITY_BY_CLICK = "on_start_unity_by_click";

    public const string ON_ANIMATION_START = "on_animation_start";
    public const string ON_ANIMATION_END = "on_animation_end";

    /// <summary>
    /// This key and the two below start with a capital "O"; since lookup is case-sensitive,
    /// "on_app_pause" would be a different event.
    /// </summary>
    public const string ON_APP_PAUSE = "On_app_pause";

    public const string ON_LOAD_SCENE_PROGRESS = "On_load_scene_progress";

    /// <summary>
    /// ON_NETWORK_ERROR, NETWORK_OR_SERVER_ERROR and ON_OFFLINE_OR_NETWORK_ERROR hold three
    /// different strings, so each one reaches only the listeners registered under that exact
    /// constant.
    /// </summary>
    public const string ON_NETWORK_ERROR = "On_network_error";

    //购买道具消息
    public const string ON_BUY_PROP = "on_buy_prop";

    public const string ON_USE_PROP = "on_use_prop";

    public const string ON_HIDE_SCENE_UI = "on_hide_scene_ui";
    public const string ON_UPDATE_ACCOUNT_INFO = "on_update_account_info";
    public const string ON_UPDATE_SINGLE_ITEM = "on_update_single_item";
    public const string ON_UPDATE_BOTID = "on_update_botId";
    public const string ON_CLICK_BLANK = "on_click_blank";
    public const string ON_SWITCH_PANEL = "on_switch_panel";

    public const string ON_HIDE_SHOP = "on_hide_shop";
    public const string ON_DANCE = "on_dance";

    public const string ON_CLICK_STOP_RECORD = "on_click_stop_record";

    public const string ON_SHOW_SHOP_BTN = "on_show_shop_btn";

    public const string ON_CLICK_EXIT = "on_click_exit";

    public const string ON_CAN_GO_LONGIDLE = "on_can_go_long_idle";

    public const string ON_SET_TOGGLE = "on_set_toggle";

    public const string ON_STOP_MP3 = "on_stop_mp3";

    public const string ON_HIDE_TOUCH = "on_hide_touch";

    //tts+mp3全部完成
    public const string ON_TTS_MP3_COMPLETE = "on_tts_mp3_complete";

    public const string ON_RESET_SHOP_TAB = "on_reset_shop_tab";

    public const string ON_GUIDE = "on_guide";
    public const string ON_SHOP_GUIDE = "on_shop_guide";
    public const string ON_SCREEN_STATE_CHANGED = "on_screen_state_changed";
    public const string ON_FINISH_GUIDE = "on_finish_guide";
    public const string ON_SHOW_LOADING = "on_show_loading";
    public const string ON_SHOW_FIRST_SCORE_PANEL = "on_show_first_score_panel";

    /// <summary>
    /// ON_GUIDE_FIRST, ON_GUIDE_NEXT, ON_GUIDE_SECOND and ON_GUIDE_THIRD are four independent keys;
    /// nothing here orders them, so any sequence is up to the code that dispatches them.
    /// </summary>
    public const string ON_GUIDE_FIRST = "on_guide_first";
    public const string ON_GUIDE_NEXT = "on_guide_next";

    public const string AVATAR_ROLLBACK = "avatar_rollback";
    /// <summary>
    /// The value is "usr_login", not the constant's name in lower case; ON_LOGIN_SUCCESS further
    /// down is a separate key.
    /// </summary>
    public const string USER_LOGIN = "usr_login";

    //on_network_change
    public const string ON_NETWORK_CHANGE = "on_network_change";

    public const string ON_GET_RES_ERROR = "on_get_res_error";

    public const string ON_UPDATE_SCORE = "on_update_score";
    public const string ON_DOWNLOAD_ERROR = "on_download_error";
    public const string ON_LOGIN_SUCCESS = "on_login_success";
    public const string ON_RECORD_ANIM_SHOW = "on_record_anim_show";
    public const string ON_SHOP_SHOW = "on_shop_show";

    public const string ON_AVATAR_LOAD_ANIM_FINISH = "on_avatar_load_anim_finish";

    public const string ON_ITEM_REDPOINT = "on_item_redpoint";

    public const string ON_LUA_TEST = "on_lua_test";

    //on_offline_or_network_error
    public const string ON_OFFLINE_OR_NETWORK_ERROR = "on_offline_or_network_error";

    //on_switch_robot
    public const string ON_SWITCH_ROBOT = "on_switch_robot";

    //on_continue_record
    public const string ON_CONTINUE_RECORD = "on_continue_record";

    //on_back_disable
    public const string ON_BACK_DISABLE = "on_back_disable";

    /// <summary>
    /// Distinct from ON_START_ASR: its value adds "_for_ios", so listeners for the plain start-ASR
    /// event do not receive it.
    /// </summary>
    public const string ON_START_ASR_IOS = "on_start_asr_for_ios";

    public const string ON_RESP_NULL = "on_resp_null";

    //ON_LOAD_SCENE_FINISH
    public const string ON_LOAD_SCENE_FINISH = "on_load_scene_finish";

    public const string ON_CHANGE_ROLE_FROM_ANDROID = "on_change_role_from_android";

    public const string ON_SET_SCENE_EFFECT_SUCCESS = "on_set_scene_effect_success";

    public const string ON_CHANGE_SCENE_MODEL = "on_change_scene_model";
    public const string ON_TOGGLE_STATE = "on_toggle_state";
    public const string ON_CLOSE_PANEL = "on_close_panel";
    public const string ON_OPEN_SHOP = "on_open_shop";

    /// <summary>
    /// The value keeps the capital "D" of "live2D", and listeners must match that case.
    /// </summary>
    public const string ON_TOUCH_LIVE2D = "on_touch_live2D";

    public const string ON_UPDATE_ITEM_SELECTED = "on_update_item_selected";

    public const string ON_UPDATE_ABILITY_RED_POINT = "on_update_ability_red_point";

    public const string ON_HIDE_ALL_SCENE_UI = "on_hide_all_scene_ui";

    public const string ON_SET_WALL_PAPER = "on_set_wall_paper";

    public const string ON_GUIDE_SECOND = "on_guide_second";

    public const string ON_GUIDE_THIRD = "on_guide_third";

    /// <summary>
    /// Give any new key a value not used above, because two constants with the same string would
    /// share one listener list in EventDispatcher; each value in the class is distinct.
    /// </summary>
    public const string ON_LOAD_IMG_FROM_CACHE_OR_WWW = "on_load_img_from_cache_or_www";
}
