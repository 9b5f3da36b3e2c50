/*
 * Shop entry for one player skin. Unlocking swaps the icon sprite and stores 1 under the item's ID
 * in PlayerPrefs. Selecting an unlocked skin highlights it, hands a new copy of the prefab to the
 * player and saves the skin index.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Item_Skin : MonoBehaviour 
{
    #region VARIABLES

    [Space(10)] 
    [SerializeField] string ID;
    [SerializeField] int index;
    [SerializeField] int price;
    [SerializeField] bool unlocked;
    [SerializeField] GameObject _prefab;

    [Space(10)]
    [SerializeField] Image outline;
    [SerializeField] Image icon;
    [SerializeField] Image back_circle;
    [SerializeField] RectTransform content_rect;
    [SerializeField] GameObject more_info_content;

    [Space(10)]
    [SerializeField] Sprite locked_sprite;
    [SerializeField] Sprite unlocked_sprite;

    #endregion

    ///////////////// ////////////// /////////
    //                  ** Main Functions **

    public void Select()
    {
        if (!unlocked) return;

        outline.enabled = true;
        content_rect.localScale = Vector3.one * 1.15f;

        // Select keeps no selection flag and does not toggle, so each call creates a fresh
        // instance of _prefab, even when the same skin is pressed twice.
        GameObject g = Instantiate(_prefab);
        Player.instance.Set_SKIN(g);
        Local_Settings.instance.SetCurrentSkinIndex(index);
    }

    public void DeSelect()
    {
        outline.enabled = false;
        content_rect.localScale = Vector3.one;
    }

    public void Unlock()
    {
        if (unlocked) return; 
        unlocked = true;

        icon.sprite = unlocked_sprite;
        PlayerPrefs.SetInt(ID, 1);

        if (more_info_content != null)
        {
            more_info_content.SetActive(false);
        }
    }

    /// <summary>
    /// Only the value 1 changes anything. Load_Data can unlock an item but never locks one, so an
    /// item unlocked in the Inspector stays unlocked.
    /// </summary>
    public void Load_Data(int unlock_data)
    {
        if (unlock_data == 1) Unlock();
    }

    /////////////// ///////////// ///////

    //                      Get/Set 

    public string GetID() { return ID; }
    public int Get_INDEX() { return index; } 
    public bool Is_UnLocked() { return unlocked; }
}
