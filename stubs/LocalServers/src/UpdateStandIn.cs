// Stand-in for the update server (protocol 1.0 of UpdateLib's UpdateInfoDownloader). It serves
// the releases laid out in its folder: updates/<application>/<version>/changes.txt (lines
// "added: text", "fixed: text" or "removed: text") and updates/<application>/<version>/files/ (the
// release's files as they lie in the application's folder). The last version is the highest
// folder name; its files are zipped on each request.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security;
using System.Text;

namespace LocalServers
{
    public class UpdateStandIn
    {
        readonly string root;

        public UpdateStandIn(string root)
        {
            this.root = root;
        }

        public Reply Answer(NameValueCollection query)
        {
            string protocol = query["protocol"], type = query["type"], application = query["application"];
            if (protocol == null) return response(2, "");
            if (protocol != "1.0") return response(1, "");
            if (type == null) return response(4, "");
            if (application == null) return response(6, "");
            List<KeyValuePair<Version, string>> releases = findReleases(application);
            if (releases.Count == 0) return type == "download" ? new Reply(404, "no release") : response(5, "");
            KeyValuePair<Version, string> last = releases[releases.Count - 1];

            switch (type)
            {
                case "lastversion":
                    return response(0, "<lastversion number=\"" + last.Key + "\"/>");
                case "changelog":
                    Version from;
                    if (query["version"] == null) return response(8, "");
                    if (!Version.TryParse(query["version"], out from)) return response(7, "");
                    var changelog = new StringBuilder("<changelog>");
                    foreach (var release in releases.Where(r => r.Key > from).Reverse())
                    {
                        changelog.Append("<fixedversion version=\"" + release.Key + "\">");
                        string changes = Path.Combine(release.Value, "changes.txt");
                        foreach (string line in File.Exists(changes) ? File.ReadAllLines(changes, Encoding.UTF8) : new string[0])
                        {
                            string[] change = line.Split(new[] { ':' }, 2);
                            if (change.Length == 2)
                                changelog.Append("<change type=\"" + change[0].Trim() + "\">" + SecurityElement.Escape(change[1].Trim()) + "</change>");
                        }
                        changelog.Append("</fixedversion>");
                    }
                    return response(0, changelog + "</changelog>");
                case "download-length":
                    return response(0, "<length>" + zip(Path.Combine(last.Value, "files")).Length + "</length>");
                case "download":
                    return new Reply(200, "application/zip", zip(Path.Combine(last.Value, "files")));
            }
            return response(3, "");
        }

        List<KeyValuePair<Version, string>> findReleases(string application)
        {
            var releases = new List<KeyValuePair<Version, string>>();
            string dir = Path.Combine(root, application);
            foreach (string release in Directory.Exists(dir) ? Directory.GetDirectories(dir) : new string[0])
            {
                Version version;
                if (Version.TryParse(Path.GetFileName(release), out version))
                    releases.Add(new KeyValuePair<Version, string>(version, release));
            }
            return releases.OrderBy(r => r.Key).ToList();
        }

        // The client reads the body as windows-1251 and then each change's text as UTF-8 bytes:
        // the document is sent as UTF-8 with no byte order mark (all but the texts is ASCII).
        static Reply response(int code, string content)
        {
            return new Reply(200, "text/xml", Encoding.UTF8.GetBytes("<response code=\"" + code + "\">" + content + "</response>"));
        }

        static byte[] zip(string dir)
        {
            var memory = new MemoryStream();
            using (var archive = new ZipArchive(memory, ZipArchiveMode.Create, true))
            {
                foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                    archive.CreateEntryFromFile(file, file.Substring(dir.Length + 1).Replace('\\', '/'));
            }
            return memory.ToArray();
        }
    }
}
