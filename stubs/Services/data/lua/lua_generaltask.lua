-- lua_generaltask: the general tasks the C# side runs in Lua (LuaProcessor loads it from
-- <internal folder>/lua/). ModelAnimator reads the global LongIdleTask as an ILongIdleTask:
-- Start(time) waits `time` seconds (the long-idle speech line's waitTime) and then submits the
-- long-idle task; Stop() drops a wait that has not ended yet.

local LONG_IDLE = CS.UniConfig.SPEECH_ACTION_TYPE.LONG_IDLE
local COND_TYPE = 1 -- CS.jce.UA_SPE_COND_TYPE.COND_TYPE: the condition key of the task type
local LONG_IDLE_TYPE = 6 -- the number of SPEECH_ACTION_TYPE.LONG_IDLE

LongIdleTask = {
    -- Counts the waits; a wait that ends submits the task only while it is still the latest one.
    wait = 0,
}

function LongIdleTask:Start(time)
    self.wait = self.wait + 1
    local wait = self.wait
    CS.Loom.QueueOnMainThread(function()
        if wait == self.wait then
            self:Submit()
        end
    end, time)
end

function LongIdleTask:Stop()
    self.wait = self.wait + 1
end

-- The long-idle task: the speech config of type 6 chooses its lead-in and loop clips.
function LongIdleTask:Submit()
    local task = CS.IdleActionTask("", false, false)
    local condition = CS.SACondition()
    condition.condMap:Add(COND_TYPE, LONG_IDLE_TYPE)
    task.saCondtion = condition
    task:setTTSSpeechType(LONG_IDLE)
    CS.SpeechActionTaskManager.GetInstance():SubmitTask(task)
end
