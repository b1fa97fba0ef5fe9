/*
 * Reads MessagePack files into typed objects and builds NGUI debug tables by cloning named
 * template objects in the scene and filling their labels through reflection. Each generated object
 * gets a composed name, and later passes find it again with GameObject.Find under that name. So
 * the clone, fill, layout and border passes must run in this order, and each generated name must
 * be unique in the scene. Index formats numbers as four-digit strings for naming.
 */
using UnityEngine;
using System;
using System.IO;
using System.Reflection;

public static class DebugAPI
{

    /// <summary>
    /// 通信ファイルを読み込み（Byte型の配列へ変換）
    /// </summary>
    public static T ReadAPIFileData<T>( string filePath )
    {
        // FileMode.Open requires the file to exist; its whole length is taken as the array size
        // for a single read.
        FileStream fs = new FileStream(filePath, System.IO.FileMode.Open);

        //ロードサイズを取る
        int bytesize = (int)fs.Length;
        //読み込んだファイルを格納するための空配列を取る
        byte[] bytes = new byte[bytesize];
        //fsで取得したファイルデータをByte型の配列BYTESに格納する
        fs.Read(bytes, 0, bytesize);
        //閉じる
        fs.Close();

        // The bytes are unpacked as T by MsgPack's ObjectPacker, so the file's contents must match
        // the shape of T.
        MsgPack.ObjectPacker op = new MsgPack.ObjectPacker(true);
        return op.Unpack<T>(bytes, 0, bytesize);
    }

    //GameObjectを複製
    public static void InstantiateWithName(String findName, String newName)
    {
        // GameObject.Find only sees active objects, so the template named findName must be active;
        // the clone is renamed so callers can look it up by newName right after.
        GameObject work = GameObject.Find(findName) as GameObject;
        GameObject clone = GameObject.Instantiate(work) as GameObject;
        clone.name = newName;
    }

    //テーブルビュー
    public static void TableView<T>( Type t, MemberInfo[] mInfo, T[] data, int listSize, String createTable, String sourceTable, String sourcePropertyLabel, String sourceValueLabel, GameObject scrollView = null )
    {
        int propertyCount = 0;
        int propertyCountMax = 0;
        // Creates one table per data row, named createTable_0, createTable_1 and so on, optionally
        // under scrollView, all placed at the same local position.
        for (int i = 0; i < listSize; i++)
        {
            DebugAPI.InstantiateWithName(sourceTable, createTable + "_" + Convert.ToString(i));
            GameObject logTable = GameObject.Find(createTable + "_" + Convert.ToString(i));

            if (scrollView != null)
            {
                logTable.transform.parent = scrollView.transform;
            }
            logTable.transform.localScale = new Vector3(1f, 1f, 1f);

            logTable.transform.localPosition = new Vector3(-375f, 250f, 0f);
        }

        //テーブルのPropertyに対応したLabelを表示
        for (int i2 = 0; i2 < mInfo.Length; i2++)
        {
            // Only property members produce labels. propertyCountMax counts the properties handled
            // so far and becomes the column index k, while propertyCount runs over rows m and is
            // reset after each property. Example: 2 rows and properties A, B give
            // PropertyLabel_0_0, PropertyLabel_1_0, PropertyLabel_0_1, PropertyLabel_1_1, each
            // parented to table createTable_m.
            if (mInfo[i2].MemberType == System.Reflection.MemberTypes.Property)
            {
                for (int m = 0; m < listSize; m++)
                {
                    GameObject logTable = GameObject.Find(createTable + "_" + Convert.ToString(propertyCount));

                    DebugAPI.InstantiateWithName(sourcePropertyLabel, "PropertyLabel_" + Convert.ToString(propertyCount) + "_" + Convert.ToString(propertyCountMax));
                    GameObject propertyLabel = GameObject.Find("PropertyLabel_" + Convert.ToString(propertyCount) + "_" + Convert.ToString(propertyCountMax));
                    UILabel propertyLabelSet = propertyLabel.GetComponent<UILabel>();
                    propertyLabelSet.text = mInfo[i2].Name + ":";

                    propertyLabel.transform.parent = logTable.transform;
                    propertyLabel.transform.localScale = new Vector3(1f, 1f, 1f);

                    //取得したと必要とされるPropertyのValueを変数に代入
                    PropertyInfo property = t.GetProperty(mInfo[i2].Name);
                    // The value is read by the member's name from type t, so t must declare a
                    // public property of that name and data must hold at least listSize elements;
                    // a null value is shown as the text NULL.
                    object value = property.GetValue(data[m], null);

                    DebugAPI.InstantiateWithName(sourceValueLabel, "ListLabel_" + Convert.ToString(propertyCount) + "_" + Convert.ToString(propertyCountMax));

                    GameObject listLabel = GameObject.Find("ListLabel_" + Convert.ToString(propertyCount) + "_" + Convert.ToString(propertyCountMax));
                    UILabel listLabelSet = listLabel.GetComponent<UILabel>();
                    listLabelSet.text = value != null ? Convert.ToString(value) : "NULL";

                    listLabel.transform.parent = logTable.transform;
                    listLabel.transform.localScale = new Vector3(1f, 1f, 1f);
                    propertyCount++;
                }
                propertyCountMax++;
                propertyCount = 0;
            }
        }

        // With two columns, UITable places each property label next to its value label, because
        // they were parented in that alternating order.
        for (int j = 0; j < listSize; j++)
        {
            GameObject logTable = GameObject.Find(createTable + "_" + Convert.ToString(j));

            UITable tableComp = logTable.GetComponent<UITable>();
            tableComp.columns = 2;
            tableComp.Reposition();
        }

        //最大値に合わせてボーダーを調整
        for (int p = 0; p < listSize; p++)
        {
            // Each label's child named Sprite is its background; both backgrounds take the value
            // label's height, so a multi-line value and its name stay the same height in one row.
            for (int m = 0; m < propertyCountMax; m++)
            {
                GameObject listLabel = GameObject.Find("ListLabel_" + Convert.ToString(p) + "_" + Convert.ToString(m));
                UIWidget listLabelSize = listLabel.GetComponent<UIWidget>();
                GameObject listLabelBG = listLabel.transform.Find("Sprite").gameObject;
                listLabelBG.GetComponent<UIWidget>().height = listLabelSize.height;

                GameObject propertyLabel = GameObject.Find("PropertyLabel_" + Convert.ToString(p) + "_" + Convert.ToString(m));
                GameObject propertyLabelBG = propertyLabel.transform.Find("Sprite").gameObject;
                propertyLabelBG.GetComponent<UIWidget>().height = listLabelSize.height;
            }
        }

        // Starts at 1, so only createTable_0 stays active and the other row tables are hidden.
        for (int i = 1; i < listSize; i++)
        {
            GameObject listHeader = GameObject.Find(createTable + "_" + Convert.ToString(i));
            listHeader.SetActive(false);
        }
    }

