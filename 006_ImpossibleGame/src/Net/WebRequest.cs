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
			GET,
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
		/// POST sends the form fields as the request's body, GET adds them to the address.
		/// </summary>
		public void Request(RequestType type, string url, Dictionary<string, string> form, Action<ResponseObject> callback)
		{
			StartCoroutine(Send(type, url, form, callback));
		}

		private IEnumerator Send(RequestType type, string url, Dictionary<string, string> form, Action<ResponseObject> callback)
		{
			WWW www;
			if (type == RequestType.POST)
			{
				WWWForm fields = new WWWForm();
				foreach (KeyValuePair<string, string> field in form)
				{
					fields.AddField(field.Key, field.Value);
				}
				www = new WWW(url, fields);
			}
			else
			{
				List<string> query = new List<string>();
				foreach (KeyValuePair<string, string> field in form)
				{
					query.Add(Uri.EscapeDataString(field.Key) + "=" + Uri.EscapeDataString(field.Value));
				}
				www = new WWW(query.Count == 0 ? url : url + "?" + string.Join("&", query.ToArray()));
			}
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
