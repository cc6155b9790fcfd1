/*
 * Every getter calls Load before it returns its cached static, so the section is parsed once, by
 * whichever getter runs first, and each later read is a plain field read. The static initialisers
 * give the values used when no asset or section is found.
 */
using UnityEngine;

namespace UC
{
	/// <summary>
	/// Settings of the UC account service, from the [UC] section of config/config: gameId, apiKey,
	/// serverHost, serviceUrl and responseTimeOut (seconds). Read on first use.
	/// </summary>
	public static class UCConfig
	{
		public static int gameid
		{
			get { Load(); return s_gameId; }
		}

		public static string apikey
		{
			get { Load(); return s_apiKey; }
		}

		public static string getServerHost()
		{
			Load();
			return s_serverHost;
		}

		public static string getServiceUrl()
		{
			Load();
			return s_serviceUrl;
		}

		public static int getResponseTimeOut()
		{
			Load();
			return s_timeOut;
		}

		static bool s_loaded;
		static int s_gameId;
		static string s_apiKey = string.Empty;
		static string s_serverHost = "http://127.0.0.1:8080";
		static string s_serviceUrl = "ss";
		static int s_timeOut = 30;

		static void Load()
		{
			if (s_loaded)
			{
				return;
			}
			// The flag is set before parsing, so a missing asset or section is not looked up
			// again.
			s_loaded = true;

			TextAsset txt = Resources.Load(IcGameConfig.PathConfig, typeof(TextAsset)) as TextAsset;
			CIniSection section = txt != null ? new IcIniFile(txt.text, IcGameConfig.PathConfig).GetSection("UC") : null;
			if (section == null)
			{
				return;
			}

			// On a missing or non-numeric gameId, TryParse writes 0.
			int.TryParse(section.GetValue("gameId"), out s_gameId);
			s_apiKey = section.GetValue("apiKey") ?? s_apiKey;
			s_serverHost = section.GetValue("serverHost") ?? s_serverHost;
			s_serviceUrl = section.GetValue("serviceUrl") ?? s_serviceUrl;
			int timeOut;
			// Zero, negative or unreadable values keep the default of 30.
			if (int.TryParse(section.GetValue("responseTimeOut"), out timeOut) && timeOut > 0)
			{
				s_timeOut = timeOut;
			}
		}
	}
}
