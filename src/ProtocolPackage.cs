using System;
using System.Collections.Generic;
using jce;
using Wup.Jce;

/// <summary>
/// The envelope between the app and the backend: requests travel as one NGGRequest whose body is
/// an encoded NGGRequestBody with one NGGSingleCmdRequest per request, and come back as an
/// NGGResponse whose body is an encoded NGGResponseBody.
/// </summary>
public static class ProtocolPackage
{
	private const string RequestSuffix = "Request";
	private const string ResponseSuffix = "Response";

	/// <summary>
	/// Each request XRequest becomes command JceCmd.X with cmdRequestId set to its index in the
	/// list; a request type without a command throws JceEncodeException.
	/// </summary>
	public static byte[] packageRequestData(int requestId, List<JceStruct> requests)
	{
		if (requests == null || requests.Count == 0)
		{
			return null;
		}
		NGGRequestBody body = new NGGRequestBody();
		body.multiCmds = new List<NGGSingleCmdRequest>();
		for (int i = 0; i < requests.Count; i++)
		{
			NGGSingleCmdRequest cmd = new NGGSingleCmdRequest();
			cmd.cmdId = (int) GetCmd(requests[i]);
			cmd.cmdRequestId = i;
			cmd.body = new List<byte>(JceUtils.Encode(requests[i]));
			body.multiCmds.Add(cmd);
		}
		byte[] bodyData = JceUtils.Encode(body);

		NGGRequest request = new NGGRequest();
		request.header = new NGGRequestHeader();
		request.header.requestId = requestId;
		request.header.decompressSize = bodyData.Length;
		request.body = new List<byte>(bodyData);
		return JceUtils.Encode(request);
	}

	public static NGGResponse unpackageResponseData(byte[] data)
	{
		if (data == null)
		{
			return null;
		}
		return JceUtils.Decode<NGGResponse>(data, 0);
	}

	/// <summary>
	/// One pair per request, in request order: the request and its jce.XResponse decoded from the
	/// single response with the same cmdRequestId, or null when that response is missing or has no
	/// body. Null when the body carries no command list.
	/// </summary>
	public static List<KeyValuePair<JceStruct, JceStruct>> unpackageResponse(List<JceStruct> requests, NGGResponseBody responseBody)
	{
		if (requests == null || responseBody == null || responseBody.multiCmds == null)
		{
			return null;
		}
		List<KeyValuePair<JceStruct, JceStruct>> result = new List<KeyValuePair<JceStruct, JceStruct>>();
		for (int i = 0; i < requests.Count; i++)
		{
			JceStruct request = requests[i];
			int cmdId = (int) GetCmd(request);
			NGGSingleCmdResponse single = responseBody.multiCmds.Find(r => r != null && r.cmdRequestId == i && r.cmdId == cmdId);
			JceStruct response = null;
			if (single != null && single.body != null && single.body.Count > 0)
			{
				response = (JceStruct) Activator.CreateInstance(GetResponseType(request));
				response.ReadFrom(new JceInputStream(single.body.ToArray(), 0));
			}
			result.Add(new KeyValuePair<JceStruct, JceStruct>(request, response));
		}
		return result;
	}

	private static JceCmd GetCmd(JceStruct request)
	{
		if (request == null)
		{
			throw new JceEncodeException("null request");
		}
		string name = request.GetType().Name;
		JceCmd cmd;
		if (!name.EndsWith(RequestSuffix, StringComparison.Ordinal)
			|| !Enum.TryParse(name.Substring(0, name.Length - RequestSuffix.Length), false, out cmd)
			|| !Enum.IsDefined(typeof(JceCmd), cmd))
		{
			throw new JceEncodeException("no command for request type " + name);
		}
		return cmd;
	}

	private static Type GetResponseType(JceStruct request)
	{
		Type requestType = request.GetType();
		string name = requestType.FullName;
		string responseName = name.Substring(0, name.Length - RequestSuffix.Length) + ResponseSuffix;
		Type responseType = requestType.Assembly.GetType(responseName);
		if (responseType == null || !typeof(JceStruct).IsAssignableFrom(responseType))
		{
			throw new JceDecodeException("no response type " + responseName);
		}
		return responseType;
	}
}
