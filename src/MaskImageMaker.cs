/*
 * Animates a transparent mask texture until it is fully white, showing it both through maskImage
 * and through immediate-mode GUI. Start runs one coroutine, which builds a texture, wraps it in a
 * sprite on maskImage, then rewrites pixels step by step. The sprite draws from the same texture,
 * so each SetPixel pass followed by Apply updates the image. The other two coroutines share the
 * maskTexture field and use other wipe patterns; each ends by painting the whole texture white.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MaskImageMaker : MonoBehaviour {

    Texture2D maskTexture;
    public Image maskImage;

    int width = 242;
    int height = 40;

    /// <summary>
    /// One cell per pixel: 1 marks a pixel that turns white, 0 one that stays clear.
    /// </summary>
    int[,] textureMatrix;

    void Start()
    {
        StartCoroutine(maskTextureAnim());
    }

    IEnumerator maskTextureAnim()
    {
        maskTexture = new Texture2D(width,height);
        Sprite maskSprite = Sprite.Create(maskTexture, new Rect(0,0,width,height),Vector2.zero);
        maskImage.sprite = maskSprite;
        // Each step t widens two diagonal wedges, one hanging from the top edge and growing in
        // from the left, one rising from the bottom edge and growing in from the right.
        for (int t = 0; t < width; t++)
        {
            textureMatrix = new int[width, height];
            //左边线
            for (int x = 0; x < width; x++)
            {
                if (x < t)
                {
                    // This edge line has slope height/width and meets the top row at x = t, and
                    // pixels above it turn white. With t=121, at x=0 yoff = 40/242*(-121)+40 = 20,
                    // so rows 21 to 39 turn white.
                    float yoff = height * 1f / width * (x - t) + height;
                    for (int y = height-1; y > yoff; y--)
                    {
                        textureMatrix[x, y] = 1;
                    }
                }
                //右边线
                if (x > width - t)
                {
                    // This mirror line meets the bottom row at x = width - t, and pixels below it
                    // turn white. With t=121, at x=241 yoff is about 19.8, so rows 0 to 19 turn
                    // white.
                    float yoff = height * 1f / width * (x + t - width);
                    for (int y = 0; y < yoff; y++)
                    {
                        textureMatrix[x, y] = 1;
                    }
                }
            }
            //下面赋值
            for (int i = 0; i < width; i++)
                for (int j = 0; j < height; j++)
                {
                    maskTexture.SetPixel(i, j, textureMatrix[i, j] == 1? Color.white : Color.clear);
                }
            //赋值
            maskTexture.Apply();
            // The wait is shorter than a frame, so the loop advances at most one step per frame.
            yield return new WaitForSeconds(0.0004f);
        }
        // Even the last step leaves pixel (0,0) clear, so a full white fill completes the reveal.
        for (int x = 0; x < maskTexture.width; x++)
        {
            for (int y = 0; y < maskTexture.height; y++)
            {
                maskTexture.SetPixel(x, y, Color.white);
            }
        }
        maskTexture.Apply();
    }


    IEnumerator maskTextureAnim3()
    {
        maskTexture = new Texture2D(width, height);
        Sprite maskSprite = Sprite.Create(maskTexture, new Rect(0, 0, width, height), Vector2.zero);
        maskImage.sprite = maskSprite;
        for (int t = 0; t < width * 2; t++)
        {
            //左边线
            for (int x = 0; x < width; x++)
            {
                if (x < t)
                {
                    for (int y = 0; y < height; y++)
                    {
                        // Both branches work out to a threshold of height - |x - t| * height /
                        // width, a V-shaped edge touching the top row at x = t. Only pixels above
                        // it are white, and every pixel is rewritten each step.
                        float yoff1 = height * 1f / width * (x - t) + height;
                        Color col;
                        col = y > yoff1? Color.white : Color.clear;
                        maskTexture.SetPixel(x, y, col);
                    }
                }
                //右边线
                else
                {
                    for (int y = height - 1; y >= 0; y--)
                    {
                        float yoff = height * 1f / width * (t - x) + height;
                        Color col;
                        col = y > yoff? Color.white : Color.clear;
                        maskTexture.SetPixel(x, y, col);
                    }
                }
            }
            maskTexture.Apply();
            yield return new WaitForSeconds(0.01f);
        }
        for (int x = 0; x < maskTexture.width; x++)
        {
            for (int y = 0; y < maskTexture.height; y++)
            {
                maskTexture.SetPixel(x, y, Color.white);
            }
        }
        maskTexture.Apply();
    }

    IEnumerator maskTextureAnim2()
    {
        maskTexture = new Texture2D(256,256);
        Sprite maskSprite = Sprite.Create(maskTexture, new Rect(0, 0, 256, 256), Vector2.zero);
        maskImage.sprite = maskSprite;
        for (int i = 0; i < maskTexture.width; i++)
        {
            for (int x = 0; x < maskTexture.width; x++)
            {
                for (int y = 0; y < maskTexture.height; y++)
                {
                    // Column wipe: on step i every column left of i is white.
                    Color col = x < i ? Color.white : Color.clear;
                    maskTexture.SetPixel(x, y, col);
                }
            }
            maskTexture.Apply();
            yield return new WaitForSeconds(0.005f);
        }
        for (int x = 0; x < maskTexture.width; x++)
        {
            for (int y = 0; y < maskTexture.height; y++)
            {
                maskTexture.SetPixel(x, y, Color.white);
            }
        }
        maskTexture.Apply();
    }

    private void OnGUI()
    {
        // Draws at twice the texture size from y=10 with alpha blending, once a coroutine has
        // created the texture.
        if (maskTexture != null)
            GUI.DrawTexture(new Rect(0, 10, maskTexture.width * 2, maskTexture.height * 2),
            maskTexture, ScaleMode.ScaleToFit, true, 10.0F);
    }
}
