/// <summary>
/// Scenes Scene_Manager loads; the member names are the scene names. None is the idle value.
/// </summary>
public enum eSceneType
{
	None,
	Main,
	Game,
}
