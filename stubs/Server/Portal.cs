/*
 * Stand-in for the game portal (not the portal's code): a console program on HttpListener that
 * takes the SDK's requests through the engine stand-in's proxy setting, so it sees the original host
 * and path. Its apps (with their event keys), products and coupons are in portal.json beside it; members,
 * orders, balances, push tokens and uploads are kept in memory while it runs.
 *   dotnet run --project stubs/Server -- 8080
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;
using GardeVio.Common;

namespace PortalStandIn
{
    public class Settings
    {
        public List<App> apps { get; set; }
        public List<Product> products { get; set; }
        public List<Coupon> coupons { get; set; }
    }

    public class App
    {
        public string id { get; set; }
        public string secret { get; set; }
        public string inspection { get; set; }
        public List<string> events { get; set; }
    }

    public class Product
    {
        public string GOOD_NO { get; set; }
        public int cash { get; set; }
    }

    public class Coupon
    {
        public string number { get; set; }
        public int cash { get; set; }
    }

    public class Member
    {
        public string UserID, AuthToken, UserType, UserKey, CharacterName, PushToken;
        public int Balance;
        public readonly HashSet<string> Coupons = new HashSet<string>();
    }

    public class Order
    {
        public string UserID, Product;
        public bool Charged;
    }

    public class Portal
    {
        private static readonly string[] pages = { "/Default.aspx", "/App/AppMainEvent.aspx", "/Event/EventNoticeMain.aspx" };

        private readonly Settings settings;
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, Member> members = new Dictionary<string, Member>();
        private readonly Dictionary<string, Member> snsMembers = new Dictionary<string, Member>();
        private readonly Dictionary<string, Order> orders = new Dictionary<string, Order>();
        public readonly Dictionary<string, byte[]> uploads = new Dictionary<string, byte[]>();

        public Portal(string settingsFile)
        {
            settings = JsonSerializer.Deserialize<Settings>(File.ReadAllText(settingsFile));
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            new Portal(Path.Combine(AppContext.BaseDirectory, "portal.json")).Start(port);
            Console.WriteLine("Portal stand-in on port " + port + "; the SDK reaches it with " + UnityEngine.WWW.ProxyVariable + "=http://127.0.0.1:" + port);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start(int port)
        {
            listener.Prefixes.Add("http://*:" + port + "/");
            listener.Start();
            Thread thread = new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (HttpListenerException)
                    {
                        return;
                    }
                    lock (settings) Handle(context);
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Handle(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            MemoryStream stream = new MemoryStream();
            context.Request.InputStream.CopyTo(stream);
            byte[] body = stream.ToArray();
            string reply;
            NameValueCollection form = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body));
            if (path == "/App/UploadImgFiles") reply = Upload(context.Request.ContentType, body);
            else if (path == "/App/AppMainEventGetPar.aspx") reply = EventKeys(form["ClientAppID"] ?? context.Request.QueryString["ClientAppID"]);
            else if (pages.Contains(path)) reply = "<html><head><meta charset=\"utf-8\"><title>" + path + "</title></head><body><h1>" + path + "</h1></body></html>";
            else if (path.StartsWith("/Member/") || path.StartsWith("/Game/") || path.StartsWith("/Push/") || path.StartsWith("/Billing/"))
            {
                reply = Api(path, form);
                // A member reply has six fields, result|message|UserID|AuthToken|UserType|UserKey, errors too.
                if (path == "/Member/Register" || path == "/Member/Check") reply += new string('|', Math.Max(0, 6 - reply.Split('|').Length));
            }
            else
            {
                context.Response.StatusCode = 404;
                reply = "not found";
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.ContentType = reply.StartsWith("<html>") ? "text/html; charset=utf-8" : "text/plain; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private string EventKeys(string appId)
        {
            App app = settings.apps.FirstOrDefault(a => a.id == appId);
            return app == null ? "" : string.Join("|", app.events);
        }

        private string Api(string path, NameValueCollection form)
        {
            App app = settings.apps.FirstOrDefault(a => a.id == form["ClientAppID"]);
            if (app == null) return "91|unknown app";
            JsonElement data;
            try
            {
                data = JsonDocument.Parse(AES.Decrypt(form["ClientAppEncData"], app.secret, CipherMode.ECB)).RootElement;
            }
            catch (Exception)
            {
                return "92|unreadable data";
            }
            Func<string, string> field = name =>
            {
                JsonElement value;
                return data.TryGetProperty(name, out value) ? value.GetString() : "";
            };
            Member member;
            members.TryGetValue(field("UserID"), out member);
            switch (path)
            {
                case "/Member/Register":
                    return Register(field);
                case "/Member/Check":
                    if (member == null || member.AuthToken != field("AuthToken")) return "11|login expired";
                    return Line("0|checked", member);
                case "/Game/Check":
                    return string.IsNullOrEmpty(app.inspection) ? "0|open" : "1|" + app.inspection;
                case "/Game/CurrentUTCTime":
                    return "0|" + DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
                case "/Push/SetUp":
                case "/Push/Cancel":
                    // The SDK sends the user key under UserID.
                    member = members.Values.FirstOrDefault(m => m.UserKey == field("UserID"));
                    if (member == null) return "22|unknown user key";
                    member.PushToken = path == "/Push/SetUp" ? field("PushToken") : null;
                    return "0|" + (member.PushToken ?? "cancelled");
                case "/Billing/Goods":
                    return JsonSerializer.Serialize(new { status = "0", product = settings.products });
            }
            if (member == null) return "21|unknown user";
            switch (path)
            {
                case "/Game/Register":
                    member.CharacterName = field("CharacterName");
                    return "0|" + member.CharacterName;
                case "/Billing/Check":
                    if (!settings.products.Any(p => p.GOOD_NO == field("ItemNo"))) return "31|unknown product";
                    string orderNum = "ORD" + (orders.Count + 1).ToString("D6");
                    orders[orderNum] = new Order { UserID = member.UserID, Product = field("ItemNo") };
                    return "0|" + orderNum;
                case "/Billing/Charge":
                    return Charge(member, field);
                case "/Billing/Balance":
                    return "0|" + member.Balance;
                case "/Billing/Apply":
                case "/Billing/Bonus":
                    int amount;
                    if (!int.TryParse(field("Amount"), out amount) || amount <= 0) return "35|bad amount";
                    if (path == "/Billing/Bonus") return Credit(member, amount);
                    if (member.Balance < amount) return "34|balance too low|" + member.Balance;
                    return Credit(member, -amount);
                case "/Billing/Coupon":
                    Coupon coupon = settings.coupons.FirstOrDefault(c => c.number == field("CouponNum"));
                    if (coupon == null) return "36|unknown coupon";
                    if (!member.Coupons.Add(coupon.number)) return "37|coupon already used";
                    return Credit(member, coupon.cash);
            }
            return "93|unknown request";
        }

        /// <summary>
        /// A guest becomes a new member; a member is found or made by its SNS id or email.
        /// </summary>
        private string Register(Func<string, string> field)
        {
            Member member;
            string userType = field("UserType");
            if (userType == "4")
            {
                member = NewMember(userType);
            }
            else if (userType == "5")
            {
                string sns = new[] { field("SnsID"), field("SnsEmail"), field("UserEmail") }.FirstOrDefault(s => !string.IsNullOrEmpty(s));
                if (sns == null) return "12|an SNS id or email is needed";
                string key = field("SnsType") + ":" + sns;
                if (!snsMembers.TryGetValue(key, out member)) snsMembers[key] = member = NewMember(userType);
            }
            else
            {
                return "10|unknown user type";
            }
            member.AuthToken = Guid.NewGuid().ToString("N");
            return Line("0|registered", member);
        }

        private Member NewMember(string userType)
        {
            Member member = new Member();
            member.UserID = "U" + (members.Count + 10001);
            member.UserType = userType;
            member.UserKey = Guid.NewGuid().ToString("N").Substring(0, 12);
            members[member.UserID] = member;
            return member;
        }

        private string Charge(Member member, Func<string, string> field)
        {
            Order order;
            if (!orders.TryGetValue(field("OrderNum"), out order)) return "32|unknown order";
            if (order.UserID != member.UserID || order.Product != field("ItemNo")) return "33|order does not match";
            if (order.Charged) return "3|already charged";
            order.Charged = true;
            return Credit(member, settings.products.First(p => p.GOOD_NO == order.Product).cash);
        }

        private static string Credit(Member member, int cash)
        {
            member.Balance += cash;
            return "0|" + member.Balance;
        }

        private static string Line(string head, Member member)
        {
            return head + "|" + member.UserID + "|" + member.AuthToken + "|" + member.UserType + "|" + member.UserKey;
        }

        /// <summary>
        /// Keeps the file of a multipart/form-data post and answers 0|name|size.
        /// </summary>
        private string Upload(string contentType, byte[] body)
        {
            string text = Encoding.Latin1.GetString(body);
            int boundary = contentType == null ? -1 : contentType.IndexOf("boundary=");
            int name = text.IndexOf("filename=");
            if (boundary < 0 || name < 0) return "41|no file";
            string fileName = Path.GetFileName(text.Substring(name + 9, text.IndexOf("\r\n", name) - name - 9).Split(';')[0].Trim('"'));
            int start = text.IndexOf("\r\n\r\n", name) + 4;
            int end = text.IndexOf("\r\n--" + contentType.Substring(boundary + 9).Trim('"'), start);
            byte[] file = Encoding.Latin1.GetBytes(text.Substring(start, end - start));
            uploads[fileName] = file;
            return "0|" + fileName + "|" + file.Length;
        }
    }
}
