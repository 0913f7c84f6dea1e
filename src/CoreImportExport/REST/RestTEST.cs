/*
 * Sends one Basic-authenticated POST of an organisation XML document to a REST endpoint and reads
 * the reply, alongside two classes that hold connection settings. The RestTEST constructor does
 * the work: it takes the base URL, license, user and password from a new VenusApiSettings, builds
 * the credentials and URL, and passes them with the XML body to PostRestTEST. PostRestTEST writes
 * the request and hands it to GetResponse, which stores the reply in the shared response and
 * responseData fields and shows either the Location header or the error message in a dialog.
 */
using CoreSharedResources.Dialogs;
using System;
using System.IO;
using System.Net;
using System.Text;

namespace CoreImportExport.REST
{
    /// <summary>
    /// Creating an instance sends the request at once; afterwards Response and ResponseData hold
    /// what GetResponse stored, and both stay null if no response arrived.
    /// </summary>
    public class RestTEST
    {
        public HttpWebResponse Response { get { return response; } set { response = value; } }
        public string ResponseData { get { return responseData; } set { responseData = value; } }
        private HttpWebResponse response;
        private string responseData;

        public RestTEST()
        {
            VenusApiSettings mock = new VenusApiSettings();
            // Basic authentication value: the ASCII bytes of user:password in Base64, e.g. user a
            // with password b gives "a:b", which encodes to YTpi.
            string base64 = Convert.ToBase64String(Encoding.ASCII.GetBytes(mock.User + ":" + mock.Pwd));

            // Parts are joined with single slashes, so the result is base URL, license segment,
            // then organisations.
            string url = mock.Baseurl + "/" + mock.License + "/organisations";

            //Skapa organisation
            string postdata = "<organisation is-vat-registered=\"true\" name=\"Övningsföretaget AB NYTT\" organisation-type=\"aktiebolag\" vat-period=\"Tremånadersmoms\"><corporate-identity-number>5560000000</corporate-identity-number><seat>Exempelstad</seat><address label=\"invoice\"><contact>Box 1</contact><zip>123 45</zip><city>Exempelstad</city><country>SE</country></address><phone label=\"phone\">000-000000</phone></organisation>";
            
            // Code page 437 is used only to decode the reply body; PostRestTEST encodes the
            // request body as UTF-8 whatever is passed here.
            Encoding encoding = System.Text.Encoding.GetEncoding(437);

            PostRestTEST(url, postdata, encoding, base64);
        }

        private string GetResponse(HttpWebRequest http, Encoding encoding)
        {
            string statuscode = "";

            try
            {
                // HttpWebRequest.GetResponse throws a WebException for error status codes as well
                // as for network failures, so those cases end in the catch and response keeps its
                // earlier value.
                response = (HttpWebResponse)http.GetResponse();
                statuscode = response.StatusCode.ToString();
                using (StreamReader sr = new StreamReader(Response.GetResponseStream(), encoding))
                {
                    ResponseData = sr.ReadToEnd();
                    // The indexer returns null when the server sends no Location header.
                    QuickMessage.Show(Response.Headers["Location"]);
                    return statuscode;
                }
            }

            catch (Exception e)
            {
                // On failure the exception message takes the place of the status code as the
                // return value.
                statuscode = e.Message.ToString();
                QuickMessage.Show(statuscode);
            }
            return statuscode;
        }

        private string PostRestTEST(string url, string postdata, Encoding encoding, string usercredentials)
        {
            HttpWebRequest http = (HttpWebRequest)WebRequest.Create(url);
            http.Headers.Add("Authorization", "Basic " + usercredentials);
            http.UserAgent = "Bokslut ver 2013.11.103";
            http.ContentType = "application/xml";
            http.Method = "POST";
            // ContentLength must be the byte count of the UTF-8 body, not its character count,
            // because letters outside ASCII take more than one byte.
            byte[] bs = Encoding.UTF8.GetBytes(postdata);

            http.ContentLength = bs.Length;

            // The body must be written and the stream closed before GetResponse is called.
            Stream requestStream = http.GetRequestStream();
            requestStream.Write(bs, 0, bs.Length);
            requestStream.Close();

            return GetResponse(http, encoding);
        }

        private void GetRestTEST(string url, WebHeaderCollection headers)
        {
        }

        private void PutRestTEST(string url, WebHeaderCollection headers)
        {
        }

        private void DeleteRestTEST(string url, WebHeaderCollection headers)
        {
        }


    }

    //Data for testing

    public class SelvidorApiSettings
    {
        public string Baseurl { get { return baseurl; } set { baseurl = value; } }
        public string License { get { return license; } set { license = value; } }
        public string Filename { get { return filename; } set { filename = value; } }
        public string User { get { return user; } set { user = value; } }
        public string Pwd { get { return pwd; } set { pwd = value; } }

        private string baseurl, license, filename;
        private string user, pwd;

        /// <summary>
        /// Fills Baseurl, Filename, User and Pwd with fixed values; License is not assigned here
        /// and stays null.
        /// </summary>
        public SelvidorApiSettings()
        {
            baseurl = "https://download.vendor.example/v2";
            filename = "m001.zip";

            user = "<user>";
            pwd = "<password>";
        }

    }

    public class VenusApiSettings
    {
        public string Baseurl { get { return baseurl; } set { baseurl = value; } }
        public string License { get { return license; } set { license = value; } }
        public string Filename { get { return filename; } set { filename = value; } }
        public string OrgName { get { return orgName; } set { orgName = value; } } 
        public string Id1 { get { return id1; } set { id1 = value; } }
        public string Id2 { get { return id2; } set { id2 = value; } }
        public string User { get { return user; } set { user = value; } }
        public string Pwd { get { return pwd; } set { pwd = value; } }

        private string baseurl, license, filename, orgName, id1, id2;
        private string user, pwd;

        /// <summary>
        /// Fills every property with fixed values; RestTEST reads Baseurl, License, User and Pwd
        /// from it.
        /// </summary>
        public VenusApiSettings()
        {
            baseurl = "http://venus.example:8084/VenusWebCore/resources";
            license = "<license-key>";
            // Filename holds ampersand-joined key=value pairs rather than a file name.
            filename = "organisations=3&username=testuser&fileformat=SIE1";
            orgName = "sdf";


            id1 = "1";
            id2 = "2";

            user = "<user>";
            pwd = "<password>";
        }
    }
}
