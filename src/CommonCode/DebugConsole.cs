/*
 * Shows runtime log output on screen through a console object that is created from the
 * "DebugConsole" resource prefab the first time Inst is read, and kept across scene loads. Errors
 * and exceptions sent to Unity's log replace the error text, while log() adds colored rich-text
 * lines to a static queue capped at _maxLine and redraws the whole log text. The log and clear
 * calls do nothing while _isOn is off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;
using UnityEngine.UI;

namespace CommonCode
{
	public class DebugConsole : MonoBehaviour
	{
		[SerializeField]
		private bool _isOn;
		[SerializeField]
		private int _maxLine = 16;
		[SerializeField]
		private Text _error;
		[SerializeField]
		private Text _log;

		[SerializeField]
		private Color _defaultColor = new Color(1, 1, 1, 1);

		private static DebugConsole _con;
		private static bool _isInit;
		private static Queue<string> _logList = new Queue<string>();

		private static DebugConsole Inst
		{
			get
			{
				if (!_isInit)
				{
					var prefab = Resources.Load<GameObject>("DebugConsole");
					_con = Instantiate(prefab).GetComponent<DebugConsole>();
					_con.name = "DebugConsole";

					_isInit = true;
				}
				return _con;
			}
		}

		private void Awake()
		{
			DontDestroyOnLoad(gameObject);
			// Fires on the main thread only, since the handler sets UI text and may create the
			// console; catches errors and exceptions from the whole app.
			Application.logMessageReceived += onLog;
		}

		private void onLog(string condition, string stackTrace, LogType type)
		{
			switch (type)
			{
				case LogType.Exception:
				case LogType.Error:
					errorLog(condition + '\n' + '\n' + stackTrace);
					break;
			}
		}

		public static void errorLog(object msg)
		{
			// Debug.Log reports at LogType.Log, which onLog ignores, so echoing the message does
			// not loop back here.
			Debug.Log(msg);
			if (Inst == null)
				return;

			_con._error.text = msg.ToString(); 
		}

		public static void log(object msg, Color color = default(Color))
		{
			if (Inst == null)
				return;

			if (!Inst._isOn)
				return;

			// default(Color) has alpha 0, so an omitted color falls back to _defaultColor.
			if (color.a < 1.0f)
				color = Inst._defaultColor;

			// Each channel is scaled and truncated, e.g. 0.5 becomes 127, written as "7f".
			int r = (int)(color.r * 255); 
			int g = (int)(color.g * 255); 
			int b = (int)(color.b * 255); 
			int a = (int)(color.a * 255);

			string hex = $"{r.ToString("x2")}{g.ToString("x2")}{b.ToString("x2")}{a.ToString("x2")}";

			var logStr = $"<color=#{hex}>{(msg == null ? "null" : msg.ToString())}</color>";
			_logList.Enqueue(logStr);

			// With the default of 16, the 17th line drops the oldest.
			if (_logList.Count > _con._maxLine)
				_logList.Dequeue();

			var logBuilder = new StringBuilder();
			foreach (var str in _logList)
				logBuilder.Append(str).Append('\n');

			// Drops the newline after the last line.
			logBuilder.Remove(logBuilder.Length - 1, 1);

			_con._log.text = logBuilder.ToString();
		}

		public static void clear()
		{
			if (Inst == null)
				return;

			if (!Inst._isOn)
				return;

			_logList.Clear();
			_con._log.text = string.Empty;
		}
	}
}
