/*
 * Turns a list of JSON strings into SpeechActionData records for a bot. Each record holds speech
 * lines, the actions chosen for them, and a scope of dates, times, weekdays and limits. PaseData
 * builds one SpeechActionData per string, with one SelectedActionData per selected action and one
 * ScopeData, and appends the record to speechActionDatas. The other classes are plain data
 * holders.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SpeechActionDataList
{

    public int botId;
    /// <summary>
    /// PaseData only appends, so parsing twice keeps the records from both calls.
    /// </summary>
    public List<SpeechActionData> speechActionDatas = new List<SpeechActionData>();

    public SpeechActionDataList()
    {
    }

    public void PaseData(List<string> jsonDataList)
    {

        // Null or empty input leaves the list unchanged.
        if (jsonDataList == null || jsonDataList.Count <= 0)
        {
            return;
        }

        for (int i = 0; i < jsonDataList.Count; i++)
        {
            string strJsonData = jsonDataList[i];
            // The casts below rely on MiniJSON giving JSON objects as Dictionary<string, object>
            // and arrays as List<object>.
            Dictionary<string, object> info = MiniJSON.Json.Deserialize(strJsonData) as Dictionary<string, object>;

            SpeechActionData sai = new SpeechActionData();
            sai.type = ExtendMethodUtil.GetIntValue(info, "type");
            sai.part = ExtendMethodUtil.GetIntValue(info, "part");
            sai.customName = ExtendMethodUtil.GetStringValue(info, "customName");
            sai.customSex = ExtendMethodUtil.GetIntValue(info, "customSex");
            sai.platform = ExtendMethodUtil.GetIntValue(info, "platform");

            //speechList
            List<object> speechList = info["speechList"] as List<object>;
		    int j = 0;
            for (j = 0; j < speechList.Count; j++)
            {
                // Each element is stored through ToString, so numbers in the JSON become their
                // text form.
                sai.speechList.Add(speechList[j].ToString());
            }
            //selectedAction
            List<object> selectedAction = info["selectedAction"] as List<object>;
            for (j = 0; j < selectedAction.Count; j++)
            {
                Dictionary<string, object> datas = selectedAction[j] as Dictionary<string, object>;
                List<object> actionIdLists = datas["actionIdList"] as List<object>;
                List<string> tempActionIdLists = new List<string>();
                for (int k = 0; k < actionIdLists.Count; k++)
                {
                    // Action ids are likewise turned into strings, giving one list per selected
                    // action.
                    tempActionIdLists.Add(actionIdLists[k].ToString());
                }

                SelectedActionData sad = new SelectedActionData();
                sad.actionIdList = tempActionIdLists;
                sad.actionGroup = ExtendMethodUtil.GetStringValue(datas, "actionGroup");
                sad.wordIndex = ExtendMethodUtil.GetIntValue(datas, "wordIndex");
                sad.effectId = ExtendMethodUtil.GetStringValue(datas, "effectId");
                sai.selectedActionList.Add(sad);
            }

            //scope
            Dictionary<string, object> scopeData = info["scope"] as Dictionary<string, object>;
            ScopeData scd = new ScopeData();
            List<object> lstWeekDays = scopeData["weekdays"] as List<object>;
            for (j = 0; j < lstWeekDays.Count; j++)
            {
                // Weekdays go through ToString and Convert.ToInt32, so a JSON 3 and a JSON "3"
                // both become 3.
                scd.weekdays.Add(System.Convert.ToInt32(lstWeekDays[j].ToString()));
            }
            scd.dateBegin = ExtendMethodUtil.GetStringValue(scopeData, "dateBegin");
            scd.dateEnd = ExtendMethodUtil.GetStringValue(scopeData, "dateEnd");
            scd.timeBegin = ExtendMethodUtil.GetStringValue(scopeData, "timeBegin");
            scd.timeEnd = ExtendMethodUtil.GetStringValue(scopeData, "timeEnd");
            scd.priority = ExtendMethodUtil.GetIntValue(scopeData, "priority");
            scd.mood = ExtendMethodUtil.GetIntValue(scopeData, "mood");
            scd.level = ExtendMethodUtil.GetIntValue(scopeData, "level");
            scd.waitTimeSec = ExtendMethodUtil.GetIntValue(scopeData, "waitTimeSec");
            scd.valiad = ExtendMethodUtil.GetIntValue(scopeData, "valiad");

            sai.scope = scd;
            this.speechActionDatas.Add(sai);

        }
    }

  



}

public class SpeechActionData
{
    public int type;
    public int part;
    public string customName;
    public int customSex;
    public int platform;
    public ScopeData scope;
    public List<string> speechList = new List<string>();
    public List<SelectedActionData> selectedActionList = new List<SelectedActionData>();

    public SpeechActionData()
    {

    }
}

public class SelectedActionData
{
    public List<string> actionIdList = new List<string>();
    public string actionGroup;
    public int wordIndex;
    public string effectId;

    public SelectedActionData()
    {
    }
}

public class ScopeData
{
    public string dateBegin;
    public string dateEnd;
    public string timeBegin;
    public string timeEnd;
    public int priority;
    public int mood;
    public int level;
    public int waitTimeSec;
    public int valiad;
    public List<int> weekdays = new List<int>();

    public ScopeData()
    {
    }

}
