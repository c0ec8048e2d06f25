// Stand-in for PreviewLabs.PlayerPrefs (PreviewLabs' free file-based replacement for Unity's
// PlayerPrefs): strings, ints, floats and bools by key, read from playerprefs.txt in
// Application.persistentDataPath on first use and written back on Flush. One line per key:
// type letter (s, i, f, b), tab, key, tab, value; backslash, tab and line breaks are escaped.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace PreviewLabs
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null) values = Read();
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static string GetString(string key) { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : ""; }

		public static int GetInt(string key) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : 0; }

		public static float GetFloat(string key) { object v; return Values.TryGetValue(key, out v) && v is float ? (float)v : 0f; }

		public static bool GetBool(string key) { object v; return Values.TryGetValue(key, out v) && v is bool && (bool)v; }

		public static void SetString(string key, string value) { Values[key] = value ?? ""; }

		public static void SetInt(string key, int value) { Values[key] = value; }

		public static void SetFloat(string key, float value) { Values[key] = value; }

		public static void SetBool(string key, bool value) { Values[key] = value; }

		public static void Flush()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Values)
			{
				object v = kv.Value;
				string type = v is int ? "i" : v is float ? "f" : v is bool ? "b" : "s";
				string text = v is float ? ((float)v).ToString("R", CultureInfo.InvariantCulture) : v is bool ? ((bool)v ? "1" : "0") : v.ToString();
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(text)).Append('\n');
			}
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, sb.ToString());
		}

		// Stand-in only: forgets what was loaded or set, so the next use reads the file again (as a
		// fresh start of the game would).
		public static void Reload() { values = null; }

		static Dictionary<string, object> Read()
		{
			Dictionary<string, object> read = new Dictionary<string, object>();
			if (!File.Exists(FilePath)) return read;
			foreach (string line in File.ReadAllText(FilePath).Split('\n'))
			{
				string[] f = line.Split('\t');
				if (f.Length != 3) continue;
				string key = Unescape(f[1]), text = Unescape(f[2]);
				int i;
				float x;
				if (f[0] == "s") read[key] = text;
				else if (f[0] == "i" && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) read[key] = i;
				else if (f[0] == "f" && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out x)) read[key] = x;
				else if (f[0] == "b") read[key] = text == "1";
			}
			return read;
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char e = s[++i];
					sb.Append(e == 't' ? '\t' : e == 'n' ? '\n' : e == 'r' ? '\r' : e);
				}
				else sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
