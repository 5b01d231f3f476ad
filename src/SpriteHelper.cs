/*
 * In the editor it keeps the child sprite, uniform scale and sorting order in step with the
 * inspector fields. At play time, when mirroring applies, it surrounds the centred sprite with
 * eight flipped, darkened copies that tile outward. The copies are made once in Start.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SpriteHelper : MonoBehaviour
{
    public Sprite sprite;

    public float scale = 10;
    public bool mirrorSprite = true;

    private SpriteRenderer spriteRenderer;
    private GameObject spriteObj;

    private void Start()
    {
        spriteObj = transform.Find("Sprite").gameObject;
        spriteRenderer = spriteObj.GetComponent<SpriteRenderer>();

        MirrorSprites();
    }

    private void Update()
    {
        if (Application.isPlaying == false)
        {
            spriteRenderer.sprite = sprite;
            transform.localScale = new Vector3(scale, scale, scale);
            // Larger scale sorts further back: scale 10 gives order 0, and scale 5 gives 500.
            spriteRenderer.sortingOrder = Mathf.RoundToInt(scale * -100) + 1000;
        }
    }

    /// <summary>
    /// Mirroring happens only in play mode, when enabled, and when the sprite child has local scale
    /// 0.5 on all axes and sits at x and y 0.
    /// </summary>
    private void MirrorSprites()
    {
        if (Application.isPlaying == false)
            return;

        if (mirrorSprite == false)
            return;

        if (spriteObj.transform.localScale != new Vector3(0.5f, 0.5f, 0.5f))
            return;

        if (spriteObj.transform.localPosition.x != 0 || spriteObj.transform.localPosition.y != 0)
            return;

        // All copies are instantiated before any is parented, so none of them carries an earlier
        // copy as a child.
        GameObject upperLeft = Instantiate(spriteObj);
        GameObject upperCenter = Instantiate(spriteObj);
        GameObject upperRight = Instantiate(spriteObj);

        GameObject mildLeft = Instantiate(spriteObj);
        GameObject mildRight = Instantiate(spriteObj);

        GameObject lowerLeft = Instantiate(spriteObj);
        GameObject lowerCenter = Instantiate(spriteObj);
        GameObject lowerRight = Instantiate(spriteObj);

        // Corner copies flip both axes and darken to 0.6; edge copies flip along one axis and
        // darken to 0.8.
        SetUpSprite(upperLeft, new Vector3(-20.45f, 20.45f, 0), true, true, 0.6f);
        SetUpSprite(upperCenter, new Vector3(0, 20.45f, 0), false, true, 0.8f);
        SetUpSprite(upperRight, new Vector3(20.45f, 20.45f, 0), true, true, 0.6f);

        SetUpSprite(mildLeft, new Vector3(-20.45f, 0, 0), true, false, 0.8f);
        SetUpSprite(mildRight, new Vector3(20.45f, 0, 0), true, false, 0.8f);

        SetUpSprite(lowerLeft, new Vector3(-20.45f, -20.45f, 0), true, true, 0.6f);
        SetUpSprite(lowerCenter, new Vector3(0, -20.45f, 0), false, true, 0.8f);
        SetUpSprite(lowerRight, new Vector3(20.45f, -20.45f, 0), true, true, 0.6f);
    }

    private void SetUpSprite(GameObject newSprite, Vector3 position, bool flipX, bool flipY, float darken)
    {
        SpriteRenderer renderer = newSprite.GetComponent<SpriteRenderer>();

        // Positions are set after parenting, so the 20.45 offsets and unit scale are in the
        // sprite's local space.
        newSprite.transform.parent = spriteObj.transform;
        newSprite.transform.localPosition = position;
        newSprite.transform.localScale = new Vector3(1, 1, 1);

        // Toggling rather than assigning flips each copy relative to the original's own flip
        // state.
        if (flipX)
            renderer.flipX = !renderer.flipX;

        if (flipY)
            renderer.flipY = !renderer.flipY;

        // Multiplies only the colour channels and keeps alpha, so white at 0.6 becomes 0.6 grey,
        // fully opaque.
        renderer.color = new Color(renderer.color.r * darken, renderer.color.g * darken, renderer.color.b * darken, renderer.color.a);
    }
}
