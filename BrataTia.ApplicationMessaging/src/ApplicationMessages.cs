/*
 * Builds two kinds of report messages, client feedback and application exceptions, and posts them
 * to a report server whose base address comes from the "reportServerUrl" app setting or a built-in
 * fallback. Each constructor fills the shared fields, sets a type tag and then computes an MD5 hex
 * hash of application plus description. Send reuses the hash stored at construction rather than
 * recomputing it. It URL-encodes the fields into a query string, writes the full URL to the
 * console, POSTs that same URL string as the request body and returns the server's response.
 */
using System;
using System.Net;
using System.Text;
using System.IO;

using System.Security.Cryptography;
using System.Web;








namespace BrataTia.ApplicationMessaging
{
    interface IMessage
    {
        WebResponse Send();
        string ComputeHash();
    }


    public abstract class ApplicationMessageBase : IMessage
    {
        /// <summary>
        /// Being static readonly, this is read once, when the type is first used, so later
        /// configuration changes are not seen; the fallback applies only when the key is absent.
        /// </summary>
        protected static readonly string URL = System.Configuration.ConfigurationManager.AppSettings["reportServerUrl"] ?? "http://www.brokerage.example/integration/support/";
        /// <summary>
        /// Constructors must set application and description before computing the hash, since the
        /// hash is derived from them.
        /// </summary>
        protected string application, description, hash, type;
        /// <summary>
        /// UTF-8 is used for the query encoding, the body bytes and the hash input alike.
        /// </summary>
        protected readonly Encoding encoding = Encoding.UTF8;

        public abstract WebResponse Send();

        public abstract string ComputeHash();

        public abstract string Description { get; }
    }


    public class ClientFeedbackMessage : ApplicationMessageBase
    {
        private string firstName, lastName, email;


        /// <summary>
        /// Takes the last name before the first name.
        /// </summary>
        public ClientFeedbackMessage(String _application, String _lastName, String _firstName, String _email, String _description)
        {
            application = _application;
            lastName = _lastName;
            firstName = _firstName;
            email = _email;
            description = _description;

            // This tag is sent as the "type" parameter and is what tells feedback apart from
            // exception reports.
            type = "feedback";

            // ComputeHash also assigns the hash field itself; this assignment just stores the same
            // value again.
            hash = ComputeHash();
        }


        public override string Description
        {
            get { return description; }
        }


        public override WebResponse Send()
        {
            // Each value is URL-encoded, so "a b&c" becomes "a+b%26c" and cannot break the
            // parameter list.
            string strRequest = "application=" + HttpUtility.UrlEncode(application, encoding) + "&";
            strRequest += "lastName="    + HttpUtility.UrlEncode( lastName   , encoding) + "&";
            strRequest += "firstName="   + HttpUtility.UrlEncode( firstName  , encoding) + "&";
            strRequest += "email="       + HttpUtility.UrlEncode( email      , encoding) + "&";
            strRequest += "description=" + HttpUtility.UrlEncode( description, encoding) + "&";
            strRequest += "type="        + HttpUtility.UrlEncode(type       , encoding) + "&";
            // The hash is left unencoded because it contains only lowercase hex digits.
            strRequest += "hash=" + hash;
            string sURL = URL + "?" + strRequest;
            Console.WriteLine( sURL );

            WebRequest req = WebRequest.Create( sURL );
            req.Method      = "POST";
            // Timeout is in milliseconds, so this allows 120 seconds.
            req.Timeout     = 120 * 1000;
            req.ContentType = "application/x-www-form-urlencoded";

            // The body is the whole URL string, base address included. ContentLength must be set
            // before GetRequestStream is called.
            byte[] bytes = encoding.GetBytes( sURL );
            req.ContentLength = bytes.Length;
            Stream os = req.GetRequestStream();
            os.Write( bytes, 0, bytes.Length );
            os.Close();

            // GetResponse throws WebException on error status codes. The caller receives the
            // response and must close it.
            return req.GetResponse();
        }


        public override string ComputeHash()
        {
            MD5 md5Hash = MD5.Create();
            // Convert the input string to a byte array and compute the hash.
            byte[] data = md5Hash.ComputeHash(encoding.GetBytes(application + description));

            // Create a new Stringbuilder to collect the bytes
            // and create a string.
            StringBuilder sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data 
            // and format each one as a hexadecimal string.
            for (int i = 0; i < data.Length; i++)
            {
                // "x2" gives two lowercase digits with a leading zero, so 10 becomes "0a".
                sBuilder.Append(data[i].ToString("x2"));
            }

            // Return the hexadecimal string.
            hash = sBuilder.ToString();
            return hash;
        }

    }
    /// <summary>
    /// Carries only the application and description, with no personal fields.
    /// </summary>
    public class ApplicationExceptionMessage : ApplicationMessageBase
    {
        public ApplicationExceptionMessage(String _application, String _description)
        {
            application = _application;
            description = _description;
            type = "exception";

            hash = ComputeHash();
        }


        public override string Description
        {
            get { return description; }
        }


        /// <summary>
        /// Follows the same request steps as the feedback message, with fewer parameters.
        /// </summary>
        public override WebResponse Send()
        {
            string strRequest = "application=" + HttpUtility.UrlEncode(application , encoding) + "&";
            strRequest += "description="       + HttpUtility.UrlEncode(description , encoding) + "&";
            strRequest += "type="              + HttpUtility.UrlEncode(type        , encoding) + "&";
            strRequest += "hash="              + hash;
            string sURL = URL + "?" + strRequest;
            Console.WriteLine(sURL);

            WebRequest req = WebRequest.Create(sURL);
            req.Method      = "POST";
            req.Timeout     = 120 * 1000;
            req.ContentType = "application/x-www-form-urlencoded";

            byte[] bytes = encoding.GetBytes(sURL);
            req.ContentLength = bytes.Length;
            Stream os = req.GetRequestStream();
            os.Write(bytes, 0, bytes.Length);
            os.Close();

            return req.GetResponse();
        }

        /// <summary>
        /// Uses the same inputs and format as the feedback hash.
        /// </summary>
        public override string ComputeHash()
        {
            MD5 md5Hash = MD5.Create();
            // Convert the input string to a byte array and compute the hash.
            byte[] data = md5Hash.ComputeHash(encoding.GetBytes(application + description));

            // Create a new Stringbuilder to collect the bytes
            // and create a string.
            StringBuilder sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data 
            // and format each one as a hexadecimal string.
            for (int i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString("x2"));
            }

            // Return the hexadecimal string.
            hash = sBuilder.ToString();
            return hash;
        }
    }
}
