// Stand-in for the accounts the phone is signed in to with Facebook and Google, read from
// accounts.json beside the program (a test may point file elsewhere). Pictures are files beside it.
using System;
using System.IO;
using Newtonsoft.Json.Linq;

public static class Accounts
{
    public static string file = Path.Combine(AppContext.BaseDirectory, "accounts.json");

    internal static JObject get(string platform)
    {
        return (JObject)JObject.Parse(File.ReadAllText(file))[platform];
    }

    internal static string photo(JObject account)
    {
        return "file://" + Path.Combine(Path.GetDirectoryName(Path.GetFullPath(file)), (string)account["picture"]);
    }
}
