/*
 * Lets a tester type a level number: a valid integer is written into Game_Manager's private level
 * field, and the current colour index is set to one less than that number.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

using EasyButtons;

public class Level : MonoBehaviour
{
    [SerializeField] private LevelEnum _levels;

    [SerializeField] private InputField input;



    void Start()
    {}



    public void Apply(string _s)
    {
        int _newLevel = 0;

        // Empty or non-numeric text applies nothing.
        if (!int.TryParse(_s, out _newLevel)) return;

        typeof(Game_Manager).GetField("level", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Game_Manager.instance, _newLevel);

        // Typing "3" sets level 3 and colour index 2.
        Local_Settings.instance.Set_IndexCurrentColor(_newLevel - 1);
    }


}
