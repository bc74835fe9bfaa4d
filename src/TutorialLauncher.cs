/*
 * Runs a scripted tutorial for the level. It first waits until the object named "Encyclopedia" is
 * gone. Then it locks scene colliders and walks the player through twelve numbered steps in one
 * coroutine. Each step shows a card and arrows, enables only the button and orbit slot the step
 * needs, and waits for a game condition: a satellite in a slot, money, chaingun placement, kills,
 * or the upgrade menu. While it waits on the player, the elapsed time is added to the wave
 * duration and the mothership delay. TutorialFinished sets the finished flag that the flow checks
 * after its waits, restores the colliders and destroys this object.
 */
using UnityEngine;
using System.Collections;

// This script tries to mimic the behaviour that is in TutorialManager
// We don't want to remove or edit that script, instead we catreate this script that:
// 1. Waits for tutorial manager to return and the tutorial window to disappear
// 2. Instantiates messages and arrows and points and keeps track of game progress
// 3. Follows the progress and forces the player to work through the tutorial...

public class TutorialLauncher : MonoBehaviour
{
    // Inspector handles
    [SerializeField]
    private TutorialControls generalInfo;
    [SerializeField]
    private TutorialControls generatorBuildInfo;
    [SerializeField]
    private TutorialControls generatorBuiltMoney;
    [SerializeField]
    private TutorialControls researchBuildInfo;
    [SerializeField]
    private TutorialControls researchPoints;
    [SerializeField]
    private TutorialControls weaponInfo;
    [SerializeField]
    private TutorialControls orbitInfo;
    [SerializeField]
    private TutorialControls chaingunPlacedInfo;
    [SerializeField]
    private TutorialControls damageInfo;
    [SerializeField]
    private TutorialControls repairInfo;
    [SerializeField]
    private TutorialControls finishedInfo;
    [SerializeField]
    private TutorialArrow tutorialArrowSw;
    [SerializeField]
    private TutorialArrow tutorialArrowN;
    [SerializeField]
    private TutorialArrow tutorialArrowE;
    [SerializeField]
    private TutorialArrow tutorialArrowW;
    [SerializeField]
    private TutorialArrow chaingunPlacementArrow;
    /// <summary>
    /// Shows the localized "tutorial_step" text with "n/12" appended by SetProgress; hidden until
    /// the main tutorial has ended.
    /// </summary>
    [SerializeField]
    private SpriteText tutorialProgressText;
    /// <summary>
    /// In step seven the chaingun must come within 0.4 units of this marker's transform before the
    /// flow moves on.
    /// </summary>
    [SerializeField]
    private SphereCollider chaingunPositionMarker;
    
    /// <summary>
    /// Disabled in Start, enabled again at step five and by TutorialFinished.
    /// </summary>
    Wormhole wormhole = null;
    /// <summary>
    /// Receives each slice of waiting time through AddTutorialDelay, alongside the game logic's
    /// wave duration.
    /// </summary>
    Wavelet mothershipMover = null;
    TutorialSkipButton tutorialSkipButton = null;

    /// <summary>
    /// These three scroller buttons are found by InitSceneElements and start disabled; each is
    /// enabled only during its own build step.
    /// </summary>
    BoxCollider chaingunButton = null;
    BoxCollider researchButton = null;
    BoxCollider generatorButton = null;
    /// <summary>
    /// Pause and fast-forward are switched off while at least one tutorial note is counted as
    /// active.
    /// </summary>
    BoxCollider fastForwardButton = null;
    BoxCollider pauseButton = null;

    /// <summary>
    /// Both cameras are used by GuiCoordinates to place arrows over world objects.
    /// </summary>
    Camera guiCamera = null;
    Camera gameCamera = null;

    /// <summary>
    /// Slot colliders; EnableOnlySlot leaves at most one of these four enabled.
    /// </summary>
    SphereCollider orbit1slot0 = null;
    SphereCollider orbit1slot1 = null;
    SphereCollider orbit2slot0 = null;
    SphereCollider orbit2slot1 = null;
    /// <summary>
    /// Turned off by InitSceneElements and turned back on from step seven.
    /// </summary>
    private MeshCollider backgroundCollider;

    /// <summary>
    /// Gets the "UnselectOrbit" message after the chaingun is placed.
    /// </summary>
    PointerControls pointerControls = null;

