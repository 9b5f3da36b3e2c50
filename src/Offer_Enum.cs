/// <summary>
/// What the game-over panel offers; Game_Manager.Get_CurrentOffer picks one.
/// </summary>
public enum Offer_Enum
{
    Nothing,
    New_Content,
    Video_Wheel,
    Gift_Crystall
}
