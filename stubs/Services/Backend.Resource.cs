// Stands in for the backend's resource service: 4002 UniAvataResource answers, for each requested bot,
// its configuration (version, condition weights, speech-action configs, the props as JSON strings) and
// the packages to download (bot, scene, ui, props) with url, size and md5 digest of the real zips that
// the loopback file server serves.
using System.Collections.Generic;
using System.Linq;
using jce;

namespace Services
{
    public partial class Backend
    {
        [Command(JceCmd.UniAvataResource)]
        UniAvataResourceResponse UniAvataResource(UniAvataResourceRequest req)
        {
            var cfgs = new List<UniAvataResourceCfg>();
            foreach (UniAvataReqItem item in req.items ?? new List<UniAvataReqItem>())
            {
                if (!Catalogue.Bots.TryGetValue(item.botId, out Catalogue.Bot bot)) continue;
                cfgs.Add(new UniAvataResourceCfg
                {
                    botId = bot.BotId,
                    forceUpdate = 0,
                    botConf = new BotAvaConf
                    {
                        botAvaCfgVersion = bot.AvcVersion,
                        priorityMax = bot.PriorityMax,
                        lastUpdate = bot.LastUpdate,
                        condWeights = new Dictionary<int, float>(bot.CondWeights),
                        items = new List<UniAvatarSpeechAction>(),
                        speechActionCfgJsonStr = new List<string>(bot.SpeechActionCfgJson),
                        propsJsonStr = bot.Props.Select(p => p.Json).ToList(),
                    },
                    fileInfo = bot.Packages.Select(p => new ResourceFileInfo
                    {
                        type = p.Type,
                        resourceVersion = p.ResourceVersion,
                        digest = p.Md5,
                        url = Catalogue.UrlOf(p),
                        size = p.Size,
                        name = p.FileName,
                        desc = p.Kind,
                        uniAvatarVersion = item.uniAvatarVersion,
                        lastUpdateTime = bot.LastUpdate,
                        platform = 1,
                    }).ToList(),
                });
            }
            return new UniAvataResourceResponse { ret = cfgs.Count > 0 || (req.items?.Count ?? 0) == 0 ? 0 : 1, msg = cfgs.Count > 0 ? "" : "没有该角色的资源", cfgList = cfgs };
        }
    }
}
