/*
 * Pages through the how-to-play screens. The indicator dots come from the Image children of
 * content. Every page change, from a swipe through pageView.OnPageChanged or from the arrow
 * buttons, updates the index, the dot sprites, the arrow buttons and the animation flag on each
 * page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HowToPlayNavigation : MonoBehaviour {

    public int index =0;


    Color buttonEnableColor = new Color(164f/ 255f, 108f / 255f, 214f / 255f, 255f / 255f);
    Color buttonDisableColor = new Color(163f / 255f, 163f / 255f, 163f / 255f, 128f / 255f);
    [SerializeField]
    Transform content;

     public GameObject Scroll_content;

    [SerializeField]
    Button[] buttons;

    public Sprite[] Sprites;

    [SerializeField]
    PageView pageView;

    Color disableColor;
    Color enableColor;
    float aniDuration = 0.3f;

    List<Image> ImageNavigation = new List<Image>();

    void Start()
    {
        disableColor = new Color(190f/255f, 175f / 255f, 216f / 255f, 255f / 255f);
        enableColor = new Color(93f / 255f, 50f / 255f, 167f / 255f, 255f / 255f);
        pageView.OnPageChanged = pageChanged;
        // Children without an Image are skipped. The resulting count sets the last page index that
        // NextPage clamps to.
        for (int i = 0; i < content.transform.childCount; i++)
        {
            Image tempImage = content.transform.GetChild(i).GetComponent<Image>();
            if (tempImage)
            {
                ImageNavigation.Add(tempImage);
            }
        }
       index = 0;
       setAni("on");
    }

    void pageChanged(int index)
    {
        this.index = index;
        SetImageIndexOn(index);
        setAni("on");
    }

    void setAni(string name)
    {
        // Each page under Scroll_content needs a wordRegion child. Its optional Ani animator gets
        // the named bool set true only on the current page and false on all the others.
        for (int i = 0; i < Scroll_content.transform.childCount; i++)
        {
            GameObject content = Scroll_content.transform.GetChild(i).gameObject;
            GameObject wordObject = content.transform.Find("wordRegion").gameObject;
            Transform aniObject = wordObject.transform.Find("Ani");
            if (aniObject) {
                bool IsPlay = false;
                if (i == index) {
                    IsPlay = true;
                }

                Animator aniController = aniObject.GetComponent<Animator>();
                aniController.SetBool(name, IsPlay);
            }
        }
    }


    IEnumerator InitSelf()
    {
        yield return new WaitForSeconds(0.01f);
        pageView.gameObject.SetActive(true);
        pageView.pageTo(0);
    }

    /// <summary>
    /// Sprites[0] is the idle dot and Sprites[1] the current one. An index beyond the dots leaves
    /// all of them idle and the buttons unchanged. With 4 dots, index 0 disables only the left
    /// button, 3 disables only the right, and 1 or 2 enables both.
    /// </summary>
    void SetImageIndexOn(int index)
    {
        //所有的image都设置为普通的
        for (int i = 0; i < ImageNavigation.Count; i++)
        {
            ImageNavigation[i].sprite = Sprites[0];
        }
        //当前的selected设置为选中的
        if(ImageNavigation.Count > index)
        {
            ImageNavigation[index].sprite = Sprites[1];

            if (index == 0)
            {
                SetButtonsStates(false, true);
            }
            else if (index == ImageNavigation.Count - 1) {
                SetButtonsStates(true, false);
            }
            else
            {
                SetButtonsStates(true, true);
            }
        }
      
    }

    void SetButtonsStates(bool leftOn, bool rightOn)
    {
        buttons[0].interactable =  leftOn;
        buttons[1].interactable =  rightOn;
    }

    public void onClick()
    {
        pageView.pageTo(0);
    }


    void Destroy()
    {
        pageView.OnPageChanged = null;
    }

    void OnDestroy()
    {
        Destroy();
    }


    public void NextPage()
    {
        // The index is clamped, so on the last of 4 pages 3+1 stays 3, and the page and sound
        // replay.
        int newIndex = index + 1;
        if (newIndex > ImageNavigation.Count - 1)
        {
            newIndex = ImageNavigation.Count - 1;
        }
        pageChanged(newIndex);
        pageView.PageToAnimation(newIndex,aniDuration);
        Sound.instance.Play(Sound.Others.PanelShow, 1f);
    }

    public void PreviousPage()
    {
        int newIndex = index - 1;
        if (newIndex < 0)
        {
            newIndex = 0;
        }
        pageChanged(newIndex);
        pageView.PageToAnimation(newIndex, aniDuration);
        Sound.instance.Play(Sound.Others.PanelShow, 1f);
    }
}
