// Stand-in for the game's server: login, add_user and get_level on 127.0.0.1. Users are kept in
// memory; get_level answers a level taken from a folder of level files.
// Usage: StudioServer PORT LEVELS_FOLDER
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Web;

public static class StudioServer
{
	public static void Main (string[] args)
	{
		Start (int.Parse (args [0]), args [1]);
		Console.WriteLine ("server on 127.0.0.1:" + args [0]);
		Thread.Sleep (Timeout.Infinite);
	}

	public static HttpListener Start (int port, string levelsFolder)
	{
		var listener = new HttpListener ();
		listener.Prefixes.Add ("http://127.0.0.1:" + port + "/");
		listener.Start ();
		var users = new Dictionary<string, (string password, string id)> ();
		new Thread (() => {
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = listener.GetContext (); }
				catch (HttpListenerException) { return; }
				var form = HttpUtility.ParseQueryString (new StreamReader (context.Request.InputStream).ReadToEnd ());
				string name = form ["username"] ?? string.Empty, password = form ["password"] ?? string.Empty;
				string path = context.Request.Url.AbsolutePath.TrimEnd ('/');
				object reply;
				lock (users)
				{
					if (path.EndsWith ("/add_user") && !users.ContainsKey (name))
					{
						users [name] = (password, (users.Count + 1).ToString ());
						reply = new { message = "DONE", username = name, id = users [name].id };
					}
					else if (path.EndsWith ("/add_user"))
						reply = new { message = "USER_EXISTS" };
					else if (path.EndsWith ("/login") && users.TryGetValue (name, out var user) && user.password == password)
						reply = new { message = "DONE", username = name, id = user.id };
					else if (path.EndsWith ("/login"))
						reply = new { message = "INVALID_DETAILS" };
					else if (path.EndsWith ("/get_level"))
					{
						string[] files = Directory.GetFiles (levelsFolder, "*.txt", SearchOption.AllDirectories);
						JsonNode level = JsonNode.Parse (File.ReadAllText (files [Random.Shared.Next (files.Length)])) ["level"];
						reply = new { level = level.ToJsonString (), username = "studio" };
					}
					else
					{
						context.Response.StatusCode = 404;
						reply = new { message = "NOT_FOUND" };
					}
				}
				context.Response.ContentType = "application/json";
				context.Response.OutputStream.Write (Encoding.UTF8.GetBytes (JsonSerializer.Serialize (reply)));
				context.Response.Close ();
			}
		}) { IsBackground = true }.Start ();
		return listener;
	}
}
