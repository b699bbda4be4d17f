using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

//Combo Item Interface
public interface IComboItem
{
	string GetDisplayName(bool doSpin = true);
	int GetSpin();
	void SetSpin(int spin);
}

/// <summary>
/// Builds one combo from tricks, gaps and spins; the combo's points are banked on Land and dropped
/// on Bail.
/// </summary>
public class ComboController : MonoBehaviour
{
	public static event Action onTrickAdded;
	public static event Action onComboBailed;
	public static event Action onComboLanded;

	public static event Action onTonySpinCommitted;

	public int points { get; private set; }

	// ===========
	// VARIABLES
	// ===========

	//active combo
	public List<IComboItem> activeCombo { get; private set; }

	//lists of tricks
	[SerializeField] private TrickData coastTrick;
	public bool coasting = false;

    private float baseCoastSpeed;
    private float baseRailRideSpeed;

    [SerializeField] private TrickData grindTrick;
	public bool grinding = false;

	[SerializeField] private TrickData twistTrick;

	[SerializeField] private TrickData railrideTrick;

	private Trick grabTrick;
	public bool grabbing = false;

	//utility controllers
	private MovementController mc;
	private TrickController tc;
	private GapController gapControl;
	[SerializeField] private TrickData gapTrick;


    private SpecialController special;

    //combo management
    public bool comboing = false;
	private bool bailing = false;

	private int multiplier = 0;
	private float score = 0f;

	//combo UI
	public int displayLimit = 10;
	public IComboItem lastComboItem {
		get {
			if(activeCombo.Count != 0) {
				return activeCombo[activeCombo.Count - 1];
			} else {
				return null;
			}
		}
	}
	public string comboString { get; private set; }
	public string scoreString { get; private set; }

	//stale mechanics
	private float[] staleModifiers = new float[] { 1f, 0.75f, 0.5f, 0.25f, 0.1f };
	/// <summary>
	/// Counts uses per trick ID; on bail it is restored from lastStaleMultipliers, so repeats made
	/// inside a bailed combo are not counted against the player.
	/// </summary>
	public Dictionary<int, int> staleMultipliers;
	public Dictionary<int, int> lastStaleMultipliers;

	private int twistScore = 100;

	private void OnEnable()
	{
		GapController.onGapValidated += AddGap;
		GameManager.onEndGame += RefreshStaleMultipliers;
		GameManager.onStartGame += RefreshStaleMultipliers;

		SpecialController.onFireStarted += RefreshStaleMultipliers;
	}

	private void OnDisable()
	{
		GapController.onGapValidated -= AddGap;
		GameManager.onEndGame -= RefreshStaleMultipliers;
		GameManager.onStartGame -= RefreshStaleMultipliers;

		SpecialController.onFireStarted -= RefreshStaleMultipliers;
	}

	private void Start()
	{
		//get player controller components
		mc = GetComponent<MovementController>();
		tc = GetComponent<TrickController>();
        gapControl = GetComponent<GapController>();
		special = GetComponent<SpecialController>();

        baseCoastSpeed = mc.baseSpeed;
        baseRailRideSpeed = mc.baseSpeed;

        //init containers
        activeCombo = new List<IComboItem>();
		staleMultipliers = new Dictionary<int, int>();
		lastStaleMultipliers = new Dictionary<int, int>();
    }

	// =================
	// COMBO MANAGEMENT
	// =================

	//get the stale multiplier of a specific trick, by its ID
	private float GetStaleMultiplier(int trickId)
	{
		// The first lookup of an unseen ID also registers it at zero uses.
		if(!staleMultipliers.ContainsKey(trickId)) {
			staleMultipliers[trickId] = 0;
		}

		// Clamped so uses past the table keep the last entry, e.g. 7 uses gives index 4, which is
		// 0.1.
		int staleMult = Mathf.Min(staleMultipliers[trickId], staleModifiers.Length - 1);
		return staleModifiers[staleMult];
	}

	private void IterateStaleMultiplier(int trickId)
	{
		if(!staleMultipliers.ContainsKey(trickId)) {
			staleMultipliers[trickId] = 0;
		}

		staleMultipliers[trickId]++;
	}

	//stale trick tracker refresh
	private void RefreshStaleMultipliers()
	{
		if(staleMultipliers != null) {
			staleMultipliers.Clear();
			// The bail snapshot is cleared too, so a bail cannot bring back counts from before.
			lastStaleMultipliers.Clear();
		}
	}

	//===================
	// COMBO ITERATION
	//===================

