/*
 * Shows the prize list of a box gacha. SetStart opens the panel, hides the shared UI and asks the
 * server for the prize list of a code. On success it merges the per-slot entries into one
 * GachaList row per prize type and code, counting all slots and the unobtained ones. It then
 * rebuilds the grid from those rows and resets the OK button and scroll view. On failure, and in
 * OnClose, the panel hides and the shared UI returns.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Belrador.System.API;

public class BoxContent : MonoBehaviour
{

	[SerializeField]
	private UIGrid m_grid = null;

	[SerializeField]
	private GameObject m_listItemPrefab = null;

	[SerializeField]
	private GameObject m_OkButton = null;

	[SerializeField]
	private UIScrollView m_View = null;

	private GachaList[] m_GachaList;

	public void SetStart(string code) {

		gameObject.SetActive (true);
		CommonUIMain.Instance.HideCommonUI (true, true, true, true);
		// Neither callback runs before this call is made, and the panel stays active with shared
		// UI hidden until one fires.
		Server.Instance.GachasBoxPrizeList (code, (GachasBoxPrizeListResponse res) => {
			List<GachaList> itemList = new List<GachaList>();

			bool flg = false;
			// Each response entry is one prize slot; for example three entries of type 2 with code
			// "a", one of them obtained, merge into one row with Max 3 and Num 2.
			foreach (GachasBoxPrizeListResponse.BoxGachaPrizeInfo gachaPrize in res.Data) {
				flg = false;
				// The linear search keeps rows in order of first appearance.
				for (int ii = 0; ii<itemList.Count; ii++) {
					if(gachaPrize.PrizeType == itemList[ii].Prize_type && gachaPrize.PrizeCode.Equals(itemList[ii].Prize_code)) {
						itemList[ii].Max++;
						if(!gachaPrize.Obtain) {
							itemList[ii].Num++;
						}
						flg = true;
						break;
					}
				}
				// Num keeps its default 0 when the first entry seen for a prize is already
				// obtained.
				if(!flg) {
					GachaList gachalist = new GachaList();
					gachalist.Prize_type = gachaPrize.PrizeType;
					gachalist.Prize_code = gachaPrize.PrizeCode;
					if(!gachaPrize.Obtain) {
						gachalist.Num = 1;
					}
					gachalist.Max = 1;
					itemList.Add(gachalist);
				}
			}

			SetGachaList(itemList);

			m_OkButton.SetActive(true);
			m_View.UpdateScrollbars ();
			// Scrolls back to the start after the new rows change the content size.
			m_View.SetDragAmount (0f, 0f, false);
		}, () => {
			gameObject.SetActive (false);
			CommonUIMain.Instance.ShowCommonUI (true, true, true, false);
		});
	}

    /// <summary>
    /// Max counts the prize's slots in the box; Num counts those not yet obtained.
    /// </summary>
    public class GachaList{

        private int m_PrizeType;
        private String m_PrizeCode;
        private int m_Num;
        private int m_Max;

        public int Prize_type {
            get {
                return m_PrizeType;
            }
            set {
                m_PrizeType = value;
            }
        }

        public string Prize_code {
            get {
                return m_PrizeCode;
            }
            set {
                m_PrizeCode = value;
            }
        }

        public int Num {
            get {
                return m_Num;
            }
            set {
                m_Num = value;
            }
        }

        public int Max {
            get {
                return m_Max;
            }
            set {
                m_Max = value;
            }
        }

        public override string ToString()
        {
            return string.Format("[GachaList: m_PrizeType={0}, m_PrizeCode={1}, m_Num={2}, m_Max={3}]", m_PrizeType, m_PrizeCode, m_Num, m_Max);
        }

    }

	private void SetGachaList(List<GachaList> list)
	{
		ClearGachaList();
		for (int i = 0; i < list.Count; i++) {
			AddFriend(list[i]);
		}
	}

	private void ClearGachaList()
	{
		foreach(var obj in m_grid.GetChildList()) {
			// Destroy only takes effect at the end of the frame, so unparenting first keeps the
			// dying rows out of the grid's next Reposition.
			obj.parent = null;
			GameObject.Destroy (obj.gameObject);
		}
	}

	private void AddFriend(GachaList list)
	{
		var obj = (GameObject)GameObject.Instantiate (m_listItemPrefab);
		m_grid.AddChild (obj.transform);

		// Resets scale after parenting so the row keeps the prefab's size under the grid.
		obj.transform.localScale = Vector3.one;
		var comp = obj.GetComponent<BoxGachaList> ();
		comp.SetData (list);

		// Repositions after each row is added, so layout work grows with the row count.
		m_grid.Reposition ();
	}

	public void OnClose()
	{
		ClearGachaList ();
		gameObject.SetActive (false);
		CommonUIMain.Instance.ShowCommonUI (true, true, true, false);
		// Hidden again so it only appears once a list has loaded.
		m_OkButton.SetActive (false);
	}
}
