// Stand-in for the maker's cloud file service (sign-in, permissions, shared files and their
// properties), which can't be had. An HttpListener on 127.0.0.1 serves the REST calls of the
// commands in src/NORTAVEL/API and keeps files, folders and properties in a local folder:
// <folder>/files/<service>/<cin>/<path> and, beside them, <folder>/properties/.../<path>.json.
// Sign-in accepts only the user and password it is started with; it has one company (cin).
// The invoice (Crediflow) calls are not served: they answer 404.
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

namespace CloudService
{
    public class CloudServer : IDisposable
    {
        private readonly string root;
        private readonly string user;
        private readonly string password;
        private readonly string cin;
        private readonly HashSet<string> accessTokens = new HashSet<string>();
        private readonly HashSet<string> refreshTokens = new HashSet<string>();
        private HttpListener listener;

        public CloudServer(string root, string user, string password, string cin = "5560000000")
        {
            this.root = Path.GetFullPath(root);
            this.user = user;
            this.password = password;
            this.cin = cin;
        }

        public Uri BaseUri { get; private set; }

        public void Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            BaseUri = new Uri("http://127.0.0.1:" + port + "/");
            listener = new HttpListener();
            listener.Prefixes.Add(BaseUri.ToString());
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener?.Close();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                int status = 200;
                object answer;
                try
                {
                    answer = Handle(context.Request, ref status);
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
                {
                    status = 400;
                    answer = e.Message;
                }
                byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        private object Handle(HttpListenerRequest request, ref int status)
        {
            string route = request.Url.AbsolutePath.Trim('/');
            NameValueCollection query = request.QueryString;
            var raw = new MemoryStream();
            request.InputStream.CopyTo(raw);
            string body = Encoding.UTF8.GetString(raw.ToArray());
            if (route == "token")
            {
                return Token(HttpUtility.ParseQueryString(body), ref status);
            }
            string header = request.Headers["Authorization"] ?? "";
            if (!header.StartsWith("Bearer ") || !accessTokens.Contains(header.Substring(7)))
            {
                status = 401;
                return "Not signed in";
            }
            if (route == "api/account")
            {
                return new { FirstName = user, LastName = "" };
            }
            if (route == "api/permission")
            {
                return new[] { new { DataOwner = new { Id = 1, Name = "Lokal molnmapp", CorporateIdentityNumber = cin }, ExpirationDate = DateTime.Now.AddDays(1) } };
            }
            if (query["service"] == null || query["cin"] != cin)
            {
                status = 403;
                return "No permission";
            }
            string scope = Path.Combine(query["service"], cin);
            string files = Path.Combine(root, "files", scope);
            string properties = Path.Combine(root, "properties", scope);
            string path = query["path"] ?? "";
            string from = query["from"], to = query["to"], folder = query["root"] ?? "";
            switch (request.HttpMethod + " " + route)
            {
                case "GET api/navetfile/files":
                    var filter = JsonConvert.DeserializeObject<Dictionary<string, string>>(query["filter"] ?? "{}");
                    string dir = Local(files, path);
                    return !Directory.Exists(dir) ? new List<object>() : Directory.GetFiles(dir)
                        .Select(f => Meta(files, properties, Join(path, Path.GetFileName(f))))
                        .Where(m => filter.All(c => Matches(m.Properties, c.Key, c.Value))).ToList<object>();
                case "GET api/navetfile/file":
                    if (!File.Exists(Local(files, path))) break;
                    FileMeta meta = Meta(files, properties, path);
                    return new { meta.Name, meta.Path, meta.LastModified, meta.Properties, Data = File.ReadAllBytes(Local(files, path)) };
                case "POST api/navetfile/file":
                    string target = Join(path, query["name"]);
                    Directory.CreateDirectory(Local(files, path));
                    File.WriteAllBytes(Local(files, target), raw.ToArray());
                    return Meta(files, properties, target);
                case "DELETE api/navetfile/file":
                    if (!File.Exists(Local(files, path))) break;
                    File.Delete(Local(files, path));
                    File.Delete(Local(properties, path) + ".json");
                    return true;
                case "PUT api/navetfile/file/rename":
                case "PUT api/navetfile/file/move":
                    string source = route.EndsWith("rename") ? Join(folder, from) : from;
                    string dest = route.EndsWith("rename") ? Join(folder, to) : Join(to, Path.GetFileName(from));
                    if (!File.Exists(Local(files, source)) || File.Exists(Local(files, dest))) break;
                    Directory.CreateDirectory(Path.GetDirectoryName(Local(files, dest)));
                    File.Move(Local(files, source), Local(files, dest));
                    if (File.Exists(Local(properties, source) + ".json"))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(Local(properties, dest)));
                        File.Move(Local(properties, source) + ".json", Local(properties, dest) + ".json");
                    }
                    return true;
                case "POST api/navetfile/folder":
                    Directory.CreateDirectory(Local(files, Join(folder, query["name"])));
                    return true;
                case "DELETE api/navetfile/folder":
                    if (!Directory.Exists(Local(files, path))) break;
                    Directory.Delete(Local(files, path), true);
                    if (Directory.Exists(Local(properties, path))) Directory.Delete(Local(properties, path), true);
                    return true;
                case "PUT api/navetfile/folder/rename":
                    if (!Directory.Exists(Local(files, from))) break;
                    Directory.Move(Local(files, from), Local(files, to));
                    if (Directory.Exists(Local(properties, from))) Directory.Move(Local(properties, from), Local(properties, to));
                    return true;
                case "GET api/navetfileproperty":
                    if (!File.Exists(Local(files, path))) break;
                    return Meta(files, properties, path).Properties;
                case "PUT api/navetfileproperty":
                    if (!File.Exists(Local(files, path))) break;
                    var values = Meta(files, properties, path).Properties;
                    foreach (var pair in JsonConvert.DeserializeObject<Dictionary<string, string>>(body))
                    {
                        values[pair.Key] = pair.Value ?? "";
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(Local(properties, path)));
                    File.WriteAllText(Local(properties, path) + ".json", JsonConvert.SerializeObject(values));
                    return true;
            }
            status = 404;
            return "Not found";
        }