	public void AddTrick(Trick activeTrick, bool oneShot = false, bool addMultiplier = true)
	{
		if(comboing == false) {
			comboing = true;
			bailing = false;
		}

		activeCombo.Add(activeTrick);

		if(addMultiplier) {
			multiplier += 1;
		}

		// The multiplier is read before counting this use, so a trick's first use always pays full
		// score.
		var staleMultiplier = GetStaleMultiplier(activeTrick.data.Id);
		IterateStaleMultiplier(activeTrick.data.Id);

		//handle oneshot cases
		if(oneShot) {
			// Heat takes the base data score and the combo score takes GetScore(), and both are
			// scaled by staleness.
			special.AddHeat(activeTrick.data.Score * staleMultiplier);
			AddScore(activeTrick.GetScore() * staleMultiplier);
		}

		//feel a rumble, just a little one
		GameManager.Instance.DoVibration(0, 0.4f, 0.1f);

		UpdateComboString();
		onTrickAdded?.Invoke();
	}

	public void AddGap(GapData activeGap)
	{
		if(comboing == false) {
			comboing = true;
			bailing = false;
		}

		bool addMultiplier = true;

		//lastly checking duplicates
		if(lastComboItem is Gap) {
			if(((Gap)lastComboItem).data == activeGap) {
				addMultiplier = false;
			}
		}

		activeCombo.Add(new Gap(activeGap, null));
		if(addMultiplier) {
			multiplier += 1;
		}
		
		special.AddHeat(activeGap.score);
		AddScore(activeGap.score);

		//feel a nice rumble on both hands
		GameManager.Instance.DoVibration(0, 0.5f, 0.1f);

		UpdateComboString();
		onTrickAdded?.Invoke();
	}

	public void AddScore(float scoreToAdd)
	{
		score += scoreToAdd;
		UpdateScoreString();
	}

	private void AddHeat(float heatScore)
	{
		GameManager.Instance.special.AddHeat(heatScore);
	}

	public void AddTwistScore(int numTwists)
	{
		score += twistScore * numTwists;
		UpdateScoreString();
	}

	public void IterateSpin(int rotations)
	{
		Trick lastTrick = null;

		if(activeCombo.Count > 0 && activeCombo[activeCombo.Count - 1] is Trick) {
			lastTrick = ((Trick)activeCombo[activeCombo.Count - 1]);
		}

		//if combo is empty or last trick was a rail, start a twist branch
		if(activeCombo.Count == 0 || (lastTrick != null && (lastTrick.data.Button == ButtonInput.ButtonName.GrindL || lastTrick.data.Button == ButtonInput.ButtonName.GrindR || lastTrick.data.Button == ButtonInput.ButtonName.Coast))) {
			AddTrick(new Trick(twistTrick), true);
		}

		int g = activeCombo.Count - 1;
		Trick nextTrick = null;

		//check this out baby, not concerning, just tricks that don't get potted by other inputs
		if(activeCombo[g] is Trick) {
			nextTrick = (Trick)activeCombo[g];
		}

		// Walks back past interrupt tricks so the spin lands on the trick they interrupted; it
		// stops at index 0.
		while((nextTrick != null && nextTrick.interrupt) && g > 0) {
			g -= 1;
			if(activeCombo[g] is Trick)
				nextTrick = (Trick)activeCombo[g];
			else
				nextTrick = null;
		}

		activeCombo[g].SetSpin(activeCombo[g].GetSpin() + rotations);

		AddTwistScore(rotations);

		//count spins for tony hawk achievement
		if( activeCombo[g].GetSpin() >= 5 ) {
			onTonySpinCommitted?.Invoke();
		}

		UpdateComboString();
		onTrickAdded?.Invoke();
	}

	private Trick GetLastTrick()
	{
		Trick lastTrick = null;

		//validity check
		if(activeCombo.Count > 0) {
			int v = activeCombo.Count - 1;
			//work our way backwards up the combo to find the latest trick
			while(v >= 0 && lastTrick == null) {
				if(activeCombo[v] is Trick) {
					lastTrick = (Trick)activeCombo[v];
				} else {
					v--;
				}
			}
		}

		return lastTrick;
	}

	public void IterateTrick()
	{
		if( activeCombo.Count > 0 ) {
			Trick lastTrick = GetLastTrick();

			if(lastTrick != null && lastTrick.data.Iterative == true) {
				Trick activeTrick = lastTrick;
				activeTrick.iterations++;
				int iteratedScore = activeTrick.GetScore();
				float staleMultiplier = GetStaleMultiplier(activeTrick.data.Id);

				// Heat takes the unscaled score here, so stale repeats still fill heat fully.
				AddScore(iteratedScore * staleMultiplier);
				AddHeat(iteratedScore);
				UpdateComboString();
				onTrickAdded?.Invoke();

				GameManager.Instance.DoVibration(0, 0.1f, 0.1f);
			}
		}
	}

