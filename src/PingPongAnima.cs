using UnityEngine;

public class PingPongAnima : MonoBehaviour
{
    private SpriteRenderer myRender;
    private Color myColor;
    
    // Start is called before the first frame update
    void Start()
    {
        myRender = GetComponent<SpriteRenderer>();
        myColor = myRender.color;
    }

    // Update is called once per frame
    void Update()
    {
        // Alpha runs from 0 to 1 and back every two seconds of game time. RGB keeps the values
        // read at Start.
        myColor.a = Mathf.PingPong(Time.time, 1);
        myRender.color = myColor;
    }
}
