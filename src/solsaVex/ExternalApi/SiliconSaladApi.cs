using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Web;

namespace solsaVex.ExternalApi
{
	/// <summary>
	/// Client du service Silicon Salad : les bons rendus en caisse lui sont signalés
	/// </summary>
	public class SiliconSaladApi
	{
		private string _host;
		private string _login;
		private string _password;

		public SiliconSaladApi(string host, string login, string password)
		{
			_host = host.Trim().TrimEnd('/').TrimEnd('\\') + "/";
			_login = login;
			_password = password;
		}

		/// <summary>
		/// Signale les codes des bons rendus (POST customers, corps : la liste JSON des codes)
		/// </summary>
		public void Customers(string[] BonCodes)
		{
			HttpWebRequest request = WebRequest.Create(_host + string.Format("customers?login={0}&password={1}",
				HttpUtility.UrlEncode(_login), HttpUtility.UrlEncode(_password))) as HttpWebRequest;
			request.Method = "POST";
			request.ContentType = "application/json";
			using (Stream s = request.GetRequestStream())
				new DataContractJsonSerializer(typeof(string[])).WriteObject(s, BonCodes);
			using (WebResponse r = request.GetResponse())
			{
			}
		}
	}
}