	private void AddGrabScoreCumulative(TrickData activeTrick)
	{
		var staleMultiplier = GetStaleMultiplier(activeTrick.Id);
		float grabScore = activeTrick.Score * staleMultiplier;

		// Scaled by frame time so a held grab scores Score per second, e.g. 200 Score at 0.5
		// staleness adds 100 per second.
		AddHeat(grabScore * Time.deltaTime);
		AddScore(grabScore * Time.deltaTime);
		UpdateScoreString();
	}
	
	private void AddSpeedScoreCumulative(TrickData activeTrick)
	{
        var staleMultiplier = GetStaleMultiplier(activeTrick.Id);
        // Scoring grows with speed: at twice the base speed a coast pays twice its Score per
        // second.
        float coastModifier = Mathf.Abs(mc.speed) / baseCoastSpeed;
        float coastScore = activeTrick.Score * staleMultiplier * coastModifier;

        AddHeat(coastScore * Time.deltaTime);
        AddScore(coastScore * Time.deltaTime);
        UpdateScoreString();
    }

	private void AddRailRideScoreCumulative(TrickData activeTrick)
	{
        var staleMultiplier = GetStaleMultiplier(activeTrick.Id);
        float coastModifier = Mathf.Abs(mc.speed) / baseRailRideSpeed;
        float coastScore = activeTrick.Score * staleMultiplier * coastModifier;

        AddHeat(coastScore * Time.deltaTime);
        AddScore(coastScore * Time.deltaTime);
        UpdateScoreString();
    }

	public void UpdateScoreString()
	{
		scoreString = string.Empty; //this is awful far better ways to do this--

		if(comboing) {
			// While comboing it shows the raw score and the multiplier, e.g. "1,250 x 3"; once the
			// combo ends it shows the product.
			scoreString = Mathf.FloorToInt(score).ToString("#,#") + 
						 (multiplier > 1 ? " x " + multiplier : "");
		} else {
			// After a reset score and multiplier are 0, and "#,#" formats 0 as an empty string.
			scoreString = Mathf.FloorToInt(score * multiplier).ToString("#,#");
		}
	}

	public void UpdateComboString()
	{
		comboString = string.Empty;

		//char limiter????
		int startIndex;
		bool br = false;
		// Past displayLimit only the newest items are shown, behind "...", e.g. 14 items with a
		// limit of 10 start at index 4.
		if(activeCombo.Count > displayLimit) {
			startIndex = activeCombo.Count - displayLimit;
			comboString = "...";
		} else {
			startIndex = 0;
			// When nothing is cut, the first item is written without a leading " +".
			if(activeCombo[startIndex] is Gap) {
				br = true;
				// Gaps are tinted, except during a bail.
				if(!bailing) {
					comboString += "<color=#00AFFF>";
				}
			}
			comboString = comboString + activeCombo[startIndex++].GetDisplayName();
			if(!bailing && br)
				comboString += "</color>";
		}

		for(int i = startIndex; i < activeCombo.Count; i++) {
			
			br = false;

			//add + if not a twist trick
			if(activeCombo[i] is Trick) {
				// Interrupt tricks join the previous name without " +".
				if(!((Trick)(activeCombo[i])).interrupt) {
					comboString += " +";
				}
			} else {
				br = true;
				comboString += " +";

				if(!bailing) {
					comboString += "<color=#00AFFF>";
				}
			}

			comboString = comboString + " " + activeCombo[i].GetDisplayName();

			if(br && !bailing) {
				comboString += "</color>";
			}
		}
	}

	//start coasting coroutine to add score
	public void StartCoast(TrickData coastTrick)
	{
		// Coasting pays Score once at the start and then per frame while coasting stays true.
		AddScore(coastTrick.Score);
		StartCoroutine(DoCoastingtrick(coastTrick));
	}

	//kill the coasting coroutine
	public void EndCoast()
	{
		coasting = false;
	}

    IEnumerator DoCoastingtrick(TrickData coastTrick)
	{
		coasting = true;
		AddTrick(new Trick(coastTrick), false);

		//score coasting tricks
		while(coasting) {

			//also just couldn't be bothered to figure out the right game state/function to handle this in MovementController!
			while(GameManager.Instance.gameState == GameManager.GameState.Paused || GameManager.Instance.gameState == GameManager.GameState.Provisional) {
				yield return null;
			}
			AddSpeedScoreCumulative(coastTrick);
			yield return null;
		}
	}

	//===============
	//GRAB
	//===============

	public void StartGrab(Trick grab)
	{
		// The grab isn't added to activeCombo; it only scores over time.
		grabTrick = grab;

		//one shot; half-credit for starting the grab and proc-ing stale tricks
		AddHeat(grab.GetScore() * 0.5f);

		StartCoroutine(DoGrabbingTrick());
	}

