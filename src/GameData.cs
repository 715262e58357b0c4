/*
 * Keeps the player's data as JSON under the PlayerPrefs key "PlayerData" and loads it when the
 * component starts.
 */
using UnityEngine;
using LitJson;

public class GameData : MonoBehaviour {

    public static GameData Instance;

    public PlayerData playerData { get; private set; }

	void Start () {
        Instance = this;
        Load();
	}

    public static void Save()
    { 
         string json = JsonMapper.ToJson(Instance.playerData);
         PlayerPrefs.SetString("PlayerData", json);
    }

    public static void Load()
    { 
        // A missing or empty entry creates fresh data with bestScore 0 and saves it at once.
        string json = PlayerPrefs.GetString("PlayerData",null);
        if (!string.IsNullOrEmpty(json))
        {
            Instance.playerData = JsonMapper.ToObject<PlayerData>(json);
        }
        else
        {
            Instance.playerData = new PlayerData();
            Instance.playerData.bestScore = 0;
            Save();
        }
    }

}
