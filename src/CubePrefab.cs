/*
 * Creates a tree of GameObjects and returns its root, with the Cube component's fields wired to
 * parts of that tree. Each part is one child made by AddChild; AddText, AddAnimation and AddSprite
 * add their component to that child and return it. Build then keeps either that component or its
 * gameObject, whichever the Cube field takes. StoryHost registers Build under "Cube", so the tree
 * is built once and later cubes are copies of it.
 */
using UnityEngine;

/// <summary>
/// Builds the "Cube" prefab that Page loads from Resources: a root with Cube and, for each of its
/// fields, a child holding what the field names. The art is a blank placeholder.
/// </summary>
public static class CubePrefab
{
    public static GameObject Build()
    {
        GameObject root = new GameObject("Cube");
        Cube cube = root.AddComponent<Cube>();
        // One Font object is shared by all four texts.
        Font font = new Font("Placeholder");

        cube.upText = AddText(root, "UpText", font);
        cube.downText = AddText(root, "DownText", font);
        cube.leftText = AddText(root, "LeftText", font);
        cube.rightText = AddText(root, "RightText", font);

        cube.upFlap = AddAnimation(root, "UpFlap").gameObject;
        cube.downFlap = AddAnimation(root, "DownFlap").gameObject;
        cube.rightFlap = AddAnimation(root, "RightFlap").gameObject;
        cube.leftFlap = AddAnimation(root, "LeftFlap").gameObject;

        // The arrows show only while the options are unlocked.
        cube.upArrow = AddSprite(root, "UpArrow").gameObject;
        cube.downArrow = AddSprite(root, "DownArrow").gameObject;
        cube.leftArrow = AddSprite(root, "LeftArrow").gameObject;
        cube.rightArrow = AddSprite(root, "RightArrow").gameObject;
        // These are hidden in the prefab itself because Instantiate copies activeSelf, so every
        // copy starts with its four arrows off.
        cube.upArrow.SetActive(false);
        cube.downArrow.SetActive(false);
        cube.leftArrow.SetActive(false);
        cube.rightArrow.SetActive(false);

        // These four are kept as SpriteRenderers and stay active.
        cube.liveSideArrowLeft = AddSprite(root, "LiveSideArrowLeft");
        cube.liveSideArrowRight = AddSprite(root, "LiveSideArrowRight");
        cube.liveSideArrowUp = AddSprite(root, "LiveSideArrowUp");
        cube.liveSideArrowDown = AddSprite(root, "LiveSideArrowDown");

        cube.cubeIrisController = AddAnimation(root, "CubeIris");
        cube.optionAnimController = AddAnimation(root, "OptionAnimation");
        // AddAnimation put an Animator on the same child, so this field and optionAnimController
        // point at the one object.
        cube.optionAnimator = cube.optionAnimController.GetComponent<Animator>();

        cube.blackFade = AddSprite(root, "BlackFade");

        return root;
    }

    private static GameObject AddChild(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    private static TextMesh AddText(GameObject parent, string name, Font font)
    {
        GameObject textObject = AddChild(parent, name);
        textObject.AddComponent<MeshRenderer>();
        TextMesh text = textObject.AddComponent<TextMesh>();
        text.font = font;
        // With the stub Font, every character then advances 20 (40 × 0.5, rounded).
        text.fontSize = 40;
        return text;
    }

    // An animation plays the state named after its object.
    private static AnimController AddAnimation(GameObject parent, string name)
    {
        GameObject animationObject = AddChild(parent, name);
        animationObject.AddComponent<Animator>();
        AnimController controller = animationObject.AddComponent<AnimController>();
        controller.animName = name;
        return controller;
    }

    private static SpriteRenderer AddSprite(GameObject parent, string name)
    {
        // This returns the renderer; callers that need the object take its gameObject.
        return AddChild(parent, name).AddComponent<SpriteRenderer>();
    }
}
