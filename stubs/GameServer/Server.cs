// Stand-in for the game's web server (not the real one): answers the game's pages from data
// kept in memory while it runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
    public class Server : IDisposable
    {
        /// <summary>A 1x1 transparent PNG, sent as every account's icon image.</summary>
        public const string BlankPngBase64 =
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=";

        public static readonly string[] SecurityQuestions =
        {
            "What was the name of your first pet?",
            "In what city were you born?",
            "What was the name of your first school?",
            "What is your favourite book?",
            "What was the make of your first car?"
        };

        /// <summary>Lock this while reading or changing the lists below.</summary>
        public readonly object Sync = new object();
        public readonly List<Account> Accounts = new List<Account>();
        public readonly List<SecurityAnswer> SecurityAnswers = new List<SecurityAnswer>();
        public readonly List<SharedTest> Tests = new List<SharedTest>();
        public readonly List<TestAttempt> Attempts = new List<TestAttempt>();

        static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        readonly HttpListener listener = new HttpListener();

        public Server(int port)
        {
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public void Start()
        {
            listener.Start();
            Thread thread = new Thread(Listen);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return; // the listener was stopped
                }
                Task.Run(() => Serve(context));
            }
        }

        void Serve(HttpListenerContext context)
        {
            try
            {
                Dictionary<string, string> fields = ReadForm(context.Request);
                string body;
                lock (Sync)
                {
                    body = Answer(context.Request.Url.AbsolutePath, fields);
                }
                if (body == null)
                {
                    context.Response.StatusCode = 404;
                    body = "Not found";
                }
                // JSON answers are objects, and getDatabaseProfile's "[]"; the rest is plain text.
                bool json = body.StartsWith("{") || body.StartsWith("[");
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                context.Response.ContentType = (json ? "application/json" : "text/plain") + "; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("GameServer: " + e.Message);
                context.Response.Abort();
            }
        }

        static Dictionary<string, string> ReadForm(HttpListenerRequest request)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            if (!request.HasEntityBody)
                return fields;
            string text;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                text = reader.ReadToEnd();
            }
            foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                string name = equals < 0 ? pair : pair.Substring(0, equals);
                string value = equals < 0 ? "" : pair.Substring(equals + 1);
                fields[WebUtility.UrlDecode(name)] = WebUtility.UrlDecode(value);
            }
            return fields;
        }

        /// <summary>Gives the page's answer, or null for an unknown page.</summary>
        string Answer(string path, Dictionary<string, string> f)
        {
            switch (path)
            {
                case "/queries/common/testConnection.php":
                    return "true";
                case "/queries/common/existsUsername.php":
                    return Bool(FindAccount(Get(f, "username")) != null);
                case "/queries/common/createAccount.php":
                    return Bool(CreateAccount(f));
                case "/queries/common/updateCurrency.php":
                    return Bool(UpdateAccount(f, "bytes_current"));
                case "/queries/common/updatePassword.php":
                    return Bool(UpdateAccount(f, "password"));
                case "/queries/common/updateIcon.php":
                    return Bool(UpdateAccount(f, "icon_name"));
                case "/queries/common/updateSecurityAnswer.php":
                    return Bool(UpdateSecurityAnswer(f));
                case "/queries/pok/uploadTest.php":
                    return Bool(UploadTest(f));
                case "/queries/pok/addTestAttemptForUser.php":
                    return Bool(AddAttempt(f));
                case "/queries/pok/getTestAttemptsForUser.php":
                    return Attempts.Count(a => a.Username == Get(f, "username")
                        && a.TestID.ToString() == Get(f, "testID")).ToString();
                case "/queries/common/getDatabaseProfile.php":
                    return GetProfile(f);
                case "/queries/common/getSecurityQuestions.php":
                    Dictionary<string, string> questions = new Dictionary<string, string>();
                    for (int i = 0; i < SecurityQuestions.Length; i++)
                        questions[(i + 1).ToString()] = SecurityQuestions[i];
                    return Json(questions);
                case "/queries/common/getSecurityQuestionsForUser.php":
                    return Json(AnswersOf(Get(f, "username"))
                        .ToDictionary(a => a.QuestionID.ToString(), a => SecurityQuestions[a.QuestionID - 1]));
                case "/queries/common/getSecurityAnswersForUser.php":
                    return Json(AnswersOf(Get(f, "username"))
                        .ToDictionary(a => a.QuestionID.ToString(), a => a.Answer));
                case "/queries/common/getPassword.php":
                    Dictionary<string, string> password = new Dictionary<string, string>();
                    Account account = FindAccount(Get(f, "username"));
                    if (account != null)
                        password["password"] = account.Password;
                    return Json(password);
                case "/queries/pok/searchTests.php":
                    return SearchTests(f);
                case "/queries/pok/downloadTest.php":
                    Dictionary<string, string> download = new Dictionary<string, string>();
                    SharedTest test = Tests.FirstOrDefault(t => t.TestID.ToString() == Get(f, "testID"));
                    if (test != null)
                    {
                        download["testName"] = test.TestName;
                        download["testData"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(test.TestData));
                    }
                    return Json(download);
            }
            return null;
        }

        static string Get(Dictionary<string, string> f, string name)
        {
            string value;
            return f.TryGetValue(name, out value) ? value : null;
        }

        static string Bool(bool value)
        {
            return value ? "true" : "false";
        }

        static string Json(object value)
        {
            return JsonSerializer.Serialize(value, jsonOptions);
        }

        Account FindAccount(string username)
        {
            return Accounts.FirstOrDefault(a => a.Username == username);
        }

        bool CreateAccount(Dictionary<string, string> f)
        {
            string username = Get(f, "username");
            int bytes;
            if (username == null || FindAccount(username) != null || !int.TryParse(Get(f, "bytes_current"), out bytes))
                return false;
            Accounts.Add(new Account
            {
                Username = username,
                Password = Get(f, "password") ?? "",
                BytesCurrent = bytes,
                IconName = Get(f, "icon_name") ?? ""
            });
            return true;
        }

        bool UpdateAccount(Dictionary<string, string> f, string column)
        {
            Account account = FindAccount(Get(f, "username"));
            string value = Get(f, column);
            if (account == null || value == null)
                return false;
            if (column == "bytes_current")
                return int.TryParse(value, out account.BytesCurrent);
            if (column == "password")
                account.Password = value;
            else
                account.IconName = value;
            return true;
        }

        string GetProfile(Dictionary<string, string> f)
        {
            Account account = FindAccount(Get(f, "username"));
            if (account == null || account.Password != Get(f, "password"))
                return "[]";
            return Json(new Dictionary<string, string>
            {
                { "username", account.Username },
                { "bytes_current", account.BytesCurrent.ToString() },
                { "icon_name", account.IconName },
                { "icon_image", BlankPngBase64 }
            });
        }

        bool UpdateSecurityAnswer(Dictionary<string, string> f)
        {
            string username = Get(f, "username");
            string answer = Get(f, "securityAnswer");
            int questionID;
            if (username == null || answer == null || !int.TryParse(Get(f, "questionID"), out questionID)
                || questionID < 1 || questionID > SecurityQuestions.Length)
                return false;
            SecurityAnswers.RemoveAll(a => a.Username == username && a.QuestionID == questionID);
            SecurityAnswers.Add(new SecurityAnswer { Username = username, QuestionID = questionID, Answer = answer });
            return true;
        }

        List<SecurityAnswer> AnswersOf(string username)
        {
            return SecurityAnswers.Where(a => a.Username == username).OrderBy(a => a.QuestionID).ToList();
        }

        bool UploadTest(Dictionary<string, string> f)
        {
            int totalAttempts;
            if (Get(f, "testData") == null || !int.TryParse(Get(f, "totalAttempts"), out totalAttempts))
                return false;
            Tests.Add(new SharedTest
            {
                TestID = Tests.Count == 0 ? 1 : Tests.Max(t => t.TestID) + 1,
                TestName = Get(f, "testName") ?? "",
                Subject = Get(f, "subject") ?? "",
                NumQuestions = Get(f, "numQuestions") ?? "",
                TimeLimit = Get(f, "timeLimit") ?? "",
                TotalAttempts = totalAttempts,
                TestAuthor = Get(f, "testAuthor") ?? "",
                TestData = Get(f, "testData")
            });
            return true;
        }

        bool AddAttempt(Dictionary<string, string> f)
        {
            string username = Get(f, "username");
            int testID, attemptNumber;
            if (username == null || !int.TryParse(Get(f, "testID"), out testID)
                || !int.TryParse(Get(f, "attempt_number"), out attemptNumber))
                return false;
            Attempts.Add(new TestAttempt
            {
                Username = username,
                TestID = testID,
                AttemptNumber = attemptNumber,
                TestScore = Get(f, "testScore") ?? ""
            });
            return true;
        }

        string SearchTests(Dictionary<string, string> f)
        {
            int offset, limit;
            if (!int.TryParse(Get(f, "offset"), out offset) || offset < 0)
                offset = 0;
            if (!int.TryParse(Get(f, "pageItemListLimit"), out limit) || limit < 0)
                limit = int.MaxValue;

            IEnumerable<SharedTest> found = Tests.OrderBy(t => t.TestID)
                .Where(t => Like(t.TestName, Get(f, "testName"))
                    && Like(t.Subject, Get(f, "subject"))
                    && Like(t.TestAuthor, Get(f, "testAuthor"))
                    && Matches(t.NumQuestions, Get(f, "numQuestions"))
                    && Matches(t.TestID.ToString(), Get(f, "testID")))
                .Skip(offset)
                .Take(limit);

            Dictionary<string, Dictionary<string, string>> rows = new Dictionary<string, Dictionary<string, string>>();
            foreach (SharedTest t in found)
            {
                rows[rows.Count.ToString()] = new Dictionary<string, string>
                {
                    { "testID", t.TestID.ToString() },
                    { "testName", t.TestName },
                    { "subject", t.Subject },
                    { "numQuestions", t.NumQuestions },
                    { "timeLimit", t.TimeLimit },
                    { "totalAttempts", t.TotalAttempts.ToString() },
                    { "testAuthor", t.TestAuthor }
                };
            }
            return Json(rows);
        }

        /// <summary>Exact match; a missing field matches everything.</summary>
        static bool Matches(string value, string wanted)
        {
            return wanted == null || value == wanted;
        }

        /// <summary>SQL LIKE, case-insensitive: % is any run of characters, _ one character,
        /// backslash escapes the next character. A missing pattern matches everything.</summary>
        static bool Like(string value, string pattern)
        {
            if (pattern == null)
                return true;
            StringBuilder regex = new StringBuilder(@"\A");
            for (int i = 0; i < pattern.Length; i++)
            {
                char c = pattern[i];
                if (c == '\\' && i + 1 < pattern.Length)
                    regex.Append(Regex.Escape(pattern[++i].ToString()));
                else if (c == '%')
                    regex.Append(".*");
                else if (c == '_')
                    regex.Append('.');
                else
                    regex.Append(Regex.Escape(c.ToString()));
            }
            regex.Append(@"\z");
            return Regex.IsMatch(value, regex.ToString(),
                RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
        }
    }
}
