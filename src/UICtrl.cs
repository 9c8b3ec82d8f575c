/*
 * Drives the star info panel: it loads star records from a JSON text asset, looks them up by name,
 * and plays timed reveal sequences built from DOTween tweens and coroutines. Awake stores the
 * instance in a static field. Start hides the show/hide toggle and loads the data 1.5 seconds
 * later, so lookups before then find nothing. enterIntro plays the full entry sequence, including
 * the sprite flip-book mask. showMainLandDetail only swaps the icon, names and intro in place.
 * Both stop the typing coroutine by name and record the shown name in preShowName.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class UICtrl : MonoBehaviour {

    static UICtrl singleton;

    public static UICtrl Singleton
    {
        get
        {
            if( singleton == null) singleton = new UICtrl();
            return singleton;
        }
    }

    public TextAsset dataText;

    public List<StarDataItem> dataList = new List<StarDataItem>();

    public RectTransform textPanel;
    public RectTransform toggleBgRt;
    public RectTransform checkmarkRt;
    public Text introText;

    public ScrollRect sRect;

    void Awake()
    {
        singleton = this;
    }

    // Use this for initialization
    void Start () {
        showHideToggle.gameObject.SetActive(false);

        Invoke("readData",1.5f);
    }

    Texture2D maskTexture;
    public Image maskImage;
    int[,] textureMatrix;
    int width = 242;
    int height = 40;
    public Sprite[] maskSprites;

    public RectTransform startIconRt;

    public RectTransform starInfoBg2;
    public Text starNameText1;
    public Text starNameText2;

    public Toggle showHideToggle;

    // Update is called once per frame
    void Update () {

        if (CameraManager.state == CameraManager.CState.Star)
        {
            // While the camera is on a star the panel tracks its distance: at distanceToStar =
            // 2510 the scale is 1 and the local z is 1719.35.
            transform.localPosition = new Vector3(0,0,CameraManager.distanceToStar * 0.685f);
            float scaleXYZ = CameraManager.distanceToStar / 2510f;
            transform.localScale = new Vector3(scaleXYZ,scaleXYZ,scaleXYZ);
        }
    }

    void readData()
    {

        maskSprites = Resources.LoadAll<Sprite>("mask");

        // Expects a JSON array whose items each have sid, chineseName, englishName and intro.
        JsonData json = JsonMapper.ToObject(dataText.text);
        for (int i = 0; i < json.Count; i++)
        {
            StarDataItem sd = new StarDataItem(
                json[i]["sid"].ToString(),
                json[i]["chineseName"].ToString(),
                json[i]["englishName"].ToString(),
                json[i]["intro"].ToString()
                );

            dataList.Add(sd);
        }
    }

    public StarDataItem getData(int i)
    {
        return dataList[i];
    }

    public StarDataItem getData(string name)
    {
        // Linear search on chineseName, where the first match wins. It returns null when nothing
        // matches or the data has not been loaded yet.
        for(int i =0;i<dataList.Count;i++)
        {
            if(dataList[i].chineseName == name)
            {
                return dataList[i];
            }
        }
        return null;
    }

    public void setToggle(bool _isOn)
    {
        showHideToggle.isOn = _isOn;
    }

    public void showHideIntroPanel(bool isShow)
    {
        // All three tweens take 0.2 s. Showing grows the panel, turns the checkmark 180 degrees
        // and shrinks the toggle background away, and hiding reverses all three.
        textPanel.DOScale(isShow? Vector3.one: Vector3.zero ,0.2f);
        checkmarkRt.DOLocalRotate(new Vector3(0,0,isShow?180:0),0.2f);
        toggleBgRt.DOScale(isShow? Vector3.zero: Vector3.one,0.2f);
    }

    IEnumerator maskTextureAnim()
    {
        textPanel.localScale = Vector3.one;

        // Flip-book of the loaded mask sprites at 0.042 s each, roughly 24 per second, ending on
        // the last sprite.
        for(int i = 0;i<maskSprites.Length;i++)
        {
            maskImage.sprite = maskSprites[i];
            yield return new WaitForSeconds(0.042f);
        }

        maskImage.sprite = maskSprites[maskSprites.Length-1];
    }

    IEnumerator maskTextureAnim2()
    {
        textPanel.localScale = Vector3.one;
        maskTexture = new Texture2D(width, height);
        Sprite maskSprite = Sprite.Create(maskTexture, new Rect(0, 0, width, height), Vector2.zero);
        maskImage.sprite = maskSprite;
        for (int t = 0; t < width; t++)
        {
            textureMatrix = new int[width, height];
            //左边线
            for (int x = 0; x < width; x++)
            {
                if (x < t)
                {
                    float yoff = height * 1f / width * (x - t) + height;
                    for (int y = height - 1; y > yoff; y--)
                    {
                        textureMatrix[x, y] = 1;
                    }
                }
                //右边线
                if (x > width - t)
                {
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
                    maskTexture.SetPixel(i, j, textureMatrix[i, j] == 1 ? Color.white : Color.clear);
                }
            //赋值
            maskTexture.Apply();
            yield return new WaitForSeconds(0.0001f);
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

    public void enterIntro(string starName)
    {
        // The toggle becomes visible even when the name has no record and the method returns
        // early.
        showHideToggle.gameObject.SetActive(true);

        StarDataItem sd = getData(starName);
        if (sd == null) return;

        // Stopping by name works because doTextAnim is always started by name. This cancels a
        // typing run left over from an earlier selection.
        StopCoroutine("doTextAnim");
        // Kills every active tween, so delayed steps from an earlier sequence cannot fire into
        // this one.
        DOTween.Clear(false);
        iconImage.sprite = Resources.Load<Sprite>("starIcon/" + starName);

        showHideToggle.isOn = true;
        // showTime is a running clock for the staged delays. The mask starts at once, the backdrop
        // fades and unfolds at 1.8 s, the icon pops at 2.2 s, the names type at 2.4 s and the
        // intro starts at 2.75 s.
        float showTime = 0.6f;

        starInfoBg2.localScale = new Vector3(1,0,0);
        StartCoroutine("maskTextureAnim");
        showTime += 1.2f;

        starInfoBg2.GetComponent<Image>().color = Color.clear;
        starInfoBg2.GetComponent<Image>().DOColor(Color.white, 0.8f).SetDelay(showTime);
        starInfoBg2.DOScale(Vector3.one, 0.4f).SetDelay(showTime);
        showHideToggle.transform.DOLocalMoveY(-340, 0.5f).SetDelay(showTime);

        showTime += 0.4f;
        //第3个阶段，显示头像
        startIconRt.localScale = Vector3.zero;
        startIconRt.DOScale(Vector3.one, 0.2f).SetDelay(showTime);

        showTime += 0.2f;
        string str1 = sd.chineseName;
        string str2 = sd.englishName;

        starNameText1.text = string.Empty;
        starNameText2.text = string.Empty;

        // Names reveal over 0.25 s, with underscores standing in for positions not yet revealed.
        starNameText1.DOText(str1, 0.25f, false, ScrambleMode.Custom, "_").SetDelay(showTime);
        starNameText2.DOText(str2, 0.25f, false, ScrambleMode.Custom, "_").SetDelay(showTime);

        introText.text = string.Empty;

        string fullStr = sd.intro;
        showTime += 0.35f;

        // Arguments travel in one TextAnimParameter because a coroutine started by name accepts a
        // single argument.
        StartCoroutine("doTextAnim", new TextAnimParameter(introText, fullStr, fullStr, showTime));

        preShowName = starName;
    }

    /// <summary>
    /// Arguments for doTextAnim: aniStr is typed out and allStr is the final text. Both callers
    /// pass the same intro for each.
    /// </summary>
    class TextAnimParameter{
        public Text txt;
        public string aniStr;
        public string allStr;
        public float delayTime;

        public TextAnimParameter(
                    Text t,
                    string aniS,
                    string allS,
                    float dt
            )
        {
            txt = t;
            aniStr = aniS;
            allStr = allS;
            delayTime = dt;
        }
    }

    IEnumerator doTextAnim(TextAnimParameter param)
    {
        yield return new WaitForSeconds(param.delayTime);
        // Typewriter effect: for "abc" the text shows "_", "a_", "ab_", then "abc", one step every
        // 0.05 s after the delay.
        for (int t = 0; t < param.aniStr.Length; t++)
        {
            param.txt.text = param.aniStr.Substring(0, t) + "_";
            yield return new WaitForSeconds(0.05f);
        }
        param.txt.text = param.allStr;
    }

    public Image iconImage;

    public void closeIntor()
    {
        showHideToggle.isOn = false;
        // Slides the toggle to y -600 after 0.6 s, and deactivates it only once that move
        // completes.
        showHideToggle.transform.DOLocalMoveY(-600, 0.5f).SetDelay(0.6f).OnComplete(()=>
        {
            showHideToggle.gameObject.SetActive(false);
        });
    }

    string preShowName = string.Empty;
    public void showMainLandDetail(string name)
    {
        // Repeated calls with the same name are ignored. preShowName is the name last shown here or
        // by enterIntro.
        if (preShowName == name) return;

        // Finishes any running name tweens at once, with their callbacks, before new text is set.
        starNameText1.DOComplete(true);
        starNameText2.DOComplete(true);

        Debug.Log(name);

        StarDataItem sd = getData(name);
        if (sd == null) return;

        StopCoroutine("doTextAnim");
        iconImage.sprite = Resources.Load<Sprite>("starIcon/" + name);

        //第3个阶段，显示头像
        float startAniTime = 0f;
        // Same staging as enterIntro but starting from 0 with no mask or backdrop: the icon pops
        // at once, the names start at 0.2 s and the intro at 0.55 s.
        startIconRt.localScale = Vector3.zero;
        startIconRt.DOScale(Vector3.one, 0.2f);

        startAniTime += 0.2f;
        string str1 = sd.chineseName;
        string str2 = sd.englishName;

        starNameText1.text = string.Empty;
        starNameText2.text = string.Empty;

        starNameText1.DOText(str1, 0.25f, false, ScrambleMode.Custom, "_").SetDelay(startAniTime);
        starNameText2.DOText(str2, 0.25f, false, ScrambleMode.Custom, "_").SetDelay(startAniTime);

        introText.text = string.Empty;

        string fullStr = sd.intro;
        startAniTime += 0.35f;

        StartCoroutine("doTextAnim", new TextAnimParameter(introText, fullStr, fullStr, startAniTime));

        // Set only after a record is found, so an unknown name is not remembered.
        preShowName = name;
    }
}
