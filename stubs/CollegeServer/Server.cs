// Stand-in for the college server that the app calls (MobileConfig.LoginAPILink and AppLink):
// an HttpListener on 127.0.0.1 that loads college.json at start, keeps it in memory, and
// computes every reply from that data and the request. Changes last until it stops.
// Usage: dotnet run --project stubs/CollegeServer [-- PREFIX], PREFIX defaulting to http://127.0.0.1:5080/
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CollegeServer
{
    public sealed class Server : IDisposable
    {
        static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
        readonly HttpListener listener = new HttpListener();
        readonly JObject data;

        public Server(string prefix)
        {
            data = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "college.json")));
            listener.Prefixes.Add(prefix);
        }

        public static int Main(string[] args)
        {
            var prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
            using var server = new Server(prefix);
            server.Start();
            Console.WriteLine($"College server listening on {prefix}");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        public void Start()
        {
            listener.Start();
            Task.Run(Serve);
        }

        public void Dispose() => listener.Close();

        async Task Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
                var reply = Encoding.UTF8.GetBytes(Answer(context.Request.Url.AbsolutePath, context.Request.QueryString, form));
                context.Response.ContentType = "text/plain; charset=utf-8";
                context.Response.OutputStream.Write(reply);
                context.Response.Close();
            }
        }

        /// <summary>Passwords come in the posted form (the body), never in the address.</summary>
        string Answer(string path, NameValueCollection query, NameValueCollection form)
        {
            if (path == "/COOPERP/Mobile/Loginaspx.aspx")
                return (string)data["students"].FirstOrDefault(s =>
                    (string)s["regno"] == form["Username"] && (string)s["password"] == form["Password"])?["regno"] ?? "Denied";
            if (path != "/API/mobileapi.aspx")
                return $"Unknown action: {path}";
            string reg = query["reg"], acad = query["acad"], sem = query["sem"];
            var student = data["students"].FirstOrDefault(s => (string)s["regno"] == reg);
            switch (query["act"])
            {
                case "studdata":
                    return Json(student == null ? new JToken[0] : new[] { student["profile"] });
                case "summarydata":
                    var latest = Rows("registrations", reg)
                        .OrderBy(r => (string)r["acad_year"], StringComparer.Ordinal).ThenBy(r => (int)r["semester"]).LastOrDefault();
                    return Json(latest == null ? new JObject[0] : new[] { With(latest,
                        ("cgpa", WeightedMean(Rows("results", reg))),
                        ("bal", Rows("ledger", reg).Sum(Signed).ToString("N0", Invariant))) });
                case "feesledger":
                    int balance = 0;
                    return Json(Rows("ledger", reg).OrderBy(r => (DateTime)r["transactionDate"]).Select(r =>
                    {
                        var amount = Signed(r);
                        balance += amount;
                        return With(r,
                            ("dr_amount", amount > 0 ? amount.ToString("N0", Invariant) : ""),
                            ("cr_amount", amount < 0 ? (-amount).ToString("N0", Invariant) : ""),
                            ("formated_date", ((DateTime)r["transactionDate"]).ToString("dd/MM/yyyy", Invariant)),
                            ("curr_balance", balance.ToString("N0", Invariant)));
                    }).ToList());
                case "reghistory":
                    return Json(Rows("registrations", reg));
                case "SemesterRegistration":
                    var registration = Rows("registrations", reg).FirstOrDefault(r => InSemester(r, acad, sem));
                    if (registration == null)
                        return $"There is no semester {sem} of {acad} for you to register.";
                    if ((string)registration["regstatus"] == "REGISTERED")
                        return $"You are already registered for {acad}, semester {sem}.";
                    registration["regstatus"] = "REGISTERED";
                    return $"You are now registered for {acad}, semester {sem}.";
                case "studresults":
                    var results = Rows("results", reg).ToList();
                    return Json(results.Select(r => With(r,
                        ("coursename", CourseName(r["courseid"])),
                        ("gpa", WeightedMean(results.Where(o => (string)o["acad"] == (string)r["acad"] && (int)o["semester"] == (int)r["semester"]))))));
                case "coursereglist":
                    return Json(Rows("courseRegistrations", reg).Where(r => InSemester(r, acad, sem))
                        .Select(r => With(r, ("courseName", CourseName(r["courseID"])))));
                case "availablecourselist":
                    return Json(Offered(student, acad, sem).Where(c => (string)c["cyear"] == query["yr"] && !Registered(reg, acad, sem, c["courseID"])));
                case "addcourse":
                    var code = query["courseID"];
                    var course = Offered(student, acad, sem).FirstOrDefault(c => (string)c["courseID"] == code);
                    if (course == null)
                        return $"Course {code} is not offered to you in {acad}, semester {sem}.";
                    if (Registered(reg, acad, sem, code))
                        return $"Course {code} is already registered for {acad}, semester {sem}.";
                    var registrations = (JArray)data["courseRegistrations"];
                    registrations.Add(new JObject
                    {
                        ["ID"] = registrations.Select(r => (int)r["ID"]).DefaultIfEmpty(0).Max() + 1,
                        ["regno"] = reg,
                        ["courseID"] = code,
                        ["acad_year"] = acad,
                        ["semester"] = (int)course["semester"],
                        ["course_status"] = query["stat"],
                        ["prog_id"] = student["profile"]["progid"],
                        ["stud_session"] = student["profile"]["studsesion"]
                    });
                    return $"Course {code} ({course["course_name"]}) is now registered for {acad}, semester {sem}.";
                case "removecourse":
                    var removed = data["courseRegistrations"].FirstOrDefault(r => (string)r["ID"] == query["id"]);
                    if (removed == null)
                        return $"There is no course registration {query["id"]}.";
                    removed.Remove();
                    return $"Course {removed["courseID"]} has been removed from your registration.";
                case "enquiry":
                    if (string.IsNullOrWhiteSpace(query["message"]))
                        return "Your enquiry is empty. Please type your question or comment.";
                    var enquiries = (JArray)data["enquiries"];
                    enquiries.Add(new JObject
                    {
                        ["number"] = enquiries.Count + 1,
                        ["sender_name"] = query["sender_name"],
                        ["sender_email"] = query["sender_email"],
                        ["message"] = query["message"]
                    });
                    Console.WriteLine($"Enquiry {enquiries.Count} from {query["sender_name"]} <{query["sender_email"]}>: {query["message"]}");
                    return $"Thank you. Your enquiry No. {enquiries.Count} has been received.";
                case "directory":
                    return Json(data["directory"].Children());
                case "changepassword":
                    if (student == null)
                        return $"There is no student {reg}.";
                    if (string.IsNullOrEmpty(form["pass"]))
                        return "The new password must not be empty.";
                    student["password"] = form["pass"];
                    return "Your password has been changed.";
                default:
                    return $"Unknown action: {query["act"]}";
            }
        }

        IEnumerable<JObject> Rows(string table, string reg) =>
            data[table].Children<JObject>().Where(r => (string)r["regno"] == reg);

        static bool InSemester(JToken row, string acad, string sem) =>
            (string)row["acad_year"] == acad && (string)row["semester"] == sem;

        IEnumerable<JToken> Offered(JToken student, string acad, string sem) =>
            data["courses"].Where(c => InSemester(c, acad, sem) && (string)c["progcode"] == (string)student?["profile"]["progid"]);

        bool Registered(string reg, string acad, string sem, JToken code) =>
            Rows("courseRegistrations", reg).Any(r => InSemester(r, acad, sem) && (string)r["courseID"] == (string)code);

        string CourseName(JToken code) =>
            (string)data["courses"].FirstOrDefault(c => (string)c["courseID"] == (string)code)?["course_name"];

        /// <summary>A ledger line's effect on the balance: charges add, payments subtract.</summary>
        static int Signed(JToken line) =>
            (string)line["transactionType"] == "DEBIT" ? (int)line["transaction_amount"] : -(int)line["transaction_amount"];

        /// <summary>The credit-unit weighted mean of the results' grade points, to 2 decimals.</summary>
        static double WeightedMean(IEnumerable<JObject> results)
        {
            var units = results.Sum(r => (double)r["CreditUnits"]);
            return units == 0 ? 0 : Math.Round(results.Sum(r => (double)r["gradept"] * (double)r["CreditUnits"]) / units, 2);
        }

        static JObject With(JObject row, params (string name, JToken value)[] fields)
        {
            var copy = (JObject)row.DeepClone();
            foreach (var (name, value) in fields)
                copy[name] = value;
            return copy;
        }

        static string Json(IEnumerable<JToken> rows) => new JArray(rows).ToString(Formatting.None);
    }
}
