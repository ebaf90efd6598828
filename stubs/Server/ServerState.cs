// Stand-in for the app's web server: what the server knows and keeps. It starts from stubs/Server/seed.json (one
// parent account with its members, their settings and tickets, activities, assets, glossary, page content) and keeps
// what the app writes (sessions, settings, tickets, plays, favourites, saved art, popup answers, analytics events),
// so that a change can be read back: in memory, and in a file (KeepIn) that a later start of the server reads back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIn.Server
{
	/// <summary>A login session: the token and the content hash the server issued, bound to the device name.</summary>
	public class Session
	{
		public string Token;
		public string ContentHash;
		public string Device;
		public string MasterId;
		public string UserId;
	}

	/// <summary>What the server knows: the seed, and what the app wrote. Save keeps the account and every public field
	/// but the logs ([JsonIgnore]) in the file given to KeepIn.</summary>
	public class ServerState
	{
		[JsonIgnore]
		public readonly object Lock = new object();

		private string m_file;
		private string m_saved;

		public ServerState(JObject seed)
		{
			Seed = seed;
			Account = (JObject)seed["account"] ?? new JObject();
			foreach (JObject member in (seed["members"] as JArray ?? new JArray()).OfType<JObject>())
			{
				Members.Add(member);
			}
			JObject plays = seed["plays"] as JObject;
			if (plays != null)
			{
				foreach (JProperty play in plays.Properties())
				{
					Plays[play.Name] = (int)play.Value;
				}
			}
		}

		public JObject Seed { get; private set; }

		/// <summary>The master (parent) account: master_id, email, password, phone, settings language, subscription...</summary>
		public JObject Account { get; private set; }

		/// <summary>The family: the parent member (id = master_id) and the children, each with its settings and stats.</summary>
		public readonly List<JObject> Members = new List<JObject>();

		public readonly Dictionary<string, Session> Sessions = new Dictionary<string, Session>();
		[JsonIgnore]
		public readonly List<JObject> Events = new List<JObject>();
		[JsonIgnore]
		public readonly List<string> Requests = new List<string>();
		public readonly Dictionary<string, byte[]> Art = new Dictionary<string, byte[]>();
		public readonly Dictionary<string, int> Plays = new Dictionary<string, int>();
		public readonly Dictionary<long, JObject> GameResults = new Dictionary<long, JObject>();
		public readonly Dictionary<string, List<string>> Favorites = new Dictionary<string, List<string>>();
		public readonly List<string> PopupResponses = new List<string>();
		public long NextGameResultId = 1;
		/// <summary>The sound recorder's uploads: content id → base64 WAV.</summary>
		public Dictionary<string, string> AudioRecordings = new Dictionary<string, string>();

		/// <summary>Whether the account's subscription is paid: false at every start, neither saved nor read from the seed;
		/// only test code sets it.</summary>
		public bool Paid { get; set; }

		public string MasterId { get { return (string)Account["master_id"]; } }

		/// <summary>Reads back the state kept in the file, where there is one; from now on Save writes to it.</summary>
		public void KeepIn(string file)
		{
			m_file = file;
			if (!File.Exists(file))
			{
				return;
			}
			JObject kept = JObject.Parse(File.ReadAllText(file));
			Account = (JObject)kept["Account"] ?? Account;
			foreach (FieldInfo field in KeptFields().Where(f => kept[f.Name] != null))
			{
				field.SetValue(this, kept[field.Name].ToObject(field.FieldType));
			}
		}

		/// <summary>Writes the account and the kept fields to the file, when they changed since the last write.</summary>
		public void Save()
		{
			if (m_file == null)
			{
				return;
			}
			lock (Lock)
			{
				Dictionary<string, object> kept = KeptFields().ToDictionary(f => f.Name, f => f.GetValue(this));
				kept["Account"] = Account;
				string text = JsonConvert.SerializeObject(kept);
				if (text != m_saved)
				{
					Directory.CreateDirectory(Path.GetDirectoryName(m_file));
					File.WriteAllText(m_file, text);
					m_saved = text;
				}
			}
		}

		private IEnumerable<FieldInfo> KeptFields()
		{
			return GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => !f.IsDefined(typeof(JsonIgnoreAttribute)));
		}

		public List<T> Snapshot<T>(List<T> list)
		{
			lock (Lock)
			{
				return new List<T>(list);
			}
		}

		public void Log(string key)
		{
			lock (Lock)
			{
				Requests.Add(key);
			}
		}

		public Session FindSession(string token)
		{
			if (string.IsNullOrEmpty(token))
			{
				return null;
			}
			lock (Lock)
			{
				Session session;
				return Sessions.TryGetValue(token, out session) ? session : null;
			}
		}

		public JObject Member(string id)
		{
			return Members.FirstOrDefault(m => (string)m["id"] == id);
		}

		public bool IsParent(JObject member)
		{
			return member != null && (string)member["id"] == MasterId;
		}

		/// <summary>A member's settings (the parent dashboard's user settings), created empty if the seed has none.</summary>
		public JObject Settings(JObject member)
		{
			JObject settings = member["settings"] as JObject;
			if (settings == null)
			{
				settings = new JObject();
				member["settings"] = settings;
			}
			return settings;
		}

		/// <summary>A member's counters: tickets_today, white_stars, gold_stars, completed (per category), timer seconds.</summary>
		public JObject Stats(JObject member)
		{
			JObject stats = member["stats"] as JObject;
			if (stats == null)
			{
				stats = new JObject();
				member["stats"] = stats;
			}
			return stats;
		}

		public byte[] GetArt(string name)
		{
			lock (Lock)
			{
				byte[] bytes;
				return Art.TryGetValue(name, out bytes) ? bytes : null;
			}
		}

		/// <summary>A copy of a member record (settings and stats included), for reading back what the app wrote.</summary>
		public JObject GetMember(string id)
		{
			lock (Lock)
			{
				JObject member = Member(id);
				return member == null ? null : (JObject)member.DeepClone();
			}
		}
	}
}
