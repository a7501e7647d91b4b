// Stands in for the backend's points shop: 4006 AvataBuyProp (the price is the prop's score in the
// catalogue; the user's points go down and the prop count up) and 4007 AvataUseProp (the count goes
// down; a prop that declares "intimacy" in its list raises the user's intimacy by that much).
using jce;

namespace Services
{
    public partial class Backend
    {
        public const string MsgBought = "购买成功";
        public const string MsgNotEnoughPoints = "积分不足，无法购买";
        public const string MsgNoSuchProp = "道具不存在";
        public const string MsgUsed = "使用成功";
        public const string MsgNoneLeft = "道具数量不足";

        [Command(JceCmd.AvataBuyProp)]
        AvataBuyPropResponse AvataBuyProp(AvataBuyPropRequest req)
        {
            UserState u = User(req.uid);
            int propId = req.item?.propId ?? 0;
            long count = req.item == null || req.item.count <= 0 ? 1 : req.item.count;
            Catalogue.Prop prop = Catalogue.FindProp(propId);
            if (prop == null)
                return new AvataBuyPropResponse { ret = 2, msg = MsgNoSuchProp, income = new AvataUserIncome { type = 1, prop = PropItem(propId, 0) }, avataUserInfo = UserInfo(u) };
            long price = prop.Score * count;
            if (u.Score < price)
                return new AvataBuyPropResponse { ret = 1, msg = MsgNotEnoughPoints, income = new AvataUserIncome { type = 1, prop = PropItem(propId, 0) }, avataUserInfo = UserInfo(u) };
            u.Score -= price;
            u.Props.TryGetValue(propId, out long had);
            u.Props[propId] = had + count;
            return new AvataBuyPropResponse
            {
                ret = 0,
                msg = MsgBought,
                income = new AvataUserIncome { type = 1, score = -price, prop = PropItem(propId, count) },
                avataUserInfo = UserInfo(u),
            };
        }

        [Command(JceCmd.AvataUseProp)]
        AvataUsePropResponse AvataUseProp(AvataUsePropRequest req)
        {
            UserState u = User(req.uid);
            int propId = req.item?.propId ?? 0;
            u.Props.TryGetValue(propId, out long had);
            if (had <= 0)
                return new AvataUsePropResponse { ret = 1, msg = MsgNoneLeft, income = new AvataUserIncome { type = 1, prop = PropItem(propId, 0) }, avataUserInfo = UserInfo(u) };
            u.Props[propId] = had - 1;
            long intimacy = Catalogue.FindProp(propId)?.Intimacy ?? 0;
            u.Intimacy += intimacy;
            return new AvataUsePropResponse
            {
                ret = 0,
                msg = MsgUsed,
                income = new AvataUserIncome { type = 1, prop = PropItem(propId, 1), intimacy = intimacy },
                avataUserInfo = UserInfo(u),
            };
        }
    }
}
