/*
 * Plays a sprite frame animation on a UI Image: Start loads every sprite under a Resources path,
 * PlayAnim restarts a coroutine that swaps frames every 1/frameCount seconds, and disabling the
 * object stops playback.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIAnmi : MonoBehaviour {
    UnityEngine.UI.Image image;
    public bool isLoop = false;
    public string animaionsPath;
    public Sprite[] textures;
    public bool isPlaying = false;
    private int current = 0;
    public int frameCount = 25;
    private float timeSpend = 0.04f;

    void Start () {
        image = GetComponent<UnityEngine.UI.Image>();
        // With the default of 25, each frame shows for 0.04 seconds.
        timeSpend = 1f / frameCount;

        textures = Resources.LoadAll<Sprite>(animaionsPath);
	}

    public void setAnimatorPath(string path){
        textures = Resources.LoadAll<Sprite>(path);
        Debug.Log("path=" + path +",textures=" + textures.Length);
    }


    public void PlayAnim(){
        isPlaying = true;
        // Stopping by name first keeps a second PlayAnim call from running two coroutines that
        // advance the same index.
        StopCoroutine("UIAnimation");
        StartCoroutine("UIAnimation");
    }

    //播放动画
     IEnumerator UIAnimation()
    {
        while (isPlaying)
        {
            if(textures.Length == 0){
                yield break;
            }
            image.sprite = textures[current];
            current++;
            if (current == textures.Length)
            {
                if (isLoop)
                {
                    current = 0;
                    
                }
                else
                {
                    // Resetting before exiting lets the next PlayAnim start from the first frame,
                    // while the last sprite stays shown.
                    current = 0;
                    yield break;
                }
            }

            yield return new WaitForSeconds(timeSpend);
        }
    }

    void OnEnable(){
    
    }

    void OnDisable(){
          isPlaying = false;
        if(textures!= null && textures.Length > 0){
            image.sprite = textures[0];
            this.gameObject.SetActive(false);
        }
    }
}
