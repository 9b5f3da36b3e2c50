/*
 * Shop entry for one color. It shows the lock and selection state and writes each change through
 * Local_Settings.SetColorState as a three-character string: the first character is the unlock flag
 * and the third is the selection flag. Load_Data replays such a string at start-up through the
 * same Unlock and Select a button press uses.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Item_Color : MonoBehaviour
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

        // A second press on a selected color goes through DeSelect, so Select works as a toggle.
        // With freezed set, DeSelect returns early and the color stays on.
        if (selected)
        {
            DeSelect();
            return;
        }

        selected = true;

        outline.enabled = true;
        content_rect.localScale = Vector3.one * 1.15f;

        Local_Settings.instance.SetColorState(ID, "1_1");
    }

    public void DeSelect()
    {
        if (freezed) return;  

        selected = false;

        outline.enabled = false;
        content_rect.localScale = Vector3.one;

        Local_Settings.instance.SetColorState(ID, "1_0"); 
    }

    public void Unlock()
    {
        if (unlocked) return; 
        unlocked = true;

        Local_Settings.instance.SetColorState(ID, "1_0");

        lock_icon.enabled = false;            
        icon.enabled = true;

        if (more_info_content != null)
        {
            more_info_content.SetActive(false);
        }
    }

    public void Load_Data(string _data)
    {
        // The string needs at least three characters: "1_1" unlocks and selects, and "1_0" only
        // unlocks. Unlock runs first because Select returns while the item is locked.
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