    /// <summary>
    /// SellButtonDisabler keeps running while this is below 100.
    /// </summary>
    float tutorialProgress = 0.0f;
    /// <summary>
    /// Count of open notes; only the transitions 0 to 1 and 1 to 0 change the pause and
    /// fast-forward buttons.
    /// </summary>
    int tutorialNotesActive = 0;

    /// <summary>
    /// Set by TutorialFinished; the flow checks it after its waits and stops with yield break.
    /// </summary>
    bool finished = false;


    /// <summary>
    /// Used by the last step of the flow and public for other callers. It uses the references
    /// gathered by InitSceneElements to re-enable every collider the tutorial turned off, plus the
    /// wormhole. Destroying this object also removes the cards and arrows parented to it and stops
    /// its coroutines.
    /// </summary>
    public void TutorialFinished()
    {
        finished = true;
        tutorialNotesActive = 0;

        pauseButton.enabled = true;
        fastForwardButton.enabled = true;
        orbit1slot0.enabled = true;
        orbit1slot1.enabled = true;
        orbit2slot0.enabled = true;
        orbit2slot1.enabled = true;
        wormhole.enabled = true;
        generatorButton.enabled = true;
        researchButton.enabled = true;
        chaingunButton.enabled = true;
        backgroundCollider.enabled = true;

        Destroy(gameObject);
    }

    /// <summary>
    /// Example: two notes open give a count of 2, so removing one leaves 1 and the buttons stay
    /// off.
    /// </summary>
    public void TutorialNoteAdded()
    {
        tutorialNotesActive++;
        if (tutorialNotesActive == 1)
        {
            pauseButton.enabled = false;
            fastForwardButton.enabled = false;
        }
    }

    /// <summary>
    /// The buttons come back only once the count returns to exactly zero.
    /// </summary>
    public void TutorialNoteRemoved()
    {
        tutorialNotesActive--;
        if (tutorialNotesActive == 0)
        {
            pauseButton.enabled = true;
            fastForwardButton.enabled = true;
        }
    }

    /// <summary>
    /// Only the wormhole, mothership and skip button are looked up here. The wormhole is disabled
    /// at once. The remaining scene references are gathered later by InitSceneElements, after the
    /// main tutorial has ended.
    /// </summary>
    void Start()
    {
        AssertUtility.IsValid(tutorialProgressText, gameObject, "tutorialProgressText");

        wormhole = GameObject.Find("Wormhole").GetComponent<Wormhole>();
        AssertUtility.IsValid(wormhole, gameObject, "wormhole");

        wormhole.enabled = false;

        mothershipMover = GameObject.Find("5Mothership").GetComponent<Wavelet>();
        AssertUtility.IsValid(mothershipMover, gameObject, "mothership wavelet");

        tutorialSkipButton = GameObject.Find("SkipTutorialsButton").GetComponent<TutorialSkipButton>();
        AssertUtility.IsValid(tutorialSkipButton, gameObject, "tutorialSkipButton");

        guiCamera = MainGameLogic.FindGuiCamera();
        gameCamera = MainGameLogic.FindMainCamera();

        tutorialProgressText.Text = string.Empty;
        tutorialProgressText.Hide(true);

        StartCoroutine(CustomTutorialFlow());
    }

    /// <summary>
    /// Maps a world point to the game camera's viewport and then to the GUI camera's world space,
    /// so an arrow drawn by the GUI camera lands over the object; the z it yields is overridden by
    /// InstantiateArrow.
    /// </summary>
    private Vector3 GuiCoordinates(Vector3 gameWorldPosition)
    {
        return guiCamera.ViewportToWorldPoint(gameCamera.WorldToViewportPoint(gameWorldPosition));
    }

