/*
 * Sample types marked for XLua so that Lua scripts can call into C# and C# can call Lua functions.
 * They cover plain structs, an enum, overloads, default and params arguments, delegates, an
 * interface factory and an event. LuaCallCSharp marks types Lua may use, and CSharpCallLua marks
 * delegates and interfaces that C# gets from Lua globals, as LuaTestManager does with Table,
 * Action0 and GetAction0 through LuaProcessor.GetObject. Most methods only log their arguments
 * under TAG.
 */
using System;
using UnityEngine;
using XLua;



[LuaCallCSharp(GenFlag.No)]
public class LuaCshapData
{
	public LuaCshapData() {
		
	}

	private static string TAG = UniConfig.TAG_FILTER + "LuaCshapData";

	// 复杂结构体-Table
	public class Table
	{
		/// <summary>
		/// f1 and f2 take the values of the Lua table fields with the same names when a table is
		/// converted to this class.
		/// </summary>
		public int f1;
		public int f2;
	}

	// 枚举类型-Language
	[LuaCallCSharp(GenFlag.No)]
	public enum Language
	{
		C_PLUS_PLUS = 0,
		C_SHARP = 1,
		LUA = 2,
		JAVA = 3,
	}

	// 拥有多个参数类型(int,string,Table,out value,out enum)的函数-ComplexFunction
	[LuaCallCSharp(GenFlag.No)]
	public class ComplexClass
	{
		public ComplexClass() {}
		/// <summary>
		/// arg1 comes back incremented and arg3 is always set, so a Lua caller gets these as extra
		/// results after the return string; for example, arg1 = 4 comes back as 5.
		/// </summary>
		public string ComplexFunction(int arg0, ref int arg1, string arg2, out string arg3, Parameter param) {
			LogUtils.d(TAG, "=========C#=========");
			LogUtils.d(TAG, "arg0:" + arg0 + ", arg1:" + arg1 + ", arg2:" + arg2 +  ", arg3: out" + ", Parameter:" + param);
			arg1 = arg1+1;
			arg3 = "3(string)";
			return "ComplexFunction return.";
		}
	}

	// C#侧参数结构体-Parameter
	[LuaCallCSharp(GenFlag.No)]
	public class Parameter
	{
		public int param1;
		public string param2;
		public Parameter() {}

		public override string ToString()
		{
            return String.Format("param1:{0} param2:{1}", param1, param2);
		}
    }

	// 表结构回调
	[CSharpCallLua]
	public delegate int Action2(int param1, int param2, out Table table);

	/// <summary>
	/// The Action2 variants differ only in out versus ref on val and table: an out parameter only
	/// receives a value from the Lua function, while a ref also passes the current value in.
	/// </summary>
	[CSharpCallLua]
	public delegate int Action2_(int param1, int param2, ref Table table);
	
	[CSharpCallLua]
	public delegate void Action2__(int param1, int param2, out int val, out Table table);
	
	[CSharpCallLua]
	public delegate void Action2___(int param1, int param2, ref int val, ref Table table);
	
	[CSharpCallLua]
	public delegate void Action2____(int param1, int param2, ref int val, out Table table);
	
	[CSharpCallLua]
	public delegate void Action2_____(int param1, int param2, out int val, ref Table table);

	// 接口回调
	[CSharpCallLua]
	private interface ITable
	{
		int f1 {get; set;}
		int f2 {get; set;}
		int add(int num1, int num2);
	}		

	[LuaCallCSharp(GenFlag.No)]
	public class Vector
	{

		public Vector(int x, int y) {
			this.x = x;
			this.y = y;
		}
		
		public int x;
		public int y;
		
		/// <summary>
		/// Adds component by component into a new Vector, so (1,2) + (3,4) gives (4,6) and both
		/// operands stay unchanged.
		/// </summary>
		public static Vector operator + (Vector vec1, Vector vec2)
		{
			return new Vector(vec1.x + vec2.x, vec1.y + vec2.y);
		}
	}


	[LuaCallCSharp(GenFlag.No)]
	public class Overload
	{
		public Overload() {
		}

		/// <summary>
		/// Overload and Overload2 declare the same three Add overloads in different orders; the
		/// string version concatenates, so "1" and "2" give "12".
		/// </summary>
		public int Add(int num1, int num2) {
			LogUtils.d (TAG, "Add-int");
			return num1 + num2;
		}

		public float Add(float num1, float num2) {
			LogUtils.d (TAG, "Add-float");
			return num1 + num2;
		}

		public string Add(string num1, string num2) {
			LogUtils.d (TAG, "Add-string");
			return num1 + num2;
		}
		
	}

