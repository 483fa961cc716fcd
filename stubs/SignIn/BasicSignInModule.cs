// Stand-in for Windows sign-in, which Mono does not do: the request's HTTP Basic user is checked
// against the users file (one "user;password;group,group" line each) that the environment
// variable SIGNIN_USERS names, and becomes the request's user with those Windows groups.
// Without a known user and password the answer is 401 with a Basic challenge.
using System;
using System.IO;
using System.Security.Principal;
using System.Text;
using System.Web;

namespace SignIn
{
    public class BasicSignInModule : IHttpModule
    {
        public void Init(HttpApplication application)
        {
            application.AuthenticateRequest += (sender, e) => Authenticate(((HttpApplication)sender).Context);
        }

        private static void Authenticate(HttpContext context)
        {
            string header = context.Request.Headers["Authorization"];
            if (header != null && header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                string credentials = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
                int colon = credentials.IndexOf(':');
                string[] user = colon < 0 ? null : Find(credentials.Substring(0, colon), credentials.Substring(colon + 1));
                if (user != null)
                {
                    context.User = new GenericPrincipal(new GenericIdentity(user[0], "Basic"), user[2].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                    return;
                }
            }
            context.Response.StatusCode = 401;
            context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"DocumentRouter\"");
            context.Response.Write("Aanmelden is nodig.");
            context.ApplicationInstance.CompleteRequest();
        }

        /// <summary>The line (user, password, groups) of the user with this password, or null.</summary>
        private static string[] Find(string user, string password)
        {
            foreach (string line in File.ReadAllLines(Environment.GetEnvironmentVariable("SIGNIN_USERS")))
            {
                string[] parts = line.Split(';');
                if (parts.Length == 3 && string.Equals(parts[0], user, StringComparison.OrdinalIgnoreCase) && parts[1] == password)
                    return parts;
            }
            return null;
        }

        public void Dispose()
        {
        }
    }
}
