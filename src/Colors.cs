/*
 * Applies the colour chosen in the inspector during play mode. It writes the enum's index into
 * Effect_Manager's private indexCurrentColor field, then recolours the first platform with three
 * colours taken from Effect_Manager.
 */
using System.Reflection;
using UnityEngine;

using EasyButtons;

public class Colors : MonoBehaviour
{
    [Space(20), Header("_COLOR_")]
    [SerializeField] private ColorsEnum _color;



    [Button(ButtonMode.EnabledInPlayMode)]
    public void Apply()
    {
        int _index = (int)_color;

        typeof(Effect_Manager).GetField("indexCurrentColor", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Effect_Manager.instance, _index);

        Effect_Manager.instance.Set_Colors(_index, 0f);
        // Get_ColorsForPlatform must return at least three entries; it is called once for each
        // index.
        Game_Manager.instance.Get_FirstPlatform().Set_ColorData(Effect_Manager.instance.Get_ColorsForPlatform()[0], Effect_Manager.instance.Get_ColorsForPlatform()[1], Effect_Manager.instance.Get_ColorsForPlatform()[2]);

    }
}
