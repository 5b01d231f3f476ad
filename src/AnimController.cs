using UnityEngine;

public class AnimController : MonoBehaviour
{
    public string animName = string.Empty;
    public float value;

    private Animator animController;
    // Start is called before the first frame update
    void Start()
    {
        animController = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        if(animController != null)
        {
            // Replays the state every frame at normalized time value, so 0.5 holds the middle
            // frame.
            animController.Play(animName, -1, value);
        }
    }
}
