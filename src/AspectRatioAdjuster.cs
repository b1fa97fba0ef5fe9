using UnityEngine;

/// <summary>
/// アプリケーションが想定する画面サイズ
/// </summary>
/// <remarks>現在はiPhone5</remarks>
public class AspectRatioAdjuster : MonoBehaviour
{
  private void Awake()
  {
    Camera camera = gameObject.GetComponentInChildren<Camera>();
    // Reference ratio is height over width of the 1136x640 landscape screen, about 0.5634.
    float baseAspect = 640.0f / 1136.0f;
    // Also height over width, so a 1136x640 screen equals baseAspect and is left as it is.
    float nowAspect  = (float) Screen.height / (float) Screen.width;
    float adjustAspect = -1;

    Debug.Log(string.Format("base aspect:{0}", baseAspect));
    Debug.Log(string.Format("Screen height:{0}", Screen.height));
    Debug.Log(string.Format("Screen width:{0}", Screen.width));
    Debug.Log(string.Format("now aspect:{0}", nowAspect));

    if (baseAspect != nowAspect) {
      if (nowAspect < baseAspect) {
        Debug.Log("*** adjust camera view width");
        adjustAspect = nowAspect / baseAspect;
        // Pillarbox: with a ratio of 0.5 against 0.5634 the width is about 0.887 of the screen and
        // centred, leaving about 0.056 on each side.
        camera.rect = new Rect((1.0f - adjustAspect) * 0.5f, 0, adjustAspect, 1);
      } else {
        Debug.Log("*** adjust camera view width");
        adjustAspect = baseAspect / nowAspect;
        // Letterbox: the viewport keeps full width and is centred vertically by half the leftover
        // height.
        camera.rect = new Rect(0, (1.0f - adjustAspect) * 0.5f, 1, adjustAspect);
      }
    }
    // Runs once; removing the component keeps it from adjusting the camera again.
    Destroy(this);
  }
}
