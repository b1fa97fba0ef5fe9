/*
 * Shows a unit's character prefab inside a UI object. Setting UnitData marks the object dirty, and
 * the next Update clears its children and instantiates the character. The static factories load
 * the SDUnit prefab and record the created objects in one static array, which each later factory
 * call replaces. The static change, destroy, hide and show helpers act on that array. Holding a
 * press for 0.3 seconds opens the character detail, disabling an optional camera until the
 * detail's callback runs. Releasing the press cancels a pending wait and notifies the origin
 * object.
 */
using UnityEngine;
using System.Collections;

public class SDUnit : MonoBehaviour {

    [SerializeField]
    Camera m_DetailDispOff;

    public bool disableEvent;

	Unit m_unit;
    /// <summary>
    /// Several sets within one frame still cause only one redraw.
    /// </summary>
    bool m_invalidate = false;
	
	GameObject m_OriginObj = null;
	/// <summary>
	/// This array is shared by every SDUnit and holds only the latest factory batch.
	/// </summary>
	private static GameObject[] m_Instance;
	IEnumerator m_waitingProc = null;

	bool m_lockdisp = true;
	bool m_buttondisp = true;
	bool m_evolutiondisp = true;

	public Unit UnitData {
		get {
			return this.m_unit;
		}
		set {
			this.m_unit = value;
			this.m_invalidate = true;
		}
	}
	
    public GameObject OriginObj{
		set{
			m_OriginObj = value;
		}
		get{
			return m_OriginObj;
		}
    }
	
	public Camera DetailDispOff {
		set{
			m_DetailDispOff = value;
		}
	}
	
	public bool LockDisp {
		set{
			m_lockdisp = value;
		}
	}
	
	public bool ButtonDisp {
		set{
			m_buttondisp = value;
		}
	}
	
	public bool EvolutionDisp {
		set{
			m_evolutiondisp = value;
		}
	}

	public static GameObject[] CreateInstance( Unit[] unit, Camera offcamera, GameObject OriginObj = null, bool lockdisp = true, bool buttondisp = true, bool evolutiondisp = true ){

		UnityEngine.Object item = Resources.Load("UI/Common/SDUnit/SDUnit");

		// Objects from an earlier call are no longer reachable through the static helpers.
		m_Instance = new GameObject[unit.Length];
		for( var i = 0; i < unit.Length; i++ ) {
			m_Instance[i] = Instantiate( item ) as GameObject;
			SDUnit sdunit = m_Instance[i].GetComponent<SDUnit>();
			sdunit.UnitData = unit[i];
			sdunit.OriginObj = OriginObj;
			sdunit.DetailDispOff = offcamera;
			sdunit.LockDisp = lockdisp;
			sdunit.ButtonDisp = buttondisp;
			sdunit.EvolutionDisp = evolutiondisp;
		}

		return m_Instance;
	}
	
	public static GameObject CreateInstance( Unit unit, Camera offcamera, GameObject OriginObj = null, bool lockdisp = true, bool buttondisp = true, bool evolutiondisp = true ){
		
		UnityEngine.Object item = Resources.Load("UI/Common/SDUnit/SDUnit");
		
		m_Instance = new GameObject[1];
		m_Instance[0] = Instantiate( item ) as GameObject;
		SDUnit sdunit = m_Instance[0].GetComponent<SDUnit>();
		sdunit.UnitData = unit;
		sdunit.OriginObj = OriginObj;
		sdunit.DetailDispOff = offcamera;
		sdunit.LockDisp = lockdisp;
		sdunit.ButtonDisp = buttondisp;
		sdunit.EvolutionDisp = evolutiondisp;
		
		return m_Instance[0];
	}
	
	/// <summary>
	/// num indexes the latest batch, and an index outside it throws.
	/// </summary>
	public static void ChangeInstance( Unit unit, int num ){
		
		SDUnit sdunit = m_Instance[num].GetComponent<SDUnit>();
		sdunit.UnitData = unit;
	}

	//中にキャラが入っていれば削除する
	public static void DestorySdUnitCharacter(int num){
		// A destroyed object compares equal to null in Unity, so this also skips destroyed slots.
		if( null == m_Instance[num] ) {
			return;
		}
		UICharacterMain prevChara = m_Instance[num].GetComponentInChildren<UICharacterMain>();
		if( null != prevChara ){
			Destroy( prevChara.gameObject );
		}
	}

