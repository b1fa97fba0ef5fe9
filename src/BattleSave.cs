/*
 * Saves a battle's state to PlayerPrefs as one binary blob and reads it back. BattleSaveData is
 * built from live objects: units become UnitData snapshots, each with a WeaponData, while the
 * battle info and stage are kept as given. BattleSave.DataSave writes the object with
 * BinaryFormatter and stores the bytes as Base64 text under the key BattleDataSave. DataLoad
 * reverses those steps and passes every type named in the stream through BattleSaveBinder, which
 * rejects anything outside a small allowed set.
 */
using System;
using System.IO;
using System.Collections .Generic;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// Save data.
/// </summary>
[System.Serializable]
public class BattleSaveData 
{
	/// <summary>
	/// Holds the values read from a Unit at construction time. The arrays and the Status are the
	/// objects the Unit returned, stored by reference.
	/// </summary>
	[System.Serializable]
	public class UnitData
	{
		[System.Serializable]
		public class WeaponData
		{
			private int m_Id;
			private string m_Code;
			private int m_Element;
			private int m_ElementLevel;
			private int m_Level;
			private int m_Attack;
			private string m_Skill;

			/// <summary>
			/// Initializes a new instance of the <see cref="BattleSaveData+UnitData+WeaponData"/> class.
			/// </summary>
			/// <param name="weapon">The weapon data.</param>
			public WeaponData(Weapon weapon)
			{
				// A null weapon leaves every field at its default (numbers 0, Code and Skill
				// null), so a unit without a weapon still gets a non-null WeaponData.
				if(null == weapon)
				{
					return;
				}
				
				m_Id = weapon.ID;
				m_Code = weapon.Code;
				m_Element = weapon.Element;
				m_ElementLevel = weapon.ElementLevel;
				m_Level = weapon.Level;
				m_Attack = weapon.Attack;
				m_Skill = weapon.Skill;
			}
			
			public int Id
			{
				get{ return m_Id;}
			}
			
			public string Code
			{
				get{ return m_Code;}
			}
			
			public int Element
			{
				get{ return m_Element;}
			}
			
			
			public int ElementLevel
			{
				get{ return m_ElementLevel;}
			}
			
			public int Level
			{
				get{ return m_Level;}
			}
			
			public int Attack
			{
				get{ return m_Attack;}
			}
			
			public string Skill
			{
				get{ return m_Skill;}
			}
		};

		private string m_FirstName;
		private string m_LastName;
		private string m_LoadName;
		private string m_Code;
		private string m_AICode;
		private int m_ID;
		private string[] m_EntrySkill;
		private int m_Level;
		private int m_LevelMax;
		private int m_Cost;
		private int m_Attack;
		private int m_Defense;
		private int m_MaxHitPoint;
		private float m_MoveSpeed;
		private float m_SpGauge;
		private int[] m_JobMold;
		private float[] m_JobMoldParam;
		private float m_ElementMoldParam;
		private int[] m_Resistance;
		private float[] m_ResistanceParam;
		private float m_StatusResistance;
		private int m_Job;
		private int m_Kind;
		private int m_Race;
		private int m_RareRank;
		private int m_Element;
		private int m_ElementLevel;
		private int m_Type;
		private bool m_Leader;
		private bool m_Helper;
		private bool m_Friend;
		private string m_placementCode;
		private Status m_NowStatus;
		private int m_exp;
		private WeaponData m_WeaponData;

		/// <summary>
		/// Initializes a new instance of the <see cref="BattleSaveData+UnitData"/> class.
		/// </summary>
		/// <param name="unit">The unit data.</param>
		public UnitData(Unit unit)
		{
			m_FirstName = unit.FirstName;
			m_LastName = unit.LastName;
			m_LoadName = unit.LoadName;
			m_Code = unit.Code;
			m_AICode = unit.AICode;
			m_ID = unit.ID;
			m_EntrySkill = unit.EntrySkill.GetEntrySkill();

			m_Level = unit.Parameter.Level;
			m_Cost = unit.Parameter.Cost;
			m_Attack = unit.Parameter.Attack;
			m_Defense = unit.Parameter.Defense;
			m_MaxHitPoint = unit.Parameter.MaxHitPoint;
			m_MoveSpeed = unit.Parameter.MoveSpeed;
			m_SpGauge = unit.Parameter.SpGauge;
			m_JobMold = unit.Parameter.JobMold;
			m_JobMoldParam = unit.Parameter.JobMoldParam;
			m_ElementMoldParam = unit.Parameter.ElementMoldParam;

			m_Job = unit.Attribute.Job;
			m_Kind = unit.Attribute.Kind;
			m_Race = unit.Attribute.Race;
			m_RareRank = unit.Attribute.RareRank;
			m_Element = unit.Attribute.Element;
			m_ElementLevel = unit.Attribute.ElementLevel;
			m_Type = unit.Attribute.Type;
			
			m_Leader = unit.Leader;
			m_Helper = unit.Helper;
			m_Friend = unit.Friend;
			m_placementCode = unit.placementCode;
			m_NowStatus = unit.NowStatus;
			m_exp = unit.Exp;

			m_LevelMax = unit.LevelMax;
			// A WeaponData is always created, even when unit.Weapon is null.
			m_WeaponData = new WeaponData(unit.Weapon);
		}

