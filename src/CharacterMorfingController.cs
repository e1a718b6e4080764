/*
 * Cross-fades two animated sprites over morfingTime seconds. morf starts the fade, and Update
 * raises spriteTo's alpha while lowering spriteFrom's. Once the fade passes full, it points the
 * animation controller at the newly visible sprite and swaps the two references, so the next morf
 * fades back the other way. Calls to morf during a fade are ignored.
 */
using UnityEngine;

public class CharacterMorfingController : MonoBehaviour {
    bool morfing;
    public tk2dAnimatedSprite spriteFrom;
    public tk2dAnimatedSprite spriteTo;
    float morfStart;
    public float morfingTime = 2.0f;

	// Use this for initialization
	void Awake () {
        aplyAlpha(spriteTo, 0.0f);
	}
	
	// Update is called once per frame
	void Update () {
        if(morfing)
        {
            // Fraction of the fade done, e.g. 1 s into a 2 s morph gives 0.5.
            float stepTime = (Time.time - morfStart) / morfingTime;
            changeAlpha(stepTime);
            if (stepTime > 1)
            {
                // Must run before the swap, while spriteTo still names the sprite that has just
                // become visible.
                changeAnimControl();
                switchSprites();
                morfing = false;
            }
        }
	}

    public void morf()
    {
        if (!morfing)
        {
            morfStart = Time.time;
            morfing = true;
        }
    }

    public void switchSprites()
    {
        tk2dAnimatedSprite tmp = spriteFrom;
        spriteFrom = spriteTo;
        spriteTo = tmp;
    }

    void changeAlpha(float a)
    {
        aplyAlpha(spriteTo, a);
        aplyAlpha(spriteFrom, (1-a));
    }

    public void aplyAlpha(tk2dAnimatedSprite sprite, float a)
    {
        Color nova = sprite.color;
        nova.a = a;
        sprite.color = nova;
    }

    public void changeAnimControl()
    {
        MimpiAnimationController control = GetComponent<MimpiAnimationController>();
        control.sprite = spriteTo;
    }
}