    //テーブルビュー
    public static void TableView<T>( Type t, MemberInfo[] mInfo, T data, String table, String sourcePropertyLabel, String sourceValueLabel, GameObject scrollView = null )
    {
        // Same steps for one object placed in an existing table named table. Labels are named
        // PropertyLabel_k and ListLabel_k, where k counts properties only, so propertyCount ends
        // as the number of properties and bounds the border pass.
        int propertyCount = 0;

        GameObject logTable = GameObject.Find(table);

        if (scrollView != null)
        {
            logTable.transform.parent = scrollView.transform;
        }
        logTable.transform.localScale = new Vector3(1f, 1f, 1f);
        logTable.transform.localPosition = new Vector3(-375f, 250f, 0f);

        //テーブルのPropertyに対応したLabelを表示
        for (int i2 = 0; i2 < mInfo.Length; i2++)
        {
            if (mInfo[i2].MemberType == System.Reflection.MemberTypes.Property)
            {

                DebugAPI.InstantiateWithName(sourcePropertyLabel, "PropertyLabel_" + Convert.ToString(propertyCount));
                GameObject propertyLabel = GameObject.Find("PropertyLabel_" + Convert.ToString(propertyCount));
                UILabel propertyLabelSet = propertyLabel.GetComponent<UILabel>();
                propertyLabelSet.text = mInfo[i2].Name + ":";

                propertyLabel.transform.parent = logTable.transform;
                propertyLabel.transform.localScale = new Vector3(1f, 1f, 1f);

                //取得したと必要とされるPropertyのValueを変数に代入
                PropertyInfo property = t.GetProperty(mInfo[i2].Name);
                object value = property.GetValue(data, null);

                DebugAPI.InstantiateWithName(sourceValueLabel, "ListLabel_" + Convert.ToString(propertyCount));

                GameObject listLabel = GameObject.Find("ListLabel_" + Convert.ToString(propertyCount));
                UILabel listLabelSet = listLabel.GetComponent<UILabel>();
                listLabelSet.text = value != null ? Convert.ToString(value) : "NULL";

                listLabel.transform.parent = logTable.transform;
                listLabel.transform.localScale = new Vector3(1f, 1f, 1f);
                propertyCount++;

            }
        }
        UITable tableComp = logTable.GetComponent<UITable>();
        tableComp.columns = 2;
        tableComp.Reposition();



        //最大値に合わせてボーダーを調整
        for (int p = 0; p < propertyCount; p++)
        {
            GameObject listLabel = GameObject.Find("ListLabel_" + Convert.ToString(p));
            UIWidget listLabelSize = listLabel.GetComponent<UIWidget>();
            GameObject listLabelBG = listLabel.transform.Find("Sprite").gameObject;
            listLabelBG.GetComponent<UIWidget>().height = listLabelSize.height;

            GameObject propertyLabel = GameObject.Find("PropertyLabel_" + Convert.ToString(p));
            GameObject propertyLabelBG = propertyLabel.transform.Find("Sprite").gameObject;
            propertyLabelBG.GetComponent<UIWidget>().height = listLabelSize.height;
        }

    }

    //数字の足りない分を補って文字列に変換
    public static String Index(int index)
    {
        // Pads to four digits: 7 gives 0007, 42 gives 0042, 999 gives 0999, and 12345 stays 12345;
        // a negative value takes the first branch, so -5 gives 000-5.
        String stockName = (index < 10) ? "000" + (index.ToString()) :
                                        (index < 100) ? "00" + (index.ToString()) :
                                        (index < 1000) ? "0" + (index.ToString()) :
                                        (String)(index.ToString());
        return stockName;
    }
}
