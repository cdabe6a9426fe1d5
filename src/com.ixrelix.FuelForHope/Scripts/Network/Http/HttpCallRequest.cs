using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// One GET, or POST of JSON text, through Unity's web requests. m_call_succeeded gets the answer of a call that
/// reached the server with a good status; m_call_failed gets every other answer.
/// </summary>
public class HttpCallRequest
{
	private const string CONNECT_COROUTINE_NAME = "http_call_coroutine";

	public Action<HttpCallResponse> m_call_succeeded;
	public Action<HttpCallResponse> m_call_failed;

	public string Url { get; private set; }
	public string PostJson { get; private set; }

	public HttpCallRequest(string url, string post_json = null)
	{
		Url = url;
		PostJson = post_json;
	}

	/// <summary>
	/// Starts the call; false when it is already running.
	/// </summary>
	public bool Connect()
	{
		return CoroutineManager.Instance.start_coroutine(this, CONNECT_COROUTINE_NAME, connect_coroutine());
	}

	private IEnumerator connect_coroutine()
	{
		WWW www;
		if (PostJson == null) {
			www = new WWW(Url);
		} else {
			var headers = new Dictionary<string, string>();
			headers["Content-Type"] = "application/json";
			www = new WWW(Url, Encoding.UTF8.GetBytes(PostJson), headers);
		}
		yield return www;

		var response = new HttpCallResponse();
		string status;
		if (www.responseHeaders.TryGetValue("STATUS", out status)) {
			response.StatusCode = int.Parse(status.Split(' ')[1]);
		}
		response.DataStr = www.text;
		response.ErrorStr = www.error;
		www.Dispose();

		Action<HttpCallResponse> listener = string.IsNullOrEmpty(response.ErrorStr) ? m_call_succeeded : m_call_failed;
		if (listener != null) {
			listener(response);
		}
	}
}
