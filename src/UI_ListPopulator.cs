/*
 * Fills a list UI from a list of Hashtables by cloning a template row once per entry. SetupPrefab
 * runs on Awake and again before each fill. It reparents the template under the UI manager's
 * temporary parent, deactivates it, and records each lookup's child path inside the template, so
 * the same path can be found on every clone. SetListData then clears this object's children,
 * instantiates the template for each row and routes each value whose key matches a lookup id to
 * the matching child. Values are applied by type: a string becomes label text, or an image
 * download if it looks like a URL; a sprite goes to a SpriteRenderer; a bool sets the child's
 * visibility.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class UI_ListPopulator : MonoBehaviour
{
    [System.Serializable]
    public class ListItemLookup
    {
        /// <summary>
        /// Must be the template or a descendant of it, since its path is measured from the template
        /// root.
        /// </summary>
        public GameObject objectLink;
        public string id = string.Empty;

        [System.NonSerialized]
        public string objectPath = string.Empty;
    }

    public GameObject prefabItem;
    public ListItemLookup[] itemLookup = null;
    public string itemNamePrefix = string.Empty;
    System.Collections.Generic.List<System.Collections.Hashtable> itemData;

    void Awake()
    {
        SetupPrefab();
    }

    /// <summary>
    /// The clone is spawned unparented, then attached to this object without keeping its world
    /// position and given unit scale, so every row sits in the list's own space.
    /// </summary>
    private GameObject AddChild(GameObject prefab)
    {
        GameObject item = Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
        item.transform.SetParent(transform, false);
        item.transform.localScale = Vector3.one;
        return item;
    }

    void SetupPrefab()
    {
        UIManager uiManager = UIManager.Instance();
        if(!uiManager)
        {
            Debug.LogError("Couldn't find ui manager!");
            return;
        }

        // The template is deactivated here, so activeSelf is false on later calls and the path
        // building runs only once per template.
        if (prefabItem && prefabItem.activeSelf)
        {
            prefabItem.transform.SetParent(uiManager.tempObjectParent, false);
            prefabItem.SetActive(false);
            // build a path for each object link given the location in the prefab
            Transform trans = prefabItem.transform;
            foreach (ListItemLookup link in itemLookup)
            {
                if (link.objectLink && link.objectLink.transform.IsChildOf(trans))
                {
                    Transform parent = link.objectLink.transform.parent;
                    string path = link.objectLink.name;
                    // Climbs from the link up to the template and prepends each parent name. For
                    // example Icon under Content under the template gives "Content/Icon".
                    while (parent != trans)
                    {
                        path = parent.name + "/" + path;
                        parent = parent.parent;
                    }
                    link.objectPath = path;
                }
                else
                {
                    Debug.Log("itemLookup in ListPopulator wasn't a child of list object!");
                }
            }
        }
    }

    public void Clear()
    {
        if (!prefabItem)
        {
            Debug.Log("No prefab item set for list populator " + gameObject.name);
            return;
        }

        UIManager.DeleteAllChildren(gameObject);
    }

    public void SetListData(System.Collections.Generic.List<System.Collections.Hashtable> Data)
    {
        if(!prefabItem)
        {
            Debug.LogError("No prefab item set for list populator " + gameObject.name);
            return;
        }
        SetupPrefab();

        // The template has already been moved off this object, so clearing the children removes
        // only previous rows.
        UIManager.DeleteAllChildren(gameObject);

        itemData = Data;
        int i = 0;
        foreach (System.Collections.Hashtable data in itemData)
        {
            GameObject item = AddChild(prefabItem);
            item.SetActive(true);
            // Rows are named with the prefix plus their zero-based index, for example "Row0",
            // "Row1".
            item.name = itemNamePrefix + i;
            for (int k = 0; k < itemLookup.Length; k++)
            {
                string key = itemLookup[k].id;
                // Keys with no lookup are ignored, and lookups whose key is missing leave that
                // child as the template had it.
                if (data.ContainsKey(key))
                {
                    object value = data[key];
                    Transform child = item.transform.Find(itemLookup[k].objectPath);
                    if (child)
                    {
                        AssignDataToListItemInstance(child.gameObject, value);
                    }
                    else
                    {
                        Debug.Log("error: couldn't find child item for list instance called " + itemLookup[k].objectPath);
                    }
                }
            }
            SetupSpecialKeys(data, item);
            i++;
        }
    }

    private void SetupSpecialKeys(System.Collections.Hashtable itemData, GameObject item)
    {
        if (itemData.ContainsKey("OnClick"))
        {
            
        }
    }

    private void AssignDataToListItemInstance(GameObject objectInstance, System.Object data)
    {
        if (data is string)
        {
            string dataString = (data as string);
            // Any string containing "http:" or "https:" anywhere is treated as a URL and
            // downloaded into a RawImage instead of being shown as text.
            if (dataString.Contains("http:") || dataString.Contains("https:"))
            {
                StartCoroutine(FetchRemoteData(objectInstance, dataString));
            }
            else
            {
                Text label = objectInstance.GetComponent<Text>();
                if (label)
                {
                    label.text = data.ToString();
                }
            }
        }
        else if (data is Sprite)
        {
            SpriteRenderer sr = objectInstance.GetComponent<SpriteRenderer>();
            if (sr)
            {
                sr.sprite = (data as Sprite);
            }

        }
        else if (data is bool)
        {
            objectInstance.SetActive((bool)data);
        }
        else
        {
            Debug.LogWarning("Couldn't set list item data: " + objectInstance.name + " data: " + data.ToString());
        }

    }

    IEnumerator FetchRemoteData(GameObject widgetObj, string dataURL)
    {
        using WWW www = new WWW(dataURL);
        yield return www;
        // The row can be destroyed while the download runs, for example by a later SetListData;
        // Unity's null check catches that case.
        if(widgetObj == null)
        {
            Debug.Log("Tried to fetch remote data with null object");
            yield break;
        }

        if (www.error == null)
        {
            RawImage img = widgetObj.GetComponent<RawImage>();
            if (img)
            {
                img.texture = www.texture;
            }
        }
        else
        {
            Debug.Log("Couldn't find remote data at: " + dataURL);
        }
    }

}
