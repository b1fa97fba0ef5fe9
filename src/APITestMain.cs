/*
 * A debug scene controller whose button handlers trigger server API calls, hashing, zip, SQLite
 * and UI experiments one at a time. Start waits for the base Start coroutine, fills two labels
 * from ClientInfo, hides the common UI and shows the first of four panels. Most API handlers call
 * Server.Instance or DataManager.Instance and only log the response, so results appear in the
 * console rather than on screen. The three SQLite methods share one writable database path and
 * key, and the read and insert tests expect DoSQLiteKitInit to have created the table first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Linq;
using UnityEngine;
using Belrador.System.API;
using RSG;
using MsgPack;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;

public class APITestMain : BelradorUIMain
{
    // Members.
    [SerializeField]
    private GameObject m_panel1 = null;
    [SerializeField]
    private GameObject m_panel2 = null;
    [SerializeField]
    private GameObject m_panel3 = null;
    [SerializeField]
    private GameObject m_panel4 = null;
    
    /// <summary>
    /// Assigned in the inspector; DoAPI_ItemList and ItemIconTest write indices 0 to 2, so the
    /// array needs at least three entries or those handlers throw.
    /// </summary>
    [SerializeField]
    private ItemIcon[] m_itemIcons = null;

    //--- Members of Panel2.
    private UILabel m_userToken;
    private UILabel m_newUser;
    public static byte[] encryptedData = null;

    protected override void Awake()
    {
        base.Awake();

        for (var i = 0; i < 3; i++) {
        }
    }

    /// <summary>
    /// Yielding on the base Start first means whatever it sets up is finished before ClientInfo and
    /// CommonUI are used here.
    /// </summary>
    protected override IEnumerator Start()
    {
        // Base.
        yield return base.StartCoroutine(base.Start());

        //*** Panel2 関連
        m_userToken = GameObject.Find("UserToken").GetComponent<UILabel>();
        m_newUser   = GameObject.Find("NewUser").GetComponent<UILabel>();

        m_userToken.text = ClientInfo.UserToken.Value;
        m_newUser.text   = ClientInfo.IsRegisteredUser.Value.ToString ();

        // Common UI と Loading を非表示
        CommonUI.HideCommonUI(true,true,true,true);

        // Debug
        ShowPanel01();
    }

	// Update is called once per frame
	void Update()
	{
	}

    /// <summary>
    /// Panelの表示切り替え
    /// </summary>
    public void ShowPanel01()
    {
        // Each ShowPanel method sets all four panels explicitly, so exactly one panel is active
        // afterwards whatever was showing before.
        NGUITools.SetActive(m_panel1, true);
        NGUITools.SetActive(m_panel2, false);
        NGUITools.SetActive(m_panel3, false);
        NGUITools.SetActive(m_panel4, false);
    }

    /// <summary>
    /// Panelの表示切り替え
    /// </summary>
    public void ShowPanel02()
    {
        NGUITools.SetActive(m_panel1, false);
        NGUITools.SetActive(m_panel2, true);
        NGUITools.SetActive(m_panel3, false);
        NGUITools.SetActive(m_panel4, false);
    }

    /// <summary>
    /// Panelの表示切り替え
    /// </summary>
    public void ShowPanel03()
    {
        NGUITools.SetActive(m_panel1, false);
        NGUITools.SetActive(m_panel2, false);
        NGUITools.SetActive(m_panel3, true);
        NGUITools.SetActive(m_panel4, false);
    }

    /// <summary>
    /// Panelの表示切り替え
    /// </summary>
    public void ShowPanel04()
    {
        NGUITools.SetActive(m_panel1, false);
        NGUITools.SetActive(m_panel2, false);
        NGUITools.SetActive(m_panel3, false);
        NGUITools.SetActive(m_panel4, true);
    }

    public void DoMsgPackTest()
    {
    }

    /// <summary>
    /// RSA の鍵を使ったデータ暗号化確認処理
    /// </summary>
    public void DoRSAEncriptionTest()
    {
        new RSAEncriptionTest().DoTest();
    }

    /// <summary>
    /// RSA の鍵を使った暗号データの複合化確認処理
    /// </summary>
    public void DoRSADecryptionTest()
    {
        new RSADecryptionTest().DoTest();
    }

    /// <summary>
    /// API処理を確認するひな形
    /// </summary>
    public void DoAPITest()
    {
    }

    /// <summary>
    /// Client ID を 端末を識別する ID としてみなして正しく取得出来るか
    /// を確認する処理
    /// UUID として生成されたユニークな固定値出ないといけない
    /// </summary>
    public void DoUUIDTest()
    {
        // Passing true makes UUIDTest call ClientID.Reset before logging ClientID.GetUUID;
        // DoUUIDTestWithoutReset passes false, so the value logged there comes without a reset.
        new UUIDTest().DoTest(true);
    }

    /// <summary>
    /// 上記Aの処理でリセットしない版（キャッシュを確認する用）
    /// </summary>
    public void DoUUIDTestWithoutReset()
    {
        new UUIDTest().DoTest(false);
    }

    /// <summary>
    /// IfdefTest
    /// </summary>
    public void DoIfdefTest()
    {
        Debug.Log("*** NOT LOCAL");
    }

    /// <summary>
    /// Users/Init
    /// </summary>
    public void DoAPI_UsersInit()
    {
        // Done ends the promise chain, so a rejection is reported as unhandled by the promise
        // library instead of being dropped.
        Server.Instance.UsersInit().
            Then((UserInitResponse res) => {
                    Debug.Log("res: " + res);
            }).
            Done();
    }

    /// <summary>
    /// Users/NewPlay
    /// </summary>
    public void DoAPI_UsersNewPlay()
    {
        Server.Instance.UserNewPlay().
            Then((UserNewPlayResponse res) => {
                    Debug.Log("res: " + res);
            }).
            Done();
    }

    /// <summary>
    /// Master
    /// </summary>
    public void DoAPI_Masters()
    {
        // Master takes three callbacks: the second receives the response and unpacks its
        // ZippedMasters bytes through MasterUnzippedData.ExtractMastersFromZipData, and the third
        // is handed a title and a progress value to log.
        Server.Instance.Master(() => {
                        Debug.Log("*** test");
                    },
                    (MasterResponse res) => {
                        Debug.Log("res: " + res);
                        var unzipped = MasterUnzippedData.ExtractMastersFromZipData(res.Data.ZippedMasters);
                        Debug.Log("unzipped: " + unzipped);
                    },
                    (string title, float progress) => {
                        Debug.Log("progress: " + title + " " + progress);
                    });
    }

    /// <summary>
    /// Registの確認
    /// 詳しくはRegistTestMainを参考に
    /// </summary>
    public void DoAPI_UsersRegist()
    {
    }

    /// <summary>
    /// UserInfo
    /// </summary>
    public void DoAPI_UserInfo()
    {
        // UserInfo, CurrentQuestList and ReinforcementsList take callbacks instead of returning a
        // promise; null is passed for the last callback argument.
        Server.Instance.UserInfo((UserInfoResponse res) => {
                            Debug.Log("res: " + res);
                        },
                        null);
    }

    /// <summary>
    /// QuestList
    /// </summary>
    public void DoAPI_QuestList()
    {
        Server.Instance.CurrentQuestList(1,
                        (QuestListResponse res) => {
                            Debug.Log("res: " + res);
                        },
                        null);
    }

    /// <summary>
    /// PartyDetail
    /// </summary>
    public void DoAPI_PartyDetail()
    {
    }

    /// <summary>
    /// UnitList
    /// </summary>
    public void DoAPI_UnitList()
    {
        Server.Instance.UnitList().
            Then((UnitListResponse res) => {
                    Debug.Log("res: " + res);
                    
                    // Uses the first three UnitIcon components found under this object and the
                    // first three units of the response; fewer than three of either throws an
                    // index exception inside the callback.
                    var icons = gameObject.GetComponentsInChildren<UnitIcon>();
                    icons[0].IconSource = res.Data.UnitList[0].ToUnit();
                    icons[1].IconSource = res.Data.UnitList[1].ToUnit();
                    icons[2].IconSource = res.Data.UnitList[2].ToUnit();
            });
    }

    /// <summary>
    /// ItemList
    /// </summary>
    public void DoAPI_ItemList()
    {
        // GetWeaponList resolves to a list of items, and the first three go into m_itemIcons; a
        // shorter list throws inside the callback.
        DataManager.Instance.GetWeaponList().Then(items => {
            m_itemIcons[0].IconSource = items[0];
            m_itemIcons[1].IconSource = items[1];
            m_itemIcons[2].IconSource = items[2];
        });
    }

    /// <summary>
    /// WeaponsEqList
    /// </summary>
    public void DoAPI_WeaponsEqList()
    {
        Server.Instance.WeaponsEquippedList().
            Then((WeaponsEquippedListResponse res) => {
                    Debug.Log("res: " + res);
            });
    }

    /// <summary>
    /// PartyList
    /// </summary>
    public void DoAPI_PartyList()
    {
        DataManager.Instance.GetPartyListAndUpdateUnitCache().Then((Party[] partyList) => {
            Debug.Log("str : " + partyList.ToStrings());
        });
    }

    /// <summary>
    /// ReinforcementsList
    /// </summary>
    public void DoAPI_ReinforcementsList()
    {
        Server.Instance.ReinforcementsList((ReinforcementsListResponse res) => {
                            Debug.Log("res: " + res);
                        }, null);
    }

    /// <summary>
    /// QuestStart
    /// </summary>
    public void DoAPI_QuestStart()
    {
        // QuestsStart needs a reinforcement user id, so the reinforcement list is fetched first
        // and the first entry's UserId is passed; an empty list throws inside the callback before
        // QuestsStart is called.
        Server.Instance.ReinforcementsList((ReinforcementsListResponse res) => {
            Debug.Log("reinforcementList: " + res);
            Server.Instance.QuestsStart(
                "QUE_RUM_NORMAL_1_1_1",
                1,
                res.Data.Reinforcements[0].UserId).Then((QuestStartResponse questStartRes) => {
                    Debug.Log("questStart: " + questStartRes);
                }).Done();
        }, null);
    }

    /// <summary>
    /// Gacha用のテストケースです。（ユニット）
    /// </summary>
    public void DoAPI_GachaUnit()
    {
        // The Gacha tests differ only in the category string, the gacha code and the two count
        // arguments; the ten-pull variant passes 10 for both, the others 1.
        Server.Instance.Gacha("unit", "gacha_003", 1, 1, false, (GachaResponse gachaRes) => {
            Debug.Log("gachaRes: " + gachaRes);
        }, () => {
        }, null);
    }

    /// <summary>
    /// Gacha用のテストケースです。（ユニット１０連）
    /// </summary>
    public void DoAPI_GachaUnit10()
    {
        Server.Instance.Gacha("unit", "gacha_003", 10, 10, false, (GachaResponse gachaRes) => {
            Debug.Log("gachaRes: " + gachaRes);
        }, () => {
        }, null);
    }

    /// <summary>
    /// Gacha用のテストケースです。（フレンド）
    /// </summary>
    public void DoAPI_GachaFriend()
    {
        Server.Instance.Gacha("friend", "gacha_001", 1, 1, false, (GachaResponse gachaRes) => {
            Debug.Log("gachaRes: " + gachaRes);
        }, () => {
        }, null);
    }

    /// <summary>
    /// Gacha用のテストケースです。（武器）
    /// </summary>
    public void DoAPI_GachaWeapon()
    {
        Server.Instance.Gacha("weapon", "gacha_004", 1, 1, false, (GachaResponse gachaRes) => {
            Debug.Log("gachaRes: " + gachaRes);
        }, () => {
        }, null);
    }

    /// <summary>
    /// Gacha用のテストケースです。（イベント）
    /// </summary>
    public void DoAPI_GachaEvent()
    {
        Server.Instance.Gacha("event", "gacha_002", 1, 1, false, (GachaResponse gachaRes) => {
            Debug.Log("gachaRes: " + gachaRes);
        }, () => {
        }, null);
    }

    /// <summary>
    /// Gacha用のテストケースです。（特別）
    /// </summary>
    public void DoAPI_GachaSpecial()
    {
        Server.Instance.Gacha("special", "gacha_005", 1, 1, false, (GachaResponse gachaRes) => {
            Debug.Log("gachaRes: " + gachaRes);
        }, () => {
        }, null);
    }

    /// <summary>
    /// CMD5のデータが来て困ったのでね
    /// </summary>
    public void DoMD5()
    {
        // Hashes the UTF-8 bytes of a fixed string and logs the digest as lowercase hex:
        // BitConverter gives "AB-CD-…", and ToLower plus removing the dashes turns it into
        // "abcd…", 32 characters for the 16-byte digest.
        var md5 = new MD5CryptoServiceProvider();
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes("hoge");
        var hash = md5.ComputeHash(bytes);
        md5.Clear();
        Debug.Log("hash: " + BitConverter.ToString(hash).ToLower().Replace("-", string.Empty));
    }

    /// <summary>
    /// 普通にやると余計なディレクトリ構造が入るからね
    /// </summary>
    public void DoZip()
    {
        // Builds a password-protected zip in memory with a single entry whose name has no
        // directory part, then logs the whole archive as hex bytes.
        MemoryStream os = new MemoryStream();
        ZipOutputStream oStream = new ZipOutputStream(os);
        oStream.Password = "password";
        MemoryStream iStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes("てすとですよ"));
        ZipEntry entry = new ZipEntry("zipEntry");
        oStream.PutNextEntry(entry);
        StreamUtils.Copy(iStream, oStream, new byte[2048]);
        oStream.CloseEntry();
        // Close writes the trailing zip records; with IsStreamOwner false it leaves the
        // MemoryStream open.
        oStream.IsStreamOwner = false;
        oStream.Close();
        Debug.Log(BitConverter.ToString(os.ToArray()));
    }

    /// <summary>
    /// 暗号化されたZipをのファイルを解凍する処理（それっぽい処理をしています。）
    /// </summary>
    public void DoUnzip()
    {
        // Opens a zip from a fixed local file; for each entry the decrypted bytes are copied into
        // memory, logged as UTF-8 text, then unpacked with MsgPack as a MasterResponse.
        FileStream fs = new FileStream("/Users/developer/Downloads/masters.zip", FileMode.Open);
        ZipInputStream stream = new ZipInputStream(fs);
        stream.Password = "password";
        DateTime now = DateTime.Now;
        ZipEntry entry;
        // GetNextEntry returns null after the last entry; between calls, reading from the stream
        // yields only the current entry's data.
        while ((entry = stream.GetNextEntry()) != null) {
            Debug.Log(string.Format("Processing zipentry: {0} size: {1}, isCrypted: {2}", entry.Name, entry.Size, entry.IsCrypted));
            MemoryStream os = new MemoryStream();
            StreamUtils.Copy(stream, os, new byte[1024]);
            Debug.Log("unzipped: " + Encoding.UTF8.GetString(os.ToArray()));
            ObjectPacker unpacker = new ObjectPacker(true);
            var masters = unpacker.Unpack<MasterResponse>(os.ToArray());
            Debug.Log("**** unzip : " + masters);
            os.Close();
        }
        // Logs the elapsed time of the whole extraction loop as a TimeSpan.
        Debug.Log(DateTime.Now - now);
        stream.Close();
        fs.Close();
    }

    private string templateDatabase { get { return Path.Combine(Application.streamingAssetsPath, "test.db"); } }
    /// <summary>
    /// All three SQLite methods open this file under persistentDataPath, which the app can write at
    /// runtime, unlike the StreamingAssets folder on some platforms.
    /// </summary>
    private string writableDatabase { get { return Path.Combine(Application.persistentDataPath, "test.db"); } }

    /// <summary>
    /// SQLiteKit を生で使うための初期化処理
    /// （書き込み可能なパスにデータファイルを生成する処理）
    /// （生成可能なのかが未知数だったので）
    /// </summary>
    public void DoSQLiteKitInit()
    {
        SQLiteDB sqlDb = new SQLiteDB();
        sqlDb.Open(writableDatabase);
        // The key is applied right after Open and before any query, and the same key is used in
        // all three SQLite methods so each can read what the others wrote.
        sqlDb.Key("0x414243");

        // IF NOT EXISTS lets the init run repeatedly without error, and the autoincrement id means
        // inserts only supply name and role.
        SQLiteQuery query = new SQLiteQuery(sqlDb, @"
CREATE TABLE IF NOT EXISTS test_data (
	id INTEGER PRIMARY KEY AUTOINCREMENT, 
	name TEXT, 
	role TEXT
);");
        query.Step();
        sqlDb.Close();
    }

    /// <summary>
    /// SQLiteKit を生で使うための隠密処理
    /// （暗号化された SQLite にクエリを投げて結果を表示する処理）
    /// </summary>
    public void DoSQLiteKitTest()
    {
        SQLiteDB sqlDb = new SQLiteDB ();
        sqlDb.Open(writableDatabase);
        sqlDb.Key("0x414243");

        Debug.Log("db: " + writableDatabase);
        SQLiteQuery query = new SQLiteQuery (sqlDb, "SELECT * FROM test_data");
        // Step returns true while a row is available, so the loop logs every row and ends on the
        // first false; an empty table logs nothing.
        while (query.Step ())
        {
            Debug.Log (string.Format(
                "{0}: {1} - {2}",
                query.GetInteger ("id"),
                query.GetString ("name"),
                query.GetString ("role"))
            );
        }
        query.Release ();

        sqlDb.Close ();
    }

    /// <summary>
    /// SQLiteKit を生で使うための隠密処理
    /// （暗号化された SQLite に対して insert query を投げる処理）
    /// </summary>
    public void DoSQLiteUpdateTest()
    {
        SQLiteDB sqlDb = new SQLiteDB ();
        sqlDb.Open(writableDatabase);
        sqlDb.Key("0x414243");

        // Each call adds one more row with the same values; the id is assigned by the table, so
        // repeated runs give ids 1, 2, 3 and so on.
        SQLiteQuery query = new SQLiteQuery (sqlDb, @"
INSERT INTO test_data (
	name,
	role
)
VALUES (
	'testuser',
	'planner'
);");
        query.Step ();
        Debug.Log ("Insert finished.");
        query.Release ();

        sqlDb.Close ();
    }

    /// <summary>
    /// InstantiateTest
    /// </summary>
    public void DoInstantiate()
    {
        // Loads the prefab from Resources, clones it into the scene and sets the clone's local
        // scale to one.
        var princess1 = Resources.Load<GameObject>("Prefab/UI/Home/Princess1");
        var princess1Instance = (GameObject)Instantiate(princess1);
        princess1Instance.transform.localScale = Vector3.one;
    }

    public void ItemIconTest()
    {
        // Builds level-0 Item values from the master entries for three fixed codes and shows them
        // in the first three icons.
        var item1 = MstItem.FindByCode("ITEM_0001");
        m_itemIcons[0].IconSource = new Item{MstItemCode = item1.Code, Lv = 0, ItemType = item1.ItemType};

        var item2 = MstItem.FindByCode("ITEM_0002");
        m_itemIcons[1].IconSource = new Item{MstItemCode = item2.Code, Lv = 0, ItemType = item2.ItemType};
        
        var item3 = MstItem.FindByCode("ITEM_0003");
        m_itemIcons[2].IconSource = new Item{MstItemCode = item3.Code, Lv = 0, ItemType = item3.ItemType};
    }

    public void SortTest()
    {
    }

    /// <summary>
    /// RSAEncriptionTest
    /// </summary>
    private class RSAEncriptionTest
    {
        public RSAEncriptionTest()
        {
        }

        public void DoTest()
        {
        }
    }

    ///<summary>
    /// RSADecryptionTest
    /// </summary>
    private class RSADecryptionTest
    {
        public RSADecryptionTest()
        {
        }

        public void DoTest()
        {
        }
    }

    /// <summary>
    /// UUIDTest
    /// </summary>
    private class UUIDTest
    {
        public UUIDTest()
        {
        }

        public void DoTest(bool isReset)
        {
            if (isReset) {
                ClientID.Reset();
            }
            Debug.Log(ClientID.GetUUID());
        }
    }
}
