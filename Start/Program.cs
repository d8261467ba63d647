// The host example: plays Unity's part for the first scene. It serves the sample resource server
// (Start/ResourceServer) on localhost, copies the built GameMain.dll to where ResourcePrepare loads
// GameMain.dii, builds the first scene, runs the player loop and reads typed commands:
//   click <path>            UICamera.Notify(go, "OnClick", null)
//   input <path> <text>     sets the UIInput's value and submits it
//   show [path]             prints the active objects under path (all roots when none) and their labels
//   wait <seconds>          steps frames for that much game time
//   quit                    ends (so does the end of input, or Application.Quit)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;
using UnityEngine;

public static class Program
{
	const string ResourceServerPrefix = "http://localhost:8765/";

	public static int Main(string[] args)
	{
		ServeFolder(Path.GetDirectoryName(Application.dataPath) + "/Start/ResourceServer/", ResourceServerPrefix);
		File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GameMain.dll"), ResManager.RawPath + "GameMain.dii", true);
		FirstScene.Create();

		Queue<string> lines = new Queue<string>();
		Thread reader = new Thread(() => {
			string line;
			while ((line = Console.ReadLine()) != null)
				lock (lines) lines.Enqueue(line);
			lock (lines) lines.Enqueue("quit");
		});
		reader.IsBackground = true;
		reader.Start();

		while (!UnityPlayer.quitRequested)
		{
			UnityPlayer.Step();
			string command = null;
			lock (lines)
				if (lines.Count > 0)
					command = lines.Dequeue();
			if (command == null)
				Thread.Sleep(15);
			else if (!Run(command.Trim()))
				break;
		}
		return 0;
	}

	// One command; false on quit.
	static bool Run(string command)
	{
		string[] parts = command.Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0)
			return true;
		GameObject go = parts.Length > 1 && parts[0] != "wait" ? GameObject.Find(parts[1]) : null;
		switch (parts[0])
		{
			case "quit":
				return false;
			case "wait":
				float seconds;
				float.TryParse(parts.Length > 1 ? parts[1] : "", NumberStyles.Float, CultureInfo.InvariantCulture, out seconds);
				float end = Time.unscaledTime + seconds;
				while (Time.unscaledTime < end && !UnityPlayer.quitRequested)
				{
					Thread.Sleep(15);
					UnityPlayer.Step();
				}
				return true;
			case "show":
				if (go)
					Show(go.transform, "");
				else if (parts.Length == 1)
				{
					foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>())
						if (!root.parent)
							Show(root, "");
				}
				break;
			case "click":
				if (go)
					UICamera.Notify(go, "OnClick", null);
				break;
			case "input":
				UIInput input = go ? go.GetComponent<UIInput>() : null;
				if (input)
				{
					input.value = parts.Length > 2 ? parts[2] : "";
					input.Submit();
				}
				go = input ? go : null;
				break;
			default:
				Console.WriteLine("commands: click <path>, input <path> <text>, show [path], wait <seconds>, quit");
				return true;
		}
		if (parts.Length > 1 && !go)
			Console.WriteLine("not found: " + parts[1]);
		return true;
	}

	static void Show(Transform t, string indent)
	{
		if (!t.gameObject.activeInHierarchy)
			return;
		UILabel label = t.GetComponent<UILabel>();
		Console.WriteLine(indent + t.name + (label ? ": " + label.text.Replace("\n", "\\n") : ""));
		foreach (Transform child in t)
			Show(child, indent + "  ");
	}

	// The sample resource server: the files of folder over http on localhost.
	static void ServeFolder(string folder, string prefix)
	{
		HttpListener http = new HttpListener();
		http.Prefixes.Add(prefix);
		http.Start();
		Thread server = new Thread(() => {
			while (true)
			{
				HttpListenerContext context = http.GetContext();
				string file = folder + Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
				if (File.Exists(file))
				{
					byte[] bytes = File.ReadAllBytes(file);
					context.Response.ContentLength64 = bytes.Length;
					context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				}
				else
					context.Response.StatusCode = 404;
				context.Response.Close();
			}
		});
		server.IsBackground = true;
		server.Start();
	}
}
