/*
 * Sends a signed JSON request to a service over HTTP POST and returns the raw response text. The
 * public doPost wraps the caller's data with a tick-based id, the service name and the game id. It
 * signs the request with an MD5 of the sorted key=value pairs followed by the API key, serializes
 * everything with LitJson, and passes the result to the private doPost. The private doPost posts
 * to the host and path taken from UCConfig. Failures are logged and returned as the string "false"
 * instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Net;
using System.Collections;

namespace UC
{
	/// <summary>
	/// AccessProxy 蜻蜓Http 通讯类
	/// 模拟haxe 语法定制 场景用法：更好切换http的实现方式
	/// </summary>
	public class AccessProxy
	{
		public AccessProxy ()
		{

		}

		public string doPost(string service,SortedDictionary<string, string> data)
		{
			Dictionary<string,object> requestObject = new Dictionary<string, object>();

			// The id is DateTime.Now.Ticks (100-nanosecond units), which matches the long id field
			// of JsonResponse.
			requestObject.Add("id",DateTime.Now.Ticks);
			requestObject.Add("service",service);
			
			Dictionary<string,object> game = new Dictionary<string, object>();
			game.Add("gameId",UCConfig.gameid);
			requestObject.Add("game",game);
			string signSource = string.Empty;
			if (data != null)
			{
				// SortedDictionary enumerates in ascending key order, so the signature is stable;
				// for example, {b:2, a:1} gives "a=1b=2" followed by the API key, with no
				// separators.
				IDictionaryEnumerator item = data.GetEnumerator();
				while(item.MoveNext())
				{
					signSource += item.Entry.Key + "=" + item.Entry.Value; 
				}
			}
			
			signSource += UCConfig.apikey;
			string sing = CUtil.Md5(signSource);
			requestObject.Add("sign",sing);
			requestObject.Add("encrypt","md5");
			// The unsigned data dictionary is sent as is next to its signature, so the server can
			// rebuild the same source string.
			requestObject.Add("data",data);
			string jsonString = LitJson.JsonMapper.ToJson(requestObject);
			string serverHost = UCConfig.getServerHost();
			string servcieUrl = UCConfig.getServiceUrl();
			string res = doPost(serverHost,servcieUrl,jsonString);
			return res;
		}
		
		private string doPost(string serverHost, string servcieUrl,string body)
		{
			string url = string.Format("{0}/{1}", serverHost, servcieUrl);

			if (string.IsNullOrEmpty(url))
			{
				IcLog.Log("url为空", null);
				return "false";
			}
			
			UTF8Encoding encoding = new UTF8Encoding();
			byte[] data = null; 
			HttpWebRequest request = null;
			
			try
			{
				request =  HttpWebRequest.Create(url) as HttpWebRequest;
			}
			catch(Exception e)
			{
				IcLog.Log(string.Format("无效url:{0}", e.Message), null);
				return "false";
			}
			
			request.Method = "POST";
			request.ContentType = "application/x-www-form-urlencoded";
			// The configured timeout is in seconds and is converted here to the milliseconds that
			// HttpWebRequest expects.
			request.Timeout = 1000 * UCConfig.getResponseTimeOut();

			if (body == null)
			{
				request.ContentLength = 0;
			}
			else
			{
				data = encoding.GetBytes(body);
				request.ContentLength = data.Length;
			}

			HttpWebResponse response = null;
			
			try
			{
				Stream stream = request.GetRequestStream();
				stream.Write(data, 0, data.Length);
				stream.Close();
				// GetResponse throws a WebException for error HTTP statuses, so those failures
				// land in the catch below rather than in the status check.
				response = request.GetResponse() as HttpWebResponse;
			}
			catch(Exception e)
			{
				IcLog.Log(string.Format("请求失败:{0}", e.Message), null);
				return "false";
			}
			
			try
			{
				// A response with any status other than 200 that did not throw falls through to
				// the final return of "false".
				if (response.StatusCode == HttpStatusCode.OK) //200
				{
					Stream readstream = response.GetResponseStream();
					StreamReader reader = new StreamReader(readstream, Encoding.GetEncoding("UTF-8"));
					string res = reader.ReadToEnd();
					reader.Close();
					readstream.Close();
				
					return res;
				}
			}
			catch(Exception e)
			{
				IcLog.Log(string.Format("请求失败:{0}", e.Message), null);
				return "false";
			}
			
			return "false";
		}

	}
}
