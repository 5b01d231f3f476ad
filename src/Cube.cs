using UnityEngine;

/// <summary>
/// Drives the cube's open amount, flap tilt and text fades each frame from the camera angle, or
/// opens fully while lockedOpen is set.
/// </summary>
public class Cube : MonoBehaviour {
    // Draws readout text on the sides of the live cube.
    public TextMesh upText;
    public TextMesh downText;
    public TextMesh leftText;
    public TextMesh rightText;

    // Fades out readout text over time.
    private MeshRenderer upTextRend;
    private MeshRenderer downTextRend;
    private MeshRenderer leftTextRend;
    private MeshRenderer rightTextRend;

    // Tilts the flaps to show and hide them.
    public GameObject upFlap;
    public GameObject downFlap;
    public GameObject rightFlap;
    public GameObject leftFlap;

    // The arrows on the edge of the live cube planes.
    public GameObject upArrow;
    public GameObject downArrow;
    public GameObject leftArrow;
    public GameObject rightArrow;

    // The current angle between the camera and the cube that is used in calculations.
    private float viewingAngle;

    // Theses two booleans are used to tell if the cube is in idle or interacting states, where the paremeter is opening and closing the cube.
    [HideInInspector]
    public bool lockedOpen;
    private bool previousLocked;

    [HideInInspector]
    public float openAmount;

    public SpriteRenderer liveSideArrowLeft;
    public SpriteRenderer liveSideArrowRight;
    public SpriteRenderer liveSideArrowUp;
    public SpriteRenderer liveSideArrowDown;

    public AnimController cubeIrisController;

    public AnimController optionAnimController;
    public Animator optionAnimator;

    public SpriteRenderer blackFade;

    // Represents the open amount of the flaps. It's calculated in update and then these variables are passed into the animcontrollers for each flap.
    private AnimController upFlapController;
    private AnimController downFlapController;
    private AnimController rightFlapController;
    private AnimController leftFlapController;

    // The arrows on the edge of the planes.
    private SpriteRenderer upArrowSprite;
    private SpriteRenderer downArrowSprite;
    private SpriteRenderer leftArrowSprite;
    private SpriteRenderer rightArrowSprite;

    // The viewing angle onto each plane. Determines how open the flap on that plane is.
    private float leftViewingAngle = 90;
    private float rightViewingAngle = 90;
    private float upViewingAngle = 90;
    private float downViewingAngle = 90;

    // The percentage of the way through the flap transition. Goes from 0 to 1 over the duration of the transition.
    private float lerpAmt;

    // Controls the transition from the default state to the interactive state.
    private float transitionDuration = 1f;

    private void Start() {
        // Get arrow references
        upArrowSprite = upArrow.GetComponent<SpriteRenderer>();
        downArrowSprite = downArrow.GetComponent<SpriteRenderer>();
        leftArrowSprite = leftArrow.GetComponent<SpriteRenderer>();
        rightArrowSprite = rightArrow.GetComponent<SpriteRenderer>();

        // Get text mesh references
        upTextRend = upText.GetComponent<MeshRenderer>();
        downTextRend = downText.GetComponent<MeshRenderer>();
        leftTextRend = leftText.GetComponent<MeshRenderer>();
        rightTextRend = rightText.GetComponent<MeshRenderer>();

        // Get animcontroller references
        upFlapController = upFlap.GetComponent<AnimController>();
        downFlapController = downFlap.GetComponent<AnimController>();
        rightFlapController = rightFlap.GetComponent<AnimController>();
        leftFlapController = leftFlap.GetComponent<AnimController>();
    }

    //GetWidth returns the width of a TextMesh.
    float GetWidth(TextMesh mesh) {
        float total = 0;

        foreach (var c in mesh.text) {
            CharacterInfo ci;
            if (mesh.font.GetCharacterInfo(c, out ci, mesh.fontSize, mesh.fontStyle))
                total += ci.advance;
        }

        // Scales the summed glyph advances by characterSize, then by 0.1 and 0.91, and adds 5, so
        // an empty string still yields 5.
        return ((total * mesh.characterSize)*0.1f)*0.91f+5;
    }

    // RunOnUnlock repositions the arrows on the unlocked screens to line up with the text next to them.
    void RunOnUnlock(){
        // Only the left and right arrows move, each along local y by the width of its text times
        // 0.0087.
        rightArrow.transform.localPosition = new Vector3(0,GetWidth(rightText)*0.0087f);
        leftArrow.transform.localPosition = new Vector3(0,GetWidth(leftText)*0.0087f);
    }

    private void Update() {
        // Fires only on the frame lockedOpen goes from true to false, so arrows are placed once
        // per unlock.
        if(previousLocked == true && lockedOpen == false){
            RunOnUnlock();
        }

        // Must come after the check above, or the unlock edge is never seen.
        previousLocked = lockedOpen;

        // Calculate viewing angle, the angle between the camera and the center plane of the cube.
        viewingAngle = Vector3.Angle(Camera.main.transform.forward, transform.forward);

        // Calculate viewing angle towards each specific face
        leftViewingAngle = Vector3.Angle(Camera.main.transform.forward, transform.right);
        rightViewingAngle = Vector3.Angle(Camera.main.transform.forward, -transform.right);
        upViewingAngle = Vector3.Angle(Camera.main.transform.forward, -transform.up);
        downViewingAngle = Vector3.Angle(Camera.main.transform.forward, transform.up);

        UpdateAnimations();
    }

