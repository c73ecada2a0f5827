/*
 * Scores enemy kills, builds the swipe combo multiplier and puts the floating point, combo and
 * record messages on a UI panel. A swipe runs OnSwipeBegin, then OnEnemyKilled for each kill, then
 * OnSwipeEnd. Each kill adds the enemy's points times the current multiplier, and each swipe kill
 * then raises the multiplier. Kills made by a shockwave are held back and paid out together half a
 * second after the kill drop is used. Best score, wave and combo are read from PlayerPrefs when a
 * game starts, and each record message is shown at most once per game.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PointsController : MonoBehaviour
{
    public static PointsController instance;
    
    // In-session points
    [SerializeField]
    private int ComboMultiplier = 1;
    
    // "Persistent" points
    public const string PP_OfflineBestScore = "GO_OfflineBestScore";
    /// <summary>
    /// All three keys are only read in this class. A missing best combo defaults to 3.
    /// </summary>
    public const string PP_BestCombo = "PC_BestCombo";
    public const string PP_BestWave = "PC_BestWave";
    
    public RectTransform PointsComboPanel;
    public PointsText StandardPointsTextPrefab;
    public GameObject ShockwavePointsTextPrefab; // needs an animator with 'message type' int
    public ComboText ComboTextPrefab;
    /// <summary>
    /// Needs at least eight entries, because ShowComboInfo indexes up to 7. The last entry sets the
    /// size used to keep combo text inside the panel.
    /// </summary>
    public float[] ComboMultiplierScales;
    
    /// <summary>
    /// Half the width and height of the combo text at its largest scale, set in Start.
    /// </summary>
    private float _maxComboTextWidth;
    private float _maxComboTextHeight;
    
    private float _pointsPanelWidth;
    private float _pointsPanelHeight;

    /// <summary>
    /// The highest multiplier passed to ShowComboInfo since the last ResetSettings.
    /// </summary>
    internal int maxComboMultiplier;

    public int PointGot;

    private bool _countingShockwaveScore = false;
    private int _shockwaveScore = 0;

    private WaveBalanceSO balance;

    private void Awake()
    {
        if (instance == null)
            instance = this;
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }
    }

    /// <summary>
    /// Clears _isResume so that the next StartGame reloads the records and re-arms the record
    /// messages.
    /// </summary>
    public void ResetSettings()
    {
        ComboMultiplier = 1;
        PointGot = 0;
        _shockwaveScore = 0;
        maxComboMultiplier = 0;
        _bestScoreShown = false;
        _bestWaveShown = false;
        _isResume = false;
    }

    void Start()
    {
        balance = BalanceManager.instance.balanceSettings;

        var rect = ComboTextPrefab.GetComponent<RectTransform>().rect;
        // Example: a 200-wide prefab with a last scale of 1.5 gives 200 * 1.5 / 2 = 150.
        _maxComboTextWidth = rect.width * ComboMultiplierScales.Last() / 2;
        _maxComboTextHeight = rect.height * ComboMultiplierScales.Last() / 2;

        _pointsPanelWidth = PointsComboPanel.rect.xMax;
        _pointsPanelHeight = PointsComboPanel.rect.yMax;

        Messenger.AddListener("KillDropUsed", OnKillDropUsed);
        Messenger.AddListener("StartGame", OnGameStart);
        Messenger.AddListener<int>("WaveStart", OnWaveStart);
    }

    private bool _bestScoreShown = false;
    private int _bestScore;

    private bool _bestWaveShown = false;
    private int _bestWave;

    private int _bestCombo;

    private bool _isResume = false;

    private void OnGameStart()
    {
        // A StartGame message after a resume would otherwise reload the records and show the same
        // record messages again.
        if (_isResume)
            return;

        _bestScore = PlayerPrefs.GetInt(PP_OfflineBestScore, 0);
        _bestWave = PlayerPrefs.GetInt(PP_BestWave, 0);
        _bestCombo = PlayerPrefs.GetInt(PP_BestCombo, 3);

        var gameFinishedPreviously = _bestScore > 0;

        // With no stored best score there is no record to beat, so the best score and best wave
        // messages are turned off for this game.
        if (!gameFinishedPreviously)
        {
            _bestScoreShown = true;
            _bestWaveShown = true;
        }

        _isResume = true;
    }

    private void OnWaveStart(int waveNumber)
    {
        // The wave number arrives zero-based from WaveController, as does the stored best wave.
        if (_bestWaveShown)
            return;

        if (waveNumber > _bestWave )
        {
            var pointsText = Instantiate(ShockwavePointsTextPrefab, PointsComboPanel);
            pointsText.GetComponent<Animator>().SetInteger("MessageType", 2);
            _bestWaveShown = true;
        }
    }

    public void OnSwipeBegin()
    {
        comboInProgress = true;
        ComboMultiplier = 1;
        BonusManager.instance.OnSwipeBegin();
    }

    public void OnSwipeEnd(List<Vector2> swipePoints)
    {
        ShowComboInfo(ComboMultiplier, ComboType.Normal, swipePoints);

        // The combo shown is the multiplier minus one. With the default of 3, a swipe that ends at
        // ×5 (four kills) sets a new best of 4. The new best is kept only in memory here.
        if (ComboMultiplier-1 > _bestCombo)
        {
            var pointsText = Instantiate(ShockwavePointsTextPrefab, PointsComboPanel);
            pointsText.GetComponent<Animator>().SetInteger("MessageType", 1);
            _bestCombo = ComboMultiplier -1 ;
        }

        comboInProgress = false;
        ComboMultiplier = 1;
        BonusManager.instance.OnSwipeEnd();
    }

    private void OnKillDropUsed()
    {
        _countingShockwaveScore = true;
        // Any shockwave kill during the next half second adds to _shockwaveScore.
        Invoke("ShowShockwaveScore", .5f);
    }

    private bool comboInProgress;

    private void ShowShockwaveScore()
    {
        // The balance multiplier is rounded before it is applied. For example, 40 points with a
        // multiplier of 2.4 give 40 * 2 = 80.
        var multipliedScore = _shockwaveScore * Mathf.RoundToInt(balance.shockwavePointMultiplier);
        
        var pointsText = Instantiate(ShockwavePointsTextPrefab, PointsComboPanel);
        pointsText.GetComponent<Animator>().SetInteger("MessageType", 0);
        
        var text = pointsText.GetComponentInChildren<UnityEngine.UI.Text>();
        text.text = multipliedScore.ToString();
        
        PointGot += multipliedScore;
        GameUI.instance.SetPoints(PointGot);
        
        pointsText.transform.position = Camera.main.WorldToScreenPoint(Vector3.down*1.5f);
        // The integer Random.Range excludes its upper bound, so the tilt is -15 to 14 degrees.
        pointsText.GetComponent<RectTransform>().Rotate(Vector3.forward , Random.Range(-15, 15));
        
        _countingShockwaveScore = false;
        _shockwaveScore = 0;
    }

    public void OnEnemyKilled(Enemy enemy, KillMethod killMethod)
    {
        // A bee resets the combo before its own points are counted, so it scores ×1.
        if (enemy is Bee)
            ComboMultiplier = 1;

        if (_countingShockwaveScore && killMethod == KillMethod.Shockwave)
            _shockwaveScore += enemy.Points;

        // Shockwave kills add nothing here. They are paid out only through ShowShockwaveScore, and
        // they do not feed DropsManager.
        if (killMethod != KillMethod.Shockwave)
        {
            PointGot += enemy.Points * ComboMultiplier;
            ShowPointsInfo(enemy);
        }

        CreamManager.instance.AddCreamWeaponDependent(false);

        if (killMethod != KillMethod.Shockwave)
            DropsManager.instance.AddPoints(enemy.Points);

        GameUI.instance.SetPoints(PointGot);

        // The raise comes after scoring, so it affects the next kill. Centipede kills do not raise
        // it.
        if (killMethod == KillMethod.Swipe && comboInProgress && !(enemy is Centipide))
            ComboMultiplier++;

        if (!_bestScoreShown && PointGot > _bestScore)
        {
            var pointsText = Instantiate(ShockwavePointsTextPrefab, PointsComboPanel);
            pointsText.GetComponent<Animator>().SetInteger("MessageType", 3);
            _bestScoreShown = true;
        }

        BonusManager.instance.OnEnemyKilled(enemy, killMethod);
    }

    public void ShowComboInfo(int multiplier, ComboType comboType, List<Vector2> swipePoints)
    {
        if (multiplier > maxComboMultiplier)
            maxComboMultiplier = multiplier;

        // Only swipes of three or more kills (multiplier 4 and up) get a combo label.
        if (multiplier < 4)
            return;

        var comboText = Instantiate(ComboTextPrefab, PointsComboPanel);
        comboText.ComboMultiplier = multiplier-1;
        comboText.ComboType = comboType;

        // The label sits at the middle swipe point; for five points that is index 2. An empty list
        // would make ElementAt throw.
        var swipePoint = swipePoints.ElementAt(swipePoints.Count / 2);

        comboText.transform.position = Camera.main.WorldToScreenPoint(swipePoint);

        var comboTextRect = comboText.GetComponent<RectTransform>();

        bool restrict = false;
        float posX = comboTextRect.localPosition.x;
        float posY = comboTextRect.localPosition.y;

        // Each axis is clamped on its own against the panel edges, using the half-size of the
        // largest scale, so a label of any size stays inside.
        if (comboTextRect.localPosition.y + _maxComboTextHeight > PointsComboPanel.rect.yMax)
        {
            restrict = true;
            posY = PointsComboPanel.rect.yMax - _maxComboTextHeight;
        }
        else if (comboTextRect.localPosition.y - _maxComboTextHeight < PointsComboPanel.rect.yMin)
        {
            restrict = true;
            posY = PointsComboPanel.rect.yMin + _maxComboTextHeight;
        }

        if (comboTextRect.localPosition.x - _maxComboTextWidth < PointsComboPanel.rect.xMin)
        {
            restrict = true;
            posX = PointsComboPanel.rect.xMin + _maxComboTextWidth;
        }
        else if (comboTextRect.localPosition.x + _maxComboTextWidth > PointsComboPanel.rect.xMax)
        {
            restrict = true;
            posX = PointsComboPanel.rect.xMax - _maxComboTextWidth;
        }

        if (restrict)
            comboTextRect.localPosition = new Vector2(posX, posY);

        comboText.GetComponent<RectTransform>().Rotate(Vector3.forward, Random.Range(-15, 15));

        int scaleId = 0;
        // Multiplier 4 maps to scale index 1 and multiplier 9 to index 6. Multiplier 10 and above
        // share index 7. Index 0 is never reached, because of the early return.
        if (multiplier >= 10)
            scaleId = 7;
        else
            scaleId = multiplier - 3;
        
        comboText.transform.localScale = new Vector3(ComboMultiplierScales[scaleId],
            ComboMultiplierScales[scaleId]);
    }

    public void ShowPointsInfo(Enemy enemy)
    {
        // Uses the same multiplier that OnEnemyKilled applied, because it runs before the
        // multiplier is raised.
        var pointsText = StandardPointsTextPrefab.GetPooledInstance<PointsText>();
        // Passing true keeps the world position. The screen position is then set from the enemy's
        // position.
        pointsText.transform.SetParent(PointsComboPanel, true);

        pointsText.SetPoints(enemy.Points * ComboMultiplier);
        
        pointsText.transform.position = Camera.main.WorldToScreenPoint(enemy.transform.position);
    }
}
