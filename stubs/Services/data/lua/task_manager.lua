-- task_manager: the global TaskManager (ILuaTaskManager) hands tasks to SpeechActionTaskManager.
-- A task that comes without a condition is taken for a long-idle task, as the speech config
-- types it (condition key COND_TYPE = 1, type LONG_IDLE = 6).

local LONG_IDLE = CS.UniConfig.SPEECH_ACTION_TYPE.LONG_IDLE
local COND_TYPE = 1 -- CS.jce.UA_SPE_COND_TYPE.COND_TYPE
local LONG_IDLE_TYPE = 6 -- the number of SPEECH_ACTION_TYPE.LONG_IDLE

TaskManager = {}

function TaskManager:SubmitTask(task)
    if task.saCondtion == nil then
        local condition = CS.SACondition()
        condition.condMap:Add(COND_TYPE, LONG_IDLE_TYPE)
        task.saCondtion = condition
        task:setTTSSpeechType(LONG_IDLE)
    end
    CS.SpeechActionTaskManager.GetInstance():SubmitTask(task)
end