		public string FirstName
		{
			get{ return m_FirstName;}
		}

		public string LastName
		{
			get{ return m_LastName;}
		}

		public string LoadName
		{
			get{ return m_LoadName;}
		}

		public string Code
		{
			get{ return m_Code;}
		}

		public string AICode
		{
			get{ return m_AICode;}
		}

		public int ID
		{
			get{ return m_ID;}
		}

		public string[] EntrySkill
		{
			get{ return m_EntrySkill;}
		}

		public int Level
		{
			get{ return m_Level;}
		}

		public int LevelMax
		{
			get{ return m_LevelMax; }
		}
	
		public int Cost
		{
			get{ return m_Cost; }
		}

		public int Attack
		{
			get{ return m_Attack; }
		}

		public int Defense
		{
			get{ return m_Defense; }
		}

		public int MaxHitPoint
		{
			get{ return m_MaxHitPoint; }
		}

		public float MoveSpeed
		{
			get{ return m_MoveSpeed; }
		}

		public float SpGauge
		{
			get{ return m_SpGauge; }
		}

		public int[] JobMold
		{
			get{ return m_JobMold; }
		}

		public float[] JobMoldParam
		{
			get{ return m_JobMoldParam; }
		}

		public float ElementMoldParam
		{
			get{ return m_ElementMoldParam; }
		}

		public int[] Resistance
		{
			get{ return m_Resistance; }
		}

		public float[] ResistanceParam
		{
			get{ return m_ResistanceParam; }
		}

		public float StatusResistance
		{
			get{ return m_StatusResistance; }
		}

		public int Job
		{
			get{ return m_Job; }
		}

		public int Kind
		{
			get{ return m_Kind; }
		}

		public int Race
		{
			get{ return m_Race; }
		}

		public int RareRank
		{
			get{ return m_RareRank; }
		}

		public int Element
		{
			get{ return m_Element; }
		}

		public int ElementLevel
		{
			get{ return m_ElementLevel; }
		}

		public int Type
		{
			get{ return m_Type; }
		}

		public bool Leader
		{
			get{ return m_Leader; }
		}

		public bool Helper
		{
			get{ return m_Helper; }
		}

		public bool Friend
		{
			get{ return m_Friend; }
		}

		public string placementCode {get{ return m_placementCode; }
		}

		public Status NowStatus
		{
			get{ return m_NowStatus; }
		}

		public int Exp
		{
			get{ return m_exp; }
		}

		public WeaponData Weapon_Data
		{
			get{ return m_WeaponData; }
		}
	};

	/// <summary>
	/// The party, assist and enemy arrays keep the length and order of the Unit arrays passed in; a
	/// null entry stays null at the same index.
	/// </summary>
	private UnitData[] m_PartyUnitData;
	
	private UnitData m_HelperUnitData;
	
	private UnitData[] m_AssistPartyUnitData;
	
	private UnitData[] m_EnemyUnitData;

	/// <summary>
	/// Stage and BattleInfo are stored by reference. BinaryFormatter therefore writes them, and
	/// everything they reach, along with the rest, so all of those types must be serializable.
	/// </summary>
	private Stage m_StageData;

	private BattleInfo m_InfoData;

	//--------------------------------------------------------------------------------
	
	/// <summary>
	/// Initializes a new instance of the <see cref="BattleSaveData"/> class.
	/// </summary>
	/// <param name="info">The battle info.</param>
	/// <param name="partyunit">The party units.</param>
	/// <param name="helper">The helper unit.</param>
	/// <param name="assistpartyunit">The assist party units.</param>
	/// <param name="enemy">The enemy units.</param>
	/// <param name="stage">The stage data.</param>
	public BattleSaveData(BattleInfo info, Unit[] partyunit, Unit helper, Unit[] assistpartyunit, Unit[] enemy, Stage stage)
	{
		m_InfoData = info;
		m_PartyUnitData = new UnitData[partyunit.Length];
		for(int i = 0; i < partyunit.Length;i++)
		{
			// Null slots are skipped rather than compacted, so index i here still matches
			// partyunit[i].
			if(null == partyunit[i])
			{
				continue;
			}
			m_PartyUnitData[i] = new UnitData(partyunit[i]);
		}
		//ヘルパー.
		m_HelperUnitData = new UnitData(helper);
		//サブキャラ.
		m_AssistPartyUnitData = new UnitData[assistpartyunit.Length];
		for(int i = 0; i < assistpartyunit.Length;i++)
		{
			if( null == assistpartyunit[i])
			{
				continue;
			}
			m_AssistPartyUnitData[i] = new UnitData(assistpartyunit[i]);
		}
		m_EnemyUnitData = new UnitData[enemy.Length];
		for(int i = 0; i < enemy.Length;i++)
		{
			if(null == enemy[i])
			{
				continue;
			}
			m_EnemyUnitData[i] = new UnitData(enemy[i]);
		}
		m_StageData = stage;
	}

	public BattleInfo InfoData
	{
		get{ return m_InfoData;}
	}

