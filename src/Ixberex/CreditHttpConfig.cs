/*
 * Exposes a serialized settings asset, loaded from Unity Resources, as static string properties:
 * server and remote-config addresses, a signing key, app identifiers and web links such as
 * agreements, FAQ and a share link. The first read of any property goes through S, which calls
 * LoadInstance and caches the asset in s_Instance, so later reads return the cached fields. Values
 * come from the asset's serialized data; the field initializers only fill a freshly created asset.
 */
using UnityEngine;

namespace Ixberex
{
	[System.Serializable]
	public class CreditHttpConfig : ScriptableObject
	{
		/// <summary>
		/// Kept with its "Resources/" prefix; ResourcesPath2Path removes it, because Resources.Load
		/// takes paths relative to a Resources folder.
		/// </summary>
		const string CREDIT_HTTP_CONFIG_PATH = "Resources/Config/CreditHttpConfig";
		
		[SerializeField] private string m_BaseUrl = "http://203.0.113.10:8080";
		[SerializeField] private string m_SignKey = "YOUR_SIGN_KEY";
		[SerializeField] private string m_RemoteConfUrl = "http://203.0.113.11";
		[SerializeField] private string m_RemoteConfAppName = "YOUR_APP_NAME";
		[SerializeField] private string m_WXAppid;
		[SerializeField] private string m_WXSecret;
		[SerializeField] private string m_UserAgreement;
		[SerializeField] private string m_Privacy;
		[SerializeField] private string m_FAQ;
		[SerializeField] private string m_CooperationAgreement;
		[SerializeField] private string m_LogoutAgreement;
		[SerializeField] private string m_ShareLink;
		/// <summary>
		/// Substring(10) drops exactly the ten characters of "Resources/", so
		/// "Resources/Config/CreditHttpConfig" becomes "Config/CreditHttpConfig"; a path shorter
		/// than ten characters throws ArgumentOutOfRangeException.
		/// </summary>
		private static string ResourcesPath2Path(string path)
		{
			return path.Substring(10);
		}
		
		private static CreditHttpConfig s_Instance;

		/// <summary>
		/// On a missing asset it logs and returns null, leaving s_Instance null so the next read of
		/// S tries the load again.
		/// </summary>
		private static CreditHttpConfig LoadInstance()
		{
			Object asset = Resources.Load(ResourcesPath2Path(CREDIT_HTTP_CONFIG_PATH));
			if (asset == null)
			{
				Log.e("Not Find Mail Config File.");
				return null;
			}

			// The as cast yields null without logging when the loaded asset is of another type.
			s_Instance = asset as CreditHttpConfig;

			return s_Instance;
		}
		
		public static CreditHttpConfig S
		{
			get
			{
				if (s_Instance == null) s_Instance = LoadInstance();

				return s_Instance;
			}
		}

		/// <summary>
		/// Every accessor dereferences S, so the asset must load before any of them is read, or a
		/// NullReferenceException follows.
		/// </summary>
		public static string baseUrl
		{
			get { return S.m_BaseUrl; }
		}
		
		public static string signKey
		{
			get { return S.m_SignKey; }
		}
		
		public static string remoteConfUrl
		{
			get { return S.m_RemoteConfUrl; }
		}
		
		public static string remoteConfAppName
		{
			get { return S.m_RemoteConfAppName; }
		}
		public static string wxAppid
		{
			get { return S.m_WXAppid; }
		}
		public static string wxSecret
		{
			get { return S.m_WXSecret; }
		}

		public static string userAgreement
		{
			get { return S.m_UserAgreement; }
		}
		public static string privacyAgreement
		{
			get { return S.m_Privacy; }
		}
		public static string FAQ
		{
			get { return S.m_FAQ; }
		}
		public static string cooperAgreement
		{
			get { return S.m_CooperationAgreement; }
		}
		public static string logoutAgreement
		{
			get { return S.m_LogoutAgreement; }
		}
		public static string shareLink
		{
			get { return S.m_ShareLink; }
		}
	}
}
