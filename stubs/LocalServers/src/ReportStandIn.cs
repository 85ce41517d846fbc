// Stand-in for the report endpoint of BrataTia.ApplicationMessaging (error reports and
// feedback). A message whose hash (MD5 of application + description) is right is appended to the
// reports file, one block per message; any other is refused with 400.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace LocalServers
{
    public class ReportStandIn
    {
        readonly string file;

        public ReportStandIn(string file)
        {
            this.file = file;
        }

        public Reply Accept(NameValueCollection query)
        {
            byte[] md5 = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(query["application"] + query["description"]));
            if (query["hash"] != BitConverter.ToString(md5).Replace("-", "").ToLowerInvariant())
                return new Reply(400, "bad hash");

            var report = new StringBuilder("=== " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + Environment.NewLine);
            foreach (string key in query)
                report.AppendLine(key + ": " + query[key]);
            lock (this)
                File.AppendAllText(file, report.AppendLine().ToString(), new UTF8Encoding(false));
            return new Reply(200, "OK");
        }
    }
}
