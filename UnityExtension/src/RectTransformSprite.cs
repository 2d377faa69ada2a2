/*
 * Scales a sprite so it fills its RectTransform, also in the editor: Start records the sprite
 * asset's own size, and Update divides the rect's size by it to get the local scale.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class RectTransformSprite : MonoBehaviour {

    SpriteRenderer spriteRenderer;
    RectTransform rectTransform;
    float spriteWidth;
    float spriteHeight;
    
    public bool ResizeSpriteToMatchRect = true;

    void Start()
    {
        // Both components must be on this object; the sprite size is read only here, so swapping
        // the sprite later keeps the old divisors.
        spriteRenderer = GetComponent<SpriteRenderer>();
        rectTransform = GetComponent<RectTransform>();
        rectTransform = GetComponent<RectTransform> ();
        spriteWidth = spriteRenderer.sprite.bounds.size.x;
        spriteHeight = spriteRenderer.sprite.bounds.size.y;
    }
        
    void Update()
    {
        if (ResizeSpriteToMatchRect)
        {
            // The factor may be fractional: a 150 wide rect and a 100 wide sprite give 1.5.
            float xFactor = (rectTransform.rect.width) / spriteWidth;
            float yFactor = (rectTransform.rect.height) / spriteHeight;
            // The z scale is kept, so only width and height follow the rect.
            this.transform.localScale = new Vector3(xFactor, yFactor, transform.localScale.z);
        }        
    }


    void ResizeSpriteToScreen(Camera theCamera, int spriteWidthFraction, int spriteHeightFraction )
    {
        if (spriteRenderer == null) { return; }

        transform.localScale = new Vector3(1, 1, 1);
        var x = spriteRenderer.sprite.bounds.size.x;
        var y = spriteRenderer.sprite.bounds.size.y;
       

        // An orthographic size is half the view's world height, so size 5 gives a height of 10; at
        // 1920x1080 the width is 10 / 1080 * 1920, about 17.8.
        double worldScreenHeight = theCamera.orthographicSize*2.0;

        double worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;

        float theX = transform.localScale.x;
        float localScaleY = transform.localScale.y;

        if (spriteWidthFraction != 0)
        {
            theX = (float)worldScreenWidth / x ;
        }

        if (spriteHeightFraction != 0)
        {
            localScaleY = (float)worldScreenHeight / y / spriteHeightFraction;
        }

        Vector3 newLocalScale = transform.localScale;
        newLocalScale.Set(theX, localScaleY, transform.localScale.z);
    }        
}
