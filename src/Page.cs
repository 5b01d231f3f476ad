/*
 * Runs one page of a story shown on a cube, and hands control to a neighbouring page once the
 * player looks toward one of its options. StartAsync parks the page far away, builds its Cube and
 * fetches narration, then either activates it (the starting page) or hides it until a previous
 * page's ChangePage activates it. Activate runs the SetVariable nodes, places the options into
 * four directional slots, plays narration and music, saves the page name, and starts LoadAllAsync,
 * which instantiates each linked page one after another. Each frame Update measures camera angles;
 * once UnlockOptions has opened an option and the camera faces that side, ChangePage swaps in the
 * preloaded neighbour and destroys this page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Page : MonoBehaviour
{
    /// <summary>
    /// Filled by SetVariable.Awake through AddVariable and run in order of adding by
    /// ProcessVariables during Activate.
    /// </summary>
    private List<SetVariable> variables = new List<SetVariable>();
    /// <summary>
    /// Every candidate option added through AddOption; ProcessOptions sorts it and copies at most
    /// four entries into the directional slots below.
    /// </summary>
    private List<Option> options = new List<Option>();

    /// <summary>
    /// Directional slots filled by ProcessOptions; a null slot means no choice is offered on that
    /// side, and Update and UnlockOptions skip it.
    /// </summary>
    private Option upOption;
    private Option downOption;
    private Option leftOption;
    private Option rightOption;

    /// <summary>
    /// Neighbour pages instantiated by LoadOptionAsync; ChangePage keeps the chosen one and
    /// destroys the rest.
    /// </summary>
    private Page leftPage;
    private Page rightPage;
    private Page upPage;
    private Page downPage;

    /// <summary>
    /// Angle between the camera's forward and this page's forward, refreshed each Update;
    /// UnlockOptions needs it between 0.0001 and 30 degrees.
    /// </summary>
    private float viewingAngle;

    /// <summary>
    /// Starting at 90, well above the 20-degree trigger, keeps any side from counting as looked at
    /// before the first Update measures it.
    /// </summary>
    private float leftViewingAngle = 90;
    private float rightViewingAngle = 90;
    private float upViewingAngle = 90;
    private float downViewingAngle = 90;

    /// <summary>
    /// Set by LoadOptionAsync when a slot's page is ready or the slot is empty; UnlockOptions does
    /// nothing until all four are true.
    /// </summary>
    private bool upLoaded;
    private bool downLoaded;
    private bool leftLoaded;
    private bool rightLoaded;

    private AudioSource audioSource;
    public AudioClip narration;
    public bool allowSkipNarration;

    /// <summary>
    /// Marks the page that activates itself after loading; LoadOptionAsync clears it on every
    /// neighbour it instantiates.
    /// </summary>
    public bool start;
    /// <summary>
    /// Created in StartAsync; Activate, UnlockOptions and LockOptions all dereference it, so they
    /// depend on StartAsync having got that far.
    /// </summary>
    private Cube cube;

    public bool saveProgress = true;
    private Savable currentPage;

    //Sets a toal delay before the user can move to the next page
    public float optionDelay;

    //A track that will only play once
    public GameObject trackOnce;

    //Amount of time since the last track played
    private float timeSinceTrack;

    //How long has it been since the options have been unlocked
    private float optionTimer;

    //Are the options unlocked?
    private bool optionsUnlocked;

    /// <summary>
    /// Compared with the current position each frame so timeSinceTrack counts only while the page
    /// has not moved.
    /// </summary>
    private Vector3 previousPosition = Vector3.zero;

    [HideInInspector]
    public bool forceMusicChange = false;
    /// <summary>
    /// Fade length in seconds given to Music when the option that led here asked for a forced music
    /// change.
    /// </summary>
    private float forceMusicChangeFadeDuration = 7;

    private void Start()
    {
        // The AudioSource is added at runtime, so narration plays through it without any setup on
        // the prefab.
        audioSource = gameObject.AddComponent<AudioSource>();
        // Assumes a child named "Frame"; Find returns null without one and the call throws.
        transform.Find("Frame").gameObject.SetActive(false);
        transform.position = Vector3.zero;
        StartCoroutine(StartAsync());
    }

    private void Update()
    {
        //How does the direction the camera is facing differ from the direction this page is facing
        viewingAngle = Vector3.Angle(Camera.main.transform.forward, transform.forward);
        // Each side is measured against the page axis that the camera faces when looking that way,
        // such as the left side against transform.right.
        leftViewingAngle = Vector3.Angle(Camera.main.transform.forward, transform.right);
        rightViewingAngle = Vector3.Angle(Camera.main.transform.forward, -transform.right);
        upViewingAngle = Vector3.Angle(Camera.main.transform.forward, -transform.up);
        downViewingAngle = Vector3.Angle(Camera.main.transform.forward, transform.up);

        //What direction is the page in compared to the camera
        Vector3 relativePageDirection = (transform.position - Camera.main.transform.position).normalized;
        // Changing page is only allowed while the page's centre is within 20 degrees of where the
        // camera points.
        float angleBetweenCameraForwardAndPageDirection = Vector3.Angle(Camera.main.transform.forward, relativePageDirection);

        if (angleBetweenCameraForwardAndPageDirection < 20)
        {
            // The four axes are 90 or 180 degrees apart, so at most one of these 20-degree tests
            // can pass in a frame.
            if (leftViewingAngle < 20 && leftOption != null && leftOption.unlocked)
            {
                ChangePage(leftPage, new Vector3(0, 90, 0), leftOption.forceMusicChange);
            }
            if (rightViewingAngle < 20 && rightOption != null && rightOption.unlocked)
            {
                ChangePage(rightPage, new Vector3(0, -90, 0), rightOption.forceMusicChange);
            }
            if (upViewingAngle < 20 && upOption != null && upOption.unlocked)
            {
                ChangePage(upPage, new Vector3(90, 0, 0), upOption.forceMusicChange);
            }
            if (downViewingAngle < 20 && downOption != null && downOption.unlocked)
            {
                ChangePage(downPage, new Vector3(-90, 0, 0), downOption.forceMusicChange);
            }
        }

        // A position that changes resets the count; for example, 3 still seconds give
        // timeSinceTrack 3, and one moved frame sets it back to 0.
        if (transform.position == previousPosition)
        {
            timeSinceTrack += Time.deltaTime;
        }
        else
        {
            timeSinceTrack = 0;
        }

        previousPosition = transform.position;


        //Updates the options if they are displayed or not
        if (optionsUnlocked == false)
        {
            UnlockOptions();
        }
        else
        {
            LockOptions();
        }
    }

    public void Activate()
    {
        // The cube is held open while options are hidden; UnlockOptions releases it.
        cube.lockedOpen = true;
        gameObject.SetActive(true);

        ProcessVariables();
        ProcessOptions();

        if (narration != null)
            audioSource.PlayOneShot(narration);

        // Expects a Music component on the same object; forceMusicChange comes from the option
        // that ChangePage followed to reach this page.
        Music music = gameObject.GetComponent<Music>();
        if (forceMusicChange)
        {
            music.changeMusic = true;
            music.musicFadeDuration = forceMusicChangeFadeDuration;
        }
        music.PlayTrack();

        cube.openAmount = 0;

        // Neighbour loading starts only after ProcessOptions has filled the slots, because
        // LoadAllAsync reads them.
        StartCoroutine(LoadAllAsync());

        if (saveProgress)
        {
            // The Savable constructor writes the empty default when the key is missing; SetString
            // then stores this page's name under the player-prefixed key.
            currentPage = new Savable("currentPage", string.Empty);
            currentPage.SetString(gameObject.name);
        }
    }

    /// <summary>
    /// Destroys the unchosen neighbours, activates the chosen one, and places it by temporarily
    /// parenting it to this page. It then rotates it a quarter turn and returns it to this page's
    /// parent before destroying this page.
    /// </summary>
    private void ChangePage(Page pageToActivate, Vector3 rotationTarget, bool forceMusicChange)
    {
        Debug.Log("Change page on frame " + Time.frameCount);

        if (pageToActivate != leftPage && leftPage != null)
        {
            Destroy(leftPage.gameObject);
        }
        if (pageToActivate != rightPage && rightPage != null)
        {
            Destroy(rightPage.gameObject);
        }
        if (pageToActivate != upPage && upPage != null)
        {
            Destroy(upPage.gameObject);
        }
        if (pageToActivate != downPage && downPage != null)
        {
            Destroy(downPage.gameObject);
        }

        pageToActivate.forceMusicChange = forceMusicChange;
        // Activate runs before placement, so the new page's options and loading start this frame.
        pageToActivate.Activate();

        Transform previousParent = gameObject.transform.parent;
        // The Transform.parent setter keeps world pose, so zeroing the local values here copies
        // this page's position, rotation and scale; Rotate then turns it, for example (0, 90, 0)
        // for the left page.
        pageToActivate.transform.parent = gameObject.transform;
        pageToActivate.transform.localRotation = Quaternion.identity;
        pageToActivate.transform.localScale = Vector3.one;
        pageToActivate.transform.localPosition = Vector3.zero;
        pageToActivate.transform.Rotate(rotationTarget);
        pageToActivate.transform.parent = previousParent;

        // Destroy takes effect at the end of the frame, so the rest of this Update still runs.
        Destroy(gameObject);

        // Releases assets that the destroyed pages no longer reference.
        Resources.UnloadUnusedAssets();
    }

    public void AddOption(Option newOption)
    {
        options.Add(newOption);
    }

    public void AddVariable(SetVariable newVariable)
    {
        variables.Add(newVariable);
    }

    private void ProcessVariables()
    {
        foreach (SetVariable setVariable in variables)
        {
            setVariable.DoLogic();
        }
    }

    /// <summary>
    /// Sorts by descending priority using adjacent swaps; after a swap it steps back one pair.
    /// Priorities 1, 2, 3 become 2, 1, 3, then 2, 3, 1, then 3, 2, 1. Equal priorities are never
    /// swapped, so they keep the order they were added in.
    /// </summary>
    private void SortOptions()
    {
        for (int i = 1; i < options.Count; i++)
        {
            Option optionOne = options[i];
            Option optionTwo = options[i - 1];
            if (optionOne.priority > optionTwo.priority)
            {
                options[i] = optionTwo;
                options[i - 1] = optionOne;
                if (i > 1)
                    i -= 2;
            }
        }
    }

    /// <summary>
    /// First pass gives each option whose DoLogic returns true its preferred side if that slot is
    /// still empty. Because of the sort, higher priority wins a contested side. Second pass puts
    /// the leftovers into empty slots in the order up, down, left, right. Any options beyond the
    /// free slots are dropped.
    /// </summary>
    private void ProcessOptions()
    {
        SortOptions();

        List<Option> leftOver = new List<Option>();

        foreach (Option option in options)
        {
            if (option.DoLogic())
            {
                bool optionPlaced = false;

                if (option.preferredDirection == Direction.Up && upOption == null)
                {
                    upOption = option;
                    optionPlaced = true;
                }
                if (option.preferredDirection == Direction.Down && downOption == null)
                {
                    downOption = option;
                    optionPlaced = true;
                }
                if (option.preferredDirection == Direction.Left && leftOption == null)
                {
                    leftOption = option;
                    optionPlaced = true;
                }
                if (option.preferredDirection == Direction.Right && rightOption == null)
                {
                    rightOption = option;
                    optionPlaced = true;
                }

                if (optionPlaced == false)
                {
                    leftOver.Add(option);
                }
            }
        }

        foreach (Option option in leftOver)
        {
            if (upOption == null)
            {
                upOption = option;
            }
            else if (downOption == null)
            {
                downOption = option;
            }
            else if (leftOption == null)
            {
                leftOption = option;
            }
            else if (rightOption == null)
            {
                rightOption = option;
            }
        }
    }

    /// <summary>
    /// Keeps the page at 10000 on each axis while loading so nothing half-built is in view. It then
    /// builds the Cube from Resources with an identity local transform.
    /// </summary>
    private IEnumerator StartAsync()
    {
        transform.localPosition = new Vector3(10000, 10000, 10000);

        ResourceRequest cubeResource = Resources.LoadAsync("Cube");
        // Yields once before polling so the request has at least a frame to progress.
        yield return null;
        while (!cubeResource.isDone)
        {
            yield return null;
        }

        GameObject cubeObject = Instantiate(cubeResource.asset) as GameObject;

        cube = cubeObject.GetComponent<Cube>();
        cube.transform.parent = transform;

        cube.transform.localRotation = Quaternion.identity;
        cube.transform.localScale = Vector3.one;
        cube.transform.localPosition = Vector3.zero;

        if (narration == null)
        {
            // Narration not assigned in the inspector is looked up by the object's name under
            // "Audio/"; if nothing loads, the cast leaves it null and no narration plays.
            ResourceRequest audioResource = Resources.LoadAsync("Audio/" + gameObject.name);
            yield return null;
            while (!audioResource.isDone)
            {
                yield return null;
            }

            narration = audioResource.asset as AudioClip;
        }

        if (start == true)
        {
            transform.localPosition = Vector3.zero;
            AlignToCamera();
            Activate();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Turns the page by a quarter or half turn toward the axis the camera is within 45 degrees of,
    /// and the later tests see the new orientation. A camera pointing 54.7 degrees from every axis,
    /// such as along (1,1,1), matches none and leaves the page as it is.
    /// </summary>
    private void AlignToCamera()
    {
        if (Vector3.Angle(Camera.main.transform.forward, transform.forward) < 45)
        {
            transform.Rotate(new Vector3(0, 0, 0));
        }
        if (Vector3.Angle(Camera.main.transform.forward, -transform.forward) < 45)
        {
            transform.Rotate(new Vector3(0, 180, 0));
        }
        if (Vector3.Angle(Camera.main.transform.forward, transform.right) < 45)
        {
            transform.Rotate(new Vector3(0, 90, 0));
        }
        if (Vector3.Angle(Camera.main.transform.forward, -transform.right) < 45)
        {
            transform.Rotate(new Vector3(0, -90, 0));
        }
        if (Vector3.Angle(Camera.main.transform.forward, transform.up) < 45)
        {
            transform.Rotate(new Vector3(-90, 0, 0));
        }
        if (Vector3.Angle(Camera.main.transform.forward, -transform.up) < 45)
        {
            transform.Rotate(new Vector3(90, 0, 0));
        }
    }

    /// <summary>
    /// Loads one slot at a time, waiting on each flag before starting the next. With all four slots
    /// used and the one-second wait in each, the last page is ready no sooner than four seconds
    /// after Activate.
    /// </summary>
    private IEnumerator LoadAllAsync()
    {
        upLoaded = false;
        downLoaded = false;
        leftLoaded = false;
        rightLoaded = false;

        StartCoroutine(LoadOptionAsync(upOption, "upPage"));
        while (upLoaded == false)
        {
            yield return null;
        }

        StartCoroutine(LoadOptionAsync(downOption, "downPage"));
        while (downLoaded == false)
        {
            yield return null;
        }

        StartCoroutine(LoadOptionAsync(leftOption, "leftPage"));
        while (leftLoaded == false)
        {
            yield return null;
        }

        StartCoroutine(LoadOptionAsync(rightOption, "rightPage"));
        while (rightLoaded == false)
        {
            yield return null;
        }
    }

    /// <summary>
    /// The pageName string picks which field and flag are set. A string outside the four cases sets
    /// no flag, and LoadAllAsync would then wait forever.
    /// </summary>
    private IEnumerator LoadOptionAsync(Option option, string pageName)
    {
        if (option != null)
        {
            Debug.Log("Loading resource " + option.linkedPage + " on " + Time.frameCount);

            yield return new WaitForSeconds(1);

            ResourceRequest resource = Resources.LoadAsync("Pages/" + option.linkedPage);
            resource.allowSceneActivation = false;
            yield return null;
            while (!resource.isDone)
            {
                Debug.Log(option.linkedPage + " progress: " + resource.progress + " " + Time.frameCount);
                yield return null;
            }

            GameObject prefab = resource.asset as GameObject;
            // Instantiate runs Awake at once but Start only later, so clearing start below still
            // makes the new page hide itself in StartAsync.
            GameObject newObject = Instantiate(prefab);
            Page newPage = newObject.GetComponent<Page>();
            newPage.name = option.linkedPage;

            newPage.start = false;

            switch (pageName)
            {
                case "upPage":
                    upPage = newPage;
                    upLoaded = true;
                    break;
                case "downPage":
                    downPage = newPage;
                    downLoaded = true;
                    break;
                case "leftPage":
                    leftPage = newPage;
                    leftLoaded = true;
                    break;
                case "rightPage":
                    rightPage = newPage;
                    rightLoaded = true;
                    break;
            }

            yield return null;
        }
        else
        {
            // An empty slot still marks its flag, so LoadAllAsync and UnlockOptions do not wait on
            // it.
            switch (pageName)
            {
                case "upPage":
                    upLoaded = true;
                    break;
                case "downPage":
                    downLoaded = true;
                    break;
                case "leftPage":
                    leftLoaded = true;
                    break;
                case "rightPage":
                    rightLoaded = true;
                    break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// optionTimer grows on every locked frame, even before loading finishes. Unlocking also
    /// requires loading to be done, no trackOnce, timeSinceTrack at most 2, and the narration plus
    /// delay to have passed. The page must also be viewed at between 0.0001 and 30 degrees.
    /// </summary>
    private void UnlockOptions()
    {
        optionTimer += Time.deltaTime;

        if (upLoaded == false || downLoaded == false || leftLoaded == false || rightLoaded == false)
        {
            return;
        }

        if (trackOnce != null)
        {
            //Don't unlock the buttons until the track that is meant to only be played once, is finished
            return;
        }

        if (timeSinceTrack > 2)
        {
            //If it's been 2+ seconds since the last track played, then lock the options
            return;
        }

        float musicTime = 0;
        if (narration != null)
        {
            // With 12-second narration and optionDelay 3, options wait until optionTimer reaches
            // 13 unless allowSkipNarration is set.
            musicTime = (narration.length - 2);
        }

        if (optionTimer < musicTime + optionDelay && allowSkipNarration == false)
        {
            return;
        }


        // An angle over 30 means the page is not being faced closely enough; for example, 45 keeps
        // the options locked.
        if (viewingAngle > 30 || viewingAngle < 0.0001f)
        {
            return;
        }

        optionsUnlocked = true;

        Debug.Log("Unlock Options called on " + gameObject);

        if (upOption != null)
        {
            upOption.unlocked = true;
            cube.upText.text = upOption.text;
            cube.upArrow.SetActive(true);
        }

        if (downOption != null)
        {
            downOption.unlocked = true;
            cube.downText.text = downOption.text;
            cube.downArrow.SetActive(true);
        }

        if (leftOption != null)
        {
            leftOption.unlocked = true;
            cube.leftText.text = leftOption.text;
            cube.leftArrow.SetActive(true);
        }

        if (rightOption != null)
        {
            rightOption.unlocked = true;
            cube.rightText.text = rightOption.text;
            cube.rightArrow.SetActive(true);
        }

        // Releasing the cube only after all arrows are shown.
        cube.lockedOpen = false;
    }

    /// <summary>
    /// Relocks once the page has sat still for 2 seconds or more. Since unlocking needs at most 2,
    /// options stay open only around movement. Arrows are hidden, but the option texts are left as
    /// they were.
    /// </summary>
    private void LockOptions()
    {
        if (timeSinceTrack < 2)
        {
            return;
        }

        optionsUnlocked = false;

        Debug.Log("Lock Options called on " + gameObject);

        if (upOption != null)
        {
            upOption.unlocked = false;
            cube.upArrow.SetActive(false);
        }

        if (downOption != null)
        {
            downOption.unlocked = false;
            cube.downArrow.SetActive(false);
        }

        if (leftOption != null)
        {
            leftOption.unlocked = false;
            cube.leftArrow.SetActive(false);
        }

        if (rightOption != null)
        {
            rightOption.unlocked = false;
            cube.rightArrow.SetActive(false);
        }

        cube.lockedOpen = true;
    }
}