    /// <summary>
    /// Disables the three build buttons and the background collider, finds pause and fast-forward
    /// without disabling them, and ends with EnableOnlySlot(null), which turns off and unhighlights
    /// all four orbit slots.
    /// </summary>
    void InitSceneElements()
    {
        Debug.Log("InitSceneElements");

        // Prepare scene for tutorial events
        GameObject satelliteScroller = GameObject.Find("SatelliteScroller(Clone)");
        chaingunButton = TransformUtility.GetChildComponentRecursive<BoxCollider>(satelliteScroller, "ListButtonChainGun(Clone)");
        chaingunButton.enabled = false;
        researchButton = TransformUtility.GetChildComponentRecursive<BoxCollider>(satelliteScroller, "ListButtonResearchStation1(Clone)");
        researchButton.enabled = false;
        generatorButton = TransformUtility.GetChildComponentRecursive<BoxCollider>(satelliteScroller, "ListButtonGeneratorSolar(Clone)");
        generatorButton.enabled = false;

        fastForwardButton = GameObject.Find("FastForwardButton").GetComponent<BoxCollider>();
        AssertUtility.Check(fastForwardButton, "FastForwardButton missing BoxCollider");

        pauseButton = GameObject.Find("PauseButton").GetComponent<BoxCollider>();
        AssertUtility.Check(pauseButton, "PauseButton missing BoxCollider");

        backgroundCollider = GameObject.Find("BackgroundCollider").GetComponent<MeshCollider>();
        AssertUtility.IsValid(backgroundCollider, gameObject, "backgroundCollider");
        backgroundCollider.enabled = false;

        orbit1slot0 = GameObject.Find("orbit1").transform.FindChild("slot0").GetComponentInChildren<SphereCollider>();
        orbit1slot1 = GameObject.Find("orbit1").transform.FindChild("slot1").GetComponentInChildren<SphereCollider>();
        orbit2slot0 = GameObject.Find("orbit2").transform.FindChild("slot0").GetComponentInChildren<SphereCollider>();
        orbit2slot1 = GameObject.Find("orbit2").transform.FindChild("slot1").GetComponentInChildren<SphereCollider>();
        AssertUtility.IsValid(orbit1slot0, gameObject, "orbit1slot0");
        AssertUtility.IsValid(orbit1slot1, gameObject, "orbit1slot1");
        AssertUtility.IsValid(orbit2slot0, gameObject, "orbit2slot0");
        AssertUtility.IsValid(orbit2slot1, gameObject, "orbit2slot1");

        pointerControls = GameObject.Find("Controls").GetComponent<PointerControls>();
        AssertUtility.IsValid(pointerControls, gameObject, "pointerControls");

        EnableOnlySlot(null);
    }

    /// <summary>
    /// Clones the prefab's GameObject and parents it to this object, so destroying the launcher
    /// also removes the card; the "ShowTutorialNotes" message is sent to the clone.
    /// </summary>
    GameObject InstantiateTutorialCard(TutorialControls tutorialPrefab)
    {
        GameObject newTutorialCard = (GameObject)Instantiate(tutorialPrefab.gameObject);
        newTutorialCard.transform.parent = gameObject.transform;
        newTutorialCard.SendMessage("ShowTutorialNotes");

        return newTutorialCard;
    }

    /// <summary>
    /// Example: SetProgress(4) resolves "tutorial_step" into the text and then appends " 4/12".
    /// </summary>
    void SetProgress(int step)
    {
        Localizer.Instance.Resolve("tutorial_step", ref tutorialProgressText, false);
        tutorialProgressText.Text += " " + step + "/12";
    }

    /// <summary>
    /// Keeps x and y from the GUI position, forces z to ArrowOffsetZ (-550), and keeps the prefab's
    /// rotation.
    /// </summary>
    GameObject InstantiateArrow(TutorialArrow arrow, Vector3 guiPosition)
    {
        Vector3 pos = new Vector3(guiPosition.x, guiPosition.y, ArrowOffsetZ);
        GameObject newArrow = (GameObject)Instantiate(arrow.gameObject, pos, arrow.transform.rotation);
        newArrow.transform.parent = gameObject.transform;

        return newArrow;
    }

    /// <summary>
    /// Applies the same fixed z as InstantiateArrow so a moved arrow stays at the same depth.
    /// </summary>
    void UpdateArrowPosition(GameObject arrow, Vector3 guiPosition)
    {
        arrow.transform.position = new Vector3(guiPosition.x, guiPosition.y, ArrowOffsetZ);
    }

    /// <summary>
    /// The button is looked up again on each pass every 0.3 s, so any SellButton present at that
    /// moment has its collider switched off.
    /// </summary>
    IEnumerator SellButtonDisabler()
    {
        GameObject sellButton = GameObject.Find("SellButton");
        while (tutorialProgress < 100.0f)
        {
            sellButton = GameObject.Find("SellButton");
            if (sellButton)
            {
                sellButton.GetComponent<BoxCollider>().enabled = false;
                Debug.Log("Sell button disabeld");
            }
            yield return new WaitForSeconds(0.3f);
        }
    }

