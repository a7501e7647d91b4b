-- touch_manager: the global TouchManager (ILuaTouchProcessor) turns a touch on the model into a
-- touch reaction task, with the same condition TouchEventListener builds: conversation state
-- touch (1 -> 2), the touched part (2), a tap (4 -> 3), no voice (5 -> 0), the first touch (6 -> 1).

local SUBTYPE = CS.UniConfig.TOUCH_FEEDBACK_SUBTYPE

-- Collider names of the body parts, in the order TouchEventListener tests them.
local PARTS = {
    { "bounding_head", SUBTYPE.HEAD },
    { "bounding_handL", SUBTYPE.LEFT_HAND },
    { "bounding_handR", SUBTYPE.RIGHT_HAND },
    { "bounding_chest", SUBTYPE.CHEST },
    { "bounding_waist", SUBTYPE.WAIST },
    { "bounding_LegL", SUBTYPE.UNDER_WAIST },
    { "bounding_LegR", SUBTYPE.UNDER_WAIST },
    { "bounding_tail", SUBTYPE.TAIL },
}

TouchManager = {}

function TouchManager:TouchType(body)
    for _, part in ipairs(PARTS) do
        if body:find(part[1], 1, true) then
            return CS.System.Convert.ToInt32(part[2])
        end
    end
    return CS.System.Convert.ToInt32(SUBTYPE.HEAD)
end

function TouchManager:ProcessEvent(touchEvent)
    local touchType = self:TouchType(touchEvent.touchBody)
    local task = CS.TouchActionTask(touchType, touchEvent)
    local condition = CS.SACondition()
    condition.condMap:Add(1, 2)
    condition.condMap:Add(2, touchType)
    condition.condMap:Add(4, 3)
    condition.condMap:Add(5, 0)
    condition.condMap:Add(6, 1)
    task.saCondtion = condition
    task:setTTSSpeechType(CS.UniConfig.SPEECH_ACTION_TYPE.TOUCH_FEEDBACK)
    CS.SpeechActionTaskManager.GetInstance():SubmitTask(task)
end