	public static void DestorySDUnit(){
		if(m_Instance==null){
			return;
		}
		foreach( GameObject obj in m_Instance ){
			Destroy( obj );
		}
		// With the array cleared, Hide, Show and DestorySDUnit do nothing until the next factory
		// call.
		m_Instance = null;
	}
	
	public static void HideSDUnit(){
		if(m_Instance==null){
			return;
		}
		foreach( GameObject obj in m_Instance ){
			obj.SetActive( false );
		}
	}

	public static void ShowSDUnit(){
		if(m_Instance==null){
			return;
		}
		foreach( GameObject obj in m_Instance ){
			obj.SetActive( true );
		}
	}

	void Awake() {
		// Awake runs inside Instantiate, before the factories assign OriginObj, so this does not
		// erase their value.
		m_OriginObj = null;
	}

	void Update() {
		if( m_invalidate ) {
			m_invalidate = false;
			DrawCharSD();
		}
	}


	void DrawCharSD( ) {
		
		// Children are removed from the back so indices stay valid. Detaching each child first
		// takes it out of the hierarchy at once, because Destroy is deferred.
		for( int i = transform.childCount - 1; i >= 0; i-- ) {
			Transform child = transform.GetChild( i );
			
			child.parent = null;
			
			if( Application.isPlaying ) {
				Destroy( child.gameObject );
			} else {
				DestroyImmediate( child.gameObject );
			}
		}
		
		// A null unit leaves the object empty after clearing.
		if( this.m_unit == null ) {
			return;
		}

		GameObject prefab = MstUnit.FindByCode(this.m_unit.Code).GetUICharacterPrefab();
		UnityEngine.Object item = GameObject.Instantiate( prefab );
		Transform rt = ( item as GameObject ).transform;
		
		rt.parent = transform;
		rt.localScale = Vector3.one;
		rt.localPosition = Vector3.zero;

		//SE再生、アニメーション、イラスト変更などのボタンイベント用
		UICharacterMain characterMain = ( item as GameObject ).GetComponent<UICharacterMain>();
		// The character forwards its presses to OnPress.
		characterMain.OnPressFunc = OnPress;

		//平常時の武器の変更
		if(this.m_unit.Weapon != null){
			characterMain.ChangeWeapon(this.m_unit.Weapon.Code);
		}
		

		//Default/Diffuseにするとキャラの一つ手前に立体感が出てしまうのでSprite/DefaultをつけてZ情報を変更
		Shader spriteDefault = Shader.Find ("Sprites/Default");
		SpriteRenderer[] spritelist;
		spritelist = ( item as GameObject ).GetComponentsInChildren<SpriteRenderer>();
		foreach (var sprite in spritelist) {
			sprite.material.shader = spriteDefault;
		}
		
	}
	
	public void OnPress( bool isDown ){

		Debug.Log("*** OnPress");
		
		// Presses are ignored entirely while events are disabled or the tutorial is unfinished.
		if( disableEvent ) {
			return;
		}

		if( TutorialProgress.IsFinished == false ) {
			return;
		}
		
		if( isDown ) {
			
			// A release within 0.3 seconds stops the wait before the detail opens.
			m_waitingProc = WaitForPress();
			StartCoroutine( m_waitingProc );
			
		} else {

			if( null != m_waitingProc ) {
				StopCoroutine( m_waitingProc );
			}

			// The origin object is notified on every release, whether or not the detail opened.
			if( null != m_OriginObj ) {
				m_OriginObj.SendMessage( "OnSDUnitPressRelease", this.gameObject );
			}
			
		}
	}
	
	IEnumerator WaitForPress() {

		yield return new WaitForSeconds( 0.3f );

		// The camera is optional; it is turned off while the detail is open and turned back on in
		// the detail's callback.
		if( null != m_DetailDispOff ){
			m_DetailDispOff.enabled = false;
		}

		CommonUIMain.ShowCharacterDetail( gameObject, m_unit, m_lockdisp, m_buttondisp, m_evolutiondisp, () => {

			if( null != m_DetailDispOff ){
				m_DetailDispOff.enabled = true;
			}
		});

		yield break;
	}

}
