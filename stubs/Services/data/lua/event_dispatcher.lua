-- event_dispatcher: the long-idle wait driven by the app's events. LongIdleTask (ILongIdleTask)
-- is the same as in lua_generaltask; here the wait also ends early, without a task, when the
-- avatar is woken up or starts listening.

require 'lua_generaltask'

local dispatcher = CS.EventDispatcher.Instance

local function stopWaiting()
    LongIdleTask:Stop()
end

dispatcher:AddListener(CS.CustomEvent.ON_WAKE_UP, stopWaiting)
dispatcher:AddListener(CS.CustomEvent.ON_START_ASR, stopWaiting)
