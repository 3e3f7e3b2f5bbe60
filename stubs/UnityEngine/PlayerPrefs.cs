// Stand-in for Unity's engine (UnityEngine), written for this project; not the real engine.
// PlayerPrefs kept in a text file (one "type<TAB>key<TAB>value" line each), written on every
// change so progress survives a restart. FilePath: settable; default from the PLAYERPREFS_FILE
// environment variable, else "player.prefs" in the current directory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") is string env && env.Length > 0 ? env : "player.prefs";
		static Dictionary<string, object> values;

		public static string FilePath { set { path = value; values = null; } }

		static Dictionary<string, object> Values {
			get {
				if (values == null) {
					values = new Dictionary<string, object>();
					if (File.Exists(path)) {
						foreach (string line in File.ReadAllLines(path)) {
							string[] p = line.Split('\t');
							if (p.Length != 3) {
								continue;
							}
							string key = Unescape(p[1]), v = Unescape(p[2]);
							if (p[0] == "i" && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) {
								values[key] = i;
							} else if (p[0] == "s") {
								values[key] = v;
							}
						}
					}
				}
				return values;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s) {
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; ++i) {
				if (s[i] == '\\' && i + 1 < s.Length) {
					char c = s[++i];
					b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				} else {
					b.Append(s[i]);
				}
			}
			return b.ToString();
		}

		public static void Save() {
			StringBuilder b = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Values) {
				string type = kv.Value is int ? "i" : "s";
				string v = Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				b.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			string dir = Path.GetDirectoryName(Path.GetFullPath(path));
			if (!string.IsNullOrEmpty(dir)) {
				Directory.CreateDirectory(dir);
			}
			File.WriteAllText(path, b.ToString());
		}

		static void Set(string key, object value) {
			Values[key] = value;
			Save();
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		// A key holding another type reads as the default, as in Unity.
		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }

		public static void DeleteAll() {
			Values.Clear();
			Save();
		}
	}
}
