using System;

namespace XLua
{
    /// <summary>
    /// The per-enum push calls of the generated wraps in CSObjectWrap: each pushes the enum value
    /// as the userdata the wraps' __CastFrom and fields give back.
    /// </summary>
    public static class WrapPusher
    {
        public static void PushUniConfigSPEECH_ACTION_TYPE(this ObjectTranslator translator, IntPtr L, UniConfig.SPEECH_ACTION_TYPE val)
        {
            translator.Push(L, val);
        }

        public static void PushUniConfigTOUCH_FEEDBACK_SUBTYPE(this ObjectTranslator translator, IntPtr L, UniConfig.TOUCH_FEEDBACK_SUBTYPE val)
        {
            translator.Push(L, val);
        }

        public static void PushjcePHYSICAL_TOUCH_MOOD_VALUE(this ObjectTranslator translator, IntPtr L, jce.PHYSICAL_TOUCH_MOOD_VALUE val)
        {
            translator.Push(L, val);
        }

        public static void PushjceUA_SPE_COND_TYPE(this ObjectTranslator translator, IntPtr L, jce.UA_SPE_COND_TYPE val)
        {
            translator.Push(L, val);
        }

        public static void PushLuaCshapDataLanguage(this ObjectTranslator translator, IntPtr L, LuaCshapData.Language val)
        {
            translator.Push(L, val);
        }
    }
}
