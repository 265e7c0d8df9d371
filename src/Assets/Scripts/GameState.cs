/// <summary>
/// Lists the four game phases; UiManager stores the current one in MyCar.gameState.
/// </summary>
public enum GameState
{
    onMenu,
    onGame,
    onPause,
    onGameOver
}
