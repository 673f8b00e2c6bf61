/// <summary>
/// Stage-clear popup kept as a prefab reference by GameScenePopupUIManager; the clear result itself
/// is shown by Popup_GameResult, so this is a plain fading popup.
/// </summary>
public class UI_GameSuccessPopup : AlphaPopupBase
{
}
