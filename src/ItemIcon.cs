/*
 * Builds icon objects from one shared prefab that is loaded from Resources on first use. Each
 * factory attaches an icon source, an origin object and a display type to the new icon. Awake
 * disables touch. DrawIcon then enables touch and shows the level object for weapon sources, and
 * also shows the level object for evolution-type items. ShowDetail passes the source cast to
 * Weapon, so a non-weapon source reaches it as null.
 */
using UnityEngine;
using Belrador.System.Exception;

public class ItemIcon : IconBase {

	static UnityEngine.Object m_Prefab = null;
	public static GameObject[] CreateInstance( IIconSource[] items, GameObject OriginObj, DISP_TYPE type = DISP_TYPE.LV ) {

		// The static cache is shared by all three factories, so only the first call to any of them
		// loads the prefab.
		if( null == m_Prefab ){
			m_Prefab = Resources.Load("UI/Common/ItemIcon/ItemIcon");
		}

		// There is one instance per source, in input order. An empty input still loads the prefab
		// and returns an empty array.
		GameObject[] instance = new GameObject[items.Length];
		for( var i = 0; i < items.Length; i++ ) {
			instance[i] = Instantiate( m_Prefab ) as GameObject;
			ItemIcon icon = instance[i].GetComponent<ItemIcon>();
			icon.IconSource = items[i];
			icon.OriginObj = OriginObj;
			icon.DispType = type;
		}
		return instance;
	}
	public static GameObject CreateInstance( IIconSource items, GameObject OriginObj, DISP_TYPE type = DISP_TYPE.LV ){

		if( null == m_Prefab ){
			m_Prefab = Resources.Load("UI/Common/ItemIcon/ItemIcon");
		}

		GameObject instance = Instantiate( m_Prefab ) as GameObject;
		ItemIcon icon = instance.GetComponent<ItemIcon>();
		icon.IconSource = items;
		icon.OriginObj = OriginObj;
		icon.DispType = type;
		return instance;
	}

	public static ItemIcon CreateItemIcon( GameObject parentobj ){
		
		if( null == m_Prefab ){
			m_Prefab = Resources.Load("UI/Common/ItemIcon/ItemIcon");
		}
		
		GameObject instance = Instantiate( m_Prefab ) as GameObject;
		ItemIcon icon = instance.GetComponent<ItemIcon>();
		// A null parent leaves the icon unparented with the prefab's transform. Otherwise the icon
		// is reparented at unit scale on the parent's origin.
		if( null != parentobj ){
			icon.transform.parent = parentobj.transform;
			icon.transform.localScale = Vector3.one;
			icon.transform.localPosition = Vector3.zero;
		}
		return icon;
	}

	protected override void Awake(){
		base.Awake();
		DisableTouch = true;
	}

	public Weapon WeaponData{
		get{ 
			// This is null when the source is anything but a Weapon.
			return IconSource as Weapon; 
		}
	}

	protected override void DrawIcon() {
		base.DrawIcon();
		if( IconSource is Weapon ) {
			NGUITools.SetActive( LevelObj, true );
			DisableTouch = false;
		}else{
			NGUITools.SetActive( LevelObj, false );

			// Non-weapon sources hide the level object unless they are evolution-type items.
			Item item = IconSource as Item;
			if( item != null && item.ItemType == (int)Item.TYPE.EVOLUTION ){
				//＋表示を非表示から表示にする
				NGUITools.SetActive( LevelObj, true );
			}

		}
	}

	protected override void ShowDetail(){
		Debug.Log ("*** Show Detail");
		CommonUIMain.ShowWeaponDetail( gameObject, IconSource as Weapon , ButtonDisp, null );
	}
}
