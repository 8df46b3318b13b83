/// <summary>
/// A UI button that carries a game button id; read by the scene managers' ProcessButtonClick.
/// </summary>
public interface IGameUIButtonIdentifier
{
	GameButtonId ButtonId { get; }
}
