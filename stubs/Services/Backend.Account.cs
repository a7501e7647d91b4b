// Stands in for the backend's account commands: 4008 GetAvataUserInfo, 4005 AvataUserLogin,
// 5110 SetAvataUserInfo, 5108 ReportTaskAction — answered from the server's user state.
using System.Collections.Generic;
using jce;

namespace Services
{
    public partial class Backend
    {
        /// <summary>The bot id of each user's latest info request: the launch screen sends the bot it knows
        /// (-1 before it knows one), the avatar page sends 0 when it comes back to the front.</summary>
        readonly Dictionary<string, int> infoAskedWith = new Dictionary<string, int>();

        [Command(JceCmd.GetAvataUserInfo)]
        GetAvataUserInfoResponse GetAvataUserInfo(GetAvataUserInfoRequest req)
        {
            UserState u = User(req.uid);
            infoAskedWith[u.Uid] = req.botId;
            return new GetAvataUserInfoResponse { ret = 0, msg = "", avataUserInfo = UserInfo(u) };
        }

        /// <summary>The first login of a user grants the welcome points; later logins grant nothing (loginType 0).
        /// Made from the launch screen it is loginType 2: the app shows the points there. Made from the avatar
        /// page (the host switched to this account while the page was open; the page asked for the user's
        /// info with bot 0 on coming back) it is loginType 1: the app shows the new user's guide and then
        /// the points.
        /// </summary>
        [Command(JceCmd.AvataUserLogin)]
        AvataUserLoginResponse AvataUserLogin(AvataUserLoginRequest req)
        {
            UserState u = User(req.uid);
            var income = new AvataUserIncome { type = 0, score = 0 };
            int loginType = 0;
            if (u.Logins == 0 && settings.FirstLoginIncome > 0)
            {
                u.Score += settings.FirstLoginIncome;
                income.score = settings.FirstLoginIncome;
                loginType = infoAskedWith.TryGetValue(u.Uid, out int askedWith) && askedWith == 0 ? 1 : 2;
            }
            u.Logins++;
            // The bot logged in with does not change the last used one: that is the server's (set by
            // SetAvataUserInfo) and the answer tells the app which bot to show.
            return new AvataUserLoginResponse { ret = 0, msg = "", income = income, loginType = loginType, avataUserInfo = UserInfo(u) };
        }

        /// <summary>Switches the last used bot and/or sets the scene and effect of the (new) last used bot.
        /// A bot the server does not have is refused.</summary>
        [Command(JceCmd.SetAvataUserInfo)]
        SetAvataUserInfoResponse SetAvataUserInfo(SetAvataUserInfoRequest req)
        {
            // The app sends its uid in no field of this request: the server acts for the logged-in user.
            UserState u = User(settings.Uid);
            AvataUpdateValue v = req.updateValue ?? new AvataUpdateValue();
            bool switching = v.lastUsedBotId > 0 && v.lastUsedBotId != u.LastUsedBotId;
            if (v.lastUsedBotId > 0)
            {
                if (!Catalogue.Bots.ContainsKey(v.lastUsedBotId))
                    return new SetAvataUserInfoResponse { ret = 1, msg = "没有这个角色", avataUserInfo = UserInfo(u) };
                u.LastUsedBotId = v.lastUsedBotId;
            }
            // A switch to another bot keeps that bot's own scene and effect unless new ones are given;
            // for the current bot the given ids are the new look (an empty effect id clears the effect).
            u.Looks.TryGetValue(u.LastUsedBotId, out var look);
            if (!switching || !string.IsNullOrEmpty(v.lastUsedSceneId)) look.scene = string.IsNullOrEmpty(v.lastUsedSceneId) ? look.scene : v.lastUsedSceneId;
            // The "no effect" entry (item 70000) sends the effect id "-1": the effect is cleared.
            if (!switching || !string.IsNullOrEmpty(v.lastUsedEffectId)) look.effect = v.lastUsedEffectId == "-1" ? "" : v.lastUsedEffectId ?? "";
            u.Looks[u.LastUsedBotId] = look;
            return new SetAvataUserInfoResponse { ret = 0, msg = "", avataUserInfo = UserInfo(u) };
        }

        [Command(JceCmd.ReportTaskAction)]
        ReportTaskActionResponse ReportTaskAction(ReportTaskActionRequest req)
        {
            return new ReportTaskActionResponse { ret = 0, msg = "" };
        }
    }
}