	[LuaCallCSharp(GenFlag.No)]
	public class Overload2
	{
		public Overload2() {
		}
		
		public float Add(float num1, float num2) {
			LogUtils.d (TAG, "Add-float");
			return num1 + num2;
		}

		public int Add(int num1, int num2) {
			LogUtils.d (TAG, "Add-int");
			return num1 + num2;
		}

		public string Add(string num1, string num2) {
			LogUtils.d (TAG, "Add-string");
			return num1 + num2;
		}
		
	}

	// 带缺省值参数的函数/可变参数的函数-DefaultParam/VariableParam
	[LuaCallCSharp(GenFlag.No)]
	public class SpecialParam
	{
		public SpecialParam() {}

		/// <summary>
		/// Omitted trailing arguments take "1" and 2, so DefaultParam(5) logs arg1:1 and arg2:2.
		/// </summary>
		public void DefaultParam(int arg0, string arg1 = "1", int arg2 = 2) {
			LogUtils.d(TAG, "arg0:" + arg0 + ", arg1:" + arg1 + ", arg2:" + arg2);
		}

		public void VariableParam(int arg0, params string[] args) {
			LogUtils.d(TAG, "arg0:" + arg0);
			LogUtils.d(TAG, "args:");
			// An empty args array logs only the two header lines.
			foreach (string param in args) {
				LogUtils.d(TAG, param + " ");
			}
		}
	}


	[LuaCallCSharp(GenFlag.No)]
	public class EnumParam
	{

		public EnumParam() {
			
		}

		public void PrintEnum(Language language) {
			switch (language) {
			case Language.C_PLUS_PLUS:
				LogUtils.d (TAG, "C++");
				break;
			case Language.C_SHARP:
				LogUtils.d (TAG, "C#");
				break;
			case Language.LUA:
				LogUtils.d (TAG, "LUA");
				break;
			case Language.JAVA:
				LogUtils.d (TAG, "JAVA");
				break;
			// Values outside the four named members log nothing.
			default:
				break;
			}
		}

	}

	

	[LuaCallCSharp(GenFlag.No)]
	public class DelegateClass
	{
		public delegate void ActionString(string arg);
		
		/// <summary>
		/// Each field starts as a logging lambda and, being public, can be replaced or combined
		/// from outside.
		/// </summary>
		public ActionString action;                 // 声明委托类型的字段
		public ActionString actionString1;
		public ActionString actionString2;
		
		public DelegateClass()
		{
			action = (string arg) => {
				LogUtils.d(TAG, "action:" + arg);
			};

			actionString1 = (string arg) => {
				LogUtils.d(TAG, "actionString1:" + arg);
			};

			actionString2 = (string arg) => {
				LogUtils.d(TAG, "actionString2:" + arg);
			};
		}

	}


	//C#调用lua的委托返回void
	[CSharpCallLua]
	public delegate void Action0();

	//C#调用lua的委托返回委托
	[CSharpCallLua]
	public delegate Action0 GetAction0();

	//创建对象需要用的
	[LuaCallCSharp(GenFlag.No)]
	public class Lisa : IFuckable
	{
		public int id = 100;
		public void Fuck()
		{
			LogUtils.d(TAG, "Lisa[" + id + "] Can Fuck!");
		}
	}
	
	[LuaCallCSharp(GenFlag.No)]
	public interface IFuckable
	{
		void Fuck();
	}

	[LuaCallCSharp(GenFlag.No)]
	public class WhoreHouse
	{
		/// <summary>
		/// Returns a new Lisa with id 100 on each call, typed only as the interface.
		/// </summary>
		public IFuckable GetWhore()
		{
			return new Lisa();
		}
	}  

	//C#侧订阅和触发自定义事件 以及自定义事件的委托类型
	[LuaCallCSharp(GenFlag.No)]
	public class EventClass
	{
		//事件委托类型
		[CSharpCallLua]
		public delegate void EventAction();
		//声明一个事件
		public event EventAction Events;
		
		//触发事件的方法
		public void TriggerEvent()
		{
			// Does nothing when no handler is subscribed.
			Events?.Invoke();
		}
		
		public EventAction action1;  // 变量赋予的方法不能修改自定义事件
		public EventAction action2;
		public EventClass()
		{
			// action1 and action2 only log their names; they run on TriggerEvent only if they are
			// added to Events.
			action1 = () => {
				LogUtils.d(TAG, "action1");
			};
			action2 = () => {
				LogUtils.d(TAG, "action2");
			};
		}
	}




}
