// Stands in for the backend's media control command 4004 UniSendAction: the Android host controls the
// media the bot plays (UnityUtilInterface.controlMedia -> ActionJceManager) and the server moves the
// user's media position (the same one 4000 and 4003 use) and answers with the new state.
//
// The request's LinkageCommandInfo carries the control type and, as its data, the host's encoded
// AudioPlayInfo (which list and item it means, where it stopped). The answer's ActionTaskEx carries a
// LinkageCommandInfo of the same type whose data is an encoded PlayCommandInfo (the control, the item
// now current, errCode/errMsg), and for play / next / previous the voice card of that item.
//
// Control types: 1 play, 2 pause, 3 resume, 4 stop, 5 next, 6 previous.
using System;
using System.Collections.Generic;
using System.Linq;
using jce;
using UnityEngine;

namespace Services
{
    public partial class Backend
    {
        public const int MediaPlay = 1, MediaPause = 2, MediaResume = 3, MediaStop = 4, MediaNext = 5, MediaPrevious = 6;
        public const string MsgNoSuchControl = "不支持的控制";
        public const string MsgNoSuchList = "没有这个内容";
        public const string MsgNothingPlaying = "当前没有播放内容";

        [Command(JceCmd.UniSendAction)]
        UniSendActionResponse UniSendAction(UniSendActionRequest req)
        {
            VoiceState state = Voice(settings.Uid);
            int control = req.commandInfo?.linkageCommandType ?? 0;
            AudioPlayInfo asked = null;
            if (req.commandInfo?.cmdData != null && req.commandInfo.cmdData.Count > 0)
            {
                try { asked = JceUtils.Decode<AudioPlayInfo>(req.commandInfo.cmdData.ToArray(), 0); }
                catch (Exception) { asked = null; }
            }

            switch (control)
            {
                case MediaPlay:
                    if (asked != null && !string.IsNullOrEmpty(asked.audioListId))
                    {
                        if (!Media.TryGetValue(asked.audioListId, out var named))
                            return ActionAnswer(control, state, asked, 3, MsgNoSuchList, false);
                        state.MediaIntent = asked.audioListId;
                        int at = Array.FindIndex(named, m => m.title == asked.audioId);
                        state.MediaIndex = at >= 0 ? at : 0;
                    }
                    else if (state.MediaIndex < 0) state.MediaIndex = 0;
                    state.Playing = true;
                    state.Progress = asked?.progress ?? 0;
                    return ActionAnswer(control, state, asked, 0, "", true);
                case MediaNext:
                case MediaPrevious:
                    var list = Media[state.MediaIntent];
                    state.MediaIndex = ((state.MediaIndex < 0 ? 0 : state.MediaIndex) + (control == MediaNext ? 1 : list.Length - 1)) % list.Length;
                    state.Playing = true;
                    state.Progress = 0;
                    return ActionAnswer(control, state, asked, 0, "", true);
                case MediaPause:
                case MediaResume:
                case MediaStop:
                    if (state.MediaIndex < 0 || (control != MediaResume && !state.Playing))
                        return ActionAnswer(control, state, asked, 2, MsgNothingPlaying, false);
                    state.Playing = control == MediaResume;
                    if (control == MediaPause) state.Progress = asked?.progress ?? state.Progress;
                    if (control == MediaStop) state.Progress = 0;
                    return ActionAnswer(control, state, asked, 0, "", false);
                default:
                    return ActionAnswer(control, state, asked, 1, MsgNoSuchControl, false);
            }
        }

        UniSendActionResponse ActionAnswer(int control, VoiceState state, AudioPlayInfo asked, int ret, string msg, bool withCard)
        {
            var list = Media[state.MediaIntent];
            var item = state.MediaIndex >= 0 ? list[state.MediaIndex] : default;
            var now = new PlayCommandInfo
            {
                controlType = control,
                errCode = ret,
                errMsg = msg,
                playInfo = new AudioPlayInfo
                {
                    contentType = asked?.contentType ?? 0,
                    audioListId = state.MediaIntent,
                    audioId = item.title ?? "",
                    playMode = asked?.playMode ?? 0,
                    volumeValue = asked?.volumeValue ?? 0,
                    progress = state.Progress,
                },
            };
            var task = new ActionTaskEx
            {
                intent = state.MediaIntent,
                voiceText = item.title ?? "",
                commandInfo = new LinkageCommandInfo { linkageCommandType = control, cmdData = new List<byte>(JceUtils.Encode(now)) },
                voicePlayList = new List<VoicePlayItem>(),
            };
            if (withCard && ret == 0)
            {
                task.voicePlayList.Add(MediaCard(state.MediaIntent, item, (control == MediaPlay ? "好的，" : control == MediaNext ? "下一个，" : "上一个，") + item.title));
                task.cardInfo = new UniChatCardInfo { needShow = 1, title = item.title, iconUrl = "", hasNext = list.Length > 1 };
            }
            return new UniSendActionResponse { ret = ret, msg = msg, actionTask = task };
        }

        /// <summary>Host objects typed as a word where a proxy method takes one (a Java object whose bData holds
        /// encoded bytes): "media:&lt;list&gt;[/&lt;item&gt;][@&lt;seconds&gt;]" the media command's AudioPlayInfo
        /// (controlMedia), "userinfo" the logged-in user's AvataUserInfo as the server has it now
        /// (AvatarInfoChangeInterface). Null for any other word.</summary>
        public AndroidJavaObject HostObject(string word)
        {
            if (word == "userinfo")
            {
                AvataUserInfo user;
                lock (gate) user = UserInfo(User(settings.Uid));
                return AndroidHost.Wrap(new JavaBytes(JceUtils.Encode(user)), "AvatarInfo");
            }
            if (word == null || !word.StartsWith("media:", StringComparison.Ordinal)) return null;
            string rest = word.Substring("media:".Length);
            int progress = 0;
            int at = rest.IndexOf('@');
            if (at >= 0)
            {
                int.TryParse(rest.Substring(at + 1), out progress);
                rest = rest.Substring(0, at);
            }
            string[] parts = rest.Split('/');
            var info = new AudioPlayInfo
            {
                audioListId = parts[0],
                audioId = parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : "",
                progress = progress,
            };
            return AndroidHost.Wrap(new JavaBytes(JceUtils.Encode(info)), "MediaCommand");
        }
    }
}
