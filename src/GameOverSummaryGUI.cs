/*
 * Forwards game-over UI calls to GameOverGUI and decides whether to offer a rewarded-ad continue
 * or show the summary.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverSummaryGUI : MonoBehaviour {
	public void SetSummary() {
		GameOverGUI.instance.ShowSummary();
	}

	public void SetBest() {
		GameOverGUI.instance.ShowBest();
	}	

	public void ShowRewardedAdContinuePanel() {
		if (!GameplayController.instance.rewardedAdContinueWasUsedInGame && AppLovinController.instance.IsRewardedAdAvailable()) {

			MainMenuController.instance.ShowRewardedAdPanel(RewardedAdType.Continue);

			// Set when the panel is offered, so a later game over in this game goes to the
			// summary.
			GameplayController.instance.rewardedAdContinueWasUsedInGame = true;
		} else {
			GameOverGUI.instance.ShowSummaryPanelAnimation();
		}
	}
}
