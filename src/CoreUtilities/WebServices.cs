/*
 * Client for two HTTP services. The BS endpoints under baseURL take a client API key in the path
 * and send no credentials. The BV endpoints under baseURLBV send HTTP Basic credentials and
 * exchange JSON mapped onto the nested DTO classes. Initialize must run before any BV call,
 * because it stores the credentials and picks the production or acceptance base URL. Each call
 * returns the parsed object on HTTP 200 and null otherwise. BV failures that carry an HTTP
 * response go to ErrorHandlerBV, which shows a message box per status; some failures are also
 * appended to a log file by LogException, whose nesting depth is kept in the static
 * exceptionLevel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;
using System.Windows;

using Microsoft.Win32;

namespace CoreUtilities
{
    public class WebServices
    {
        #region Variabler
        /// <summary>
        /// Read only in Initialize to choose the BV base URL; the BS endpoints always use baseURL.
        /// </summary>
        private bool isProd = true;
        private string baseURL = "https://agency.example/bs/";
        private string baseURLDev = "http://dev.example/bs/";

        private string versionBV = "v1.0";

        private string baseURLBVAcceptans = "https://apiproxy.example/diar/";
        private string baseUrlBVProduktion = "https://apigateway.example/diar/";
        /// <summary>
        /// Empty until Initialize sets it. BV request URLs are built as baseURLBV + service path +
        /// versionBV + endpoint.
        /// </summary>
        private string baseURLBV = "";

        private string basePathInformation = "hamta-arsredovisningsinformation/";
        private string basePathInlamning = "lamna-in-arsredovisning/";

        /// <summary>
        /// Set by Initialize and combined as user:password into the Basic Authorization header of
        /// every BV request.
        /// </summary>
        private string clientUserName = "";
        private string clientPassword = "";
        /// <summary>
        /// Current nesting depth of LogException, shared by all instances and calls; 0 means the
        /// next entry starts a new timestamped block.
        /// </summary>
        public static int exceptionLevel;

        #endregion
        #region Initiering
        /// <summary>
        /// Defaults to the acceptance BV base and switches to the production base only when _isProd
        /// is true; calling it again replaces both the credentials and the base.
        /// </summary>
        public void Initialize(bool _isProd, string credUser, string credPass)
        {
            clientUserName = credUser;
            clientPassword = credPass;
            isProd = _isProd;
            baseURLBV = baseURLBVAcceptans;

            if (isProd)
            {
                baseURLBV = baseUrlBVProduktion;
            }
        }

        #endregion
        #region Genrella webmetoder

        /// <summary>
        /// The 5000 ms timeout covers waiting for the response and for the request stream, so a
        /// slow endpoint surfaces as a WebException in the calling method's catch.
        /// </summary>
        private HttpWebRequest CreateHttpRequest(string url, string _Method = "GET")
        {
            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(url);
            request.Method = _Method;
            request.Timeout = 5000;
            return request;
        }

        #endregion
        #region BS
        /// <summary>
        /// Fetches client details by API key and copies each known JSON property into
        /// BasuppgifterBS as a string. On any status other than 200, or on any exception, it
        /// returns null without reporting anything.
        /// </summary>
        public BasuppgifterBS GetBasuppgifterByraStod(string clientAPIKey)
        {

            try
            {
                // The API key goes into the path as client/byKey/{key}; no credentials are sent.
                HttpWebRequest request = CreateHttpRequest(baseURL + "client/byKey/" + clientAPIKey, "GET");

                HttpWebResponse response = request.GetResponse() as HttpWebResponse;

                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        using (StreamReader streamReader = new StreamReader(response.GetResponseStream()))
                        {
                            string responseText = streamReader.ReadToEnd();

                            JavaScriptSerializer serializer = new JavaScriptSerializer();

                            BasuppgifterBS response_OK = new BasuppgifterBS();

                            // For a JSON object the serializer returns a Dictionary<string,
                            // object>, which the next line relies on. Any other top-level JSON
                            // makes that assignment throw, which ends in the empty catch and a
                            // null result.
                            dynamic dynObj = serializer.Deserialize<object>(responseText);

                            Dictionary<string, object> values = dynObj;

                            // Each key is copied only when it is present and non-null, so a
                            // missing key leaves the property null. Non-string values are
                            // converted with ToString; for example, a JSON true becomes "True" and
                            // 42 becomes "42".
                            object value;
                            if (values.TryGetValue("address", out value))
                            {
                                if (value != null)
                                {
                                    response_OK.address = value.ToString();
                                }
                            }

                            if (values.TryGetValue("archived", out value))
                            {
                                if (value != null)
                                {
                                    response_OK.archived = value.ToString();
                                }
                            }

                            if (values.TryGetValue("city", out value))
                            {
                                if (value != null)
                                {
                                    response_OK.city = value.ToString();
                                }
                            }

                            if (values.TryGetValue("corporateIdentity", out value))
                            {
                                if (value != null)
                                {
                                    response_OK.corporateIdentity = value.ToString();
                                }
                            }

                            if (values.TryGetValue("customerNumber", out value))
                            {
                                if (value != null)
                                {
                                    response_OK.customerNumber = value.ToString();
                                }
                            }

                            if (values.TryGetValue("email", out value))
                            {
                                if (value != null)
                                {
                                    response_OK.email = value.ToString();
                                }
                            }

                            if (values.TryGetValue("id", out value))
                            {
                                if (value != null)
                                {
                                    response_OK.id = value.ToString();
                                }
                            }

                            if (values.TryGetValue("name", out value))
                            {
                                if (value != null)
                                {
                                    response_OK.name = value.ToString();
                                }
                            }

                            if (values.TryGetValue("phone", out value))
                            {
                                if (value != null)
                                {
                                    response_OK.phone = value.ToString();
                                }
                            }

                            if (values.TryGetValue("signatory", out value))
                            {
                                if (value != null)
                                {
                                    response_OK.signatory = value.ToString();
                                }
                            }

                            if (values.TryGetValue("zipCode", out value))
                            {
                                if (value != null)
                                {
                                    response_OK.zipCode = value.ToString();
                                }
                            }

                            if (values.TryGetValue("residence", out value))
                            {
                                if (value != null)
                                {
                                    response_OK.residence = value.ToString();
                                }
                            }

                            if (values.TryGetValue("country", out value))
                            {
                                if (value != null)
                                {
                                    response_OK.country = value.ToString();
                                }
                            }

                            if (values.TryGetValue("cellphone", out value))
                            {
                                if (value != null)
                                {
                                    response_OK.cellphone = value.ToString();
                                }
                            }

                            return response_OK;
                        }

                    // HttpWebRequest normally raises a WebException for error statuses, so a 500
                    // usually ends in the catch below rather than here; both routes return null.
                    case HttpStatusCode.InternalServerError:
                        return null;
                }
            }

            catch (Exception ex)
            {
            }

            return null;
        }
        /// <summary>
        /// Sends a PUT with no body to alert/{key}/{service code}/{date}/{status code}, with the
        /// arguments placed into the path as given. A 200 JSON reply is mapped onto
        /// StatusResponseBS; every other outcome returns null silently.
        /// </summary>
        public StatusResponseBS UpdateStatusByraStod(string clientAPIKey, string tjansteKod, string datum, string statusKod)
        {
            try
            {
                HttpWebRequest request = CreateHttpRequest(baseURL + "alert/" + clientAPIKey + "/" + tjansteKod +
                                                         "/" + datum + "/" + statusKod, "PUT");

                HttpWebResponse response = request.GetResponse() as HttpWebResponse;

                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        using (StreamReader streamReader = new StreamReader(response.GetResponseStream()))
                        {
                            string responseText = streamReader.ReadToEnd();

                            JavaScriptSerializer serializer = new JavaScriptSerializer();
                            return serializer.Deserialize<StatusResponseBS>(responseText);
                        }

                    case HttpStatusCode.InternalServerError:
                        return null;
                }
            }

            catch (Exception ex)
            {
            }

            return null;
        }

        /// <summary>
        /// Filled by the serializer in UpdateStatusByraStod through properties whose names match
        /// the JSON keys.
        /// </summary>
        public class StatusResponseBS
        {
            public string ActivityDate { get; set; }
            public string Id { get; set; }
            public string State { get; set; }
            public string TaskCode { get; set; }
        }

        /// <summary>
        /// Filled field by field in GetBasuppgifterByraStod rather than by the serializer, so every
        /// value arrives as a string whatever its JSON type.
        /// </summary>
        public class BasuppgifterBS
        {
            public string address { get; set; }
            public string archived { get; set; }
            public string city { get; set; }
            public string corporateIdentity { get; set; }
            public string customerNumber { get; set; }
            public string email { get; set; }
            public string id { get; set; }
            public string name { get; set; }
            public string phone { get; set; }
            public string signatory { get; set; }
            public string zipCode { get; set; }

            public string residence { get; set; }
            public string country { get; set; }
            public string cellphone { get; set; }
        }

        #endregion
        #region BV
        /// <summary>
        /// Reads the error body and parses it as ErrorBV, then shows a fixed message box for 400,
        /// 403, 404, 500, 503 and 504; every other status shows nothing.
        /// </summary>
        public void ErrorHandlerBV(HttpWebResponse response)
        {

            try
            {
                using (StreamReader streamReader = new StreamReader(response.GetResponseStream()))
                {
                    string responseText = streamReader.ReadToEnd();

                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    ErrorBV errorBV = new ErrorBV();
                    // Parsing happens before the switch, so a body that isn't valid JSON throws
                    // into the empty catch and no message appears for that response.
                    errorBV = serializer.Deserialize<ErrorBV>(responseText);

                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.BadRequest:
                            MessageBox.Show("400 felaktig request");
                            break;
                        case HttpStatusCode.Forbidden:
                            MessageBox.Show("403 obehörig användare");
                            break;
                        case HttpStatusCode.NotFound:
                            MessageBox.Show("404 personnummer saknas");
                            break;
                        case HttpStatusCode.InternalServerError:
                            MessageBox.Show("500 ospecificerat tekniskt fel");
                            break;
                        case HttpStatusCode.ServiceUnavailable:
                            MessageBox.Show("503 tjänsten temporärt otillgänglig");
                            break;
                        case HttpStatusCode.GatewayTimeout:
                            MessageBox.Show("504 timeout");
                            break;
                        case HttpStatusCode.Unauthorized:
                            break;
                        case HttpStatusCode.PaymentRequired:
                            break;
                        case HttpStatusCode.NotImplemented:
                            break;
                        case HttpStatusCode.BadGateway:
                            break;
                        default:
                            break;
                    }
                }
            }

            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Fetches company base data for an organisation number. On 200 the JSON is mapped onto
        /// GrunduppgiftBV; otherwise the error is reported to the user and null is returned.
        /// </summary>
        public GrunduppgiftBV GetGrunduppgifterBV(string orgNummer)
        {
            try
            {
                // Basic credentials are the Base64 of the ISO-8859-1 bytes of user:password, so a
                // character such as "ö" becomes a single byte; characters outside that encoding
                // cannot be sent as typed.
                string encodedAuthorization = Convert.ToBase64String(Encoding.GetEncoding("ISO-8859-1").GetBytes(clientUserName + ":" + clientPassword));

                // The path is baseURLBV + the information service path + versionBV +
                // /grunduppgifter/ + orgNummer, with the number inserted as given.
                HttpWebRequest request = CreateHttpRequest(baseURLBV + basePathInformation + versionBV + "/grunduppgifter/" + orgNummer, "GET");

                request.Headers.Add("Authorization", "Basic " + encodedAuthorization);

                HttpWebResponse response = request.GetResponse() as HttpWebResponse;

                // Any other success status goes to ErrorHandlerBV, which shows nothing for it, so
                // the method returns null without a message.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    using (StreamReader streamReader = new StreamReader(response.GetResponseStream()))
                    {

                        string responseText = streamReader.ReadToEnd();

                        JavaScriptSerializer serializer = new JavaScriptSerializer();
                        GrunduppgiftBV grunduppgiftBv = new GrunduppgiftBV();
                        grunduppgiftBv = serializer.Deserialize<GrunduppgiftBV>(responseText);

                        return grunduppgiftBv;
                    }
                }
                else
                {
                    ErrorHandlerBV(response);
                }

            }

            catch (WebException ex)
            {
                // A WebException that carries an HTTP response is an error status and goes to
                // ErrorHandlerBV. One without a response, such as a timeout or a failed
                // connection, is shown and also written to the log; no other method here logs.
                if (ex.Response is HttpWebResponse)
                {
                    ErrorHandlerBV((HttpWebResponse)ex.Response);
                }
                else
                {
                    MessageBox.Show(ex.Message);
                    LogException(ex);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                LogException(ex);
            }
            return null;
        }

        /// <summary>
        /// Fetches case status for an organisation number with the same path scheme and error
        /// handling as GetGrunduppgifterBV, except that nothing is logged.
        /// </summary>
        public ArendeStatusBV GetArendeStatusBV(string orgNummer)
        {
            try
            {
                string encodedAuthorization = Convert.ToBase64String(Encoding.GetEncoding("ISO-8859-1").GetBytes(clientUserName + ":" + clientPassword));

                HttpWebRequest request = CreateHttpRequest(baseURLBV + basePathInformation + versionBV + "/arendestatus/" + orgNummer, "GET");

                request.Headers.Add("Authorization", "Basic " + encodedAuthorization);

                HttpWebResponse response = request.GetResponse() as HttpWebResponse;

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    using (StreamReader streamReader = new StreamReader(response.GetResponseStream()))
                    {

                        string responseText = streamReader.ReadToEnd();

                        JavaScriptSerializer serializer = new JavaScriptSerializer();
                        ArendeStatusBV arendeStatusBv = new ArendeStatusBV();
                        arendeStatusBv = serializer.Deserialize<ArendeStatusBV>(responseText);

                        return arendeStatusBv;
                    }
                }
                else
                {
                    ErrorHandlerBV(response);
                }

            }

            catch (WebException ex) when (ex.Response is HttpWebResponse)
            {
                // The when filter sends WebExceptions without an HTTP response, such as timeouts,
                // to the general catch, which only shows the message.
                ErrorHandlerBV((HttpWebResponse)ex.Response);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            return null;
        }

        /// <summary>
        /// First step of a filing: posts the person number and organisation number and returns the
        /// token that InlamningToBV needs in its URL.
        /// </summary>
        public InlamningTokenBV SkapaInlamningTokenBV(string orgNummer, string pNr)
        {
            try
            {
                string encodedAuthorization = Convert.ToBase64String(Encoding.GetEncoding("ISO-8859-1").GetBytes(clientUserName + ":" + clientPassword));

                HttpWebRequest request = CreateHttpRequest(baseURLBV + basePathInlamning + versionBV + "/skapa-inlamningtoken/", "POST");

                request.Headers.Add("Authorization", "Basic " + encodedAuthorization);
                // The JSON body must be fully written and its stream closed, which the using block
                // does, before GetResponse sends the request.
                request.ContentType = "application/json";

                using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                {
                    // JSON keys are taken from the anonymous type's property names exactly as
                    // written, so renaming or recasing them changes the request the service
                    // receives.
                    var json = new JavaScriptSerializer().Serialize(new
                    {
                        personNummer = pNr,
                        orgNummer = orgNummer
                    });
                    streamWriter.Write(json);
                }

                HttpWebResponse response = request.GetResponse() as HttpWebResponse;

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    using (StreamReader streamReader = new StreamReader(response.GetResponseStream()))
                    {

                        string responseText = streamReader.ReadToEnd();

                        JavaScriptSerializer serializer = new JavaScriptSerializer();
                        InlamningTokenBV inlamningTokenBv = new InlamningTokenBV();
                        inlamningTokenBv = serializer.Deserialize<InlamningTokenBV>(responseText);

                        return inlamningTokenBv;
                    }
                }
                else
                {
                    ErrorHandlerBV(response);
                }

            }

            catch (WebException ex) when (ex.Response is HttpWebResponse)
            {
                ErrorHandlerBV((HttpWebResponse)ex.Response);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Second step of a filing: posts the document to inlamning/{token}, using a token from
        /// SkapaInlamningTokenBV, and maps a 200 reply onto InlamningBV.
        /// </summary>
        public InlamningBV InlamningToBV(string token, string pNr, string[] epostAdresser, string iXbrl)
        {
            try
            {
                string encodedAuthorization = Convert.ToBase64String(Encoding.GetEncoding("ISO-8859-1").GetBytes(clientUserName + ":" + clientPassword));

                HttpWebRequest request = CreateHttpRequest(baseURLBV + basePathInlamning + versionBV + "/inlamning/" + token, "POST");

                request.Headers.Add("Authorization", "Basic " + encodedAuthorization);
                request.ContentType = "application/json";

                using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                {
                    // The iXBRL text is sent as Base64 of its UTF-8 bytes and angerTjanstenSelv is
                    // always false. epostAdresser is serialized as a JSON array, or as null when
                    // the argument is null.
                    var json = new JavaScriptSerializer().Serialize(new
                    {
                        personnummer = pNr,
                        angerTjanstenSelv = false,
                        epostAdresser = epostAdresser,
                        dokument = Convert.ToBase64String(Encoding.UTF8.GetBytes(iXbrl))
                    });
                    streamWriter.Write(json);
                }

                HttpWebResponse response = request.GetResponse() as HttpWebResponse;

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    using (StreamReader streamReader = new StreamReader(response.GetResponseStream()))
                    {

                        string responseText = streamReader.ReadToEnd();

                        JavaScriptSerializer serializer = new JavaScriptSerializer();
                        InlamningBV inlamningBv = new InlamningBV();
                        inlamningBv = serializer.Deserialize<InlamningBV>(responseText);

                        return inlamningBv;
                    }
                }
                else
                {
                    ErrorHandlerBV(response);
                }

            }

            catch (WebException ex) when (ex.Response is HttpWebResponse)
            {
                ErrorHandlerBV((HttpWebResponse)ex.Response);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            return null;
        }
        #region Jsonclasses
        /// <summary>
        /// Shape of a BV error body; ErrorHandlerBV parses into it before choosing a message.
        /// </summary>
        public class ErrorBV
        {
            public int kod { get; set; }
            public string text { get; set; }
            public Detaljinformation[] detaljinformation { get; set; }
        }

        public class Detaljinformation
        {
            public int kod { get; set; }
            public string text { get; set; }
            public string typ { get; set; }
        }

        /// <summary>
        /// Mirrors the JSON of the grunduppgifter reply; property names must match its keys for the
        /// serializer to fill them.
        /// </summary>
        public class GrunduppgiftBV
        {
            public string orgnr { get; set; }
            public string namn { get; set; }
            public List<Status> status { get; set; }
            public Rakenskapsperiod rakenskapsperiod { get; set; }
            public List<Foretradare> foretradare { get; set; }
        }

        public class Status
        {
            public string kod { get; set; }
            public string text { get; set; }
            public string datum { get; set; }
        }

        public class Rakenskapsperiod
        {
            public string from { get; set; }
            public string tom { get; set; }
            public bool kravPaRevisionsberattelse { get; set; }
        }

        public class Foretradare
        {
            public string fornamn { get; set; }
            public string namn { get; set; }
            public string personnummer { get; set; }
            public string annanIdentitet { get; set; }
            public List<Funktioner> funktioner { get; set; }
        }

        public class Funktioner
        {
            public string kod { get; set; }
            public string text { get; set; }
        }

        public class ArendeStatusBV
        {
            public string orgnr { get; set; }
            public string namn { get; set; }
            /// <summary>
            /// Unlike the string fields, hamtat must arrive in a form the serializer can convert to
            /// DateTime. Otherwise deserialization throws, and GetArendeStatusBV shows the message
            /// and returns null.
            /// </summary>
            public DateTime hamtat { get; set; }
            public string tidpunkt { get; set; }
            public string typ { get; set; }
            public string arendenummer { get; set; }
            public Rakenskapsperiod rakenskapsperiod { get; set; }
        }

        public class InlamningTokenBV
        {
            public string token { get; set; }
            public string avtalstext { get; set; }
            public string avtalstextAndrad { get; set; }
        }

        /// <summary>
        /// Receipt returned by InlamningToBV after a successful filing.
        /// </summary>
        public class InlamningBV
        {
            public string orgnr { get; set; }
            public string avsandare { get; set; }
            public string undertecknare { get; set; }
            public int dokumentlangd { get; set; }
            public string idnummer { get; set; }
            public string sha256checksumma { get; set; }
        }
        #endregion
        #endregion

        /// <summary>
        /// Appends a description of the exception, and recursively of its inner exceptions, to
        /// ErrorLogWebServices.txt in the data folder read from the current user's registry. Any
        /// failure while logging is swallowed by the empty catch.
        /// </summary>
        public static void LogException(Exception e)
        {
            try
            {
                ModifyRegistry Reg = new ModifyRegistry();
                Reg.BaseRegistryKey = Registry.CurrentUser;
                // The subkey is fixed, so the log folder is whatever value named data is stored
                // there for the current user.
                Reg.SubKey = "Software\\BL\\BL Bokslut\\BL Bokslut besk 2017\\mappar\\data";
                string dataFolder = Reg.Read("data");

                StreamWriter MyFile = new StreamWriter(dataFolder + "\\ErrorLogWebServices.txt", true);

                // Only an outermost call (depth 0) starts a new block with a blank line and a
                // timestamp; nested calls add to the same block.
                if (exceptionLevel == 0)
                {
                    MyFile.WriteLine("");
                    MyFile.WriteLine(DateTime.Now.ToString());
                }
                exceptionLevel++;
                // Depth 1 writes no tabs, depth 2 one tab, and so on, so inner exceptions appear
                // indented under their outer one.
                string tabs = new string('\t', exceptionLevel - 1);
                MyFile.WriteLine(tabs + "*** Exception Level {0} ***************************************", exceptionLevel);
                MyFile.WriteLine(tabs + "ExceptionType: " + e.GetType().Name.ToString());
                MyFile.WriteLine(tabs + "HelpLine: " + e.HelpLink);
                MyFile.WriteLine(tabs + "Message: " + e.Message);
                MyFile.WriteLine(tabs + "Source: " + e.Source);
                MyFile.WriteLine(tabs + "StackTrace: " + e.StackTrace);
                MyFile.WriteLine(tabs + "TargetSite: " + e.TargetSite);
                MyFile.WriteLine(tabs + "Data:");
                foreach (System.Collections.DictionaryEntry DictionaryEntry in e.Data)
                {
                    MyFile.WriteLine(tabs + "\t{0} : {1}", DictionaryEntry.Key, DictionaryEntry.Value);
                }
                Exception inner = e.InnerException;
                // After each recursive call, the loop moves to the next inner exception only when
                // this call is itself nested (depth above 1). At depth 1 it stops after one call,
                // since that call already descends the rest of the chain.
                while (inner != null)
                {
                    LogException(inner);
                    if (exceptionLevel > 1)
                        inner = inner.InnerException;
                    else
                        inner = null;
                }
                // Restores the depth so the next outermost call starts a fresh block.
                exceptionLevel--;
                MyFile.Close();
            }
            catch (Exception z)
            {
            }
        }
    }
}
