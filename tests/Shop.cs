/*
 * Gives tests a live copy of the shop site. On first use, Start rebuilds the shop_test database
 * from the repository schema, copies the site, templates and test binaries into a fresh temp
 * directory aimed at that database, and opens an ASP.NET application domain over it. Each Run
 * crosses into that domain through the WebHost proxy, fakes a page request with a session, runs
 * the given static method there and returns the response text. Static state inside the site
 * persists between runs until the domain restarts.
 */
using System;
using System.Configuration;
using System.IO;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;
using Npgsql;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ShopTests
{
    /// <summary>The test host: runs a static test method inside the ASP.NET application domain of the site.</summary>
    public class WebHost : MarshalByRefObject
    {
        /// <summary>
        /// A null lease never expires, so the proxy held in Shop.host stays connected between test
        /// runs however far apart they are.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Runs the action as a page request with the given session and query string, in the culture web.config names;
        /// returns what reached the response.
        /// </summary>
        public string Run(Action action, string sessionId, string query)
        {
            StringWriter writer = new StringWriter();
            HttpContext context = new HttpContext(new SimpleWorkerRequest("default.aspx", query, writer));
            // Each call attaches a fresh in-process session with the given id and a 20-minute
            // timeout, so nothing stored in Session survives from one Run to the next.
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer(sessionId,
                new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true,
                HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            HttpContext.Current = context;
            // Number, date and currency text in the output follows Polish formatting for both
            // culture and UI culture.
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("pl-PL");
            try
            {
                action();
                context.Response.Flush();
            }
            catch (Exception ex)
            {
                // The exception is rethrown as a plain Exception carrying the full text, since an
                // exception type from the site domain may not deserialize in the test domain.
                throw new Exception(ex.ToString());
            }
            finally
            {
                HttpContext.Current = null;
            }
            return writer.ToString();
        }
    }

    /// <summary>
    /// One fresh database (the schema loaded into shop_test) and one fresh copy of example/site per run;
    /// the library is hosted over that copy.
    /// </summary>
    public static class Shop
    {
        private static WebHost host;
        public static string Repository;
        public static string SiteDir;

        public static string Run(Action action)
        {
            return Run(action, "session1", "");
        }

        public static string Run(Action action, string sessionId, string query)
        {
            // Start runs once per test process; later calls reuse the same database and site copy.
            if (host == null) host = Start();
            try
            {
                return host.Run(action, sessionId, query);
            }
            catch (AppDomainUnloadedException)
            {
                // the site restarts when its web.config changes
                host = (WebHost)ApplicationHost.CreateApplicationHost(typeof(WebHost), "/", SiteDir);
                // Only the domain is recreated over the existing SiteDir, so the database is not
                // rebuilt. A second unload during the retry propagates to the caller.
                return host.Run(action, sessionId, query);
            }
        }

        private static WebHost Start()
        {
            // Walks up from the test output directory to the first ancestor folder that holds
            // Shop.sln.
            Repository = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(Repository, "Shop.sln"))) Repository = Path.GetDirectoryName(Repository.TrimEnd('/'));

            // Drop and create go through the shop database, since a database cannot be dropped
            // over its own connection. FORCE ends any sessions still connected to shop_test.
            using (NpgsqlConnection connection = new NpgsqlConnection("Host=127.0.0.1;Username=shop;Password=shop;Database=shop"))
            {
                connection.Open();
                new NpgsqlCommand("DROP DATABASE IF EXISTS shop_test WITH (FORCE)", connection).ExecuteNonQuery();
                new NpgsqlCommand("CREATE DATABASE shop_test", connection).ExecuteNonQuery();
            }
            using (NpgsqlConnection connection = new NpgsqlConnection("Host=127.0.0.1;Username=shop;Password=shop;Database=shop_test"))
            {
                connection.Open();
                new NpgsqlCommand(File.ReadAllText(Path.Combine(Repository, "ShopDAO/sql/schema.sql")), connection).ExecuteNonQuery();
            }

            SiteDir = Path.Combine(Path.GetTempPath(), "shop-site-" + Guid.NewGuid().ToString("N"));
            Copy(Path.Combine(Repository, "example/site"), SiteDir);
            Copy(Path.Combine(Repository, "ShopBLL/Templates"), Path.Combine(SiteDir, "Templates"));
            // The test binaries go into bin so the site domain can load WebHost and the actions
            // passed to Run.
            Copy(AppDomain.CurrentDomain.BaseDirectory, Path.Combine(SiteDir, "bin"));
            string config = Path.Combine(SiteDir, "web.config");
            // The replacement matches only the exact text Database=shop; which points the site's
            // connection string at shop_test.
            File.WriteAllText(config, File.ReadAllText(config).Replace("Database=shop;", "Database=shop_test;"));
            return (WebHost)ApplicationHost.CreateApplicationHost(typeof(WebHost), "/", SiteDir);
        }

        private static void Copy(string from, string to)
        {
            if (!Directory.Exists(from)) return;
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from)) File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true);
            foreach (string dir in Directory.GetDirectories(from)) Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
        }

        /// <summary>Inside the site: the first column of the first row of a query on the shop database.</summary>
        public static object Scalar(string sql, params object[] parameters)
        {
            // Reads the connection string of the domain it runs in, so it reaches shop_test only
            // when called inside a Run action.
            using (NpgsqlConnection connection = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["ShopConnectionString"].ConnectionString))
            {
                connection.Open();
                NpgsqlCommand command = new NpgsqlCommand(sql, connection);
                // Values bind by position to @p0, @p1 and so on. For an UPDATE, which returns no
                // result set, the call returns null.
                for (int i = 0; i < parameters.Length; i++) command.Parameters.AddWithValue("p" + i, parameters[i]);
                return command.ExecuteScalar();
            }
        }
    }
}