	public UnitData[] PartyUnitData
	{
		get{ return m_PartyUnitData;}
	}
	
	public UnitData HelperUnitData
	{
		get{ return m_HelperUnitData;}
	}
	
	public UnitData[] AssistPartyUnitData
	{
		get{ return m_AssistPartyUnitData;}
	}
	
	public UnitData[] EnemyUnitData
	{
		get{ return m_EnemyUnitData;}
	}
	
	public Stage StageData
	{
		get{ return m_StageData;}
	}
};

/// <summary>
/// Limits the types that may be read back from saved battle data.
/// </summary>
sealed class BattleSaveBinder : System.Runtime.Serialization.SerializationBinder
{
	/// <summary>
	/// BinaryFormatter calls this during DataLoad for each type named in the stream. A refused type
	/// throws SerializationException, which aborts the whole Deserialize call, so DataLoad gets no
	/// result.
	/// </summary>
	public override Type BindToType(string assemblyName, string typeName)
	{
		// Type.GetType returns null instead of throwing when the name cannot be resolved; the next
		// check turns that into the same exception.
		Type type = Type.GetType(typeName + ", " + assemblyName);
		if(null == type || !IsAllowed(type))
		{
			throw new System.Runtime.Serialization.SerializationException("Unexpected type in battle save data: " + typeName);
		}
		return type;
	}

	/// <summary>
	/// Checks a type recursively. Arrays are checked by element type; generic types are checked by
	/// their definition (Nullable&lt;&gt; passes without a check) and by each type argument.
	/// Otherwise it accepts types from this code's assembly, the core library's
	/// System.Collections.Generic types, primitives, enums, string, decimal and DateTime. Delegates
	/// are refused before the assembly check, so even a delegate declared here is rejected.
	/// Example: UnitData[] leads to UnitData, which is in BattleSaveData's assembly, so it passes.
	/// </summary>
	private static bool IsAllowed(Type type)
	{
		if(type.IsArray)
		{
			return IsAllowed(type.GetElementType());
		}
		if(type.IsGenericType)
		{
			Type def = type.GetGenericTypeDefinition();
			if(def != typeof(Nullable<>) && !IsAllowed(def))
			{
				return false;
			}
			foreach(Type arg in type.GetGenericArguments())
			{
				if(!IsAllowed(arg))
				{
					return false;
				}
			}
			return true;
		}
		if(typeof(Delegate).IsAssignableFrom(type))
		{
			return false;
		}
		if(type.Assembly == typeof(BattleSaveData).Assembly)
		{
			return true;
		}
		// The namespace match only counts for types in the core library; the same namespace in
		// another assembly falls through to the final test.
		if(type.Assembly == typeof(object).Assembly && type.Namespace == "System.Collections.Generic")
		{
			return true;
		}
		// Anything else, such as a type from a UnityEngine assembly, is refused.
		return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime);
	}
}

/// <summary>
/// Save script.
/// </summary>
public class BattleSave
{
	public BattleSave()
	{
		
	}

	/// <summary>
	/// Datas the save.
	/// </summary>
	/// <param name="sv">The battle save data.</param>
	//セーブ
	public void DataSave(BattleSaveData sv)
	{
		//シリアライズ用のストリーム
		System.IO.MemoryStream stream = new System.IO.MemoryStream();
		//BinaryFormatter
		System.Runtime.Serialization.Formatters.Binary.BinaryFormatter b 
			= new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
		//シリアライズ
		b.Serialize(stream, sv);
		// PlayerPrefs stores only strings, so the bytes are Base64-encoded and saved under the key
		// DataLoad reads.
		string saveString = System.Convert.ToBase64String(stream.ToArray());
		try
		{
			// Only PlayerPrefsException is caught, and it is only logged; the method returns
			// nothing, so a failed save shows up only in the log.
			PlayerPrefs.SetString("BattleDataSave", saveString);
		}
		catch(PlayerPrefsException)
		{
			Debug.LogError("バトルデータセーブ失敗");
		}
	}

	/// <summary>
	/// Returns null when nothing has been saved. A malformed string makes Convert.FromBase64String
	/// throw FormatException, and a refused type makes Deserialize throw; neither exception is
	/// caught here.
	/// </summary>
	public BattleSaveData DataLoad()
	{
		//DataSaveが保存されているか
		if(false == PlayerPrefs.HasKey("BattleDataSave"))
		{
			return null;
		}
		//バイナリにデシリアライズ
		System.Runtime.Serialization.Formatters.Binary.BinaryFormatter b 
			= new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
		// The binder must be set before Deserialize so that every type in the stream is checked.
		b.Binder = new BattleSaveBinder();
		
		// 読取
		string loadString = PlayerPrefs.GetString("BattleDataSave");
		//バイナリをストリームに変換、デシリアライズ
		System.IO.MemoryStream stream =  
			new System.IO.MemoryStream(System.Convert.FromBase64String(loadString)); 
		// Throws InvalidCastException if the stored root object is some other allowed type.
		BattleSaveData file = (BattleSaveData)b.Deserialize(stream);
		
		return file;
	}
};
