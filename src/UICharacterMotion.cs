/*
 * Motion subclass that lists the main character's motion ids and plays subcharacter motions by
 * name.
 */
using UnityEngine;

public class UICharacterMotion : Motion
{
	// =========== 型宣言 ===========
	public enum MOTION : int
	{
		STANDBY=0,			// 待機
		KNEE,				// 土下座
		VICTORY,			// 勝利
		MAX
	}

	public enum SUBCHARACTER : int
	{
		STANDBY=0,
		WALK,
		DOWN,
		SLEEP,
		FUN,
		ANGRY,
		SAD,
		DOYA,
		PULL,
		BOW,
		MAX
	}
	
	// ========== Private変数 =========
	private static string[] SubcharacterMotionName = {"Standby", "Walk", "Down", "Sleep",
													  "Fun", "Angry", "Sad", "Doya", "Pull", "Bow" };
	/// <summary>
	/// モーション再生関数
	/// </summary>
    public void SubCharacterMotionPaly(int num)
    {
        // num is a SUBCHARACTER value from 0 to 9; the name array follows the enum order.
        MotionPlay(SubcharacterMotionName[num], false);
    }
	
}
