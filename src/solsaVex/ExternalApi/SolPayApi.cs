/*
 * Wraps a remote tax-refund web service over HTTP and holds live unit tests for it. A session runs
 * in a fixed order. Authenticate yields a token. BeginRequestDetax posts VAT totals per rate and
 * returns the offered conditions and modes. EndRequestDetax posts the same totals with a chosen
 * condition and mode and returns a refund token. GetOnLineUrl turns both tokens into a URL.
 * AddDetaxe runs the first two steps and FinaliseDetaxe the last two, so callers keep the token
 * and chosen ids between them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.Web;

namespace solsaVex.ExternalApi
{
	public class SolPayApi
	{
		private string _host;
		private string _affiliate;
		private string _login;
		private string _password;

		public SolPayApi(string host, string affiliate, string login, string password)
		{
			_host = host.Trim().TrimEnd('/').TrimEnd('\\') + "/API/IPOSSoftService.svc/";
			_affiliate = affiliate;
			_login = login;
			_password = password;
		}

		/// <summary>
		/// Sends the URL-encoded affiliate, login and password as a GET query and returns the
		/// response body as the session token used by every other call.
		/// </summary>
		public string Authenticate()
		{
			HttpWebRequest request = WebRequest.Create(_host + string.Format("authenticate?affiliate={0}&login={1}&password={2}", 
				HttpUtility.UrlEncode(_affiliate), HttpUtility.UrlEncode(_login), HttpUtility.UrlEncode(_password))
				) as HttpWebRequest;
			request.Method = "GET";
			using (StreamReader reader = new StreamReader(request.GetResponse().GetResponseStream()))
			{
				object result = reader.ReadToEnd();
				// The body arrives as a JSON string literal, so the surrounding double quotes are
				// removed to leave the bare token.
				if (result is string)
					return result.ToString().Trim('"');
			}
			return null;
		}

		/// <summary>
		/// One VAT entry of the request body; with EmitDefaultValue off, a null rate or amount is
		/// left out of the JSON instead of being sent as null.
		/// </summary>
		[DataContract]
		public class POSSoftVenteTaxe
		{
			public POSSoftVenteTaxe()
			{

			}

			public POSSoftVenteTaxe(decimal VATRate, decimal IVAT)
			{
				this.IVAT = IVAT;
				this.VATRate = VATRate;
			}

			[DataMember(EmitDefaultValue = false, IsRequired = false)]
			public decimal? VATRate;
			[DataMember(EmitDefaultValue = false, IsRequired = false)]
			public decimal? IVAT;
		}

		/// <summary>
		/// Request body shared by the begin and end calls: one amount entry per VAT rate.
		/// </summary>
		[DataContract]
		public class POSSoftVenteTaxes
		{
			[DataMember(EmitDefaultValue = false, IsRequired = false)]
			public List<POSSoftVenteTaxe> Amounts = new List<POSSoftVenteTaxe>();
		}

		/// <summary>
		/// Reply of the begin call, where each condition carries its own list of modes with refund
		/// and amount-to-pay figures.
		/// </summary>
		[DataContract]
		public class POSSoftBeginRequestDetaxResult
		{
			[DataContract]
			public class Condition
			{
				[DataMember(EmitDefaultValue = false, IsRequired = false)]
				public Guid? Id;
				[DataMember(EmitDefaultValue = false, IsRequired = false)]
				public string Label;
				[DataMember(EmitDefaultValue = false, IsRequired = false)]
				public List<Mode> Modes = new List<Mode>();
			}

			[DataContract]
			public class Mode
			{
				[DataMember(EmitDefaultValue = false, IsRequired = false)]
				public string Id;
				[DataMember(EmitDefaultValue = false, IsRequired = false)]
				public string Label;
				[DataMember(EmitDefaultValue = false, IsRequired = false)]
				public decimal? RefundAmount;
				[DataMember(EmitDefaultValue = false, IsRequired = false)]
				public decimal? ToPayAmount;
			}

			/// <summary>
			/// One condition paired with one of its modes; it has no data contract, so it is only
			/// built locally by GetListeDetaxe and never read from JSON.
			/// </summary>
			public class ConditionMode
			{
				public Guid? IdCondition;
				public string LabelCondition;
				public string IdMode;
				public string LabelMode;
				public decimal? RefundAmount;
				public decimal? ToPayAmount;

				public ConditionMode()
				{

				}

				public ConditionMode(Condition c, Mode m)
				{
					this.IdCondition = c.Id;
					this.LabelCondition = c.Label;
					this.IdMode = m.Id;
					this.LabelMode = m.Label;
					this.RefundAmount = m.RefundAmount;
					this.ToPayAmount = m.ToPayAmount;
				}
			}

			[DataMember(EmitDefaultValue = false, IsRequired = false)]
			public Condition[] Conditions;

			/// <summary>
			/// Flattens conditions and modes into one row per pair, in reply order; two conditions
			/// with three and one modes give four rows. Null Conditions gives an empty list, and a
			/// condition with null Modes adds no rows.
			/// </summary>
			public List<ConditionMode> GetListeDetaxe()
			{
				List<ConditionMode> lret = new List<ConditionMode>();
				if (this.Conditions != null)
				{
					foreach (Condition c in this.Conditions)
					{
						foreach(Mode m in c.Modes ?? new List<Mode>())
						{
							lret.Add(new ConditionMode(c, m));
						}
					}
				}
				return (lret);
			}
		}

		/// <summary>
		/// Posts the VAT totals under the session token and deserializes the reply; the condition
		/// Id and mode Id picked from it are what EndRequestDetax takes.
		/// </summary>
		public POSSoftBeginRequestDetaxResult BeginRequestDetax(string token, POSSoftVenteTaxes POSSoftVenteTaxes)
		{
			HttpWebRequest request = WebRequest.Create(_host + string.Format("beginrequestdetax?token={0}", HttpUtility.UrlEncode(token))) as HttpWebRequest;
			request.Method = "POST";
			request.ContentType = "application/json; charset=utf-8";

			// The totals are serialized into a memory buffer first, then written to the request
			// stream as text matching the declared UTF-8 JSON content type.
			DataContractJsonSerializer jsonSerializer = new DataContractJsonSerializer(POSSoftVenteTaxes.GetType());
			MemoryStream ms = new MemoryStream();
			jsonSerializer.WriteObject(ms, POSSoftVenteTaxes);

			string json = Encoding.UTF8.GetString(ms.ToArray());
			StreamWriter writer = new StreamWriter(request.GetRequestStream());
			writer.Write(json);
			// Closing the writer ends the request body before GetResponse is called.
			writer.Close();

			using (HttpWebResponse resp = request.GetResponse() as HttpWebResponse)
			{
				DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(POSSoftBeginRequestDetaxResult));
				return ser.ReadObject(resp.GetResponseStream()) as POSSoftBeginRequestDetaxResult;
			}
		}

		/// <summary>
		/// Posts the same kind of VAT totals with the chosen condition and mode ids in the query
		/// and returns the refund token from the body, quotes removed as in Authenticate.
		/// </summary>
		public string EndRequestDetax(string token, string conditionid, string modeid, POSSoftVenteTaxes POSSoftVenteTaxes)
		{
			HttpWebRequest request = WebRequest.Create(_host + string.Format("endrequestdetax?token={0}&condition={1}&mode={2}",
				HttpUtility.UrlEncode(token), HttpUtility.UrlEncode(conditionid), HttpUtility.UrlEncode(modeid))) as HttpWebRequest;
			request.Method = "POST";
			request.ContentType = "application/json; charset=utf-8";

			DataContractJsonSerializer jsonSerializer = new DataContractJsonSerializer(POSSoftVenteTaxes.GetType());
			MemoryStream ms = new MemoryStream();
			jsonSerializer.WriteObject(ms, POSSoftVenteTaxes);

			string json = Encoding.UTF8.GetString(ms.ToArray());
			StreamWriter writer = new StreamWriter(request.GetRequestStream());
			writer.Write(json);
			writer.Close();

			using (HttpWebResponse resp = request.GetResponse() as HttpWebResponse)
			using (StreamReader reader = new StreamReader(resp.GetResponseStream()))
			{
				object result = reader.ReadToEnd();
				if (result is string)
					return result.ToString().Trim('"');
			}
			return null;
		}

		/// <summary>
		/// A GET carrying both the session token and the refund token; the unquoted body is
		/// returned as the URL text.
		/// </summary>
		public string GetOnLineUrl(string token, string detaxtoken)
		{
			HttpWebRequest request = WebRequest.Create(_host + string.Format("getonlineurl?token={0}&detaxtoken={1}",
				HttpUtility.UrlEncode(token), HttpUtility.UrlEncode(detaxtoken))) as HttpWebRequest;
			request.Method = "GET";
			using (StreamReader reader = new StreamReader(request.GetResponse().GetResponseStream()))
			{
				object result = reader.ReadToEnd();
				if (result is string)
					return result.ToString().Trim('"');
			}
			return null;
		}

		/// <summary>
		/// Groups the sale lines by Taxe1 and sums PVTTTC_Reel per group, then turns each Taxe1
		/// into a percentage as (Taxe1 - 1) * 100. Lines with Taxe1 1.2 at 10 and 15 give one entry
		/// with VATRate 20 and IVAT 25; Taxe1 1.055 gives 5.5.
		/// </summary>
		static private POSSoftVenteTaxes GetPOSSoftVenteTaxes(evroBex.MetierDebit MetierDebit)
		{
			POSSoftVenteTaxes POSSoftVenteTaxes = new POSSoftVenteTaxes();
			Dictionary<decimal, decimal> TaxeTotal = new Dictionary<decimal, decimal>();
			foreach (evroBex.MetierDebit.DetVte dv in MetierDebit.GetDetVtes())
			{
				// The first line of a rate seeds its total at zero so the += below always finds
				// the key.
				if (!TaxeTotal.ContainsKey(dv.Taxe1))
					TaxeTotal.Add(dv.Taxe1, 0.00m);
				TaxeTotal[dv.Taxe1] += dv.PVTTTC_Reel;
			}
			foreach (var tp in TaxeTotal)
			{
				POSSoftVenteTaxes.Amounts.Add(new POSSoftVenteTaxe((tp.Key - 1) * 100, tp.Value));
			}
			return (POSSoftVenteTaxes);
		}

		/// <summary>
		/// Starts a refund for a sale: reads server address, store key, login and password from the
		/// user parameters, authenticates, posts the sale's VAT totals and returns the reply
		/// through the out parameter. The returned token must be passed on to FinaliseDetaxe.
		/// </summary>
		static public string AddDetaxe(RepGestionBase.ContexteMetier ContexteMetier, evroBex.MetierDebit MetierDebit,
			out POSSoftBeginRequestDetaxResult POSSoftBeginRequestDetaxResult)
		{
			SolPayApi SolPayApi = new SolPayApi(ContexteMetier.UserParams.GetString("ParamsSolPayAdresseServeur"), ContexteMetier.UserParams.GetString("ParamsolPayKeyMagasin"),
				ContexteMetier.UserParams.GetString("ParamsolPayLogin"), ContexteMetier.UserParams.GetString("ParamsolPayPW"));
			string Token = SolPayApi.Authenticate();

			POSSoftVenteTaxes POSSoftVenteTaxes = GetPOSSoftVenteTaxes(MetierDebit);
			POSSoftBeginRequestDetaxResult = SolPayApi.BeginRequestDetax(Token, POSSoftVenteTaxes);

			return (Token);
		}

		/// <summary>
		/// Completes a refund begun by AddDetaxe, using its token and ids chosen from its reply;
		/// the VAT totals are rebuilt from the sale, not reused.
		/// </summary>
		static public string FinaliseDetaxe(RepGestionBase.ContexteMetier ContexteMetier, evroBex.MetierDebit MetierDebit,
			string token, evroBex.MetierDebit.ModReg Modreg, string IdCondition, string idMode)
		{
			SolPayApi SolPayApi = new SolPayApi(ContexteMetier.UserParams.GetString("ParamsSolPayAdresseServeur"), ContexteMetier.UserParams.GetString("ParamsolPayKeyMagasin"),
				ContexteMetier.UserParams.GetString("ParamsolPayLogin"), ContexteMetier.UserParams.GetString("ParamsolPayPW"));
			POSSoftVenteTaxes POSSoftVenteTaxes = GetPOSSoftVenteTaxes(MetierDebit);
			string detaxToken = SolPayApi.EndRequestDetax(token, IdCondition, idMode, POSSoftVenteTaxes);
			// The refund token is stored on the payment as its transaction id before the URL is
			// fetched.
			Modreg.TransacId = detaxToken;

			return (SolPayApi.GetOnLineUrl(token, detaxToken));
		}
	}

	/// <summary>
	/// Live tests against the service; the connection fields start as placeholders and are replaced
	/// by run parameters when these are given.
	/// </summary>
	[TestClass]
	public class SolpayTestUni
	{
		string host = "https://core.solpay.com";
		string affiliate = "YOUR_AFFILIATE";
		string login = "YOUR_LOGIN";
		string password = "YOUR_PASSWORD";
		/// <summary>
		/// Static so AssemblySetup can fill it once before any test instance is built and reads it.
		/// </summary>
		static System.Collections.IDictionary Parametres = new System.Collections.Hashtable();

		/// <summary>
		/// Les paramètres du lancement (TestRunParameters de ses réglages) peuvent diriger les tests vers un autre service et un autre compte
		/// </summary>
		public SolpayTestUni()
		{
			// A missing key yields null, so the field keeps its default value.
			host = (string)Parametres["SolPayHost"] ?? host;
			affiliate = (string)Parametres["SolPayAffiliate"] ?? affiliate;
			login = (string)Parametres["SolPayLogin"] ?? login;
			password = (string)Parametres["SolPayPassword"] ?? password;
		}

		/// <summary>
		/// Runs once before any test, making the run's parameters visible to every test
		/// constructor.
		/// </summary>
		[AssemblyInitialize()]
		public static void AssemblySetup(TestContext context)
		{
			Parametres = context.Properties;
		}

		[AssemblyCleanup()]
		public static void AssemblyTeardown()
		{
		}


		[TestMethod]
		public void TestConnexion()
		{
			SolPayApi SolPayApi = new SolPayApi(host, affiliate, login, password);

			Assert.IsNotNull(SolPayApi.Authenticate());
		}

		/// <summary>
		/// Walks the whole sequence: authenticate, begin with a single 20% entry, end with a chosen
		/// condition and mode, then fetch the URL.
		/// </summary>
		[TestMethod]
		public void TestBegin()
		{
			SolPayApi SolPayApi = new SolPayApi(host, affiliate, login, password);
			string token = SolPayApi.Authenticate();
			Assert.IsNotNull(token);

			SolPayApi.POSSoftVenteTaxes POSSoftVenteTaxes = new SolPayApi.POSSoftVenteTaxes();
			SolPayApi.POSSoftVenteTaxe POSSoftVenteTaxe = new SolPayApi.POSSoftVenteTaxe();
			POSSoftVenteTaxe.VATRate = 20.00000m;
			POSSoftVenteTaxe.IVAT = 200.1m;
			SolPayApi.POSSoftVenteTaxe POSSoftVenteTaxe1 = new SolPayApi.POSSoftVenteTaxe();
			POSSoftVenteTaxe1.VATRate = 5.5m;
			POSSoftVenteTaxe1.IVAT = 100.1m;
			POSSoftVenteTaxes.Amounts.Add(POSSoftVenteTaxe);
			SolPayApi.POSSoftBeginRequestDetaxResult POSSoftBeginRequestDetaxResult = SolPayApi.BeginRequestDetax(token, POSSoftVenteTaxes);
			Assert.IsNotNull(POSSoftBeginRequestDetaxResult);

			// Takes the first condition and its third mode, so the reply must offer at least one
			// condition with three modes or the indexing throws.
			string response = SolPayApi.EndRequestDetax(token, POSSoftBeginRequestDetaxResult.Conditions[0].Id.ToString(),
				POSSoftBeginRequestDetaxResult.Conditions[0].Modes[2].Id, POSSoftVenteTaxes);
			Assert.IsNotNull(response);
			Assert.IsNotNull(SolPayApi.GetOnLineUrl(token, response));
		}
	}
}
