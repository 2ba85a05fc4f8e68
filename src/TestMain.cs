/*
 * Builds 50 randomly named items and drives a UIWarpContent from them. Init receives the item
 * count, and onInitializeItem fills each row's Text and wires its Add and Sub buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TestMain : MonoBehaviour {
    public class Item{
        string name;

        public Item(string name) {
            this.name = name;
        }
        public string Name() {
            return name;
        }
        public void destroy() {
            name = null;
        }
    }
    List<Item> listItem;
    UIWarpContent warpContent;
    void Start () {
        listItem = new List<Item> ();
        for (int i = 0; i < 50; i++){
            // Random.Range with integer arguments excludes the upper bound, so the names end in
            // 1–999.
            listItem.Add(new Item("测试:"+Random.Range(1,1000)));
        }
        warpContent = gameObject.transform.GetComponentInChildren<UIWarpContent> ();
        // The callback must be assigned before Init so that rows created by Init get filled.
        warpContent.onInitializeItem = onInitializeItem;

        warpContent.Init (listItem.Count);
    }

    void onInitializeItem(GameObject go, int dataIndex){
        Text text = go.transform.Find("Text").GetComponent<Text>();
        text.text = "i:"+dataIndex+"_N:"+listItem[dataIndex].Name();

        Button add = go.transform.Find("Add").GetComponent<Button>();
        // Rows are rebound to different indices, so old listeners are cleared before new ones
        // capture this dataIndex.
        add.onClick.RemoveAllListeners();
        add.onClick.AddListener(() => {
            // The list and the view are changed at the same index, keeping the items aligned with
            // the rows.
            listItem.Insert(dataIndex+1, new Item("Insert"+Random.Range(1,1000)));
            warpContent.AddItem(dataIndex+1);
        });

        Button sub = go.transform.Find("Sub").GetComponent<Button>();
        sub.onClick.RemoveAllListeners();
        sub.onClick.AddListener(() => {
            // Removes the item at the index captured when the row was last bound.
            listItem.RemoveAt(dataIndex);
            warpContent.DelItem(dataIndex);
        });
    }
}
