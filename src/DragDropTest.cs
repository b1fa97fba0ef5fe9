/*
 * Test component that logs drag end and fills a label with multi-line text.
 */
using UnityEngine;

public class DragDropTest : MonoBehaviour
{
    public UILabel m_label;

    private void OnDragEnd()
    {
        Debug.Log("DragEnd");
    }

    public void SetNewText()
    {
        m_label.text = "test1\ntest222222222222222222222222222222222\ntest33333333333333333333333333333333\ntest44444444444444444444444444444444\n";
    }
}
