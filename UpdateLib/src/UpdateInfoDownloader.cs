/*
 * Talks to an update server over HTTP: it builds query strings of the form
 * root?type=...&application=...&protocol=1.0, posts them and parses the XML reply, which succeeds
 * only when response/@code is 0. CheckLastVersion and GetChangelog return parsed data.
 * DownloadApplicationZip first asks for the archive length, then streams the archive to a local
 * file while raising download events. UnpackZip extracts that archive beside itself while raising
 * unzip events. All state is static and shared by every caller: the server root read once from app
 * settings, the encodings and the event subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Xml;
using System.Threading;
using Ionic.Zip;
using System.IO;

namespace UpdateLib
{
    public static class UpdateInfoDownloader
    {
        public static DateTime LastUpdateCheckTime { get; set; }

        private static readonly Dictionary<int, String> errorMessages = new Dictionary<int, string>()
        {
            {0, "OK"},
            {1, "Параметр protocol имеет неверное значение"},
            {2, "Отсутствует обязательный параметр protocol"},
            {3, "Параметр type имеет неверное значение"},
            {4, "Отсутствует обязательный параметр type"},
            {5, "Параметр application имеет неверное значение"},
            {6, "Отсутствует обязательный параметр application"},
            {7, "Параметр version имеет неверное значение"},
            {8, "Отсутствует обязательный параметр version"}
        };

        /// <summary>
        /// Raised by DownloadFile in order: Started once, Chunk once per read, and Ended after the
        /// last read.
        /// </summary>
        public static event DownloadArchivePhaseStartedDelegate DownloadArchivePhaseStarted;
        public static event DownloadArchiveChunkDelegate DownloadArchiveChunk;
        public static event DownloadArchivePhaseEndedDelegate DownloadArchivePhaseEnded;

        /// <summary>
        /// Raised by UnpackZip around extraction, with UnzipProgress forwarded from the zip
        /// reader's progress events.
        /// </summary>
        public static event UnzipArchiveStartedDelegate UnzipArchiveStarted;
        public static event UnzipProgressDelegate UnzipProgress;
        public static event UnzipArchiveEndedDelegate UnzipArchiveEnded;

        /// <summary>
        /// Read once when the class is first used; the appSettings key updateServerUrl overrides
        /// the built-in default, and a value that is not a valid URI makes the type initializer
        /// throw.
        /// </summary>
        private static readonly Uri updateServerRoot = new Uri(System.Configuration.ConfigurationManager.AppSettings["updateServerUrl"] ?? "http://updates.example:7800/integration/updater/");
        /// <summary>
        /// Code page 1251, used both to encode outgoing queries and to decode server replies.
        /// </summary>
        private static readonly Encoding updateServerEncoding = Encoding.GetEncoding(1251);
        private static readonly Encoding localEncoding = Encoding.UTF8;
        private static readonly String protocolVersion = "1.0";

        /// <summary>
        /// Maps the type attribute of a change element; any other value makes the lookup in
        /// GetChangelog throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<String, Change.T_ChangeType> stringToChangeType = new Dictionary<string, Change.T_ChangeType>
        {
            {"added", Change.T_ChangeType.CT_Added},
            {"fixed", Change.T_ChangeType.CT_Fixed},
            {"removed", Change.T_ChangeType.CT_Removed}
        };

        /// <summary>
        /// Sends the full URL, query string included, both as the request target and as the
        /// form-encoded POST body, then loads the reply as XML; network, HTTP and XML errors
        /// propagate to the caller.
        /// </summary>
        private static XmlDocument getXmlDocumentFromQuery(String query)
        {
            WebRequest req = WebRequest.Create(query);
            req.Method = "POST";
            req.Timeout = 120000;
            req.ContentType = "application/x-www-form-urlencoded";

            byte[] bytes = updateServerEncoding.GetBytes(query);
            req.ContentLength = bytes.Length;
            var os = req.GetRequestStream();
            os.Write(bytes, 0, bytes.Length);
            os.Close();

            WebResponse resp = req.GetResponse();
            StreamReader sr = new System.IO.StreamReader(resp.GetResponseStream(), updateServerEncoding);
            String respText = sr.ReadToEnd();
            resp.Close();
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, the parser does not fetch DTDs or external entities that the reply
            // may reference.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(respText);

            return xmlDoc;
        }

        private static String convertEncoding(Encoding srcEncoding, Encoding destEncoding, String input)
        {
            byte[] srcBytes = srcEncoding.GetBytes(input);
            byte[] destBytes = Encoding.Convert(destEncoding, srcEncoding, srcBytes);
            return srcEncoding.GetString(destBytes);
        }


        /// <summary>
        /// Returns the lastversion number attribute as a string; for appCode abc the request is
        /// root?type=lastversion&amp;application=abc&amp;protocol=1.0. A nonzero code throws
        /// XmlException, a missing node fails with NullReferenceException and a non-numeric code
        /// with FormatException.
        /// </summary>
        public static String CheckLastVersion(String appCode)
        {
            String query = "type=lastversion&";
            query += String.Format("application={0}&", appCode);
            query += "protocol=" + protocolVersion;

            query = String.Format("{0}?{1}", updateServerRoot, query);

            XmlDocument xmlDoc = getXmlDocumentFromQuery(query);

            int respCode = int.Parse(xmlDoc.SelectSingleNode("//response/@code").Value);
            if (respCode == 0)
            {
                //В принципе, можно проверить имя и версию приложения
                return xmlDoc.SelectSingleNode("//response/lastversion/@number").Value;
            }
            else
            {
                throw new XmlException();
            }
        }

        /// <summary>
        /// Builds a Changelog from every response/changelog/fixedversion element in document order,
        /// each one becoming a VersionLog made of its version attribute and its child change
        /// elements; fromVersion is sent as the version parameter.
        /// </summary>
        public static Changelog GetChangelog(String appCode, String fromVersion)
        {
            String query = "type=changelog&";
            query += String.Format("application={0}&", appCode);
            query += String.Format("protocol={0}&", protocolVersion);
            query += "version=" + fromVersion;
            query = String.Format("{0}?{1}", updateServerRoot, query);
            XmlDocument xmlDoc = getXmlDocumentFromQuery(query);

            int respCode = int.Parse(xmlDoc.SelectSingleNode("//response/@code").Value);
            if (respCode == 0)
            {
                List<VersionLog> versionLogs = new List<VersionLog>();

                foreach (var nfixedversion in xmlDoc.SelectNodes("//response/changelog/fixedversion"))
                {
                    XmlNode nFixedVersion = (XmlNode)nfixedversion;
                    List<Change> changes = new List<Change>();

                    foreach (var nchange in nFixedVersion.SelectNodes("change"))
                    {
                        XmlNode change = (XmlNode)nchange;
                        changes.Add(new Change(stringToChangeType[change.Attributes["type"].Value], convertEncoding(updateServerEncoding, localEncoding, change.InnerText)));
                    }

                    versionLogs.Add(new VersionLog(nFixedVersion.Attributes["version"].Value, changes));
                }
                return new Changelog(versionLogs);
            }
            else
            {
                throw new XmlException();
            }
        }

        /// <summary>
        /// Streams remoteFilename to localFilename, replacing any existing file, and returns the
        /// byte count. archiveLength is only passed on to DownloadArchivePhaseStarted, and the loop
        /// reads until the stream ends whatever length was announced.
        /// </summary>
        private static int DownloadFile(String remoteFilename, String localFilename, long archiveLength)
        {
            int totalDownloadedBytes = 0;
            // Function will return the number of bytes processed
            // to the caller. Initialize to 0 here.

            // Assign values to these objects here so that they can
            // be referenced in the finally block
            Stream remoteStream = null;
            Stream localStream = null;
            WebResponse response = null;

            // Use a try/catch/finally block as both the WebRequest and Stream
            // classes throw exceptions upon error
            if (DownloadArchivePhaseStarted != null) DownloadArchivePhaseStarted(archiveLength);
            // Started has already fired before the request is made, so a failing request leaves
            // subscribers without an Ended call.
            try
            {
                // Create a request for the specified remote file name
                WebRequest request = WebRequest.Create(remoteFilename);
                if (request != null)
                {
                    // Send the request to the server and retrieve the
                    // WebResponse object 
                    response = request.GetResponse();
                    if (response != null)
                    {
                        // Once the WebResponse object has been retrieved,
                        // get the stream object associated with the response's data
                        remoteStream = response.GetResponseStream();

                        // Create the local file
                        localStream = File.Create(localFilename);

                        // Allocate a 1k buffer
                        byte[] buffer = new byte[1024];
                        // The loop writes and reports before it tests, so the final pass reports a
                        // zero-byte chunk; for example, 2500 bytes arrive as reads of 1024, 1024,
                        // 452 and 0 when each read fills as much of the buffer as it can.
                        int bytesRead;

                        // Simple do/while loop to read from stream until
                        // no bytes are returned
                        do
                        {
                            // Read data (up to 1k) from the stream
                            bytesRead = remoteStream.Read(buffer, 0, buffer.Length);

                            // Write the data to the local file
                            localStream.Write(buffer, 0, bytesRead);

                            // Increment total bytes processed
                            totalDownloadedBytes += bytesRead;
                            if (DownloadArchiveChunk != null) DownloadArchiveChunk(bytesRead);
                        } while (bytesRead > 0);
                    }
                    // Reached only when no exception occurred, including the case where response
                    // is null.
                    if (DownloadArchivePhaseEnded != null) DownloadArchivePhaseEnded();
                }
            }
            catch (Exception e)
            {
                // Prints the message and rethrows with the original stack trace; the finally block
                // still closes whatever was opened.
                Console.WriteLine(e.Message);
                throw;
            }
            finally
            {
                // Close the response and streams objects here 
                // to make sure they're closed even if an exception
                // is thrown at some point
                if (response != null) response.Close();
                if (remoteStream != null) remoteStream.Close();
                if (localStream != null) localStream.Close();
            }

            // Return total bytes processed to caller.
            return totalDownloadedBytes;
        }

        /// <summary>
        /// Asks for the archive length first (0 when that query fails) so that download progress
        /// can be announced, then downloads the archive to localFileName.
        /// </summary>
        public static void DownloadApplicationZip(String appCode, String localFileName)
        {
            String query = "type=download&";
            query += String.Format("application={0}&", appCode);
            query += "protocol=" + protocolVersion;
            query = String.Format("{0}?{1}", updateServerRoot, query);

            long archiveLength = getDownloadArchiveLength(appCode);

            int chunks = DownloadFile(query, localFileName, archiveLength);
        }

        /// <summary>
        /// Returns the response/length value, or 0 on any failure: a network error, a nonzero code,
        /// a missing node or an unparsable number. A missing length therefore never stops the
        /// download.
        /// </summary>
        private static long getDownloadArchiveLength(String appCode)
        {
            try
            {
                String query = "type=download-length&";
                query += String.Format("application={0}&", appCode);
                query += "protocol=" + protocolVersion;
                query = String.Format("{0}?{1}", updateServerRoot, query);

                XmlDocument xmlDoc = getXmlDocumentFromQuery(query);

                int respCode = int.Parse(xmlDoc.SelectSingleNode("//response/@code").Value);
                if (respCode == 0)
                {
                    return long.Parse(xmlDoc.SelectSingleNode("//response/length").InnerText);
                }
                else
                {
                    throw new XmlException();
                }
            }
            catch (Exception) { return 0; }
        }

        /// <summary>
        /// Extracts every entry into the folder that holds the archive, resolving a relative
        /// localFileName against the current directory and overwriting existing files without
        /// prompting. UnzipArchiveEnded fires only if reading and extraction both succeed.
        /// </summary>
        public static void UnpackZip(String localFileName)
        {
            // specifying the progress event handler is optional
            if (UnzipArchiveStarted != null) UnzipArchiveStarted();
            using (ZipFile zip1 = ZipFile.Read(localFileName, new ReadOptions()
                {
                    ReadProgress = unzipProgress_Handler
                }))
            {
                zip1.ExtractAll(Path.GetDirectoryName(Path.GetFullPath(localFileName)), Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);
            }
            if (UnzipArchiveEnded != null) UnzipArchiveEnded();
        }

        /// <summary>
        /// Forwards reader progress to UnzipProgress only for events that carry a current entry;
        /// events without one are dropped.
        /// </summary>
        private static void unzipProgress_Handler(object sender, ReadProgressEventArgs e)
        {
            if (e.CurrentEntry != null)
            {
                if (UnzipProgress != null) UnzipProgress(e.CurrentEntry.FileName, e.BytesTransferred, e.TotalBytesToTransfer);
            }
        }
    }
}
