/*
 * Lazily created singleton that reports a task-action type to the server and serves as its own
 * network callback. SendRequest wraps the type in a ReportTaskActionRequest and sends it with this
 * instance as the callback. The success handlers do nothing beyond a null check, and failures are
 * only logged with their error code.
 */
using Wup.Jce;
using UniNetWork;
using jce;
using System.Collections.Generic;
using UnityEngine;

public class ReportTaskActionManager:INetWorkCallback {

	private const string TAG = "wtk Unity----->ReportTaskActionManager ";
	private static readonly object m_lockObj = new object ();
	private static ReportTaskActionManager m_instance;
	private ReportTaskActionManager ()
	{
	}
	public static ReportTaskActionManager GetInstance(){
		if (m_instance == null) {
			// Double-checked locking on a private object, so concurrent first calls still create
			// only one instance.
			lock (m_lockObj) {
				if (m_instance == null) {
					m_instance = new ReportTaskActionManager ();
				}
			}
		}
		return m_instance;
	}
	/// <summary>
	/// Explicit interface implementation, so this overload can be called only through an
	/// INetWorkCallback reference.
	/// </summary>
	void INetWorkCallback.OnSucceed (int seq, JceStruct request, JceStruct response)
	{
		if (response == null)
		{
			LogUtils.e(TAG, "response is null-->" + (response == null));
			return;
		}
	}

	public void OnFailed(int seq, int errorCode, JceStruct request, JceStruct response) {
		LogUtils.d (TAG, "ReportTaskActionManager服务器返回错误！errorCode = " + errorCode);

	}

	public void OnSucceed (int seq, List<KeyValuePair<JceStruct, JceStruct>> response)
	{
	}

	public void OnFailed (int seq, int errorCode, List<KeyValuePair<JceStruct, JceStruct>> response)
	{
		LogUtils.d(TAG, "ReportTaskActionManager服务器返回错误！errorCode = " + errorCode);
	}


	public void SendRequest(int type)
	{
		ReportTaskActionRequest request = new ReportTaskActionRequest();
		request.type = type;
		LogUtils.d(TAG, "report task type--->" + type);

		NetworkManagerProxy.sendRequest(request, this);
	}
}
