// Stand-in for the storage-controller vendor's management SDK (not served). No network call is
// made: each controller is a small model file "<address>.xml" in a folder on this machine, named
// by the appSetting "StorageControllerModelDirectory" or the environment variable
// STORAGE_CONTROLLER_MODEL_DIR (default: <CommonApplicationData>/StorageControllerModel).
// A model file looks like:
//   <controller user="admin" password="pw" version="Release 9.1" clustered="true">
//     <vserver name="vs1" uuid="7f1c..." />
//     <fail api="ems-autosupport-log" errno="13001" reason="..." />   (optional: make a call fail)
//   </controller>
// The calls 012 makes are answered from it: system-get-version, vserver-get-iter and
// ems-autosupport-log, which appends an <ems-event> to the model file. An address without a
// model file cannot be reached; wrong credentials give NaAuthException; an unknown API name or
// a <fail> entry gives NaApiFailedException.
using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace NetApp.Manage
{
    public class NaServer
    {
        public const string ModelDirectorySetting = "StorageControllerModelDirectory";
        public const string ModelDirectoryVariable = "STORAGE_CONTROLLER_MODEL_DIR";

        // errno values the replies carry
        private const int EAPINOTFOUND = 13005;
        private const int EMISSINGARGUMENT = 13115;
        private const int EVSERVERNOTFOUND = 15698;

        private readonly string myAddress;
        private string myUser;
        private string myPassword;

        /// <summary>
        /// The majorVersion and minorVersion arguments are ignored in this stub, whereas the SDK's
        /// NaServer keeps them as the API version it sends with each request.
        /// </summary>
        public NaServer(string server, int majorVersion, int minorVersion)
        {
            myAddress = server;
        }

        /// <summary>
        /// The virtual server later calls are sent to; null for the controller itself.
        /// </summary>
        public string Vserver { get; set; }

        public void SetAdminUser(string user, string password)
        {
            myUser = user;
            myPassword = password;
        }

        public static string ModelDirectory
        {
            get
            {
                string dir = ConfigurationManager.AppSettings[ModelDirectorySetting];
                if (string.IsNullOrEmpty(dir))
                {
                    dir = Environment.GetEnvironmentVariable(ModelDirectoryVariable);
                }
                if (string.IsNullOrEmpty(dir))
                {
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "StorageControllerModel");
                }
                return dir;
            }
        }

        public NaElement InvokeElem(NaElement request)
        {
            string modelFile = ModelFile();
            if (modelFile == null || !File.Exists(modelFile))
            {
                throw new NaException(string.Format("Unable to connect to {0}: no controller answers at this address.", myAddress));
            }
            XDocument model = XDocument.Load(modelFile);
            XElement controller = model.Root;

            if ((string)controller.Attribute("user") != myUser || (string)controller.Attribute("password") != myPassword)
            {
                throw new NaAuthException(string.Format("Authorization failed for user '{0}' on {1}.", myUser, myAddress));
            }

            XElement fail = controller.Elements("fail").FirstOrDefault(f => (string)f.Attribute("api") == request.Name);
            if (fail != null)
            {
                throw new NaApiFailedException((string)fail.Attribute("reason") ?? "Failed", (int?)fail.Attribute("errno") ?? 13001);
            }

            switch (request.Name)
            {
                case "system-get-version":
                    return SystemGetVersion(controller);
                case "vserver-get-iter":
                    return VserverGetIter(controller, request);
                case "ems-autosupport-log":
                    NaElement result = EmsAutosupportLog(controller, request);
                    model.Save(modelFile);
                    return result;
                default:
                    throw new NaApiFailedException(string.Format("Unable to find API: {0}", request.Name), EAPINOTFOUND);
            }
        }

        private string ModelFile()
        {
            if (string.IsNullOrEmpty(myAddress))
            {
                return null;
            }
            string name = myAddress;
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(c, '_');
            }
            return Path.Combine(ModelDirectory, name + ".xml");
        }

        private static NaElement Passed()
        {
            NaElement results = new NaElement("results");
            results.AddAttr("status", "passed");
            return results;
        }

        private NaElement SystemGetVersion(XElement controller)
        {
            NaElement results = Passed();
            results.AddNewChild("version", (string)controller.Attribute("version") ?? string.Empty);
            results.AddNewChild("is-clustered", IsClustered(controller) ? "true" : "false");
            return results;
        }

        private static bool IsClustered(XElement controller)
        {
            return (bool?)controller.Attribute("clustered") ?? false;
        }

        private NaElement VserverGetIter(XElement controller, NaElement request)
        {
            string uuid = null;
            NaElement query = request.GetChildByName("query");
            if (query != null && query.GetChildByName("vserver-info") != null)
            {
                uuid = query.GetChildByName("vserver-info").GetChildContent("uuid");
            }
            int maxRecords;
            if (!int.TryParse(request.GetChildContent("max-records"), NumberStyles.Integer, CultureInfo.InvariantCulture, out maxRecords) || maxRecords <= 0)
            {
                maxRecords = int.MaxValue;
            }

            var matches = controller.Elements("vserver")
                .Where(v => uuid == null || (string)v.Attribute("uuid") == uuid)
                .Take(maxRecords)
                .ToList();

            NaElement results = Passed();
            results.AddNewChild("num-records", matches.Count.ToString(CultureInfo.InvariantCulture));
            NaElement list = new NaElement("attributes-list");
            foreach (XElement v in matches)
            {
                NaElement info = new NaElement("vserver-info");
                info.AddNewChild("vserver-name", (string)v.Attribute("name"));
                info.AddNewChild("uuid", (string)v.Attribute("uuid"));
                list.AddChildElement(info);
            }
            results.AddChildElement(list);
            return results;
        }

        private NaElement EmsAutosupportLog(XElement controller, NaElement request)
        {
            // On a clustered controller the message goes to a virtual server, which must exist.
            if (IsClustered(controller))
            {
                if (string.IsNullOrEmpty(Vserver) || !controller.Elements("vserver").Any(v => (string)v.Attribute("name") == Vserver))
                {
                    throw new NaApiFailedException(string.Format("Vserver '{0}' not found.", Vserver), EVSERVERNOTFOUND);
                }
            }

            XElement ev = new XElement("ems-event",
                new XAttribute("time", DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture)));
            if (!string.IsNullOrEmpty(Vserver))
            {
                ev.Add(new XAttribute("vserver", Vserver));
            }
            foreach (string name in new[] { "computer-name", "event-id", "event-source", "app-version", "event-description", "log-level", "auto-support" })
            {
                string value = request.GetChildContent(name);
                if (value == null)
                {
                    throw new NaApiFailedException(string.Format("Missing input: {0}", name), EMISSINGARGUMENT);
                }
                ev.Add(new XAttribute(name, value));
            }
            string category = request.GetChildContent("category");
            if (category != null)
            {
                ev.Add(new XAttribute("category", category));
            }
            controller.Add(ev);
            return Passed();
        }
    }
}
