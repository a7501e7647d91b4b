/*
 * Singleton wrapper around one XLua LuaEnv that loads scripts from a "lua" folder under the
 * bridge's internal path. Excute creates the environment on first use and runs require on it.
 * GetObject reads a global from that environment and returns the type's default value until the
 * environment exists. Destory disposes the environment, so the next Excute builds a fresh one.
 */
using UnityEngine;

using System.IO;
using XLua;

public class LuaProcessor
{
	private const string TAG = "LuaProcessor";
	private LuaEnv luaEnv;
	private static LuaProcessor singleton = null;
	private static System.Object syncObject = new UnityEngine.Object();

	private LuaProcessor() {
	
	}

	public static LuaProcessor GetInstance() {
		if (singleton == null) {
			 lock (syncObject) {
				if (singleton == null) {
					singleton = new LuaProcessor();
				}
			}
		}
		return singleton;
	}

	public void Init() {
		luaEnv = new LuaEnv();
		// The added loader makes require look for the name plus ".lua" under the internal path.
		luaEnv.AddLoader(UniLuaLoader);
	}

	private byte[] UniLuaLoader (ref string fileName)
	{
		return getTargetLuaByte (fileName);
	}

	private byte[] UniLuaLoader2 (ref string fileName)
	{
		return getTargetLuaByte (fileName, "manager");
	}

	// Read Lua File
	private byte[] getTargetLuaByte(string fileName, string folder = "") {
		// With folder "manager" the path becomes internalPath + "/lua/manager/" + fileName +
		// ".lua"; with no folder it is internalPath + "/lua/" + fileName + ".lua".
		string subfolder = "/lua/";
		if (!string.IsNullOrEmpty (folder)) {
			subfolder += folder + "/";
		}

		string internalPath = PelneTroBridge.GetInstance().GetInternalPath() + subfolder + fileName + ".lua";
		LogUtils.d(TAG, "internalPath = " + internalPath);

		if (!string.IsNullOrEmpty (internalPath) && File.Exists (internalPath)) {
			return File.ReadAllBytes (internalPath);
		}

		// A missing file gives null, which tells LuaEnv this loader found nothing.
		return null;
	}

	public void Destory() {
		if (luaEnv != null) {
			luaEnv.Dispose();
			luaEnv = null;
		}
	}

	public T GetObject<T>(string key) {
		if (luaEnv != null) {
			return luaEnv.Global.Get<T>(key);
		}
		return default(T);
	}

	public void Excute(string fileName) {
		if (luaEnv == null) {
			Init();
		}

		try{
			luaEnv.DoString (string.Format ("\n\t\t\t\t\trequire '{0}'", fileName));
		} catch(LuaException e) {
			LogUtils.d (TAG, e.Message);
			// A failed require is retried with a "lua/" prefix; a second failure is not caught
			// here and reaches the caller.
			luaEnv.DoString (string.Format ("\n\t\t\t\t\trequire 'lua/{0}'", fileName));
		}
		
	}

}
