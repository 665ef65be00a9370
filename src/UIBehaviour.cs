/*
 * Keeps the on-screen interface in step with GameState each frame: a timed banner, the score
 * labels, the panel for the current play state, and a stat card with action buttons for the
 * selected player. Most parts are rewritten only when a value differs from the copy held in the
 * Last fields, which Update stores at its end. The click handlers only forward to GameState, and
 * the changes they cause come back here on later frames.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBehaviour : MonoBehaviour
{
    // -------------------------------------------------------------------
    // Public References
    // -------------------------------------------------------------------

    public Color GoodStatColor;
    public Color BadStatColor;
    public Color OkStatColor;


    public Text HomeText;
    public Text AwayText;

    public Outline HomeTextOutline;
    public Outline AwayTextOutline;

    public AudioSource Music;
    public Text MusicText;

    public RectTransform MenuGroup;
    public RectTransform SetupGroup;
    public RectTransform IngameGroup;

    // -------------------------------------------------------------------
    // Vars for detecting changes
    // -------------------------------------------------------------------

    public PlayStates LastPlayState;
    public PlayerStates LastPlayerState;
    /// <summary>
    /// Start at -1 so the first frame's comparison sees a change and the score labels get written.
    /// </summary>
    public int LastHomeGoals = -1;
    public int LastAwayGoals = -1;

    // Player-specific labels
    public Text NameText;
    public Text SpeedText;
    public Text PassText;
    public Text HoldText;
    public Text DribText;
    public Text ShootText;
    public Text BlockText;
    public Text TackText;
    /// <summary>
    /// Together with LastPlayerState, this decides when the stat card and buttons need rewriting.
    /// </summary>
    public Player LastPlayer;

    // Action buttons

    public Button PassButton;
    public Button MoveButton;
    public Button ShootButton;
    public Button TackleButton;

    public Button NextButton;
    public Button PrevButton;
    public Button EndButton;

    public Text SuccessText;

    public bool showingtimedText = false;

    public float showtimerMax = 3;
    public float textTimer = 3;

    // Start is called before the first frame update
    void Start()
    {
        // The outlines are taken from the score labels so their thickness can mark whose turn it
        // is.
        HomeTextOutline = HomeText.GetComponent<Outline>();
        AwayTextOutline = AwayText.GetComponent<Outline>();
    }

    private void UpdateScores()
    {

    }

    public void ShowGoal()
    {
        SuccessText.gameObject.SetActive(true);
        SuccessText.text = "GOOOOOAL!!";
        // Resetting the timer restarts the countdown, so a new banner gets the full showtimerMax
        // seconds even if another was still showing.
        textTimer = showtimerMax;
        showingtimedText = true;
    }
    public void ShowSucceded()
    {
        SuccessText.gameObject.SetActive(true);
        SuccessText.text = "Success!";
        textTimer = showtimerMax;
        showingtimedText = true;
    }
    public void ShowFailed()
    {
        SuccessText.gameObject.SetActive(true);
        SuccessText.text = "Failure!";
        textTimer = showtimerMax;
        showingtimedText = true;
    }

    /// <summary>
    /// Sets no timer, so this text stays until HideSuccess is called or a countdown still running
    /// from a timed banner hides it.
    /// </summary>
    public void ShowSuccess(int chance)
    {
        SuccessText.gameObject.SetActive(true);
        SuccessText.text = "success "+chance+"%";
    }
    public void HideSuccess()
    {
        SuccessText.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (showingtimedText)
        {
            // The check comes before the decrement, so with showtimerMax 3 the banner hides on the
            // first frame after a little over 3 s.
            if (textTimer < 0)
            {
                HideSuccess();
                showingtimedText = false;
            }
            textTimer -= Time.deltaTime;
        }

        GameState gamestate = GameState.Instance;

        // The match panel belongs to the two turn states and half time; MENU and SETUP have their
        // own panels.
        bool ingamelogic = gamestate.CurrentPlayState == PlayStates.AWAYTURN || gamestate.CurrentPlayState == PlayStates.HOMETURN ||
            gamestate.CurrentPlayState == PlayStates.HALFTIME;

        if (gamestate.HomeGoals != LastHomeGoals || gamestate.AwayGoals != LastHomeGoals)
        {
            // The home label puts the count after the team name and the away label puts it before.
            HomeText.text = gamestate.HomeTeam.Name + " " + gamestate.HomeGoals; 
            AwayText.text = gamestate.AwayGoals + " " + gamestate.AwayTeam.Name; 
        }

        if (gamestate.CurrentPlayState != LastPlayState)
        {
            MenuGroup.gameObject.SetActive(gamestate.CurrentPlayState == PlayStates.MENU);

            IngameGroup.gameObject.SetActive(ingamelogic);
            SetupGroup.gameObject.SetActive(gamestate.CurrentPlayState == PlayStates.SETUP);

            if (gamestate.CurrentPlayState == PlayStates.HOMETURN)
            {
                // An effect distance of 4 against 2 thickens the outline of the side whose turn it
                // is; any state other than HOMETURN highlights the away side.
                HomeTextOutline.effectDistance = new Vector2(4, 4);
                AwayTextOutline.effectDistance = new Vector2(2, 2);
            }
            else
            {
                HomeTextOutline.effectDistance = new Vector2(2, 2);
                AwayTextOutline.effectDistance = new Vector2(4, 4);
            }
        }

        // The index and state are checked first, so GetCurrentPlayer is only called when a player
        // index is set and the match panel is active.
        if (gamestate.CurrentPlayerIndex >= 0 && ingamelogic && gamestate.GetCurrentPlayer() != null)
        { 
            if (LastPlayer == null || LastPlayer != gamestate.GetCurrentPlayer() || gamestate.CurrentPlayerState != LastPlayerState)
            {
                var player = gamestate.GetCurrentPlayer();

                // While an action or move runs, every action and turn button is disabled.
                var isbusy = gamestate.CurrentPlayerState == PlayerStates.BUSY;

                NameText.text = "\"" + player.Name + "\"";
                SetStat(SpeedText, player.Speed);
                SetStat(HoldText, player.Control);
                SetStat(PassText, player.Passing);
                SetStat(DribText, player.Dribbling);
                SetStat(ShootText, player.Shooting);
                SetStat(BlockText, player.Interception);
                SetStat(TackText, player.Tackling);

                // Moving needs both flags clear, so acting ends the chance to move; passing and
                // shooting also need this player to hold the ball.
                MoveButton.interactable = !isbusy && !player.HasMoved && !player.HasActed;
                PassButton.interactable = !isbusy && !player.HasActed && gamestate.BallInPosession &&
                    gamestate.PlayerInPosession == player;
                ShootButton.interactable = !isbusy && !player.HasActed && gamestate.BallInPosession &&
                    gamestate.PlayerInPosession == player;
                TackleButton.interactable = !isbusy && !player.HasActed && PathfindingHelpers.CanTackleFromHere(gamestate, player);

                NextButton.interactable = !isbusy;
                PrevButton.interactable = !isbusy;
                EndButton.interactable = !isbusy;

                LastPlayer = player;
            }
        }

        LastPlayState = gamestate.CurrentPlayState;
        LastPlayerState = gamestate.CurrentPlayerState;
    }

    /// <summary>
    /// A value of 1 or 2 shows in BadStatColor, 3 or 4 in OkStatColor and anything higher in
    /// GoodStatColor; a stat of 5 is shown as good.
    /// </summary>
    public void SetStat(Text label, int value)
    {
        label.text = value.ToString();

        if (value <= 2)
            label.color = BadStatColor;
        else if (value <= 4)
            label.color = OkStatColor;
        else
            label.color = GoodStatColor;
    }

    public void OnExitClick()
    {
        Application.Quit();
    }

    public void OnStartClick()
    {
        GameState.Instance.ConfirmSetup();
    }

    public void OnTwoplayerClick()
    {
        GameState.Instance.StartTwoplayer();
    }

    public void OnSingleplayerClick()
    {
        GameState.Instance.StartSingleplayer();
    }

    public void OnMusicClick()
    {
        // The label names what the next click does, so it reads "Moosic On" while the music is
        // paused.
        if (Music.isPlaying)
        {
            Music.Pause();
            MusicText.text = "Moosic On";
        }
        else
        {
            Music.UnPause();
            MusicText.text = "Moosic Off";
        }
    }

    public void NextBullClicked()
    {
        GameState.Instance.NextPlayer();
    }

    public void PreviousBullClicked()
    {
        GameState.Instance.PreviousPlayer();
    }

    public void EndTurnClick()
    {
        GameState.Instance.EndTurn();
    }

    public void TackleClicked()
    {
        GameState.Instance.StartTackle();
    }
    public void ShootClicked()
    {
        GameState.Instance.StartShoot();
    }
    public void PassClicked()
    {
        GameState.Instance.StartPass();
    }

    public void MoveClicked()
    {
        GameState.Instance.StartMove();
    }
}
