// Stand-in for the remote CRM web service (.../crmws/CRMService.svc/<Name>?<base64 query>), which
// cannot be reached from here. It listens on 127.0.0.1, decodes the Base64 query, checks usr/pass
// against its users, serves the rows of its own data file filtered by each endpoint's parameters,
// and applies the posted updates of sales work and comments to its rows (kept in memory).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CrmService
{
    public sealed class CrmServer : IDisposable
    {
        readonly HttpListener listener = new();
        readonly Dictionary<string, Func<Request, JToken>> endpoints;

        /// <summary>The rows the server holds, one array per table of the data file.</summary>
        public JObject Data { get; }

        public string BaseUrl { get; }

        /// <summary>Loads the data file and listens on 127.0.0.1 (a free port when port is 0).</summary>
        public CrmServer(string dataFile, int port = 0)
        {
            Data = JObject.Parse(File.ReadAllText(dataFile));
            ResolveMonths(Data);
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            BaseUrl = $"http://127.0.0.1:{port}";
            endpoints = new Dictionary<string, Func<Request, JToken>>(StringComparer.OrdinalIgnoreCase)
            {
                ["GetTypeClients"] = r => List(Table("clientTypes")),
                ["GetStatusCerre"] = r => List(Table("closeStatus")),
                ["GetStatusCierre"] = r => List(Table("closeStatus")),
                ["GetFamilias"] = r => List(Table("families")),
                ["GetFamiliaPeso"] = r => List(Table("familyWeights")),
                ["GetRazonGan"] = r => List(Table("gainReasons")),
                ["GetLinea"] = r => List(Table("lines")),
                ["GetMercado"] = r => List(Table("markets")),
                ["GetRegiones"] = r => List(Table("regions")),
                ["GetProyecto"] = r => List(Table("projects")),
                ["GetPromociones"] = r => List(Table("promotions")),
                ["DatosClientes"] = Clients,
                ["GetContactosC"] = r => List(Table("contacts")),
                ["GetComments"] = r => List(Table("comments").Where(c => r["records"].Split(',').Contains((string)c["RecordNum"]))),
                ["GetProxyControl"] = ReportNumbers,
                ["GetCatalogos"] = r => List(Table("catalogs")),
                ["GetTrabajos"] = r => List(Table("saleWorks").Where(s => !OwnOnly(r) || (int)s["UserId"] == r.UserId)),
                ["GetTrabajoVentasAnio"] = SalesWorkYears,
                ["GetVentasAniokCliente"] = r => List(Month(r, "salesYearClients").Where(x => Is(x, "VendorId", r["idVendedor"]))),
                ["GetVentasAnioCliente"] = r => List(Month(r, "salesYearClients").Where(x => Is(x, "VendorId", r["idVendedor"]))),
                ["GetVentasAnioMercado"] = r => List(Month(r, "salesYearMarkets")),
                ["GetVentasAnioRegion"] = r => List(Month(r, "salesYearRegions").Where(x => Is(x, "MarketId", r["idMercado"]))),
                ["GetVentasAnioVendedor"] = r => List(Month(r, "salesYearVendors").Where(x => Is(x, "RegionId", r["idRegion"]))),
                ["GetVentasPendientes"] = r => Month(r, "vendorSales").FirstOrDefault(x => Is(x, "VendedorId", r.UserId.ToString())) ?? new JObject(),
                ["GetInformacionUsuario"] = Users,
                ["GetCarteraVendedor"] = r => List(Table("wallets").Where(w => !OwnOnly(r) || (int)w["VendedorId"] == r.UserId)),
                ["UpdateTrabajoVentas"] = UpdateSaleWorks,
                ["UpdateComments"] = UpdateComments,
                ["GetGaleria"] = r => List(Table("gallery").Where(g => Is(g, "Clave", r["clave"]))),
            };
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "crm-service" }.Start();
        }

        public void Dispose() => listener.Close();

        public sealed class Request
        {
            public Dictionary<string, string> Query = new();
            public JObject User;
            public JObject Body;
            public string this[string key] => Query.TryGetValue(key, out var v) ? v : "";
            public int UserId => (int)User["PersonId"];
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        void Answer(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                var name = context.Request.Url.AbsolutePath.Split('/').Last();
                var request = new Request();
                var raw = context.Request.Url.Query.TrimStart('?');
                foreach (var pair in Encoding.UTF8.GetString(Convert.FromBase64String(Uri.UnescapeDataString(raw))).Split('&', StringSplitOptions.RemoveEmptyEntries))
                {
                    var kv = pair.Split('=', 2);
                    request.Query[kv[0]] = kv.Length > 1 ? kv[1] : "";
                }
                if (context.Request.HasEntityBody)
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                        request.Body = JObject.Parse(reader.ReadToEnd());
                JToken answer;
                lock (Data)
                {
                    request.User = (JObject)Table("users").FirstOrDefault(u => (string)u["Username"] == request["usr"] && (string)u["Password"] == request["pass"]);
                    if (!endpoints.TryGetValue(name, out var endpoint))
                        answer = null;
                    else if (request.User == null)
                        answer = name.StartsWith("Update", StringComparison.OrdinalIgnoreCase) ? new JArray() : new JObject { ["resultado"] = "Usuario o contraseña incorrectos", ["lista"] = new JArray() };
                    else
                        answer = endpoint(request);
                }
                if (answer == null)
                    response.StatusCode = 404;
                else
                {
                    var bytes = Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
                    response.ContentType = "application/json; charset=utf-8";
                    response.OutputStream.Write(bytes, 0, bytes.Length);
                }
            }
            catch (Exception e)
            {
                response.StatusCode = 500;
                var bytes = Encoding.UTF8.GetBytes(e.Message);
                response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            finally
            {
                response.Close();
            }
        }

        // ---- reading ----

        JArray Table(string name) => (JArray)(Data[name] ??= new JArray());

        static JObject List(IEnumerable<JToken> rows) => new() { ["resultado"] = "OK", ["lista"] = new JArray(rows.Select(r => Public(r))) };

        /// <summary>A row as sent: without the server's own fields (names starting with '_', Password).</summary>
        static JToken Public(JToken row)
        {
            if (row is not JObject o) return row;
            var copy = (JObject)o.DeepClone();
            foreach (var p in copy.Properties().Where(p => p.Name.StartsWith('_') || p.Name == "Password").ToList())
                p.Remove();
            return copy;
        }

        static bool Is(JToken row, string field, string value) => string.Equals((string)row[field], value, StringComparison.OrdinalIgnoreCase);

        /// <summary>Vendors ("Agent") are sent their own rows only; the other roles everything.</summary>
        static bool OwnOnly(Request r) => (string)r.User["RoleName"] == "Agent";

        IEnumerable<JToken> Month(Request r, string table) =>
            Table(table).Where(x => (string)x["Year"] == r["anio"] && (string)x["Month"] == r["mes"]);

        HashSet<int> OwnClientIds(Request r) =>
            Table("clients").Where(c => !OwnOnly(r) || (string)c["VendedorId"] == r.UserId.ToString()).Select(c => (int)c["ClientId"]).ToHashSet();

        JToken Clients(Request r)
        {
            var id = r["id"];
            if (id != "")
                return List(Table("clients").Where(c => (string)c["ClientId"] == id || (string)c["SelvinixId"] == id));
            var own = OwnClientIds(r);
            return List(Table("clients").Where(c => own.Contains((int)c["ClientId"])));
        }

        JToken SalesWorkYears(Request r)
        {
            var rows = Month(r, "salesWorkYears");
            if (r.Query.ContainsKey("idRegion")) rows = rows.Where(x => Is(x, "RegionMegaId", r["idRegion"]));
            if (r.Query.ContainsKey("idMercado")) rows = rows.Where(x => Is(x, "MarketMegaId", r["idMercado"]));
            return List(rows);
        }

        /// <summary>The signed-in user first, then the other users (the vendors list).</summary>
        JToken Users(Request r) =>
            List(new[] { r.User }.Concat(Table("users").Where(u => u != r.User && (bool)u["ActiveFlag"])));

        /// <summary>Hands out the next unused report numbers of the pool.</summary>
        JToken ReportNumbers(Request r)
        {
            int.TryParse(r["numeroControl"], out var amount);
            var pool = Table("reportNums");
            var taken = pool.Take(Math.Max(amount, 0)).ToList();
            foreach (var t in taken) t.Remove();
            return new JObject { ["resultado"] = "OK", ["lista"] = new JArray(taken) };
        }

        // ---- writing ----

        /// <summary>Upload field of UpdateTrabajoVentas, and the field of a sales work row it sets.</summary>
        public static readonly Dictionary<string, string> SaleWorkFields = new()
        {
            ["Consecutivo"] = "RecordNum",
            ["Cliente"] = "ClientId",
            ["Nombre"] = "ClientName",
            ["Contacto"] = "Contact",
            ["Phone"] = "Phone",
            ["CorreoCliente"] = "Email",
            ["Linea"] = "LineId",
            ["Creacion"] = "Created",
            ["CreadoPor"] = "UserId",
            ["FechaCierre"] = "CloseDate",
            ["CodigoProyecto"] = "ProyectId",
            ["MarketCode"] = "ClientTypeId",
            ["Conteo"] = "Volumn",
            ["DetalleObservacion"] = "Specify",
            ["OrigenVenta"] = "SalesTypeId",
            ["OrigenVentaGan"] = "GainReasonId",
            ["Razonperdido"] = "CloseStatusId",
            ["Fac"] = "SaleOrder",
            ["MaterialTubo"] = "FamilyId",
            ["SerialMalla"] = "WeightId",
            ["DestinoVenta"] = "ProductTypeId",
            ["DiseñoProyecto"] = "ConquestProductName",
            ["PasoLlama"] = "StateName",
            ["Probabilidad"] = "ConquestStatusValue",
            ["VendedorNombre"] = "CreateBy",
        };

        /// <summary>Each posted row updates the row with its record number, or is added as a new one;
        /// a new one is refused (ERROR_DOUBLEITEM) while the client has an open one of its family.</summary>
        JToken UpdateSaleWorks(Request r)
        {
            var results = new JArray();
            foreach (JObject item in r.Body?["lista"] ?? new JArray())
            {
                var recordNum = (string)item["Consecutivo"];
                var row = Table("saleWorks").FirstOrDefault(s => (string)s["RecordNum"] == recordNum) as JObject;
                var added = row == null;
                if (added && Table("saleWorks").Any(s => (string)s["ClientId"] == (string)item["Cliente"] && (string)s["FamilyId"] == (string)item["MaterialTubo"]
                    && (s["CloseDate"] == null || s["CloseDate"].Type == JTokenType.Null)))
                {
                    results.Add(new JObject { ["ReportNum"] = recordNum, ["UpdatedOK"] = false, ["Error"] = "ERROR_DOUBLEITEM" });
                    continue;
                }
                if (added)
                {
                    row = new JObject { ["UserId"] = r.UserId, ["Created"] = DateTime.Now };
                    Table("saleWorks").Add(row);
                }
                foreach (var (upload, field) in SaleWorkFields)
                    if (item.TryGetValue(upload, out var value) && value.Type != JTokenType.Null)
                        row[field] = value;
                results.Add(new JObject { ["ReportNum"] = recordNum, ["UpdatedOK"] = true, ["SyncType"] = added ? "I" : "U" });
            }
            return results;
        }

        /// <summary>Each posted record adds its comments (the nested Lista) to the record number.</summary>
        JToken UpdateComments(Request r)
        {
            var results = new JArray();
            foreach (JObject item in r.Body?["lista"] ?? new JArray())
            {
                var recordNum = (string)item["Consecutivo"];
                foreach (JObject c in item["Lista"] ?? new JArray())
                    Table("comments").Add(new JObject
                    {
                        ["RecordNum"] = (string)c["Consecutivo"] ?? recordNum,
                        ["Message"] = c["Comentario"],
                        ["Created"] = c["Fecha"],
                        ["CreatedBy"] = r.UserId,
                        ["Active"] = true,
                    });
                results.Add(new JObject { ["ReportNum"] = recordNum, ["UpdatedOK"] = true, ["SyncType"] = "I" });
            }
            return results;
        }

        /// <summary>Rows of the data file give "MonthOffset" (0 this month, -1 the month before...)
        /// instead of Year and Month, so the data stays current.</summary>
        static void ResolveMonths(JObject data)
        {
            var now = DateTime.Today;
            foreach (var row in data.Descendants().OfType<JObject>().Where(o => o["MonthOffset"] != null).ToList())
            {
                var when = now.AddMonths((int)row["MonthOffset"]);
                row["Year"] = when.Year;
                row["Month"] = when.Month;
                row.Remove("MonthOffset");
            }
        }

        public static string DefaultDataFile => Path.Combine(AppContext.BaseDirectory, "data.json");
    }
}
