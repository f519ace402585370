/// <summary>
/// States held in GameManager.Status; Bird and Crocodile act only during PlayGame.
/// </summary>
public enum GameStatus {
    StartMenu,
    GoReady,
    Ready,
    PlayGame,
    PauseGame,
    GameOver,
    Tutorial
}
