using UnityEngine;

/// <summary>
/// Empty behaviour, inactive by default.
/// </summary>
[DefaultInactive]
public class RaidRankingReward : MonoBehaviour {
  // Use this for initialization
  void Start () {
  
  }
  
  // Update is called once per frame
  void Update () {
  
  }
}
