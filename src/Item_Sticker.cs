/*
 * Shop entry for one sticker, switched on and off like a toggle. Each change goes to
 * Effect_Manager.Set_AllowedSticker under the item's index. It is also saved through
 * Local_Settings.SetStickerState as a string whose first character is the unlock flag and third
 * the selection flag. Load_Data reads such a string back at start-up.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Item_Sticker : MonoBehaviour
{
    #region VARIABLES

    [Space(10)] 
    [SerializeField] string ID;
    [SerializeField] int index;
    [SerializeField] int price;
    [SerializeField] bool unlocked;
    [SerializeField] bool freezed;
    private bool selected;

    [Space(10)]
    [SerializeField] Image outline;
    [SerializeField] Image icon;
    [SerializeField] Image lock_icon;
    [SerializeField] Image back_circle; 
    [SerializeField] RectTransform content_rect;
    [SerializeField] GameObject more_info_content;

    #endregion

    ///////////////// ////////////// /////////
    //                  ** Main Functions **

    public void Select()
    {
        if (!unlocked) return;

        // Pressing a selected sticker turns it off through DeSelect. With freezed set, DeSelect
        // does nothing, so the sticker stays allowed.
        if (selected)
        {
            DeSelect();
            return;
        }

        selected = true;

        outline.enabled = true;
        content_rect.localScale = Vector3.one * 1.15f;

		Effect_Manager.instance.Set_AllowedSticker(index, true);
		
        Local_Settings.instance.SetStickerState(ID, "1_1");
    }

    public void DeSelect()
    {
        if (freezed) return;  

        selected = false;

        outline.enabled = false;
        content_rect.localScale = Vector3.one;

		Effect_Manager.instance.Set_AllowedSticker(index, false);

        Local_Settings.instance.SetStickerState(ID, "1_0"); 
    }

    public void Unlock()
    {
        if (unlocked) return; 
        unlocked = true;

        // The state is saved as unlocked but not selected. An item that is already unlocked
        // returns above and writes nothing.
        Local_Settings.instance.SetStickerState(ID, "1_0");

        lock_icon.enabled = false;            
        icon.enabled = true;

        if (more_info_content != null)
        {
            more_info_content.SetActive(false);
        }
    }

    public void Load_Data(string _data)
    {
        // The string needs at least three characters. For "1_1", Unlock runs first so that Select,
        // which ignores locked items, can then switch the sticker on.
        char[] data_array = _data.ToCharArray();

        char unlockChar = data_array[0];
        char selectedChar = data_array[2];

        if (unlockChar == '1') Unlock();
        if (selectedChar == '1') Select();
    }

    /////////////// ///////////// ///////

    //                      Get/Set 

    public string GetID() { return ID; }
    public int Get_INDEX() { return index; } 
    public bool Is_Unlocked() { return unlocked; }
}
