/*
 * Singleton of test entry points that each run a Lua script through LuaProcessor and then, through
 * Loom, queue work for the main thread with a delay argument of 1. That work reads globals from
 * the same environment and logs them. Every method shares LuaProcessor's single LuaEnv, so globals
 * set by one script stay visible to later calls. ExecCsharpTest times a plain C# logging loop
 * instead.
 */
using UnityEngine;
using XLua;
using System.Collections.Generic;
using System;
using Manager;

public class LuaTestManager
{
	private LuaEnv luaEnv;
	private static LuaTestManager singleton = null;
	private static System.Object syncObject = new System.Object();
	private string TAG = UniConfig.TAG_FILTER + "LuaTestManager";

	private LuaTestManager() {
	
	}

	public static LuaTestManager GetInstance() {
		if (singleton == null) {
			lock(syncObject){
				if (singleton == null) {
					singleton = new LuaTestManager();
				}
			}
		}
		return singleton;
	}

	public  void ExecLuaFunction() {
		LuaProcessor.GetInstance().Excute("xxx");
		// The queued action is set up after Excute has returned, so the require has already run
		// when the action reads from the environment.
		Loom.QueueOnMainThread (() =>
			{
				LogUtils.d (TAG, "ExecLuaManager start");
				LogUtils.d (TAG, "ExecLuaManager end");
			}, 1f
		);
	}

	[CSharpCallLua]
	public  void ExecLuaFunction1(){
		LuaProcessor.GetInstance().Excute("lua_demo");
		Loom.QueueOnMainThread (() =>
			{
				LogUtils.d (TAG, "=========================");
				LogUtils.d (TAG, "ExecLuaFunction start");
				LogUtils.d (TAG, "------");
				// GetObject turns one Lua global into the requested C# type; a missing global
				// gives the default value for the value types read here.
				LogUtils.d (TAG, "LuaProcessor number = " + LuaProcessor.GetInstance().GetObject<int>("number"));
				LogUtils.d (TAG, "LuaProcessor string = " + LuaProcessor.GetInstance().GetObject<string>("string"));
				LogUtils.d (TAG, "LuaProcessor boolean = " + LuaProcessor.GetInstance().GetObject<bool>("boolean"));
				LogUtils.d (TAG, "------");
				// The same "table" global is read four ways: as a Table, as a Dictionary keyed by
				// field name, as a raw LuaTable and as an ITableNew whose add call runs the Lua
				// function.
				LuaCshapData.Table table = LuaProcessor.GetInstance().GetObject<LuaCshapData.Table>("table");
				LogUtils.d (TAG, "table.f1 = " + table.f1);
				LogUtils.d (TAG, "table.f2 = " + table.f2);
				LogUtils.d (TAG, "------");
				Dictionary<string, int> dict = LuaProcessor.GetInstance().GetObject<Dictionary<string, int>>("table");
				// The dictionary indexer throws if the Lua table lacks an "f1" or "f2" key.
				LogUtils.d (TAG, "dict[f1] = " + dict["f1"]);
				LogUtils.d (TAG, "dict[f2] = " + dict["f2"]);
				LogUtils.d (TAG, "------");
				LuaTable luaTable = LuaProcessor.GetInstance().GetObject<LuaTable>("table");
				LogUtils.d (TAG, "luaTable.Get<int>(\"f1\") = " + luaTable.Get<int>("f1"));
				LogUtils.d (TAG, "luaTable.Get<int>(\"f2\") = " + luaTable.Get<int>("f2"));
				LogUtils.d (TAG, "------");
				// table2 is read as a list, so it needs at least two elements for the two index
				// reads.
				List<int> list = LuaProcessor.GetInstance().GetObject<List<int>>("table2");
				LogUtils.d (TAG, "list[0] = " + list[0]);
				LogUtils.d (TAG, "list[1] = " + list[1]);
				LogUtils.d (TAG, "------");
				ITableNew iTable = LuaProcessor.GetInstance().GetObject<ITableNew>("table");
				LogUtils.d (TAG, "iTable.f1 = " + iTable.f1);
				LogUtils.d (TAG, "iTable.f2 = " + iTable.f2);
				LogUtils.d (TAG, "iTable.add(1, 2) = " + iTable.add(1, 2));
				LogUtils.d (TAG, "------");

				LuaCshapData.Action0 action0 = LuaProcessor.GetInstance().GetObject<LuaCshapData.Action0>("action0");
				action0();
				LogUtils.d (TAG, "------");
				LuaCshapData.GetAction0 get_action0 = LuaProcessor.GetInstance().GetObject<LuaCshapData.GetAction0>("get_action0");
				// get_action0 returns a Lua function as an Action0, which is invoked at once.
				get_action0()();
				//c#调用Lua多返回值
				LogUtils.d (TAG, "------");
				LuaFunction action2 = LuaProcessor.GetInstance().GetObject<LuaFunction>("action2");
				// Call passes 1 and 2 and asks for two results converted to int and Table, which
				// is why results[0] and results[1] are cast to those types.
				object[] results = action2.Call(new object[] { 1, 2 }, new Type[] { typeof(int), typeof(LuaCshapData.Table) });
				LogUtils.d (TAG, "results[0] = " + (int)results[0]);
				LogUtils.d (TAG, "results[1] f1 = " + ((LuaCshapData.Table)results[1]).f1 + ", f2 = " + ((LuaCshapData.Table)results[1]).f2);
				LogUtils.d (TAG, "------");
				LogUtils.d (TAG, "ExecLuaFunction end");

			}, 1f
		);

	}

