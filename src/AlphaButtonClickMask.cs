/*
 * Lets clicks hit a UI Image only where its sprite is mostly opaque. Start caches the Image and
 * checks that the sprite texture can be read, logging an error if not. The event system then calls
 * IsRaycastLocationValid for each raycast, which maps the screen point into texture coordinates
 * and tests the alpha there.
 */
using UnityEngine.UI;
using UnityEngine;
 
 
public class AlphaButtonClickMask : MonoBehaviour, ICanvasRaycastFilter
{
    protected Image _image;
 
    public void Start()
    {
        _image = GetComponent<Image>();
 
        Texture2D texture = _image.sprite.texture;
 
        bool exceptionThrown = false;
        if (texture != null)
        {
            try
            {
                //make sure we can read the texture.
                texture.GetPixels32();
            }
            catch (UnityException e)
            {
                Debug.LogError(e.Message);
                exceptionThrown = true;
            }
        }
        else
        {
            exceptionThrown = true;
        }
        if (exceptionThrown)
        {
            Debug.LogError("This script need an Image with a readbale Texture2D to work.");
        }
    }
 
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        //convert screen space coordinate to local space
        Vector2 localSp;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_image.rectTransform, sp, eventCamera, out localSp);
 
        //convert local space to a space in the image that ranges from 0 to 1 on both the x and y axis.
        Vector2 pivot = _image.rectTransform.pivot;
 
        // Local coordinates are measured from the pivot, so adding the pivot gives 0 to 1 across
        // the rect; pivot 0.5, width 200 and local x -100 give 0, the left edge.
        Vector2 cp = new Vector2(pivot.x + localSp.x / _image.rectTransform.rect.width, pivot.y + localSp.y / _image.rectTransform.rect.height);
 
        // Shifts into the sprite's own rectangle inside its texture; the next two lines divide by
        // texture size to get the normalized coordinates GetPixelBilinear expects.
        Vector2 texSpace = new Vector2(_image.sprite.rect.x + cp.x * _image.sprite.rect.width, _image.sprite.rect.y + cp.y * _image.sprite.rect.height);
        texSpace.x /= _image.sprite.texture.width;
        texSpace.y /= _image.sprite.texture.height;
 
        // Pixels with alpha of 0.1 or less reject the raycast, so the click passes through.
        if (_image.sprite.texture.GetPixelBilinear(texSpace.x, texSpace.y).a > 0.1f)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
