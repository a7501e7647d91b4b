/*
 * Pairs a bot id with a dictionary that maps each animation name to a tween animation name; the
 * table starts empty.
 */
using System.Collections.Generic;

public class BotAnimationTable {

    public int botId;
    //动画名字->补间动画名称
    public Dictionary<string, string> table = new Dictionary<string, string>();

    public string ToJson() {
        return null;
    }

    public static BotAnimationTable FromJson(string argJson) {
        return null;
    }
}
