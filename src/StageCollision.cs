/*
 * While an object tagged CharacterUnit and named MainData stays inside this trigger, each physics
 * step sends SetScrollStop or SetGoal to the parent StageMain's object, depending on whether this
 * collider is named coli_scrollstop or coli_goal.
 */
using UnityEngine;

/// <summary>
/// 当たり判定の文字列
/// </summary>
public class StageCollision : MonoBehaviour {

	//当たり判定の名前
	private string m_Str;
	//当たり判定の名前
	private string m_ComStr;

	void Awake () {
		m_ComStr = "CharacterUnit";
		m_Str = "MainData";
	}

	void OnTriggerStay(Collider other)
	{
		//当たり判定があったら
		if( other.CompareTag(m_ComStr) )
		{
			//当たり判定があったレイヤーがセットされたレイヤーと同じだったら
			if(m_Str.Equals(other.name))
			{
				//名前がスクロールストップだったら
				if(gameObject.name.Equals("coli_scrollstop"))
				{
					//ステージメインにスクロールストップのメッセージを送る
					gameObject.GetComponentInParent<StageMain>().SendMessage("SetScrollStop");
				}
				//名前がゴールだったら
				if(gameObject.name.Equals("coli_goal"))
				{
					//ステージメインにゴールのメッセージを送る
					gameObject.GetComponentInParent<StageMain>().SendMessage("SetGoal");
				}
			}
		}
	}
}
