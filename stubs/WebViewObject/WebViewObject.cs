// Stand-in for unity-webview's WebViewObject: there is no browser here; the game only adds, finds and hides it.
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
}
