/*
 * Replays a recorded match by feeding its timestamped entries into room state at the pace they
 * were recorded. BeginPlayback picks one of two loaders by room type. Begin reads a base64,
 * zlib-wrapped JSON list from the room data and then joins the room. BeginEmbattleRecord parses a
 * JSON wrapper holding two player names and a plain JSON record. Both set recordList, startTime
 * and durationTime; Update then applies recordList entries at most one per frame, and Quit clears
 * the list so IsPlayback turns false.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using Unity.IO.Compression;
using Newtonsoft.Json.Linq;

public class GamePlayback : MonoBehaviour
{
	
	private static GamePlayback _instance;

	/// <summary>
	/// Found in the scene on first access and cached; it stays null when no GamePlayback exists,
	/// which the static entry points check for.
	/// </summary>
	public static GamePlayback instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<GamePlayback>();
			}
			return _instance;
		}
	}

	public Dictionary<string, object> recordData;
	public float startTime;
	public float durationTime;
	/// <summary>
	/// Position of the next record entry to apply; Update advances it and reset sets it back to 0.
	/// </summary>
	private int index;
	
	
	private List<object> recordList = null;
	/// <summary>
	/// Scratch list reused by Update for every troop conversion, so its contents only hold for one
	/// conversion.
	/// </summary>
	private dfList<uint> _uint_buffer = dfList<uint>.Obtain();

	public static void BeginPlayback(Dictionary<string, object> room_data, int room_type){
		if(instance != null){
			if(room_type >= 100){
				BeginEmbattleRecord (room_data);
			}else{
				instance.Begin(room_data);
			}
		}
	}

	public static bool IsPlayback(){
		if(instance == null){
			return false;
		}
		return instance.recordList != null;
	}

	public static void Quit(){
		if(instance != null){
			instance.reset ();
		}
	}

	public void Begin(Dictionary<string, object> room_data){
		string record = Convert.ToString(room_data["record"]);
		
		string json = Decompress(record);
		recordList = DataParser.DeserializeObject<List<object>>(json);
		startTime = Time.time;
		
		// The last entry's t offset is taken as the replay length; the list needs at least one
		// entry.
		Dictionary<string, object> item = ((JToken)recordList[recordList.Count - 1]).ToObject<Dictionary<string, object>>();
		durationTime = (float)System.Convert.ToDouble(item["t"]);

		Singleton<RoomData>.Instance.Reset();
		Singleton<RoomData>.Instance.Update(room_data);
		
		RoomClient.instance.OnJoinRoom(null);
	}	

	public static void BeginEmbattleRecord(Dictionary<string, object> room_data){
		string json = room_data["data"].ToString();
		var mdata = DataParser.DeserializeObject<Dictionary<string, object>>(json);
		
		if(mdata.ContainsKey("player1") && mdata.ContainsKey("player2") && mdata.ContainsKey("record")){
			string p1 = mdata["player1"].ToString();
			string p2 = mdata["player2"].ToString();
			string record = mdata["record"].ToString();
			// This record is plain JSON, with no base64 or compression, unlike Begin.
			instance.recordList = DataParser.DeserializeObject<List<object>>(record);
			var item = ((JToken)instance.recordList[instance.recordList.Count - 1]).ToObject<Dictionary<string, object>>();
			instance.durationTime = (float)System.Convert.ToDouble(item["t"]) + 0.5f; //延迟半秒显示结果
			instance.startTime = Time.time;
			Singleton<RoomData>.Instance.Reset();
			DFE.instance.StartEmbattleRecord(p1, p2);
		}else{
			Alert.Init("key not found", null, null, 0, null);
		}
	}




	public static string Decompress(string param){
		byte[] data = System.Convert.FromBase64String(param);
		// Skipping the first two bytes and stopping four before the end drops the zlib header and
		// checksum around the raw deflate data that DeflateStream reads.
		MemoryStream compressedStream = new MemoryStream(data, 2, data.Length - 6);
		DeflateStream decompressor = new DeflateStream(compressedStream, CompressionMode.Decompress);
		
		StreamReader t=new StreamReader(decompressor);
		string ret = t.ReadToEnd();
		
		compressedStream.Close();
		decompressor.Close();
		t.Close();
		return ret;
	}
	
	void reset(){
		recordList = null;
		startTime = 0;
		index = 0;
	}

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		if (recordList == null)
			return;
		
		if (recordList != null && recordList.Count > 0 && index < recordList.Count)
		{
			// ToObject builds a new dictionary each frame, so the troop conversion below changes
			// only this copy and is redone every frame until the entry is applied.
			Dictionary<string, object> item = ((JToken)recordList[index]).ToObject<Dictionary<string, object>>();

			if(item.ContainsKey("troops")){
				if(item["troops"] is string){
					var value = (string)item["troops"];
					if(value.StartsWith("b64")){
						item["troops"] = System.Convert.FromBase64String(value.Substring(3));
					}else if(value.Contains("|")){
						// Form is player ids, a bar, then enemy ids. For example "1,2|3" gives 4
						// bytes each for 1 and 2, one '|' byte, then 4 bytes for 3: 13 bytes, each
						// uint in the machine's byte order.
						var troops = value.Split('|');
						var playerTroopIds = troops[0].Split(',');
						var enemyTroopIds = troops[1].Split(',');
						
						_uint_buffer.Clear();
						_uint_buffer.EnsureCapacity(playerTroopIds.Length);
						for(int i = 0;i < playerTroopIds.Length;i ++){
							_uint_buffer.Add(uint.Parse(playerTroopIds[i]));
						}
						// Copied out because the buffer is cleared and refilled with the enemy ids
						// next.
						var playerTroopBytes = _uint_buffer.Clone();
						_uint_buffer.Clear();
						_uint_buffer.EnsureCapacity(enemyTroopIds.Length);
						for(int i = 0;i < enemyTroopIds.Length;i ++){
							_uint_buffer.Add(uint.Parse(enemyTroopIds[i]));
						}
						var values = new byte[(playerTroopBytes.Count + _uint_buffer.Count) * 4 + 1];
						int offset = 0;
						Buffer.BlockCopy(playerTroopBytes.Items, 0, values, offset, playerTroopBytes.Count * 4);
						offset += playerTroopBytes.Count * 4;
						values[offset] = (byte)'|';
						offset ++;
						Buffer.BlockCopy(_uint_buffer.Items, 0, values, offset, _uint_buffer.Count * 4);
						item["troops"] = values;
					}else{
						item["troops"] = value;
					}
				}
			}
			
			try {
				float t = (float)System.Convert.ToDouble(item["t"]);
				// An entry fires once the elapsed time since startTime reaches its t. Only one
				// entry fires per frame, so entries sharing a time go out on consecutive frames.
				if (Time.time - this.startTime >= t)
				{
					this.index++;
					if(item.ContainsKey("skill")){
						IngamePage.Instance.onRoomSkill(Convert.ToInt32(item["skill"]));
					}else if(item.ContainsKey("st")){
						Singleton<RoomData>.Instance.OnRoomSkillEntiry(item["st"]);
					}else{
						Singleton<RoomData>.Instance.Update(item);
					}
				}
			}catch(Exception ex){
				// The raw t is logged to identify the failing entry; if the error came before the
				// index step, the same entry runs again next frame.
				Debug.LogError(ex);
				Debug.LogError(item["t"]);
			}
		}
	}
}

public class RecordInfo {
	public int id;
	public string name;
	public int type;
	public int mode;
	public int arena;
	public string address;
	public int terrain;
	public long created;
	public List<RecordPlayerInfo> players;
	public string record;
}

public class RecordPlayerInfo {
	public string id;
	public string name;
	public string guild;
	public string country;
	public int score;
}
