/// <summary>
/// When typing finishes, asks the match for the next turn, passing on the bonus-turn flag given at
/// construction.
/// </summary>
public class NextTurnTypingListener : ITypingListener
{
	private bool CurrentPlayerBonusTurn;

	public NextTurnTypingListener(bool currentPlayerBonusTurn)
	{
		CurrentPlayerBonusTurn = currentPlayerBonusTurn;
	}

	public void OnTypingFinished()
	{
		GameBaseController.Instance.NextTurn(CurrentPlayerBonusTurn);
	}
}