    /// <summary>
    /// Toggles both the satellite's own collider and its slot's collider; passing true turns both
    /// off.
    /// </summary>
    void DisableClicking(Satellite satellite, bool disable)
    {
        satellite.GetComponent<SphereCollider>().enabled = !disable;
        satellite.GetSatelliteSlot().GetComponent<SphereCollider>().enabled = !disable;
    }

    /// <summary>
    /// All slots are cleared first, so the one passed in is the only slot left enabled and
    /// highlighted; null leaves all of them off.
    /// </summary>
    void EnableOnlySlot(SphereCollider orbitSlot)
    {
        // Disable all
        orbit1slot0.enabled = false;
        orbit1slot1.enabled = false;
        orbit2slot0.enabled = false;
        orbit2slot1.enabled = false;

        // Hide all visible info
        orbit1slot0.gameObject.SendMessage("HighlightSlot", false);
        orbit1slot1.gameObject.SendMessage("HighlightSlot", false);
        orbit2slot0.gameObject.SendMessage("HighlightSlot", false);
        orbit2slot1.gameObject.SendMessage("HighlightSlot", false);

        // Enable specified
        if (orbitSlot != null)
        {
            orbitSlot.enabled = true;
            orbitSlot.gameObject.SendMessage("HighlightSlot", true);
        }
    }