        private object Token(NameValueCollection form, ref int status)
        {
            bool ok = form["grant_type"] == "password"
                ? form["username"] == user && form["password"] == password
                : refreshTokens.Remove(form["refresh_token"] ?? "");
            if (!ok)
            {
                status = 400;
                return new { error = "invalid_grant" };
            }
            string access = Guid.NewGuid().ToString("N"), refresh = Guid.NewGuid().ToString("N");
            accessTokens.Add(access);
            refreshTokens.Add(refresh);
            return new { access_token = access, refresh_token = refresh, token_type = "bearer", expires_in = "3600" };
        }

        private static bool Matches(Dictionary<string, string> properties, string key, string value)
        {
            string actual;
            properties.TryGetValue(key, out actual);
            actual = actual ?? "";
            return value.StartsWith("!")
                ? actual.IndexOf(value.Substring(1), StringComparison.OrdinalIgnoreCase) >= 0
                : string.Equals(actual, value, StringComparison.OrdinalIgnoreCase);
        }

        private static string Join(string folder, string name)
        {
            return string.IsNullOrEmpty(folder) ? name : folder.TrimEnd('/') + "/" + name;
        }

        private static string Local(string baseFolder, string path)
        {
            string[] parts = (path ?? "").Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Any(p => p == ".." || p == "."))
            {
                throw new ArgumentException("Bad path");
            }
            return Path.Combine(new[] { baseFolder }.Concat(parts).ToArray());
        }

        private static FileMeta Meta(string files, string properties, string path)
        {
            string props = Local(properties, path) + ".json";
            return new FileMeta
            {
                Name = Path.GetFileName(Local(files, path)),
                Path = path,
                LastModified = File.GetLastWriteTime(Local(files, path)),
                Properties = File.Exists(props) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(props)) : new Dictionary<string, string>()
            };
        }

        private class FileMeta
        {
            public string Name;
            public string Path;
            public DateTime LastModified;
            public Dictionary<string, string> Properties;
        }
    }
}
