#if USE_UNI_LUA
using LuaAPI = UniLua.Lua;
using LuaDLL = UniLua.Lua;
using RealStatePtr = UniLua.ILuaState;
using LuaCSFunction = UniLua.CSharpFunctionDelegate;
#else
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;
#endif



namespace XLua.CSObjectWrap
{
    using Utils = XLua.Utils;
    public class CustomEventWrap
    {
        public static void __Register(RealStatePtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(CustomEvent);
			Utils.BeginObjectRegister(type, L, translator, 0, 0, 0, 0, -1);
			
			Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);

            Utils.BeginClassRegister(type, L, __CreateInstance, 103, 0, 0);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "NETWORK_OR_SERVER_ERROR", CustomEvent.NETWORK_OR_SERVER_ERROR);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "CENTER_OBJECT", CustomEvent.CENTER_OBJECT);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "STOP_DOWMLOAD", CustomEvent.STOP_DOWMLOAD);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "UPDATE_BOTID", CustomEvent.UPDATE_BOTID);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_RES_SIZE_PROGRESS", CustomEvent.ON_RES_SIZE_PROGRESS);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_RES_PROGRESS", CustomEvent.ON_RES_PROGRESS);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_RES_COMPLETE", CustomEvent.ON_RES_COMPLETE);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_CHARACTER_COMPLETE", CustomEvent.ON_CHARACTER_COMPLETE);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_ALL_CHARACTER_COMPLETE", CustomEvent.ON_ALL_CHARACTER_COMPLETE);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_CLICK_RECORD_BTN", CustomEvent.ON_CLICK_RECORD_BTN);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_FINISH_M4A_AUDIO", CustomEvent.ON_FINISH_M4A_AUDIO);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_ALL_AUDIO_PLAY_COMPLETE", CustomEvent.ON_ALL_AUDIO_PLAY_COMPLETE);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_MOVE_CHATACTER", CustomEvent.ON_MOVE_CHATACTER);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_TTS_COMPLETE", CustomEvent.ON_TTS_COMPLETE);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_WAKE_UP", CustomEvent.ON_WAKE_UP);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_INTENT", CustomEvent.ON_INTENT);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_START_ASR", CustomEvent.ON_START_ASR);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_AVATAR_LOAD_FINISH", CustomEvent.ON_AVATAR_LOAD_FINISH);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_BACK_TO_IDLE", CustomEvent.ON_BACK_TO_IDLE);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_CONTINUE_MUSIC_OR_OTHERS", CustomEvent.ON_CONTINUE_MUSIC_OR_OTHERS);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_POWER_OFF", CustomEvent.ON_POWER_OFF);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_STOP_TTS", CustomEvent.ON_STOP_TTS);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_AVATAR_CHANGE_MSG", CustomEvent.ON_AVATAR_CHANGE_MSG);
            //ASR识别结果
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_ASR_SUCCESS", CustomEvent.ON_ASR_SUCCESS);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_ASR_FAIL", CustomEvent.ON_ASR_FAIL);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_ASR_SILENT_TIMEOUT", CustomEvent.ON_ASR_SILENT_TIMEOUT);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_ASR_TOTAL_TIMEOUT", CustomEvent.ON_ASR_TOTAL_TIMEOUT);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_ASR_STOP_RECORD", CustomEvent.ON_ASR_STOP_RECORD);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_ASR_FINISH", CustomEvent.ON_ASR_FINISH);

            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_LIP_DATA", CustomEvent.ON_LIP_DATA);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_START_PLAY_LIP", CustomEvent.ON_START_PLAY_LIP);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_HIDE_VOICE_EFFECT", CustomEvent.ON_HIDE_VOICE_EFFECT);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_GET_RES", CustomEvent.ON_GET_RES);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_GET_ROLE_INFO", CustomEvent.ON_GET_ROLE_INFO);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_GET_ABILITY_INFO", CustomEvent.ON_GET_ABILITY_INFO);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_GET_ROLE_DETAIL_INFO", CustomEvent.ON_GET_ROLE_DETAIL_INFO);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_START_UNITY_BY_CLICK", CustomEvent.ON_START_UNITY_BY_CLICK);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_ANIMATION_START", CustomEvent.ON_ANIMATION_START);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_ANIMATION_END", CustomEvent.ON_ANIMATION_END);
            //app pasue
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_APP_PAUSE", CustomEvent.ON_APP_PAUSE);
            //显示进度条
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_LOAD_SCENE_PROGRESS", CustomEvent.ON_LOAD_SCENE_PROGRESS);
            //网络错误
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_NETWORK_ERROR", CustomEvent.ON_NETWORK_ERROR);

            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_BUY_PROP", CustomEvent.ON_BUY_PROP);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_USE_PROP", CustomEvent.ON_USE_PROP);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_HIDE_SCENE_UI", CustomEvent.ON_HIDE_SCENE_UI);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_UPDATE_ACCOUNT_INFO", CustomEvent.ON_UPDATE_ACCOUNT_INFO);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_UPDATE_SINGLE_ITEM", CustomEvent.ON_UPDATE_SINGLE_ITEM);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_UPDATE_BOTID", CustomEvent.ON_UPDATE_BOTID);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_CLICK_BLANK", CustomEvent.ON_CLICK_BLANK);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_SWITCH_PANEL", CustomEvent.ON_SWITCH_PANEL);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_HIDE_SHOP", CustomEvent.ON_HIDE_SHOP);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_DANCE", CustomEvent.ON_DANCE);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_CLICK_STOP_RECORD", CustomEvent.ON_CLICK_STOP_RECORD);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_SHOW_SHOP_BTN", CustomEvent.ON_SHOW_SHOP_BTN);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_CLICK_EXIT", CustomEvent.ON_CLICK_EXIT);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_CAN_GO_LONGIDLE", CustomEvent.ON_CAN_GO_LONGIDLE);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_SET_TOGGLE", CustomEvent.ON_SET_TOGGLE);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_STOP_MP3", CustomEvent.ON_STOP_MP3);
            //隐藏触摸
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_HIDE_TOUCH", CustomEvent.ON_HIDE_TOUCH);
            //tts播放mp3
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_TTS_MP3_COMPLETE", CustomEvent.ON_TTS_MP3_COMPLETE);

            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_RESET_SHOP_TAB", CustomEvent.ON_RESET_SHOP_TAB);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_GUIDE", CustomEvent.ON_GUIDE);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_SHOP_GUIDE", CustomEvent.ON_SHOP_GUIDE);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_SCREEN_STATE_CHANGED", CustomEvent.ON_SCREEN_STATE_CHANGED);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_FINISH_GUIDE", CustomEvent.ON_FINISH_GUIDE);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_SHOW_LOADING", CustomEvent.ON_SHOW_LOADING);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_SHOW_FIRST_SCORE_PANEL", CustomEvent.ON_SHOW_FIRST_SCORE_PANEL);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_GUIDE_FIRST", CustomEvent.ON_GUIDE_FIRST);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_GUIDE_NEXT", CustomEvent.ON_GUIDE_NEXT);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "AVATAR_ROLLBACK", CustomEvent.AVATAR_ROLLBACK);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "USER_LOGIN", CustomEvent.USER_LOGIN);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_NETWORK_CHANGE", CustomEvent.ON_NETWORK_CHANGE);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_GET_RES_ERROR", CustomEvent.ON_GET_RES_ERROR);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_UPDATE_SCORE", CustomEvent.ON_UPDATE_SCORE);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_DOWNLOAD_ERROR", CustomEvent.ON_DOWNLOAD_ERROR);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_LOGIN_SUCCESS", CustomEvent.ON_LOGIN_SUCCESS);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_RECORD_ANIM_SHOW", CustomEvent.ON_RECORD_ANIM_SHOW);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_SHOP_SHOW", CustomEvent.ON_SHOP_SHOW);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_AVATAR_LOAD_ANIM_FINISH", CustomEvent.ON_AVATAR_LOAD_ANIM_FINISH);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_ITEM_REDPOINT", CustomEvent.ON_ITEM_REDPOINT);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_LUA_TEST", CustomEvent.ON_LUA_TEST);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_OFFLINE_OR_NETWORK_ERROR", CustomEvent.ON_OFFLINE_OR_NETWORK_ERROR);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_SWITCH_ROBOT", CustomEvent.ON_SWITCH_ROBOT);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_CONTINUE_RECORD", CustomEvent.ON_CONTINUE_RECORD);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_BACK_DISABLE", CustomEvent.ON_BACK_DISABLE);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_START_ASR_IOS", CustomEvent.ON_START_ASR_IOS);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_RESP_NULL", CustomEvent.ON_RESP_NULL);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_LOAD_SCENE_FINISH", CustomEvent.ON_LOAD_SCENE_FINISH);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_CHANGE_ROLE_FROM_ANDROID", CustomEvent.ON_CHANGE_ROLE_FROM_ANDROID);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_SET_SCENE_EFFECT_SUCCESS", CustomEvent.ON_SET_SCENE_EFFECT_SUCCESS);

            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_CHANGE_SCENE_MODEL", CustomEvent.ON_CHANGE_SCENE_MODEL);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_TOGGLE_STATE", CustomEvent.ON_TOGGLE_STATE);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_CLOSE_PANEL", CustomEvent.ON_CLOSE_PANEL);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_OPEN_SHOP", CustomEvent.ON_OPEN_SHOP);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_TOUCH_LIVE2D", CustomEvent.ON_TOUCH_LIVE2D);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_UPDATE_ITEM_SELECTED", CustomEvent.ON_UPDATE_ITEM_SELECTED);

            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_UPDATE_ABILITY_RED_POINT", CustomEvent.ON_UPDATE_ABILITY_RED_POINT);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_HIDE_ALL_SCENE_UI", CustomEvent.ON_HIDE_ALL_SCENE_UI);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_SET_WALL_PAPER", CustomEvent.ON_SET_WALL_PAPER);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_GUIDE_SECOND", CustomEvent.ON_GUIDE_SECOND);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_GUIDE_THIRD", CustomEvent.ON_GUIDE_THIRD);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ON_LOAD_IMG_FROM_CACHE_OR_WWW", CustomEvent.ON_LOAD_IMG_FROM_CACHE_OR_WWW);

			
			
            Utils.EndClassRegister(type, L, translator);
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                if(LuaAPI.lua_gettop(L) == 1)
                {
                    
                    CustomEvent gen_ret = new CustomEvent();
                    translator.Push(L, gen_ret);
                    return 1;
                }
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return LuaAPI.luaL_error(L, "invalid arguments to CustomEvent constructor!");
        }
    }
}
