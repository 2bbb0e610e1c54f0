// Stand-in for the game's server: HTTP with JSON on a loopback address, accounts in memory keyed by
// platform and platform user id. POST login: a new account gets the next uid and a token and keeps
// the state sent; a known one answers its kept state. POST update: keeps the state sent when uid and
// token match. stat 10000 is success, 10001 a refusal.
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

public class GameServer
{
    private readonly HttpListener listener = new HttpListener();
    private readonly Dictionary<string, JObject> accounts = new Dictionary<string, JObject>();
    private int lastUid;

    public GameServer(string url)
    {
        listener.Prefixes.Add(url);
        listener.Start();
        new Thread(serve) { IsBackground = true }.Start();
    }

    private void serve()
    {
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            JObject request = JObject.Parse(new StreamReader(context.Request.InputStream).ReadToEnd());
            byte[] body = Encoding.UTF8.GetBytes(answer(context.Request.Url.AbsolutePath.Trim('/'), request).ToString());
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    private JObject answer(string action, JObject request)
    {
        string key = request["tplat"] + ":" + request["tuid"];
        lock (accounts)
        {
            accounts.TryGetValue(key, out JObject account);
            if (action == "login")
            {
                if (account == null)
                {
                    account = request;
                    account["uid"] = ++lastUid;
                    account["token"] = System.Guid.NewGuid().ToString("N");
                    accounts[key] = account;
                }
                JObject response = (JObject)account.DeepClone();
                response["stat"] = 10000;
                return response;
            }
            if (action == "update" && account != null && (int)account["uid"] == (int)request["uid"] && (string)account["token"] == (string)request["token"])
            {
                accounts[key] = request;
                return new JObject { ["stat"] = 10000 };
            }
            return new JObject { ["stat"] = 10001 };
        }
    }
}
