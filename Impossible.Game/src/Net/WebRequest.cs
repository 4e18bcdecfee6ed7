using System;
using System.Collections;
using System.Collections.Generic;
using Impossible.Engine.Json;
using UnityEngine;

namespace Impossible.Net
{
	/// <summary>
	/// Sends a form to a web address through the engine's WWW and hands the finished request to a
	/// callback.
	/// </summary>
	public class WebRequest : MonoBehaviour
	{

		public enum RequestType
		{
			POST
		}

		/// <summary>
		/// A finished request: www holds the answer. When the request failed, error is -1 and message
		/// says why; whoever reads the answer fills in data, dataValue, error, message and
		/// validResponse from it.
		/// </summary>
		public class ResponseObject
		{

			public WWW www;
			public string data;
			public JsonData dataValue;
			public int error;
			public string message;
			public bool validResponse;

		}

		/// <summary>
		/// POST sends the form fields as the request's body.
		/// </summary>
		public void Request(RequestType type, string url, Dictionary<string, string> form, Action<ResponseObject> callback)
		{
			StartCoroutine(Send(url, form, callback));
		}

		private IEnumerator Send(string url, Dictionary<string, string> form, Action<ResponseObject> callback)
		{
			WWWForm fields = new WWWForm();
			foreach (KeyValuePair<string, string> field in form)
			{
				fields.AddField(field.Key, field.Value);
			}
			WWW www = new WWW(url, fields);
			yield return www;

			ResponseObject response = new ResponseObject();
			response.www = www;
			if (www.error != null)
			{
				Impossible.Debug.Logs.Warn("WebRequest " + url + " failed: " + www.error);
				response.error = -1;
				response.message = www.error;
			}
			callback(response);
		}

	}
}
