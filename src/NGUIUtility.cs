/*
 * Extension helpers for NGUI depth ordering. GetMaxPanelDepth scans every UIPanel in the scene.
 * MoveToTop uses that maximum to lift a panel above all the others and shifts its child panels by
 * the same amount. AddDepth and AdjustUIDepth offset the widget depths under a GameObject.
 */
using UnityEngine;
using Belrador.System.Exception;

/// <summary>
/// NGUI系の拡張メソッドを入れるための静的クラス
/// </summary>
public static class NGUIUtility {
	/// <summary>
	/// シーン上に配置されているパネルのDepthから最大値を取得
	/// </summary>
	/// <returns>最大値 もし、パネルがなければ0が返る</returns>
	public static int GetMaxPanelDepth() {
		// Because the search starts at 0, an empty scene, or one where every panel depth is
		// negative, yields 0.
		int maxPanelDepth = 0;
        UIPanel[] panels = GameObject.FindObjectsOfType<UIPanel>();
		foreach ( UIPanel p in panels ) {
			if ( maxPanelDepth < p.depth ) {
				maxPanelDepth = p.depth;
			}
		}
		return maxPanelDepth;
	}

	/// <summary>
	/// 指定したGameObjectを一番上に引っ張ってくる
	/// </summary>
	/// <param name="go">対象のGameObject</param>
	public static int MoveToTop( this GameObject go ) {
		UIPanel parent = go.GetComponent<UIPanel>();
		if ( parent == null ) {
			parent = go.GetComponentInParent<UIPanel>();
			if ( parent == null ) {
				throw new ApplicationError( "UIPanel not found." );
			}
		}

		int maxPanelDepth = GetMaxPanelDepth();
		int orgDepth      = parent.depth;
		parent.depth = maxPanelDepth + 1;

		// This is the offset that moved the parent. For example, a maximum of 10 and an original
		// depth of 4 give add 7. A child at depth 5 then goes to 12 and stays above the parent at
		// 11.
		int add = maxPanelDepth - orgDepth + 1;
		foreach ( UIPanel p in parent.gameObject.GetComponentsInChildren<UIPanel>() ) {
			// GetComponentsInChildren also returns the parent panel itself, and that panel already
			// has its new depth.
			if ( p == parent ) continue;
			
			Debug.Log( "%%% original Depth: " + p.depth + " + add: " + add );
			p.depth = p.depth + add;
		}

		return parent.depth;
	}

	/// <summary>
	/// ターゲットをUIRootまで広げる
	/// </summary>
	/// <param name="target">広げたいウィジェットまたはパネル</param>
	public static void ExpandScreenSize( UIRect target ) {
		UIRoot parent = target.gameObject.GetComponentInParent<UIRoot>();
		// Zero offsets on all four sides stretch the target to the bounds of the enclosing UIRoot.
		target.SetAnchor( parent.gameObject, 0, 0, 0, 0 );
	}

	/// <summary>
	/// 指定したGameObjectのUIControlを取得し、全てのオブジェクトの深度を足し算する
	/// </summary>
	/// <param name="target">オブジェクト</param>
	/// <param name="addition">足す深度</param>
	public static void AddDepth( this GameObject target, int addition ) {
		// The true argument also picks up widgets on inactive children.
		UIWidget[] uiWidgets = target.GetComponentsInChildren<UIWidget>( true );
		foreach( UIWidget ui in uiWidgets ) {
			ui.depth += addition;
		}
	}

	/// <summary>
	/// ダイアログボックスをオープンしてから呼び出してください
	/// NGUIのDepth.固定値では描画順が狂うので、GameObjectを基準に深度調整する。
	/// </summary>
	/// <param name="self">自分自身のGameObject</param>
	/// <param name="adjuster">基準となるGameObject</param>
	public static void AdjustUIDepth( this GameObject self, GameObject adjuster ) {
		UIWidget parentUIWidget = adjuster.GetComponent<UIWidget>();
		// The adjuster's depth is added rather than assigned, so the relative order under self is
		// kept. For example, an adjuster depth of 50 turns child depths 1 and 2 into 51 and 52.
		int adjustment = parentUIWidget.depth;
		UIWidget[] uiWidgets = self.GetComponentsInChildren<UIWidget>( true );
		foreach( UIWidget ui in uiWidgets ) {
			ui.depth += adjustment;
		}
	}

	public static void AdjustUIDepth2( this UIWidget self ) {
	}
}
