// The host example: plays Unity's part for the first scene. It serves the sample resource server
// (Start/ResourceServer) on localhost, copies the built GameMain.dll to where ResourcePrepare loads
// GameMain.dii, builds the first scene, runs the player loop and reads typed commands:
//   click <path>            UICamera.Notify(go, "OnClick", null) on an active object with an enabled collider, a touch for a frame
//   input <path> <text>     sets the UIInput's value and submits it
//   show [path]             prints the active objects under path (all roots when none) and their labels
//   wait <seconds>          steps frames for that much game time
//   where <path>            prints the object's world position (the main player: Entity/Player/MainPlayer)
//   drag <path> <dx> <dy> [seconds]  presses the object, drags the touch dx,dy pixels (the joystick), holds, lets go
//   press <path> [seconds]  presses the object, holds, lets go (a skill button)
//   gesture <EasyTouch.GestureType> [x] [y]  hands a two-finger gesture to EasyTouch.Feed (pinch delta, swipe delta)
//   key <KeyCode>           Input reports the key pressed for one frame (Escape: the Back key)
//   echo <text>             prints the text (a mark in the output for a program driving this one)
//   quit                    ends (so does the end of input, or Application.Quit)
// A path step "name#n" is the n-th active child of that name (from 1), e.g. ButtonGrid(Clone)#2.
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
		// The game closes its connection and the offline server as its objects go.
		UnityPlayer.Reset();
		return 0;
	}

	// One command; false on quit.
	static bool Run(string command)
	{
		string[] parts = command.Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0)
			return true;
		if (parts[0] == "drag" || parts[0] == "press" || parts[0] == "gesture")
			parts = command.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		GameObject go = parts.Length > 1 && parts[0] != "wait" && parts[0] != "gesture" && parts[0] != "key" ? Find(parts[1]) : null;
		switch (parts[0])
		{
			case "quit":
				return false;
			case "wait":
				Wait(Number(parts, 1));
				return true;
			case "echo":
				Console.WriteLine(command.Substring(4).Trim());
				return true;
			case "click":
			case "drag":
			case "press":
				if (!go)
					break;
				// A touch hits only what NGUI's camera hits: an object active in the hierarchy with an enabled collider.
				Collider collider = go.GetComponent<Collider>();
				if (!go.activeInHierarchy || !collider || !collider.enabled)
				{
					Console.WriteLine("no collider: " + parts[1]);
					return true;
				}
				Camera camera = NGUITools.FindCameraForLayer(go.layer);
				UICamera.currentTouch.pos = camera ? (Vector2)camera.WorldToScreenPoint(go.transform.position) : Vector2.zero;
				// Input reports the touch while it is down: a click for one frame, a press or drag while it holds.
				Input.SetTouches(new Touch { position = UICamera.currentTouch.pos, phase = TouchPhase.Began });
				if (parts[0] == "click")
				{
					UnityPlayer.Step();
					Input.SetTouches();
					UICamera.Notify(go, "OnClick", null);
					return true; // the click may close the object's panel: it was found
				}
				UICamera.Notify(go, "OnPress", true);
				if (parts[0] == "drag")
				{
					UICamera.Notify(go, "OnDragStart", null);
					UICamera.currentTouch.delta = new Vector2(Number(parts, 2), Number(parts, 3));
					UICamera.currentTouch.pos += UICamera.currentTouch.delta;
					UICamera.Notify(go, "OnDrag", UICamera.currentTouch.delta);
				}
				Wait(Number(parts, parts[0] == "drag" ? 4 : 2));
				if (parts[0] == "drag")
					UICamera.Notify(go, "OnDragEnd", null);
				UICamera.Notify(go, "OnPress", false);
				Input.SetTouches();
				return true;
			case "gesture":
				EasyTouch.GestureType type;
				if (parts.Length > 1 && Enum.TryParse(parts[1], out type))
					EasyTouch.Feed(type, new Gesture { deltaPinch = Number(parts, 2), deltaPosition = new Vector2(Number(parts, 2), Number(parts, 3)) });
				return true;
			case "key":
				KeyCode key;
				if (parts.Length > 1 && Enum.TryParse(parts[1], out key))
				{
					Input.SetKey(key, true);
					UnityPlayer.Step();
					Input.SetKey(key, false);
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
			case "where":
				if (go)
					Console.WriteLine(parts[1] + " " + go.transform.position);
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
				Console.WriteLine("commands: click <path>, input <path> <text>, show [path], where <path>, wait <seconds>, echo <text>, key <KeyCode>, drag <path> <dx> <dy> [seconds], press <path> [seconds], gesture <type> [x] [y], quit");
				return true;
		}
		if (parts.Length > 1 && !go)
			Console.WriteLine("not found: " + parts[1]);
		return true;
	}

	// GameObject.Find, where a step "name#n" takes the n-th active child of that name.
	static GameObject Find(string path)
	{
		string[] steps = path.Split('/');
		int i = Array.FindIndex(steps, s => s.Contains("#"));
		if (i <= 0)
			return GameObject.Find(path);
		GameObject go = GameObject.Find(string.Join("/", steps, 0, i));
		for (; go && i < steps.Length; i++)
		{
			string[] step = steps[i].Split('#');
			int n;
			int.TryParse(step.Length > 1 ? step[1] : "1", out n);
			Transform parent = go.transform;
			go = null;
			foreach (Transform child in parent)
				if (child.name == step[0] && child.gameObject.activeInHierarchy && --n == 0)
				{
					go = child.gameObject;
					break;
				}
		}
		return go;
	}

	static float Number(string[] parts, int index)
	{
		float value;
		float.TryParse(parts.Length > index ? parts[index] : "", NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		return value;
	}

	// Steps frames for that much game time.
	static void Wait(float seconds)
	{
		float end = Time.unscaledTime + seconds;
		while (Time.unscaledTime < end && !UnityPlayer.quitRequested)
		{
			Thread.Sleep(15);
			UnityPlayer.Step();
		}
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