    //UpdateAnimations runs in update and animates the open amount of the cube/flaps.
    private void UpdateAnimations() {
        if (lockedOpen) {
            // Opens over the transition duration and stays fully open at 1 while locked.
            openAmount = Mathf.Clamp01(openAmount + Time.deltaTime / transitionDuration);
        } else {
            // Maps 0 degrees to 1 and 90 to 0; the next line stretches this so the cube is closed
            // past 67.5 degrees and fully open below 22.5. Example: 45 degrees gives 0.5, then
            // 0.5.
            openAmount = viewingAngle / -90f + 1f;
            openAmount = Mathf.Clamp01(openAmount * 2f - 0.5f);
        }

        cubeIrisController.value = openAmount;
        // Black overlay alpha is the inverse of openAmount, so the face is hidden when closed.
        blackFade.color = new Color(0,0,0,1-openAmount);

        Color flapFade = new Color(1, 1, 1, 0);

        if (lockedOpen) {
            // Close flaps when the cube is open so the options don't block the on screen text from being readable.
            upFlapController.value = 0.5f;
            downFlapController.value = 0.5f;
            rightFlapController.value = 0.5f;
            leftFlapController.value = 0.5f;

            // Resetting here restarts the flap ease from the closed 0.5 on the next unlock.
            lerpAmt = 0;
        } else {
            // Flaps stay closed until the option animation finishes, which takes about 1.5 seconds
            // from 0 at 0.666 per second.
            if(optionAnimController.value < 1){
                optionAnimController.enabled = true;
                optionAnimator.enabled = true;
                optionAnimController.value += Time.deltaTime*.666f;
            } else {
                optionAnimController.enabled = false;
                optionAnimator.enabled = false;
                // When the cube isn't locked, flaps are opened and closed based on the viewing angle from the camera.
                lerpAmt += 0.5f * Time.deltaTime;
                // Angle over 180, clamped to 0..0.5; 0.5 is closed, so facing the flap head-on
                // drives it toward 0.
                upFlapController.value = Mathf.Lerp(0.5f,Mathf.Clamp(upViewingAngle / 180, 0, 0.5f),lerpAmt);
                downFlapController.value = Mathf.Lerp(0.5f,Mathf.Clamp(downViewingAngle / 180, 0, 0.5f),lerpAmt);
                rightFlapController.value = Mathf.Lerp(0.5f,Mathf.Clamp(rightViewingAngle / 180, 0, 0.5f), lerpAmt);
                leftFlapController.value = Mathf.Lerp(0.5f,Mathf.Clamp(leftViewingAngle / 180, 0, 0.5f), lerpAmt);
            }
            // Flaps open and the on screen text fades in as the viewing angle to the cube gets smaller.
            // To do this, we check what the smallest viewing angle is right now and fade that in faster than the others.
            float min = Mathf.Min(upViewingAngle, downViewingAngle, rightViewingAngle, leftViewingAngle);

            // This code fades in the readout text after the flaps have opened. Fades much faster than the linked arrow graphics.
            if (min > 40){
                // Above 40 degrees the alpha grows from the text's last alpha by 2 per second; below it,
                // alpha is (min-20)/20, so 30 degrees gives 0.5 and 20 or less gives 0 or below.
                flapFade = new Color(1, 1, 1, upTextRend.material.color.a + Time.deltaTime * 2);
            } else {
                flapFade = new Color(1, 1, 1, (min - 20) / 20);
            }
        }

        // Adjust the text color.
        upTextRend.material.color = flapFade;
        downTextRend.material.color = flapFade;
        leftTextRend.material.color = flapFade;
        rightTextRend.material.color = flapFade;

        // Adjust the arrow color.
        upArrowSprite.color = flapFade;
        downArrowSprite.color = flapFade;
        leftArrowSprite.color = flapFade;
        rightArrowSprite.color = flapFade;

        // If the cube is locked or there is no text on the plane, fade out the arrow.
        if (lockedOpen || leftText.text == string.Empty) {
            // Alpha is 1 when facing this side (0 degrees), 0.5 at 90 and 0 at 180; otherwise it
            // fades out at half a unit per second.
            liveSideArrowLeft.color = new Color(1, 1, 1, -0.5f * (leftViewingAngle / 90f - 1f));
        } else {
            liveSideArrowLeft.color = new Color(1, 1, 1, liveSideArrowLeft.color.a - Time.deltaTime / 2);
        }
        if (lockedOpen || rightText.text == string.Empty) {
            liveSideArrowRight.color = new Color(1, 1, 1, -0.5f * (rightViewingAngle / 90f - 1f));
        } else {
            liveSideArrowRight.color = new Color(1, 1, 1, liveSideArrowRight.color.a - Time.deltaTime / 2);
        }
        if (lockedOpen || upText.text == string.Empty) {
            liveSideArrowUp.color = new Color(1, 1, 1, -0.5f * (upViewingAngle / 90f - 1f));
        } else {
            liveSideArrowUp.color = new Color(1, 1, 1, liveSideArrowUp.color.a - Time.deltaTime / 2);
        }
        if (lockedOpen || downText.text == string.Empty) {
            liveSideArrowDown.color = new Color(1, 1, 1, -0.5f * (downViewingAngle / 90f - 1f));
        } else {
            liveSideArrowDown.color = new Color(1, 1, 1, liveSideArrowDown.color.a - Time.deltaTime / 2);
        }
    }
}