	public  void ExecLuaFunction2() {
		LuaProcessor.GetInstance().Excute("task_manager");
		Loom.QueueOnMainThread (() =>
			{
				LogUtils.d (TAG, "ExecLuaManager start");
				// Logs the integer values of one member from each of two enums.
				UniConfig.SPEECH_ACTION_TYPE type = UniConfig.SPEECH_ACTION_TYPE.LONG_IDLE;
				int typeValue = Convert.ToInt32(type);
				LogUtils.d (TAG, "typeValue a = " + typeValue);

				jce.UA_SPE_COND_TYPE type1 = jce.UA_SPE_COND_TYPE.COND_TYPE;
				int typeValue2 = Convert.ToInt32(type1);
				LogUtils.d (TAG, "typeValue b = " + typeValue2);

				// Builds a C# idle task and hands it to the Lua TaskManager global through the
				// ILuaTaskManager interface.
				IdleActionTask task = new IdleActionTask(string.Empty, false, false);

				ILuaTaskManager taskManager = LuaProcessor.GetInstance().GetObject<ILuaTaskManager>("TaskManager");
				taskManager.SubmitTask(task);
				LogUtils.d (TAG, "ExecLuaManager end");
			}, 1f
		);
	}

	public void ExecLuaTouchTest() {
		LuaProcessor.GetInstance().Excute("touch_manager");
		// Here the processor is fetched right after the require, outside the queued action; the
		// null check covers a missing TouchManager global.
		ILuaTouchProcessor processor = LuaProcessor.GetInstance().GetObject<ILuaTouchProcessor>("TouchManager");
		Loom.QueueOnMainThread (() =>
			{
				LogUtils.d (TAG, "ExecLuaTouchTest start");
				if(processor != null) {
					// The built event stands for a touch on the "bounding_LegL" part of the object
					// tagged Robot, with type 1.
					Manager.TouchManager.TouchBodyEvent tce = new Manager.TouchManager.TouchBodyEvent();
					tce.modelTag = "Robot";
					tce.touchBody = "bounding_LegL";
					tce.type = 1;
					processor.ProcessEvent(tce);
				}
				LogUtils.d (TAG, "ExecLuaTouchTest end");
			}, 1f
		);
	}

	public void ExecCsharpTest() {
		// Wraps 100 log calls between StartWatch and StopWatch.
		DeviceUtils.StartWatch(1000);
		for(int i=0; i<100; i++) {
			LogUtils.d (TAG, "ExecCsharpTest i = " + i);
		}
		DeviceUtils.StopWatch();
	}

	public void ExecIdleTaskTest() {
		LuaProcessor.GetInstance().Excute("lua_generaltask");
		 ILongIdleTask luaIdleTask = LuaProcessor.GetInstance().GetObject<ILongIdleTask>("LongIdleTask");
		 // Starts the Lua LongIdleTask global with the value 30.
		 luaIdleTask.Start(30);
	}

	public void ExecLuaEventTest() {
		LuaProcessor.GetInstance().Excute("event_dispatcher");
		// Reads the same LongIdleTask name as ExecIdleTaskTest, but after loading
		// event_dispatcher, so it gets whatever that global holds in the shared environment at
		// this point.
		ILongIdleTask luaIdleTask = LuaProcessor.GetInstance().GetObject<ILongIdleTask>("LongIdleTask");
		luaIdleTask.Start(30);
	}

}
