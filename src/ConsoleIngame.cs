/*
 * Captures Unity log messages into a draggable in-game console window and appends each message to
 * logs.ini in persistent storage. Enabling the component registers the log callback and deletes
 * the old file, so the file holds only messages since the last enable. HandleLog records messages,
 * OnGUI draws the window while show is set, and ShowLog_Click toggles show.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ConsoleIngame : MonoBehaviour
{
	struct Log
	{
		public string message;
		public string stackTrace;
		public LogType type;
	}
	private Vector2 scrollPosition;
	public bool show;
	private bool collapse;

	private List<Log> logs = new List<Log>();

	private bool isAuto = true;
	public string scenename;
	// Visual elements:
	const int margin = 0;
	/// <summary>
	/// Sized from the screen when the component is created: full width, top half.
	/// </summary>
	Rect windowRect = new Rect(0, 0, Screen.width, Screen.height / 2);
	Rect titleBarRect = new Rect(0, 0, 10000, 20);

	GUIContent clearLabel = new GUIContent("Clear", "Clear the contents of the console.");

	GUIContent collapseLabel = new GUIContent("Collapse", "Hide repeated messages.");

	GUIContent AutoLabel = new GUIContent("Auto Bottom", "Auto Scroll.");

	static readonly Dictionary<LogType, Color> logTypeColors = new Dictionary<LogType, Color>
	{
		{ LogType.Assert, Color.white },
		{ LogType.Error, Color.red },
		{ LogType.Exception, Color.red },
		{ LogType.Log, Color.white },
		{ LogType.Warning, Color.yellow },
	};
	//OnEnable,OnDisable
	void OnEnable()
	{
		Application.RegisterLogCallback(HandleLog);
		if(File.Exists(Application.persistentDataPath + "/logs.ini"))
		{
			File.Delete(Application.persistentDataPath + "/logs.ini");
		}
	}
	void OnDisable()
	{
		Application.RegisterLogCallback(null);
	}
	// GUI of Console.
	void OnGUI()
	{
		if (!show) { return; }
		// GUILayout.Window returns the rect after any drag, and storing it keeps the window where
		// the user left it.
		windowRect = GUILayout.Window(123456, windowRect, ConsoleWindow, "Console");
	}

	// Console window.
	void ConsoleWindow(int windowID)
	{
		scrollPosition = GUILayout.BeginScrollView(scrollPosition);
		// Iterate through the recorded logs.
		for (int i = 0; i < logs.Count; i++)
		{
			var log = logs[i];

			// Combine identical messages if collapse option is chosen.
			if (collapse)
			{
				// Only consecutive repeats are hidden; for example, A, A, B, A is drawn as A, B,
				// A.
				var sameAsPrevious = i > 0 && log.message == logs[i - 1].message;
				if (sameAsPrevious)
				{
					continue;
				}
			}

			// Every type that HandleLog records has an entry in logTypeColors.
			GUI.contentColor = logTypeColors[log.type];
			GUILayout.Label(log.message + "\n" + log.stackTrace);
		}
		GUILayout.EndScrollView();

		GUI.contentColor = Color.white;
		GUILayout.BeginHorizontal();
		if (GUILayout.Button(clearLabel))
		{
			logs.Clear();
		}
		GUILayoutOption[] option1 = {
			GUILayout.ExpandWidth (false),
			GUILayout.Width(100)
		};
		isAuto = GUILayout.Toggle(isAuto, AutoLabel, option1);
		GUILayoutOption[] option = { GUILayout.ExpandWidth(false)};
		collapse = GUILayout.Toggle(collapse, collapseLabel,option);
		GUILayout.EndHorizontal();

		GUI.DragWindow(titleBarRect);
	}
	// Record log.
	void HandleLog(string message, string stackTrace, LogType type)
	{
		// Warnings are neither shown nor saved.
		if(type == LogType.Assert || type == LogType.Log || type == LogType.Exception || type == LogType.Error){
			var log = new Log()
			{
				message = "[" + type.ToString() + "]" + message,
				stackTrace = stackTrace,
				type = type
			};
			logs.Add(log);
			if (isAuto)
			{
				// An infinite y scrolls to the bottom; the scroll view clamps it when next drawn.
				scrollPosition.y = Mathf.Infinity;
			}
			// The file gets only the raw message, without the type prefix or the stack trace.
			SaveLog(message);
		}
	}
	void SaveLog(String text)
	{
		StreamWriter JsonWriter = File.AppendText(Application.persistentDataPath + "/logs.ini");

		JsonWriter.WriteLine(text);
		JsonWriter.Close();
	}
	public void ShowLog_Click()
	{
		show = !show;
	}
}
