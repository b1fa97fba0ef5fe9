/*
 * Holds one princess master row and maps it to and from the mst_princess SQLite table through one
 * static SQLiteTableUtil that all instances share. A row is the code key, a display name and a
 * default item code for each accessory slot. ImportTable flattens each object into an array in
 * column order, and FindByCode rebuilds an object from a query row by reading each column by name.
 * The column fields are set only in the constructor. The Default properties turn slot codes into
 * placeholder Item objects with Id -1, and the asset accessors use the code as a key into
 * PersistentAssetLoader and Unity Resources. The table has to exist, through CreateTable, before
 * rows can be imported or found.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 姫マスタ
/// </summary>
public class MstPrincess
{
	//複数形名
	public static readonly string PluralName = "MstPrincesses";

	//カラム
	private int id;						//ID
	/// <summary>
	/// Primary key of the table and the key passed to every asset lookup below: battle text, both
	/// model prefabs and the voice resource path.
	/// </summary>
	private string code;				//コード
	private string name;				//名前
	/// <summary>
	/// A null code here, or in any other slot that has a Default property below, makes that
	/// property return null instead of an Item.
	/// </summary>
	private string earing_code;			//デフォルト　イヤリングアイテムコード
	private string necklace_code;		//デフォルト　ネックレスアイテムコード
	private string hairband_code;		//デフォルト　ヘアバンドアイテムコード
	private string glasses_code;		//デフォルト　メガネアイテムコード
	private string headband_code;		//デフォルト　カチューシャアイテムコード
	private string broach_code;		//デフォルト　ブローチアイテムコード
	private string hairstyle_code;		//デフォルト　ヘアアイテムコード
	private string haircolor_code;		//デフォルト　ヘアカラーアイテムコード
	private string dress_code;			//デフォルト　ドレスアイテムコード


	//クラスが保存しているテーブルの情報
	private static SQLiteTableUtil<MstPrincess> m_table = new SQLiteTableUtil<MstPrincess>(
		 "mst_princess"
		,new List<SQLiteTableUtil<MstPrincess>.ColumnInfo>(){
				 new SQLiteTableUtil<MstPrincess>.ColumnInfo{Name="code",ColumnType=SQLiteTableUtil<MstPrincess>.ColType.Text,IsPrimaryKey=true}
				,new SQLiteTableUtil<MstPrincess>.ColumnInfo{Name="name",ColumnType=SQLiteTableUtil<MstPrincess>.ColType.Text}
				,new SQLiteTableUtil<MstPrincess>.ColumnInfo{Name="earing_code",ColumnType=SQLiteTableUtil<MstPrincess>.ColType.Text}
				,new SQLiteTableUtil<MstPrincess>.ColumnInfo{Name="necklace_code",ColumnType=SQLiteTableUtil<MstPrincess>.ColType.Text}
				,new SQLiteTableUtil<MstPrincess>.ColumnInfo{Name="hairband_code",ColumnType=SQLiteTableUtil<MstPrincess>.ColType.Text}
				,new SQLiteTableUtil<MstPrincess>.ColumnInfo{Name="glasses_code",ColumnType=SQLiteTableUtil<MstPrincess>.ColType.Text}
				,new SQLiteTableUtil<MstPrincess>.ColumnInfo{Name="headband_code",ColumnType=SQLiteTableUtil<MstPrincess>.ColType.Text}
				,new SQLiteTableUtil<MstPrincess>.ColumnInfo{Name="broach_code",ColumnType=SQLiteTableUtil<MstPrincess>.ColType.Text}
				,new SQLiteTableUtil<MstPrincess>.ColumnInfo{Name="hairstyle_code",ColumnType=SQLiteTableUtil<MstPrincess>.ColType.Text}
				,new SQLiteTableUtil<MstPrincess>.ColumnInfo{Name="haircolor_code",ColumnType=SQLiteTableUtil<MstPrincess>.ColType.Text}
				,new SQLiteTableUtil<MstPrincess>.ColumnInfo{Name="dress_code",ColumnType=SQLiteTableUtil<MstPrincess>.ColType.Text}
			}
		);


	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MstPrincess(string code ,string name ,string earing_code ,string necklace_code ,string hairband_code ,string glasses_code 
		,string headband_code ,string broach_code ,string hairstyle_code ,string haircolor_code ,string dress_code)
	{
		// The parameters come in the same order as the table's columns, which is the order
		// FindByCode reads them in and ImportTable writes them in.
		this.code = code;
		this.name = name;
		this.earing_code = earing_code;
		this.necklace_code = necklace_code;
		this.hairband_code = hairband_code;
		this.glasses_code = glasses_code;
		this.headband_code = headband_code;
		this.broach_code = broach_code;
		this.hairstyle_code = hairstyle_code;
		this.haircolor_code = haircolor_code;
		this.dress_code = dress_code;
	}

	/// <summary>
	/// コード
	/// </summary>
	public string Code
	{ 
		get { return code; }
	}
	
	/// <summary>
	/// 名前
	/// </summary>
	public string Name
	{ 
		get { return name; }
	}
	
	/// <summary>
	/// デフォルト　イヤリングアイテムコード
	/// </summary>
	public string EaringCode
	{ 
		get { return earing_code; }
	}
	
	/// <summary>
	/// デフォルト　ネックレスアイテムコード
	/// </summary>
	public string NecklaceCode
	{ 
		get { return necklace_code; }
	}
	
	/// <summary>
	/// デフォルト　ヘアバンドアイテムコード
	/// </summary>
	public string HairbandCode
	{ 
		get { return hairband_code; }
	}
	
	/// <summary>
	/// デフォルト　メガネアイテムコード
	/// </summary>
	public string GlassesCode
	{ 
		get { return glasses_code; }
	}
	
	/// <summary>
	/// デフォルト　カチューシャアイテムコード
	/// </summary>
	public string HeadbandCode
	{ 
		get { return headband_code; }
	}
	
	/// <summary>
	/// デフォルト　ブローチアイテムコード
	/// </summary>
	public string BroachCode
	{ 
		get { return broach_code; }
	}
	
	/// <summary>
	/// デフォルト　ヘアアイテムコード
	/// </summary>
	public string HairstyleCode
	{ 
		get { return hairstyle_code; }
	}
	
	/// <summary>
	/// デフォルト　ヘアカラーアイテムコード
	/// </summary>
	public string HaircolorCode
	{ 
		get { return haircolor_code; }
	}
	
	/// <summary>
	/// デフォルト　ドレスアイテムコード
	/// </summary>
	public string DressCode
	{ 
		get { return dress_code; }
	}

	#region 所持していないアイテムを表現するためのIDが-1固定のアイテムを作る

	/// <summary>
	/// Each read builds a new Item with Id -1 and the slot's code, so two reads never return the
	/// same instance. Only a null code gives null; an empty string still produces an Item.
	/// </summary>
	public Item DefaultEarring
	{
		get
		{
			return null == earing_code ? null : new Item{Id=-1 ,MstItemCode = this.earing_code};
		}
	}

	public Item DefaultNecklace
	{
		get
		{
			return null == necklace_code ? null : new Item{Id=-1 ,MstItemCode = this.necklace_code};
		}
	}
	public Item DefaultHairband
	{
		get
		{
			return null == hairband_code ? null : new Item{Id=-1 ,MstItemCode = this.hairband_code};
		}
	}
	public Item DefaultGlasses
	{
		get
		{
			return null == glasses_code ? null : new Item{Id=-1 ,MstItemCode = this.glasses_code};
		}
	}
	public Item DefaultHeadband
	{
		get
		{
			return null == headband_code ? null : new Item{Id=-1 ,MstItemCode = this.headband_code};
		}
	}
	public Item DefaultBroach
	{
		get
		{
			return null == broach_code ? null : new Item{Id=-1 ,MstItemCode = this.broach_code};
		}
	}
	public Item DefaultDress
	{
		get
		{
			return null == dress_code ? null : new Item{Id=-1 ,MstItemCode = this.dress_code};
		}
	}
	public Item DefaultHairStyle
	{
		get
		{
			return null == hairstyle_code ? null : new Item{Id=-1 ,MstItemCode = this.hairstyle_code};
		}
	}
	#endregion

	/// <summary>
	/// バトルテキスト
	/// </summary>
	public string BattleText
	{
		get
		{
			// Not cached: every access asks PersistentAssetLoader again, with the princess code as
			// the key.
			return PersistentAssetLoader.GetBattleText(this.code);
		}
	}

	/// <summary>
	/// Live2D３Dのプレハブを取得
	/// </summary>
	public UnityEngine.GameObject GetLive2DModelPrefab()
	{
		// Uses the bare code as the asset key, while the SD variant below adds a prefix to it.
		return PersistentAssetLoader.GetLive2DData(this.Code);
	}
	/// <summary>
	/// SDのLive2D３Dのプレハブを取得
	/// </summary>
	public UnityEngine.GameObject GetLive2DSDModelPrefab()
	{
		// The key is the code with an SD_ prefix, so code P01 gives the key SD_P01.
		return PersistentAssetLoader.GetLive2DData("SD_" + this.Code);
	}


	/// <summary>
	/// テスト　ボイスを取得
	/// </summary>
	public UnityEngine.AudioClip GetTestVoice()
	{
		// Goes through the lazily loaded Voices property, so the first call may load the resource,
		// and it throws if the resource is missing.
		return this.Voices.TestVoice;
	}

	/// <summary>
	/// タイトル　コールを返す。
	/// </summary>
	public UnityEngine.AudioClip GetTitleCall()
	{
		// Picks a random index in [0, Length) with a new System.Random on each call, so three
		// clips give index 0, 1 or 2. An empty array makes the index access throw, because Next(0)
		// returns 0.
		var aryOpeningVoices = this.Voices.OpeningVoices;
		// ランダムインスタンスを作る
		var rand = new System.Random();
		// ランダムに値を取得
		int nNum = rand.Next(aryOpeningVoices.Length);
		
		// ボイスを返す
		return aryOpeningVoices[nNum];
	}
	
	/// <summary>
	/// Princess Voice Data
	/// </summary>
	private PrincessVoices Voices
	{
		get
		{
			// Loads once and keeps the result in m_voices. A failed load leaves the field null, so
			// every later access tries the load again.
			if (null == this.m_voices)
			{
				// ボイスの場所
				string strRes = "UI/Common/Voices/{0}_Voice".F(this.Code);
				
				this.m_voices = UnityEngine.Resources.Load<PrincessVoices>("UI/Common/Voices/{0}_Voice".F(this.Code));
				if (null == this.m_voices)
				{
					// Missing voice data is raised as an ApplicationError that carries the
					// resource path, instead of being returned as null.
					throw new Belrador.System.Exception.ApplicationError("姫のボイス情報取得失敗:"+strRes);
				}
			}
			return this.m_voices;
		}
	}
	
	/// <summary>
	/// 姫のボイスデータ
	/// </summary>
	private PrincessVoices m_voices = null;


	/// <summary>
	/// 文字列に変換する
	/// </summary>
	public override string ToString ()
	{
		// Lists every stored column and is used by the per-row trace during import.
		return string.Format ("[MstPrincess: code={0}, name={1}, earing_code={2}, necklace_code={3}, hairband_code={4}, glasses_code={5}, headband_code={6}, broach_code={7}, hairstyle_code={8}, haircolor_code={9}, dress_code={10}]", code, name, earing_code, necklace_code, hairband_code, glasses_code, headband_code, broach_code, hairstyle_code, haircolor_code, dress_code);
	}

	//---- static

	/// <summary>
	/// テーブルを作る
	/// </summary>
	public static void CreateTable()
	{
		// Builds mst_princess from the static column list: code is the text primary key, and the
		// other ten columns are also text.
		m_table.CreateTable();
	}

	/// <summary>
	/// テーブルを削除するSQLを作る
	/// </summary>
	public static void DropTable()
	{
		m_table.DropTable();
	}


	/// <summary>
	/// マスタテーブルインポート
	/// </summary>
	public static void ImportTable (MstPrincess[] masterData ,Action<float> progressFunc)
    {
		// Each row is written to the debug trace before it is flattened. The array follows the
		// order of the column list given to m_table.
		m_table.ImportTable(masterData,mst => 
		{ 
			DebugCommon.Trace("*** mst princess : "+mst.ToString());

			return new object[]{ mst.Code ,mst.Name ,mst.EaringCode ,mst.NecklaceCode ,mst.HairbandCode ,mst.GlassesCode 
			,mst.HeadbandCode ,mst.BroachCode ,mst.HairstyleCode ,mst.HaircolorCode ,mst.DressCode };
		}
		, progressFunc);
    }

	/// <summary>
	/// コードをキーに１件取得する
	/// </summary>
	public static MstPrincess FindByCode(string code)
	{
		// Builds each result row into an object by column name and returns the first element of
		// what m_table.FindByCode yields for the key.
		return m_table.FindByCode(code ,qr => { 
			return new MstPrincess( SQLiteTableUtil<MstPrincess>.GetString(qr ,"code") ,SQLiteTableUtil<MstPrincess>.GetString(qr ,"name") ,SQLiteTableUtil<MstPrincess>.GetString(qr ,"earing_code") ,SQLiteTableUtil<MstPrincess>.GetString(qr ,"necklace_code") ,SQLiteTableUtil<MstPrincess>.GetString(qr ,"hairband_code") 
			,SQLiteTableUtil<MstPrincess>.GetString(qr ,"glasses_code") ,SQLiteTableUtil<MstPrincess>.GetString(qr ,"headband_code") ,SQLiteTableUtil<MstPrincess>.GetString(qr ,"broach_code") ,SQLiteTableUtil<MstPrincess>.GetString(qr ,"hairstyle_code") ,SQLiteTableUtil<MstPrincess>.GetString(qr ,"haircolor_code") 
			,SQLiteTableUtil<MstPrincess>.GetString(qr ,"dress_code") );}
			)[0] ;
	}

	//モーションタイプ
	public enum Motions
	{
        /// <summary>
        /// NONE is 0 and the other motions run without gaps from 1 to 11.
        /// </summary>
        NONE        = 0,
		Normal		= 1 ,//通常	
		Fun			= 2 ,//喜び	 
		Angry		= 3 ,//怒り	 
		Surprize	= 4 ,//驚き	 
		Excite		= 5 ,//興奮	 
		Sad			= 6 ,//悲しみ
		Bore		= 7 ,//げんなり
		Proud		= 8 ,//どや
		Shy			= 9 ,//恥ずかしがり
		Tremble		= 10,//恥ずかしがり
        Bless       = 11
	}

	/// <summary>
	/// ２頭身モーション
	/// </summary>
	public enum SDMotions
	{

        /// <summary>
        /// SD motions have their own numbering, so a shared name differs in value: Sad is 4 here
        /// but 6 in Motions.
        /// </summary>
        NONE        = 0,
		//通常
		Normal		=  1,
		//喜び	
		Fun			=  2,
		//怒り	
		Angry		=  3,
		//悲しみ	
		Sad			=  4,
		//驚き	
		Surprize	=  5,
		//移動	
		Walk		=  6,
		//貴族のポーズ
		NoblePoze	=  7,
	}
	
	//表示テキスト
	public enum EmotionType : int
	{
		//未設定
		NONE		= 0 ,
		//姫の種類
		Surprise			= 1  ,	//驚き  
		Excite				= 2  ,	//興奮  
		Fun					= 3  ,	//楽しい
        Delight             = 4  ,  //嬉しい
        Normal              = 5  ,  //通常
        Good                = 6  ,  //良い気分
        Bad                 = 7  ,  //機嫌が悪い
        HeartBreak          = 8  ,  //失恋を繰り返した気持ち
        Hurt                = 9  ,  //傷ついた気持ち
        Obstinate           = 10 ,  //頑固な気持ち
        Angry               = 11 ,  //怒った気持ち
        Rage                = 12 ,  //激怒した気持ち
        Tremble             = 13 ,  //恥ずかしい気持ち
        Disturbance         = 14 ,  //困った気持ち
        Sad                 = 15 ,  //悲しい気持ち
        Cry                 = 16 ,  //泣いた気持ち
        General             = 17 ,  //一般用
	}
	
	//表示テキスト
	public enum FluctuationCause : int
	{
		/// <summary>
		/// Causes are grouped by tens, with login interval at 1–5, quest end at 10–14, accessory at
		/// 20 and touch at 30, which leaves gaps between the groups.
		/// </summary>
		LoginInterval01			= 1   ,	//ログイン時の時間間隔を原因にするデータ　原因コード１　（初回ログインでおはようトーク）
		LoginInterval02			= 2   ,	//ログイン時の時間間隔を原因にするデータ　原因コード２
		LoginInterval03			= 3   ,	//ログイン時の時間間隔を原因にするデータ　原因コード３
		LoginInterval04			= 4   ,	//ログイン時の時間間隔を原因にするデータ　原因コード４
		LoginInterval05			= 5   ,	//ログイン時の時間間隔を原因にするデータ　原因コード５
		QuestEnd01				= 10  ,	//クエスト結果時を原因にするデータ　原因コード１
		QuestEnd02				= 11  ,	//クエスト結果時を原因にするデータ　原因コード２
		QuestEnd03				= 12  ,	//クエスト結果時を原因にするデータ　原因コード３
		QuestEnd04				= 13  ,	//クエスト結果時を原因にするデータ　原因コード４
		QUestEnd05				= 14  ,	//クエスト結果時を原因にするデータ　原因コード５
		Accessory01				= 20  ,	//サプライズ表示時を原因にするデータ　原因コード１
		Touch					= 30  ,	//タッチ
	}

}
