/*
 * Saves and loads the UserData record that several singleton managers write into and read from,
 * and feeds the bundled quest JSON to QuestManager. Saving asks each manager to fill userData by
 * reference, then stores it as indented JSON through Net_ST under the "userData" key. Loading
 * reads that key and falls back to a JSON file in persistent storage. The result is handed to
 * BallManager and PlayerManager.
 */
using UnityEngine;
using System;
using System.IO;

// 게임 전체에 필요한 저장이 필요한 데이터들을 관리
public class DataManager : Singleton<DataManager>
{
    public UserData userData;
    private StringReader reader;

    private TextAsset asset;
    public bool loadTry;
    public bool loadSuccess;

    public void Table_Load()    // 퀘스트 데이터 읽어 오기
    {
        asset = Resources.Load("Json/Quest", typeof(TextAsset)) as TextAsset;
        reader = new StringReader(asset.text);
        Singleton<QuestManager>.Instance.QuestDataInit(reader);
    }

    // 플레이어데이터 저장
    public void Save_playerData()
    {
        Singleton<PlayerManager>.Instance.SaveUserdata(ref userData);
        Save_nowData();
    }
    /// <summary>
    /// This is the final step of both save paths; Trim strips the surrounding whitespace from the
    /// pretty-printed JSON.
    /// </summary>
    public void Save_nowData()
    {
        Net_ST.I.SAVETEXT("userData", JsonUtility.ToJson(userData, true).Trim() );
    }

    public void Save_userdata()
    {
        Singleton<BallManager>.Instance.SaveUserdata(ref userData);
        Singleton<BlockManager>.Instance.SaveUserdata(ref userData);
        Singleton<PlayerManager>.Instance.SaveUserdata(ref userData);
        STD.I.PLAYING_STAGE = Singleton<BlockManager>.Instance.stage.ToString();
        Save_nowData();
    }

    public void LoadUserData()  // 이전게임에서 저장해 둔거 전체를 로드하는 역할
    {
        Load_userData();
    }

    public void Load_userData()	// 시작시 불러오기
    {
        if (loadTry) return;		// 이미 불러오기 시도했음
        // loadTry is set before any read, so a load that finds no data is never retried, and
        // loadSuccess stays false.
        loadTry = true;

        string filedata = Net_ST.I.LOADTEXT("userData", string.Empty);
        if (string.IsNullOrEmpty(filedata))
        {
            string filePath = string.Empty;
            filePath = Application.persistentDataPath + "/" + "SaveData_" + "data" + ".json";
            if(File.Exists(filePath) == false)
            { //파일이 없을 시 그냥. 리턴
                return;
            }
            filedata = G.ResourceManager.LoadText(filePath, true);
        }
        if (filedata == string.Empty) // 파일이 없을때
        {
            return;
        }
        userData = JsonUtility.FromJson<UserData>(filedata);
        Singleton<BallManager>.Instance.LoadUserdata(userData);
        Singleton<PlayerManager>.Instance.LoadUserdata(userData);
        loadSuccess = true;
    }
}
