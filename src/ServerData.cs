/*
 * Holds server-pushed state in one singleton: ranking lists with the local time each was last
 * received, season info, notices, rotating system notifications, private matches, live rooms and
 * mail. Update merges a dictionary from the server and touches only fields whose keys are present.
 * Most keys replace a field whole, while notification+, newMail and newMailList add to existing
 * lists. A clock offset taken from serverTime lets Now and LocalNow report server-aligned times,
 * which SeasonLeftTime uses for its countdown. The small serializable types below are the element
 * shapes Update deserializes into.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ServerData : Singleton<ServerData> {
	public List<RankingPlayer> globalRankingList = new List<RankingPlayer>();
	public List<RankingPlayer> kingsPartyList = new List<RankingPlayer>();
	public List<RankingPlayer> localRankingList = new List<RankingPlayer>();
	public List<RankingPlayer> gvgRankingList = new List<RankingPlayer>();
	public List<RankingGuild> guildRankingList = new List<RankingGuild>();
	public List<RankingHR> hrRankingList = new List<RankingHR>();
	public List<RankingPlayer> charmRankingList = new List<RankingPlayer>();
	public List<RankingPlayer> embattleRankingList = new List<RankingPlayer>();
	public Dictionary<int, PlayerState> stateRankingList = new Dictionary<int, PlayerState>();
	
	//element: string
	public List<string> notice;
	public List<SystemNotification> notification;

	/// <summary>
	/// Local times at which each ranking list last arrived; a default DateTime means it has not
	/// arrived, as Reset sets for the guild list.
	/// </summary>
	public DateTime lastTimeFetchGlobal;
	public DateTime lastTimeFetchAllKings;
	public DateTime lastTimeFetchLocal;
	public DateTime lastTimeFetchGVG;
	public DateTime lastTimeFetchGuild;
	public DateTime lastTimeFetchHR;
	public DateTime lastTimeFetchCharm;
	public DateTime lastTimeFetchEmbattle;
	public DateTime lastTimeFetchState;

	public int seasonId;
	public DateTime seasonOver;
	public bool isSeasonOver;
	public List<Dictionary<string, object>> lastSeasonTop;
	public int guildMaintenance;

	public Dictionary<string,PrivateMatchInfo> privateMatchDic;
	
	public List<LiveInfo> lives, sec_lives;		//primary region live info, second region live info
	
	/// <summary>
	/// Server time minus the local clock, measured at the last serverTime update; zero until one
	/// arrives.
	/// </summary>
	public TimeSpan serverTimeSpan;
	public DateTime Now {
		// Local clock shifted by the offset, so it follows server time even when the device clock
		// is off.
		get { return DateTime.Now + serverTimeSpan; }
	}
	public DateTime LocalNow {
		get {
			var now = DateTime.Now + serverTimeSpan;
			// Shifts by -8 plus the player's tzOffset hours. For example, tzOffset 0 moves the
			// time 8 hours back, and tzOffset 8 leaves it unchanged.
			now = now.AddHours(-8 + Singleton<PlayerData>.Instance.tzOffset);
			return now;
		}
	}

	/// <summary>
	/// Returns empty when seasonId is 0 or less or the season has ended. Otherwise it shows the two
	/// largest units, led by the first nonzero one: 1 day 3 hours left gives day-hour with 1 and 3,
	/// and 45 seconds gives second with 45.
	/// </summary>
	public string SeasonLeftTime() {
		string ret = string.Empty;
		if (Singleton<ServerData>.Instance.seasonId > 0) {
			var t = Singleton<ServerData>.Instance.seasonOver - Singleton<ServerData>.Instance.Now;
			if (t.TotalSeconds <= 0) {
				ret = string.Empty;
			} else {
				if (t.Days > 0) {
					ret = Localization.Format("day-hour", t.Days, t.Hours);
				}
				else if (t.Hours > 0) {
					ret = Localization.Format("hour-minute", t.Hours, t.Minutes);
				} else if (t.Minutes > 0) {
					ret = Localization.Format("minute-second", t.Minutes, t.Seconds);
				} else {
					ret = Localization.Format("second", t.Seconds);
				}
			}
		}
		return ret;
	}
	

	public List<MailInfo> mailList = new List<MailInfo>();

	//system notification
	static int systemNotificationIndex = 0;
	/// <summary>
	/// A notification whose content is the word clear acts as a command: it empties the list and
	/// restarts the rotation instead of being added.
	/// </summary>
	static void AddSystemNotification(SystemNotification sn) {
		if (sn.content == "clear") {
			Singleton<ServerData>.Instance.notification.Clear();
			systemNotificationIndex = 0;
			return;
		}

		Singleton<ServerData>.Instance.notification.Add(sn);
	}

	/// <summary>
	/// Round-robins through notifications, one per call, spending one of each entry's remaining
	/// shows; returns null when the list is empty or the current entry has no shows left, and steps
	/// past that entry.
	/// </summary>
	public static string GetSystemNotification() {
		if (Singleton<ServerData>.Instance.notification.Count > 0) {
			if (systemNotificationIndex >= Singleton<ServerData>.Instance.notification.Count) {
				// Wraps back to the start after removals or at the end of the list.
				systemNotificationIndex = 0;
			}

			SystemNotification sn = Singleton<ServerData>.Instance.notification[systemNotificationIndex];
			if (sn.times > 0) {
				sn.times--;
				if (sn.times <= 0) {
					// Removing the shown entry moves the next one into the current index, so the
					// index is not advanced here. For example, with A (one show left) then B, A is
					// shown and removed, and B is next at index 0.
					Singleton<ServerData>.Instance.notification.Remove(sn);
				} else {
					systemNotificationIndex++;
				}
				return sn.content;
			}
			systemNotificationIndex++;
		}
		return null;
	}
	
	/// <summary>
	/// Clears only the guild ranking and resets its fetch time to the default DateTime; all other
	/// lists are kept.
	/// </summary>
	public void Reset()
	{
		lastTimeFetchGuild = new DateTime();
		guildRankingList.Clear();
	}

	/// 更新服务器数据，强制更新覆蓋本地设置
	public void Update(IDictionary<string, object> data)
	{
		if (data == null) return;

		if (data.ContainsKey("serverTime")) {
			DateTime t = DataParser.ParseDateTime(data["serverTime"]);
			// For example, server 12:00:05 while the local clock reads 12:00:00 gives +5 seconds,
			// which Now adds to the local clock.
			this.serverTimeSpan = t - DateTime.Now;
		}
		
		if (data.ContainsKey("notice")) {
			this.notice = DataParser.ToObject<List<string>>(data["notice"]);
		}

		if (data.ContainsKey("notification")) {
			// Replaces the whole list; the rotation index is kept and wraps on the next read if it
			// is past the end.
			this.notification= DataParser.ToObject<List<SystemNotification> >(data["notification"]);
		}

		if (data.ContainsKey("notification+")) {
			SystemNotification sn = DataParser.ToObject<SystemNotification>(data["notification+"]);
			AddSystemNotification(sn);
		}

		//global ranking data
		if (data.ContainsKey("globalRankingList")) {
			this.globalRankingList = DataParser.ToObject<List<RankingPlayer>>(data["globalRankingList"]);
			// Each ranking list replaces the old one and stamps the local time of receipt, not the
			// server-aligned Now.
			this.lastTimeFetchGlobal = DateTime.Now;
		}

		if (data.ContainsKey("kingsPartyList")) {
			this.kingsPartyList = DataParser.ToObject<List<RankingPlayer>>(data["kingsPartyList"]);
			this.lastTimeFetchAllKings = DateTime.Now;
		}

		//local ranking data
		if (data.ContainsKey("localRankingList")) {
			this.localRankingList = DataParser.ToObject<List<RankingPlayer>>(data["localRankingList"]);
			this.lastTimeFetchLocal = DateTime.Now;
		}
		
		if (data.ContainsKey("gvgRankingList")) {
			this.gvgRankingList = DataParser.ToObject<List<RankingPlayer>>(data["gvgRankingList"]);
			this.lastTimeFetchGVG = DateTime.Now;
		}
		
		if (data.ContainsKey("guildRankingList")) {
			this.guildRankingList = DataParser.ToObject<List<RankingGuild>>(data["guildRankingList"]);
			this.lastTimeFetchGuild = DateTime.Now;
		}
		
		if (data.ContainsKey("hrRankingList")) {
			this.hrRankingList = DataParser.ToObject<List<RankingHR>>(data["hrRankingList"]);
			this.lastTimeFetchHR = DateTime.Now;
		}

		if (data.ContainsKey("charmRankingList")) {
			this.charmRankingList = DataParser.ToObject<List<RankingPlayer>>(data["charmRankingList"]);
			this.lastTimeFetchCharm = DateTime.Now;
		}

		if (data.ContainsKey("embattleRankingList")) {
			this.embattleRankingList = DataParser.ToObject<List<RankingPlayer>>(data["embattleRankingList"]);
			this.lastTimeFetchEmbattle = DateTime.Now;
		}
		if (data.ContainsKey("stateRankingList")) {
			this.stateRankingList = DataParser.ToObject<Dictionary<int, PlayerState>>(data["stateRankingList"]);
			this.lastTimeFetchState = DateTime.Now;
		}
		if (data.ContainsKey("seasonId")) {
			this.seasonId = Convert.ToInt32(data["seasonId"]);
		}
		if (data.ContainsKey("seasonOver")) {
			this.seasonOver = DataParser.ParseDateTime(data["seasonOver"]);
		}
		if (data.ContainsKey("lastSeasonTop")) {
			this.lastSeasonTop = DataParser.ToObject<List<Dictionary<string, object>>>(data["lastSeasonTop"]);
		}
		
		if (data.ContainsKey("guildMaintenance")) {
			this.guildMaintenance = Convert.ToInt32(data["guildMaintenance"]);
		}

		if (data.ContainsKey("privateMatchDic")) {
			this.privateMatchDic = DataParser.ToObject<Dictionary<string, PrivateMatchInfo>>(data["privateMatchDic"]);
		}
		
		if (data.ContainsKey("lives")) {
			// Receiving lives clears sec_lives, so a message with lives but no secondlives leaves
			// no stale second-region list; when both keys come, secondlives is read afterwards.
			this.sec_lives = null;
			this.lives = DataParser.ToObject<List<LiveInfo>>(data["lives"]);
		}
		if (data.ContainsKey("secondlives")) {
			this.sec_lives = DataParser.ToObject<List<LiveInfo>>(data["secondlives"]);
		}
		
		//system mails
		if (data.ContainsKey("mailList")) {
			this.mailList = DataParser.ToObject<List<MailInfo>>(data["mailList"]);
		}
		
		// newMail and newMailList add to mailList; a mailList in the same message is applied
		// first, so the new mail lands after the replaced list.
		if (data.ContainsKey("newMail")) {
			var info = DataParser.ToObject<MailInfo>(data["newMail"]);
			this.mailList.Add(info);
		}

		if (data.ContainsKey("newMailList")) {
			var infolist = DataParser.ToObject<List<MailInfo>>(data["newMailList"]);
			this.mailList.AddRange(infolist);
		}
	}
}

[Serializable]
public class Combat {
	public string id;
	public int ping;
	[Newtonsoft.Json.JsonIgnore] public string ip {
		get {
			int start = id.IndexOf("//") + 2;
			int end = id.IndexOf(":", start);
			return id.Substring(start, end - start);
		}
	}
}

[Serializable]
public class SystemNotification { 
	public string content;
	/// <summary>
	/// Remaining number of shows; GetSystemNotification spends one per show and removes the entry
	/// at zero.
	/// </summary>
	public int times;
}

[Serializable]
public class RankingPlayer {
	public int id;
	public string name;
	public int lv;
	public int score;
	public string country;
	public string guildId;
	public string guildName;
}

[Serializable]
public class RankingGuild {
	public int id;
	public string name;
	public int level;
	public int num;
	public int score;
}

[Serializable]
public class RankingHR {
	public int id;
	public string name;
	public int hero;
	public int hr;
	public int skill;
	public int guildId;
	public string guildName;
}

[Serializable]
public class PrivateMatchInfo {
	public string name;
	public string master;
	public int arena;
	public int mode;
	public int state;
	public int num, max;
	public int bet;
	public bool pub;
	public bool max_income;
}

[Serializable]
public class LiveInfo {
	public string room;
	public Int64 created;
	public int num;				//playing number

	public int id;
	public string name;
	public int score;
	public HeroInfo hero;
}

[Serializable]
public class MailInfo {
	public int idle;
    public string title;
    public string content;
    public string bonus;
    public Int64 expire;
}
