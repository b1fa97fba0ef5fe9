/*
 * Registers itself with BattleMain and can move itself onto a character unit, replacing that
 * unit's own Face child.
 */
using UnityEngine;

public class FaceIcon : MonoBehaviour {
	// Use this for initialization
	void Start () {
        GameObject obj = GameObject.Find("BattleMain");
        FaceIcon test = GetComponentInParent<FaceIcon>();
        obj.SendMessage("SetFaceIcon", test);
	}
	
    public void ChangeObject(int no)
    {
        // For example, no = 2 looks up "CharacterUnit2"; if that object is missing, the next line
        // throws.
        string ConvPath = string.Format("CharacterUnit{0}", no);
        GameObject obj = GameObject.Find(ConvPath);
        transform.parent = obj.transform;
        transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        transform.localEulerAngles = new Vector3( 0.0f, 0.0f, 0.0f);
        Destroy(obj.transform.FindChild("Face").gameObject);
    }
}