	public void EndGrab()
	{
		grabbing = false;
	}

	IEnumerator DoGrabbingTrick()
	{
		grabbing = true;
		while(grabbing) {
			while(GameManager.Instance.gameState == GameManager.GameState.Paused) {
				yield return null;
			}
			AddGrabScoreCumulative(grabTrick.data);
			yield return null;
		}
	}

	//===============
	//GRIND
	//===============

	public void StartGrind(Trick grind)
	{
		StartCoroutine(DoGrindingTrick(grind));
	}

	public void EndGrind()
	{
		grinding = false;
	}

	IEnumerator DoGrindingTrick(Trick grind)
	{
		// Spin is settled before the grind starts so earlier rotations aren't carried into it.
		tc.spinTracker.LandSpin();
		grinding = true;

		AddTrick(grind, false);

		while(grinding) {
			while(GameManager.Instance.gameState == GameManager.GameState.Paused) {
				yield return null;
			}
			AddSpeedScoreCumulative(grind.data);
			yield return null;
		}
	}

	//===============
	//RAIL RUB
	//===============

	public void StartRailRide()
	{
		StartCoroutine(DoRailRideTrick(new Trick(railrideTrick)));
	}

	public void EndRailRide()
	{
		// Rail rides share the grinding flag, so EndGrind also stops a rail ride and the reverse.
		grinding = false;
	}

	IEnumerator DoRailRideTrick(Trick railRide)
	{
		railRide.fakie = mc.backwards;
		tc.spinTracker.LandSpin();
		grinding = true;

		AddTrick(railRide, false);

		while(grinding) {
			while(GameManager.Instance.gameState == GameManager.GameState.Paused) {
				yield return null;
			}
			AddRailRideScoreCumulative(railRide.data);
			yield return null;
		}
	}

	//===============
	//LANDING
	//===============
	public void Land()
    {
		tc.spinTracker.LandSpin();

		//calculate total score
		points = Mathf.FloorToInt(score * multiplier);

		//potentially release HIGH ROLLER
		if(points > 1000000) {
			GameManager.Instance.steam.UnlockAchievement(SteamAchievements.Achievement.ACH_COMBO);
		}

		//add score
		GameManager.Instance.sc.score += points;

		//add gaps to completed list
		foreach(IComboItem item in activeCombo) {
			if(item is Gap) {
				var g = (Gap)item;
				if(!GameManager.Instance.saver.IsGapCompleted(g.data)) {
					//add it to list of completed gaps
					gapControl.CompleteGap(g);
				}
			}
		}

		//let others know you've landed
		if(activeCombo.Count > 0) {
			onComboLanded?.Invoke();
		}

		//tidy up combos- bails are covered in their pass, so we're just checking for free gaming
		if(GameManager.Instance.gameMode != GameManager.GameMode.Career) {
			RefreshStaleMultipliers();
		}

		//check to see if your score is higher than the current HIGH SCORE

		if(GameManager.Instance.saver.CurrentGeneralLevelData != null) {
			if(points > GameManager.Instance.saver.CurrentGeneralLevelData.highCombo) {
				GameManager.Instance.saver.CurrentGeneralLevelData.highCombo = points;
			}
		}

		// Must run last, since it clears the combo and the score the steps above read.
		InitializeCombo();
	}

	//free method for initializing combo without landing to prevent bull
	public void Init()
    {
		EndGrind();
		InitializeCombo();
	}

	//RIP
	public void Bail()
	{
		// Set before rebuilding the string so gap colour tags are left out of the bailed combo
		// text.
		bailing = true;

		//combo string clean up
		if(activeCombo.Count > 0) {
			UpdateComboString();
		}

		points = Mathf.FloorToInt(score * multiplier);
		GameManager.Instance.saver.CurrentGameData.numBails++;
		// Invoked without a null check, so at least one subscriber must exist at bail time.
		onComboBailed();

		EndGrind();

        // Rolls stale counts back to where they were when this combo started.
        CopyDictionary(lastStaleMultipliers, staleMultipliers);

        InitializeCombo();
	}

	private void InitializeCombo()
	{
		comboing = false;
		activeCombo.Clear();

        // Snapshots stale counts at combo start so a later bail can roll back to them.
        CopyDictionary(staleMultipliers, lastStaleMultipliers);

        score = 0f;
		multiplier = 0;	

		tc.spinTracker.ResetSpin();
	}

	//utility method to copy dictionary because unity doesn't do this by default for some reason

	private void CopyDictionary<TKey,TValue> (Dictionary<TKey, TValue> source, Dictionary<TKey, TValue> destination)
	{
		destination.Clear();
		foreach(KeyValuePair<TKey, TValue> keyval in source) {
			destination.Add(keyval.Key, keyval.Value);
		}
	}
}
