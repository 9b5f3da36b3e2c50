/// <summary>
/// Inspector choice for Colors.Apply; the value is the theme number 0..23.
/// </summary>
public enum ColorsEnum
{
    color_0,
    color_1,
    color_2,
    color_3,
    color_4,
    color_5,
    color_6,
    color_7,
    color_8,
    color_9,
    color_10,
    color_11,
    color_12,
    color_13,
    color_14,
    color_15,
    color_16,
    color_17,
    color_18,
    color_19,
    color_20,
    color_21,
    color_22,
    color_23
}
