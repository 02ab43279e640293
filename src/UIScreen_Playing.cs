/*
 * Runs the in-game HUD: score, floating point-change labels, high score and the grow button.
 * OnEnable subscribes to player actions and hides the inventory and score during the tutorial, and
 * OnDisable unsubscribes, so re-enabling never adds a second handler. After each player action the
 * grow button's glow is refreshed from whether the board has ungrown plants. Pressing it, or the
 * Grow input while it glows, ends the turn.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using DG.Tweening;

public class UIScreen_Playing : MonoBehaviour
{
	public GameObject turnCounterRoot;
	public Text turnCounter;

	public Text scoreCounter;

	public GameObject addCounterTemplate;

	public GameObject highscoreRoot;
	public Text highscoreCounter;
	public Text newHighScore;

	public GameObject gameplayHUD;
	public GameObject inventoryPanel;
	public GameObject scoreParent;
	public GameObject DebugPanel;
	public UI_InventoryDisplay inventoryUI;

	GardenGame game;
	bool debugDisplay = false;

	/// <summary>
	/// Taken from the high score label and used to fill its HIGHSCORE parameter.
	/// </summary>
	LocalizationParamsManager localManager;
	
	public GameObject growBtn;
	public Image[] growButtonBG;

	/// <summary>
	/// growActive makes the button glow and lets the Grow input work. growing blocks button clicks
	/// until EndGrow.
	/// </summary>
	bool growActive = false;
	bool growing = false;

    void OnEnable()
    {		
        game = GardenGame.Instance(); // init game reference        

		// Not forced off here: the glow follows the board's ungrown plants.
		UpdateGrowButtonVisibility(false);

		WorldInteraction.Instance().onPlayerAction += OnPlayerDidAction;

		// if tutorial, don't show inventory
		bool isShowingTutorial = GlobalSceneState.GetInstance().IsTutorial();
		inventoryUI.gameObject.SetActive(!isShowingTutorial);

		scoreParent.SetActive(!isShowingTutorial);

		// get the local parameter manager for use later
		localManager = highscoreCounter.gameObject.GetComponent<LocalizationParamsManager>();		

		highscoreRoot.SetActive(false);
		newHighScore.enabled = false;
		highscoreCounter.enabled = false;
	}

	public void OnBTN_Leaderboard()
	{
		UIManager.Instance().screen_Leaderboard.gameObject.SetActive(true);
	}

	public void OnBTN_Back()
	{
		game.SetGameState(GameState.Meta);
	}

	public void InitializePlayScreen()
	{
		UpdateScore(0);

		// init the player hand display
		inventoryUI.Init(BoardHandler.Instance().inventory);
	}

	public void UpdatePointChange(int points)
	{
		// Each change spawns its own label from the template, so several can float at once.
		GameObject animObj = GameObject.Instantiate(addCounterTemplate, scoreParent.transform);
		animObj.SetActive(true);

		Text animText = animObj.GetComponent<Text>();

		// Group separators follow the current culture. For example, 1500 becomes "+1,500" in
		// English, -20 stays "-20", and 0 gets no sign.
		string pointsString = points.ToString("n0");
		if (points > 0)
		{
			pointsString = "+" + pointsString;
		}
		animText.text = pointsString;


		// do animation
		DOTween.Sequence().AppendInterval(0.5f).Append(animText.DOFade(0, 0.5f)).OnComplete(
		()=> {
		});

		// The label waits 0.5s, then moves to the score's X over 1s, so it is destroyed after
		// 1.5s. The fade finishes earlier, at 1s.
		DOTween.Sequence().AppendInterval(0.5f).Append(animObj.transform.DOMoveX(scoreParent.transform.position.x, 1f))
			.OnComplete(() => {
			
				Destroy(animObj);
		});
	}

	public void UpdateScore(int seeds)
	{
		if (scoreCounter)
		{
			scoreCounter.text = seeds.ToString("n0");
		}
	}

	public void UpdateHighScore(int seeds, bool newhigh)
	{
		if (highscoreCounter)
		{
			highscoreRoot.SetActive(true);
			if (newhigh)
			{
				// A new best shows the banner instead of the number, so only one of the two labels
				// is ever enabled.
				newHighScore.enabled = true;
				highscoreCounter.enabled = false;
			}
			else
			{
				highscoreCounter.enabled = true;
				newHighScore.enabled = false;
				localManager.SetParameterValue("HIGHSCORE", seeds.ToString("n0"), true);
			}
		}
	}

	public void StartGrow()
	{
	}

	public void EndGrow()
	{
		growing = false;
		UpdateGrowButtonVisibility();
	}

	public void UpdateGrowButtonVisibility(bool forceDisable = false)
	{
		// Forcing disable turns off the glow whether or not plants remain. Interactivity depends
		// only on growing.
		growActive = !forceDisable && BoardHandler.Instance().HasAnyUngrownPlants();
		growBtn.GetComponent<Button>().interactable = !growing;
		growBtn.GetComponent<Animator>().SetBool("glowing", growActive);
	}

    void Update()
    {
		// Reads the Grow action from the current input player, but acts only while the button is
		// glowing.
		bool growButton = ControlMode.GetPlayer().GetButtonDown("Grow");
		if(growButton && growActive)
		{
			DoGrow();
		}
	}

	private void OnPlayerDidAction()
	{
		UpdateGrowButtonVisibility();
	}

	public void DoGrow()
	{
		// only actually grow if there are plants to grow (they could still
		// match!!!)
		if(BoardHandler.Instance().HasAnyUngrownPlants())
		{
			growing = true;
			// Forced off so the glow stops and clicks are ignored during the turn, until EndGrow
			// clears growing.
			UpdateGrowButtonVisibility(true);
			growBtn.GetComponent<Animator>().SetTrigger("spin");
			BoardHandler.Instance().EndTurn();
		}
		else
		{
			LocalizedString message = "msg_nothingToGrow";
			UIManager.Instance().SetPlayerMessage(message, 2, Color.white, 0);
            AudioManager.Instance().Event_Error();
		}
	}

	private void OnDisable()
	{
		// The instance check lets this run when WorldInteraction is already gone, for example
		// during teardown.
		if(WorldInteraction.Instance())
		{
			WorldInteraction.Instance().onPlayerAction -= OnPlayerDidAction;
		}
	}
}