    /// <summary>
    /// Each step below follows the same pattern: a card, progress, arrows and the needed button,
    /// then a wait. The waits on player actions keep a counter of Time.timeSinceLevelLoad and hand
    /// each frame's difference to the wave duration and the mothership delay before resetting it.
    /// Example: three seconds spent waiting are added to both in per-frame slices.
    /// </summary>
    IEnumerator CustomTutorialFlow()
    {
        // This coroutine is always running checking for player attempts to sell a satellite, satelite selling is blocket by coroutine
        StartCoroutine(SellButtonDisabler());

        yield return 0;
        yield return 0;

        // Wait for main tutorial to end by detecting the EncyclopediaPage decription
        GameObject encyclopedia = GameObject.Find("Encyclopedia");
        // encyclopedia is read only once; the loop ends when that encyclopedia is destroyed, as a
        // destroyed object compares equal to null, or through finished, that is, through skip.
        while (encyclopedia != null)
        {
            yield return 0;
            if (finished)
            {
                yield break;
            }
        }

        // Reached only after the main tutorial's encyclopedia is gone.
        InitSceneElements();

        tutorialSkipButton.Showbutton();
        tutorialProgressText.Hide(false);

        // Set first tutorial message
        InstantiateTutorialCard(generalInfo);
        SetProgress(1);
        yield return new WaitForSeconds(1.0f);

        if (finished)
        {
            // Tutorial finished, player pressed skip
            yield break;
        }

        // Second tutorial
        GameObject generatorBuildCard = InstantiateTutorialCard(generatorBuildInfo);
        generatorButton.enabled = true;
        SetProgress(2);
        // The slot arrow's position goes through GuiCoordinates from the world, while the button
        // arrow uses the button's position as it is.
        GameObject generatorSlotArrow = InstantiateArrow(tutorialArrowSw, GuiCoordinates(orbit1slot1.transform.position));
        GameObject generatorButtonArrow = InstantiateArrow(tutorialArrowN, generatorButton.transform.position);
        float timeSinceLevelLoadCounter = Time.timeSinceLevelLoad;

        MainGameLogic gameLogic = MainGameLogic.FindGameLogic();

        Satellite generator = null;
        while (generator == null)
        {
            // Re-applied every frame, so only this slot stays clickable and highlighted during the
            // wait.
            EnableOnlySlot(orbit1slot1);
            yield return 0;
            if (finished)
            {
                yield break;
            }
            // The wait ends as soon as a Satellite exists under the slot.
            generator = orbit1slot1.GetComponentInChildren<Satellite>();

            gameLogic.IncreaseWaveDuration(Time.timeSinceLevelLoad - timeSinceLevelLoadCounter);
            mothershipMover.AddTutorialDelay(Time.timeSinceLevelLoad - timeSinceLevelLoadCounter);
            timeSinceLevelLoadCounter = Time.timeSinceLevelLoad;
        }
		if (generatorBuildCard) {
			generatorBuildCard.GetComponent<TutorialControls>().RemoveTutorial();
		}
        
        EnableOnlySlot(null);
        // The built generator and its slot are made unclickable once it is placed.
        DisableClicking(generator, true);
        Destroy(generatorSlotArrow);
        Destroy(generatorButtonArrow);
        generatorButton.enabled = false;

        yield return new WaitForSeconds(0.1f);

        if (finished)
        {
            yield break;
        }

        // Third tutorial
        InstantiateTutorialCard(generatorBuiltMoney);
        SetProgress(3);
        yield return new WaitForSeconds(1.5f);

        if (finished)
        {
            yield break;
        }

        LevelCycle levelCycle = LevelCycle.Instance;
        // Polled once per second until the session holds at least 75 money.
        while (levelCycle.ActiveLevelSession.Money < 75.0f)
        {
            yield return new WaitForSeconds(1.0f);
            if (finished)
            {
                yield break;
            }
            Debug.Log("waiting for money for research station");
        }

        // Fourth tutorial
		GameObject researchBuildCard = InstantiateTutorialCard(researchBuildInfo);
        SetProgress(4);
        researchButton.enabled = true;
        GameObject researchSlotArrow = InstantiateArrow(tutorialArrowSw, GuiCoordinates(orbit1slot0.transform.position));
        GameObject researchButtonArrow = InstantiateArrow(tutorialArrowN, researchButton.transform.position);
        timeSinceLevelLoadCounter = Time.timeSinceLevelLoad;

        Satellite researchStation = null;
        while (researchStation == null)
        {
            EnableOnlySlot(orbit1slot0);
            yield return 0;
            if (finished)
            {
                yield break;
            }
            researchStation = orbit1slot0.GetComponentInChildren<Satellite>();

            gameLogic.IncreaseWaveDuration(Time.timeSinceLevelLoad - timeSinceLevelLoadCounter);
            mothershipMover.AddTutorialDelay(Time.timeSinceLevelLoad - timeSinceLevelLoadCounter);
            timeSinceLevelLoadCounter = Time.timeSinceLevelLoad;
        }
		if (researchBuildCard) {
			researchBuildCard.GetComponent<TutorialControls>().RemoveTutorial();
		}

        Destroy(researchSlotArrow);
        Destroy(researchButtonArrow);
        EnableOnlySlot(null);
        DisableClicking(researchStation, true);
        researchButton.enabled = false;

        yield return new WaitForSeconds(0.1f);

        if (finished)
        {
            yield break;
        }

        // Fifth tutorial
        InstantiateTutorialCard(researchPoints);
        SetProgress(5);
        // The wormhole is switched on from this step onward.
        wormhole.enabled = true;

        yield return new WaitForSeconds(4.0f);

        if (finished)
        {
            yield break;
        }

        // Sixth tutorial
        GameObject weaponCard = InstantiateTutorialCard(weaponInfo);
        SetProgress(6);
        GameObject chaingunSlotArrow = InstantiateArrow(tutorialArrowSw, GuiCoordinates(orbit2slot0.transform.position));
        GameObject chaingunButtonArrow = InstantiateArrow(tutorialArrowN, chaingunButton.transform.position);
        chaingunButton.enabled = true;
        timeSinceLevelLoadCounter = Time.timeSinceLevelLoad;

        Satellite chaingun = null;
        EnableOnlySlot(orbit2slot0);
        // Accumulated across steps six and seven. Once it passes 16 s, time is tutorial-paused
        // unless already paused. Example: 10 s here plus 7 s in step seven gives 17, so the pause
        // starts during step seven.
        float timeUsedForChaingun = 0.0f;
        while (chaingun == null)
        {
            yield return 0;
            if (finished)
            {
                yield break;
            }
            chaingun = orbit2slot0.GetComponentInChildren<Satellite>();

            gameLogic.IncreaseWaveDuration(Time.timeSinceLevelLoad - timeSinceLevelLoadCounter);
            mothershipMover.AddTutorialDelay(Time.timeSinceLevelLoad - timeSinceLevelLoadCounter);
            timeUsedForChaingun += Time.timeSinceLevelLoad - timeSinceLevelLoadCounter;
            if (timeUsedForChaingun > 16.0f)
            {
                if (!GameTime.Paused)
                {
                    PauseTime(true);
                }
            }
            timeSinceLevelLoadCounter = Time.timeSinceLevelLoad;
        }

        DisableClicking(chaingun, true);
 
        if (weaponCard)
        {
            weaponCard.GetComponent<TutorialControls>().RemoveTutorial();
        }
 
        // Unpause only what the tutorial paused, leaving a player's own pause alone.
        if (GameTime.TutorialPaused)
        {
            PauseTime(false);
        }

        wormhole.enabled = true;
        Destroy(chaingunSlotArrow);
        Destroy(chaingunButtonArrow);
        chaingunButton.enabled = false;

        yield return new WaitForSeconds(2.0f);

        if (finished)
        {
            yield break;
        }

        // Seventh tutorial
        GameObject orbitCard = InstantiateTutorialCard(orbitInfo);
        SetProgress(7);
        backgroundCollider.enabled = true;
        GameObject orbitArrowE = InstantiateArrow(tutorialArrowE, tutorialArrowE.transform.position);
        GameObject orbitArrowW = InstantiateArrow(tutorialArrowW, tutorialArrowW.transform.position);
        GameObject placementArrowSe = InstantiateArrow(chaingunPlacementArrow, chaingunPlacementArrow.transform.position);
        // Measured from the marker to the chaingun; the loop below ends once this is 0.4 or less.
        float distanceToPlacement = Vector3.Distance(chaingunPositionMarker.transform.position, chaingun.transform.position);
        timeSinceLevelLoadCounter = Time.timeSinceLevelLoad;

        while (distanceToPlacement > 0.4f)
        {
            yield return 0;
            if (finished)
            {
                yield break;
            }
            distanceToPlacement = Vector3.Distance(chaingunPositionMarker.transform.position, chaingun.transform.position);

            gameLogic.IncreaseWaveDuration(Time.timeSinceLevelLoad - timeSinceLevelLoadCounter);
            mothershipMover.AddTutorialDelay(Time.timeSinceLevelLoad - timeSinceLevelLoadCounter);
            timeUsedForChaingun += Time.timeSinceLevelLoad - timeSinceLevelLoadCounter;
            if (timeUsedForChaingun > 16.0f)
            {
                if (!GameTime.Paused)
                {
                    PauseTime(true);
                }
            }
            timeSinceLevelLoadCounter = Time.timeSinceLevelLoad;
        }

        if (orbitCard)
        {
            orbitCard.GetComponent<TutorialControls>().RemoveTutorial();
        }
  
        if (GameTime.TutorialPaused)
        {
            PauseTime(false);
        }
 
        Destroy(orbitArrowE);
        Destroy(orbitArrowW);
        Destroy(placementArrowSe);

        // Unselect the selected orbit so that the player must reselect it in order to move on
        pointerControls.SendMessage("UnselectOrbit");

        InstantiateTutorialCard(chaingunPlacedInfo);
        SetProgress(8);

        // Polled every 0.1 s until five enemies have been destroyed.
        StatisticsCollector.LevelStatistics levelStatistics = StatisticsCollector.Instance.GetLevelStatistics();
        while (levelStatistics.enemiesDestroyed < 5)
        {
            yield return new WaitForSeconds(0.1f);
            if (finished)
            {
                yield break;
            }
        }

        yield return new WaitForSeconds(2.0f);

        if (finished)
        {
            yield break;
        }

        // The chaingun becomes clickable again; the steps below wait on the upgrade menu appearing
        // and then closing.
        DisableClicking(chaingun, false);
        float chaingunHealth = chaingun.HealthLeftRatio();
        GameObject upgradeMenu = GameObject.Find("UpgradeMenu(Clone)");
        GameObject repairArrow = null;
        GameObject repairCard = null;

        // The damage and repair steps (9 and 10) run only when health is below 0.99. Example: at
        // full health 1.0 they are skipped, and if no upgrade menu is open the close wait below
        // ends at once.
        if (chaingunHealth < 0.99f)
        {
            PauseTime(true);

            // Eigth tutorial
            GameObject damageCard = InstantiateTutorialCard(damageInfo);
            GameObject chaingunArrow = InstantiateArrow(chaingunPlacementArrow, GuiCoordinates(chaingun.transform.position));
            SetProgress(9);

            timeSinceLevelLoadCounter = Time.timeSinceLevelLoad;
            // Waits until the upgrade menu exists; the arrow is moved every frame to follow the
            // chaingun's current position.
            while (!upgradeMenu)
            {
                upgradeMenu = GameObject.Find("UpgradeMenu(Clone)");
                yield return 0;
                if (finished)
                {
                    yield break;
                }

                gameLogic.IncreaseWaveDuration(Time.timeSinceLevelLoad - timeSinceLevelLoadCounter);
                mothershipMover.AddTutorialDelay(Time.timeSinceLevelLoad - timeSinceLevelLoadCounter);
                timeSinceLevelLoadCounter = Time.timeSinceLevelLoad;

                UpdateArrowPosition(chaingunArrow, GuiCoordinates(chaingun.transform.position));
            }

            yield return 0;
            if (finished)
            {
                yield break;
            }

            if (damageCard)
            {
                Debug.Log("Remove Tutorial");
                damageCard.GetComponent<TutorialControls>().RemoveTutorial();
            }

            Destroy(chaingunArrow);

            // Find repair button. Pretty static code, but seems to be the only way ...
            GameObject repairButton = GameObject.Find("RepairButton");
            if (repairButton)
            {
                repairArrow = InstantiateArrow(chaingunPlacementArrow, repairButton.transform.position);
            }

            // Ninth tutorial
            repairCard = InstantiateTutorialCard(repairInfo);
            SetProgress(10);
        }

        upgradeMenu = GameObject.Find("UpgradeMenu(Clone)");
        timeSinceLevelLoadCounter = Time.timeSinceLevelLoad;
        // Waits for the upgrade menu to close, with the same time compensation as the other waits.
        while (upgradeMenu)
        {
            upgradeMenu = GameObject.Find("UpgradeMenu(Clone)");
            yield return 0;
            if (finished)
            {
                yield break;
            }

            gameLogic.IncreaseWaveDuration(Time.timeSinceLevelLoad - timeSinceLevelLoadCounter);
            mothershipMover.AddTutorialDelay(Time.timeSinceLevelLoad - timeSinceLevelLoadCounter);
            timeSinceLevelLoadCounter = Time.timeSinceLevelLoad;
        }

        if (repairCard)
        {
            repairCard.GetComponent<TutorialControls>().RemoveTutorial();
        }

        if (repairArrow)
        {
            Destroy(repairArrow);
        }

        if (GameTime.TutorialPaused)
        {
            PauseTime(false);
        }

        // Tenth tutorial
        SetProgress(11);
        // Step eleven only shows the counter for ten seconds.
        yield return new WaitForSeconds(10.0f);

        if (finished)
        {
            yield break;
        }

        // The skip button is hidden before the final card, so the last half second cannot be
        // skipped.
        tutorialSkipButton.Hidebutton();

        // Eleventh and last tutorial, ading button and telling the message is just same as finishing the tutorial
        InstantiateTutorialCard(finishedInfo);
        SetProgress(12);
        yield return new WaitForSeconds(0.5f);

        if (finished)
        {
            yield break;
        }

        TutorialFinished();
    }

    /// <summary>
    /// When pausing while the game is not already paused, fast-forward is first turned off through
    /// the IngameMenuControls on the FastForwardButton under GameLogic. GameTime.TutorialPause is
    /// called in both cases.
    /// </summary>
    void PauseTime(bool pause)
    {
        if (pause)
        {
            if (!GameTime.Paused)
            {
                GameObject gameLogicObject = AssertUtility.CheckedFind("GameLogic", gameObject, "Game logic not found");
                GameObject fastForwardButton = TransformUtility.GetChildRecursive(gameLogicObject, "FastForwardButton");
                IngameMenuControls ingameMenuControls = fastForwardButton.GetComponent<IngameMenuControls>();
                if (ingameMenuControls)
                {
                    ingameMenuControls.SetFastForward(false);
                }
            }
        }
 
        GameTime.TutorialPause(pause);
    }

    /// <summary>
    /// Fixed depth given to every arrow by InstantiateArrow and UpdateArrowPosition.
    /// </summary>
    private const float ArrowOffsetZ = -550;
}
