/*
 * Shop entry for one platform texture. Selecting an unlocked texture highlights it, makes its
 * index current in Effect_Manager, refreshes the first platform's texture at once and saves the
 * index. Unlocking shows the icon in place of the lock and stores 1 under the item's ID in
 * PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SocialPlatforms.Impl;

public class Item_Texture : MonoBehaviour
{
    #region VARIABLES
 
    [Space(10)] 
    [SerializeField] string ID;
    [SerializeField] int index;
    [SerializeField] bool unlocked;

    [Space(10)]
    [SerializeField] Image outline;
    [SerializeField] Image icon;
    [SerializeField] Image icon_lock;
    [SerializeField] Image back_circle; 
    [SerializeField] RectTransform content_rect;
    [SerializeField] GameObject more_info_content;

    #endregion

    ///////////////// ////////////// /////////
    //                  ** Main Functions **

    public void Select()
    {
        // Select keeps no selection flag and does not toggle. DeSelect only undoes the outline and
        // the 1.15 scale.
        if (!unlocked) return;

        outline.enabled = true;
        content_rect.localScale = Vector3.one * 1.15f;

        Effect_Manager.instance.Set_CurrentTextureIndex(index);
        Effect_Manager.instance.Update_FirstPlatformTexture();

        Local_Settings.instance.SetCurrentTextureIndex(index);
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

            icon.enabled = true;
            icon_lock.enabled = false;

        PlayerPrefs.SetInt(ID, 1);

        if (more_info_content != null)
        {
            more_info_content.SetActive(false);
        }
    }

    public void Load_Data(int unlock_data)
    {
        // Only the value 1 unlocks. Any other value leaves the Inspector setting as it is.
        if (unlock_data == 1) Unlock(); 
    }

    /////////////// ///////////// ///////

    //                      Get/Set 

    public string GetID() { return ID; }
    public int Get_INDEX() { return index; } 
    public bool Is_UnLocked() { return unlocked; }
}
