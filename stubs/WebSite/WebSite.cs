// Stand-in for the game's web site, which can't be had here: WWW hands it each request, with no
// network. It serves the profanity list and records submitted scores.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class WebSite
	{
		internal static string Answer(string nUrl, Dictionary<string, string> nForm)
		{
			Uri lUri = new Uri(nUrl);
			Dictionary<string, string> lQuery = lUri.Query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries)
				.Select(p => p.Split('=', 2)).ToDictionary(p => p[0], p => p.Length > 1 ? Uri.UnescapeDataString(p[1]) : string.Empty);
			if (lUri.AbsolutePath == "/includes/profanity.php" && nForm.TryGetValue("action", out string lAction) && lAction == "profanity")
			{
				using (StreamReader lWords = new StreamReader(typeof(WebSite).Assembly.GetManifestResourceStream("profanity.txt")))
				{
					return string.Join(";", lWords.ReadToEnd().Split('\n').Select(w => w.Trim()).Where(w => w != string.Empty));
				}
			}
			if (lUri.AbsolutePath == "/scoreboard.php" && lQuery.ContainsKey("game") && lQuery.ContainsKey("nickname") && lQuery.ContainsKey("score"))
			{
				string lEntry = lQuery["game"] + " " + lQuery["nickname"] + " " + lQuery["score"];
				Engine.Report("web site: score recorded: " + lEntry);
				return "ok";
			}
			Engine.Report("web site: no page " + lUri.AbsolutePath);
			return "error: no such page";
		}
	}
}
