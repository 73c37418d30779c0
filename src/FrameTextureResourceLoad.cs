/*
 * Keeps a static reference to itself from Awake and, in Start, fills three sprite arrays from the
 * frameTexture, DieTexture and collisiontexture Resources folders.
 */
using UnityEngine;

public class FrameTextureResourceLoad : MonoBehaviour
{

    public static FrameTextureResourceLoad inst;

    public Sprite[] accTexObject;

    public Sprite[] dieTexObject;
    public Sprite[] collisionTexObject;
    void Awake()
    {
        inst = this;
    }
    // Use this for initialization
    void Start()
    {
        this.accTexObject = Resources.LoadAll<Sprite>("frameTexture");
        this.dieTexObject = Resources.LoadAll<Sprite>("DieTexture");
        this.collisionTexObject = Resources.LoadAll<Sprite>("collisiontexture");
    }

    // Update is called once per frame
    void Update()
    {

    }
}
